using System;
using System.Windows.Forms;
using CWBaseDefinitions;
using CWGenericBase;
using LanmeVik.GenericControl;
using SDKTYPELIBLib;
using SELBERO.DTM.UDC;

namespace RenvaTia.Tests
{
	/// <summary>GUI controls in a window on the frame's GUI thread, hosted by a container that the DTM's SDK manager initialises.</summary>
	public class GuiRun : IDisposable
	{
		public readonly FrameRun Frame = new FrameRun();
		public Form Window;
		public BaseContainerControl Container;

		public GuiRun()
		{
			// "new" creates the DTM, so its SDK manager exists before Host asks for it.
			Frame.Exec("new");
		}

		/// <summary>Creates the controls on the GUI thread, hosts them in a shown window and starts the container as an SDK module.</summary>
		public void Host(Func<Control[]> controls)
		{
			// The controls are built inside the delegate, so they are created on the GUI thread
			// that owns the window.
			On(delegate
			{
				Window = new Form();
				Window.Size = new System.Drawing.Size(600, 400);
				Container = new BaseContainerControl(false, true);
				Container.Dock = DockStyle.Fill;
				Container.Controls.AddRange(controls());
				Window.Controls.Add(Container);
				// The container is initialised as an SDK module with the DTM's own SDK manager.
				Window.Show();
				((ISDKModule)Container).Initialize("Gui", 100, "", (ISDKManager)Frame.Dtm.Components.GetComponent("SDKManager"));
			});
		}

		public void On(MethodInvoker code)
		{
			Frame.Frame.Invoke(code);
		}

		public T Get<T>(Func<T> read)
		{
			T value = default(T);
			On(delegate { value = read(); });
			return value;
		}

		public CWGenericDataType this[VAR var] { get { return Frame[var]; } }

		/// <summary>Changes a DTM value on the GUI thread, where the DTM lives.</summary>
		public void Set(VAR var, object value)
		{
			On(delegate { Frame[var].Value = value; });
		}

		public void Dispose()
		{
			// The window is closed on the GUI thread before the frame closes, because Invoke needs
			// the frame still running.
			On(delegate { if (Window != null) Window.Close(); });
			Frame.Dispose();
		}
	}
}
