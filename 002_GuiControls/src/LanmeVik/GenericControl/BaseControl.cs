/*
 * Provides a user control that binds SDK variable names to child controls and registers those
 * bindings with a component manager once InitializeControl supplies one. It can also draw a
 * one-pixel black frame in the non-client area. Callers first add value controls, label controls
 * and label observers; InitializeControl then stores the component and display managers, registers
 * each stored binding and calls OnInitialised. Label-observer callbacks come through an
 * ObserverCallbackHelper and are moved to the UI thread before they reach the delegates stored in
 * the observer list. The border space is reserved in WM_NCCALCSIZE, painted in WM_NCPAINT and
 * recalculated on every resize.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using LanmeVik.Classes;

using VelmeVel;
using SDKTYPELIBLib;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Summary description for Base_Control.
	/// </summary>
	[ComVisible(false)]
	public class BaseControl : System.Windows.Forms.UserControl, IBaseVariableManager
	{
		#region Embbed classes

		// SDK component description for value and label element simple version
		private System.Collections.ArrayList m_SDKComponentList = new System.Collections.ArrayList();
	
		// SDK component description for value and label element advanced version
		private System.Collections.ArrayList m_SDKComponentObserverList = new System.Collections.ArrayList();

		// SDK component Mananger
		private IXPComponentManager m_ComponentManager = null;

		// Display manager
		private IBaseDisplayManager m_DisplayManager = null;

		// show border
		private bool m_ShowBorder = false;

		// observercallback helper
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;
		#endregion //	Embbed classes

		/// <summary>
		/// Delegate for callback OnLabelUpdate
		/// </summary>
		public delegate void OnLabelUpdateDelegate(string variablename, string label);

		/// <summary>
		/// Delegate for execute callback for execute callback OnUpdateLabelModule in main thread
		/// </summary>
		private delegate void DoOnUpdateLabelModuleDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);

		/// <summary>
		/// Width in pixels of the frame. It is removed from each side of the client rectangle and
		/// also used to size the drawn outline.
		/// </summary>
		private const int CBORDERWIDTH = 1;

		private System.ComponentModel.IContainer components = null;

		#region Dll import for draw border

		// windows message for checking border fpr none client event
		#region Types needed by the non client area code
		private struct WinAPI_NCCALCSIZE_PARAMS
		{
			/// <summary>
			/// rgrc0 holds the proposed client rectangle, which is the only one shrunk below; rgrc1
			/// and rgrc2 are read and written back unchanged.
			/// </summary>
			public WinAPI_RECT rgrc0;
			public WinAPI_RECT rgrc1;
			public WinAPI_RECT rgrc2;
			// here we receive a pointer to windowpos...but we define an IntPtr to get that.
			public IntPtr lppos;
		}
		private struct WinAPI_RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		private struct WinAPI_SWP
		{
			public const int SWP_NOSIZE = 0x0001;
			public const int SWP_NOMOVE = 0x0002;
			public const int SWP_NOZORDER = 0x0004;
			public const int SWP_NOREDRAW = 0x0008;
			public const int SWP_NOACTIVATE = 0x0010;
			public const int SWP_FRAMECHANGED = 0x0020;  /* The frame changed: send WM_NCCALCSIZE */
			public const int SWP_DRAWFRAME = 0x0020;
			public const int SWP_SHOWWINDOW = 0x0040;
			public const int SWP_HIDEWINDOW = 0x0080;
			public const int SWP_NOCOPYBITS = 0x0100;
			public const int SWP_NOOWNERZORDER = 0x0200; /* Don't do owner Z ordering */
			public const int SWP_NOREPOSITION = 0x0200;
			public const int SWP_NOSENDCHANGING = 0x0400; /* Don't send WM_WINDOWPOSCHANGING */
		}
		#endregion

		// get the handle for windows	
		[DllImport("User32.dll")]
		private static extern IntPtr GetWindowDC(IntPtr hWnd);
		
		[DllImport("User32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);	

		[DllImport("user32.dll")]
		static extern bool SetWindowPos(
			IntPtr hWnd,	// window handle
			IntPtr hWndInsertAfter,	// placement-order handle
			int X,	// horizontal position
			int Y,	// vertical position
			int cx,	// width
			int cy,	// height
			uint uFlags 	// window-positioning options
			);

		#endregion // Dll import for draw border

		#region construction/destruction

		/// <summary>
		/// construction/destruction
		/// </summary>
		public BaseControl() : base()
		{
			InitializeComponent();

			// The value-observer slot is null because this class only registers label-module
			// observers, so only the label delegate is needed.
			this.m_ObserverCallbackHelper = new ObserverCallbackHelper(null, new OnLabelObserverUpdateDelegate(this.OnLabelObserverUpdate));
		}

		public BaseControl(bool showborder) : this()
		{
			// Set after this() has run, so InitializeComponent and the callback helper exist
			// before the flag takes effect.
			this.m_ShowBorder = showborder;
		}
		
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (this.m_ObserverCallbackHelper != null)
					this.m_ObserverCallbackHelper.Dispose();
				if (this.components != null)
					this.components.Dispose();
			}
			// These fields are cleared whether or not disposing is true, so nothing here may be
			// used after Dispose.
			this.m_ObserverCallbackHelper = null;

			this.m_SDKComponentList = null;
			this.m_SDKComponentObserverList = null;
			this.m_ComponentManager = null;
			this.m_DisplayManager = null;
			base.Dispose( disposing );
		}
		#endregion construction/destruction

		virtual public bool IsSizeable()
		{
			return true;
		}

		/// <summary>
		/// overloadable: called when all child control are initiated
		/// </summary>
		protected virtual void OnInitialised()
		{
		}

		/// <summary>
		/// overloadable: called when the connection status to the SDK has been changed
		/// </summary>
		/// <param name="iStatus"></param>
		protected virtual void OnConnectionStatusChange(enumSDKConnectionState iStatus) 
		{
		}

		/// <summary>
		/// Looks up the writer from the parent chain at each call and forwards the write to it;
		/// returns false if no writer is found.
		/// </summary>
		public bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename, object newvalue)
		{
			bool retValue = false;
		
			IBaseVariableWriter Writer = CToolFunctions.GetVariableWriter(this.Parent);
			if (Writer != null)
				retValue = Writer.WriteVariable(accesstype, displayname, variablename, newvalue);
		
			return retValue;
		}

		/// <summary>
		/// Only the flag changes here; the frame area is recomputed at the next WM_NCCALCSIZE,
		/// which OnResize forces.
		/// </summary>
		public void SetBorderVisible(bool flag)
		{
			this.m_ShowBorder = flag;
		}

		#region sdkliabe component addon 

		/// <summary>
		/// If InitializeControl has already supplied a manager, the observer is registered at once;
		/// otherwise it is registered later by InitializeControl. In both cases its Id ties
		/// callbacks back to this descriptor.
		/// </summary>
		public void AddSDKLabelObserver(string varname, BaseControl.OnLabelUpdateDelegate dlgtfunc)
		{
			SDKComponentObserverDesc NewElem = new SDKComponentObserverDesc(varname, dlgtfunc);
			this.m_SDKComponentObserverList.Add(NewElem);

			if (this.m_ComponentManager != null)
				this.m_ComponentManager.AddComponent(NewElem.VariableName, new CWLabelModuleObserver(enumSDKAccessType.AT_MONITORING, "GLOBAL", NewElem.VariableName, this.m_ObserverCallbackHelper, NewElem.Id, enumLabelModuleObserverType.Label));
		}


		/// <summary>
		/// Merges a lone value or label control into an existing entry for the same name that lacks
		/// that control. Example: AddSDKValueComponent("x", tb) followed by
		/// AddSDKLabelComponent("x", lbl) gives one entry holding both controls. Calls that pass
		/// both controls, or find no free slot, always add a new entry. Unlike AddSDKLabelObserver,
		/// this never registers with the manager, so entries must be added before
		/// InitializeControl.
		/// </summary>
		public void AddSDKComponent(string varname, Control valuectrl, Control labelctrl)
		{
			bool found = false;

			// first look if we can merge elements with the same variable name
			if (valuectrl == null || labelctrl == null)
			{
				foreach (SDKComponentDesc Item in this.m_SDKComponentList)
				{
					if (Item.VariableName == varname)
					{
						// A value control fills only an empty value slot; if every entry with this
						// name already has one, a new entry is created.
						if (valuectrl != null && Item.ValueControl == null)
						{
							Item.ValueControl = valuectrl;
							found = true;
						}
						// The !found guard stops one call from filling both slots of the same
						// entry.
						if (!found && labelctrl != null && Item.LabelControl == null)
						{
							Item.LabelControl = labelctrl;
							found = true;
						}
						if (found)
						{
							break;
						}
					}
				}
			}
			if (!found)
				this.m_SDKComponentList.Add(new SDKComponentDesc(varname, valuectrl, labelctrl));
		}

		public void AddSDKValueComponent(string varname, Control ctrl)
		{
			this.AddSDKComponent(varname, ctrl, null);
		}
		
		public void AddSDKLabelComponent(string varname, Control ctrl)
		{
			this.AddSDKComponent(varname, null, ctrl);
		}
	
		#endregion // sdkliabe component addon 


		#region display manager addon

		// get the manager which control the different display in the overlay, need by sdk variable control
		public IBaseDisplayManager DisplayManager
		{
			get
			{
				return this.m_DisplayManager;
			}
		}

		// check if w e need to display the border
		public bool ShowBorder
		{
			get
			{
				return this.m_ShowBorder;
			}
		}
		#endregion //  display manager addon


		// manage component
		public IXPComponentManager ComponentManager
		{
			get
			{
				return this.m_ComponentManager;
			}
		}
		/// <summary>
		/// Registers one monitoring observer that drives both the label and the value control of
		/// the binding; it needs m_ComponentManager to be set already.
		/// </summary>
		private void AddToComponentManager(SDKComponentDesc sdkcompdesc)
		{
			this.m_ComponentManager.AddComponent(
				sdkcompdesc.VariableName, 
				new CWControlObserver(enumSDKAccessType.AT_MONITORING, 
				sdkcompdesc.VariableName, 
				sdkcompdesc.LabelControl, true, 
				true, 
				sdkcompdesc.ValueControl, 
				true, 
				true));
		}

		/// <summary>
		/// Walks the whole control tree depth-first and hands this control's managers and the given
		/// writer to every descendant that implements IBaseVariableManager.
		/// </summary>
		private void InitControls(Control ctrlcontainer, IBaseVariableWriter variablewriter)
		{
			foreach (Control ctrl in ctrlcontainer.Controls)
			{
				if (ctrl as IBaseVariableManager != null)
					((IBaseVariableManager)ctrl).InitializeControl(this.m_ComponentManager, this.m_DisplayManager, variablewriter);

				this.InitControls(ctrl, variablewriter);
			}
		}

		#region draw border region

		/// <summary>
		/// Every message, including those adjusted here, is still passed on to the base WndProc at
		/// the end.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch(m.Msg)
			{
				case 0x114: //WM_HSCROLL :
				case 0x115: //WM_VSCROLL :
					this.Invalidate(false); //avoid flickering
					break;

				// With wParam 0, lParam points to a bare RECT; with wParam 1, it points to
				// NCCALCSIZE_PARAMS. Shrinking by CBORDERWIDTH on each side turns a 100x50 window
				// into a 98x48 client area and leaves a 1-pixel frame.
				case 0x83: //WM_NCCALCSIZE :
					if(m.WParam == IntPtr.Zero) 
					{
						WinAPI_RECT Rect = (WinAPI_RECT)Marshal.PtrToStructure(m.LParam, typeof(WinAPI_RECT));
						if (this.m_ShowBorder)
						{
							Rect.Top += CBORDERWIDTH;
							Rect.Bottom -= CBORDERWIDTH;
							Rect.Left += CBORDERWIDTH;
							Rect.Right -= CBORDERWIDTH;
						}
						// The edited rectangle must be copied back into unmanaged memory, because
						// the struct read above is only a managed copy.
						Marshal.StructureToPtr(Rect, m.LParam, false);
					}
					else if(m.WParam == new IntPtr(0x1)) 
					{
						WinAPI_NCCALCSIZE_PARAMS Params = (WinAPI_NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam, typeof(WinAPI_NCCALCSIZE_PARAMS));
						if (this.m_ShowBorder)
						{
							Params.rgrc0.Top += CBORDERWIDTH;
							Params.rgrc0.Bottom -= CBORDERWIDTH;
							Params.rgrc0.Left += CBORDERWIDTH;
							Params.rgrc0.Right -= CBORDERWIDTH;
						}
						Marshal.StructureToPtr(Params, m.LParam, false);
					}
					break;
									
				// On Unix a Graphics is made from the window handle; elsewhere the window DC
				// covers the non-client area and is released after painting.
				case 0x85: //WM_NCPAINT :
					if (Environment.OSVersion.Platform == PlatformID.Unix)	// no window DC under Mono: paint in the window
					{
						using (System.Drawing.Graphics window = System.Drawing.Graphics.FromHwnd(m.HWnd))
							this.PaintNonClientArea(window);
						break;
					}
					IntPtr hDc = GetWindowDC(m.HWnd);
					using (System.Drawing.Graphics graphic = System.Drawing.Graphics.FromHdc(hDc))
						this.PaintNonClientArea(graphic);
					ReleaseDC(m.HWnd, hDc);
					break;
                
				case 0x84: //WM_NCHITTEST 
					break;
			}

			base.WndProc(ref m);	
		}

		/// <summary>
		/// SWP_FRAMECHANGED makes Windows send WM_NCCALCSIZE again, so the frame space is
		/// recomputed, while the NOSIZE, NOMOVE and NOZORDER flags keep the geometry and stacking
		/// as they are. The IsHandleCreated check avoids reading Handle, which would create the
		/// window.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (this.IsHandleCreated)
				SetWindowPos (this.Handle, System.IntPtr.Zero,
					0, 0, 0, 0,
					(uint) (WinAPI_SWP.SWP_NOSIZE | WinAPI_SWP.SWP_NOMOVE | WinAPI_SWP.SWP_NOZORDER | WinAPI_SWP.SWP_NOACTIVATE | WinAPI_SWP.SWP_FRAMECHANGED));
		
			base.OnResize (e);
		}

		private void PaintNonClientArea(System.Drawing.Graphics graphic)
		{
			if (this.m_ShowBorder == true)		
			{
				// The size check skips drawing when the control is too small to hold an outline.
				if (this.Width > CBORDERWIDTH && this.Height > CBORDERWIDTH)
				{
					Pen pcBorder = new Pen(Color.Black, 1);
					// The rectangle is one pixel smaller than the control because the outline is
					// drawn on its edge. For example, a Width of 100 draws from x 0 to x 99.
					graphic.DrawRectangle(pcBorder, 0, 0, this.Width - CBORDERWIDTH, this.Height - CBORDERWIDTH);
					pcBorder.Dispose();
				}
			}
		}
		#endregion

		#region pivate callbacks for labelmodule observer

		/// <summary>
		/// Calls the stored delegate of each observer descriptor whose Id matches the callback's id
		/// and passes the new value as the label text.
		/// </summary>
		private void DoOnUpdateLabelModule(int iVariable, enumLabelModuleObserverType  enObserver, object newValue)
		{ 
			// set the result to the control
			foreach (SDKComponentObserverDesc Item in this.m_SDKComponentObserverList)
			{
				if (iVariable == Item.Id && Item.LabelObserverDlgt != null)
					Item.LabelObserverDlgt(Item.VariableName, (string)newValue); 
			}
		}

		// callback for update the sdk label observer
		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType  enObserver, object newValue)
		{ 
			// Callbacks can come from a non-UI thread, so they are posted with BeginInvoke and run
			// later on the control's thread.
			if (this.IsDisposed == false)
			{
				if (this.InvokeRequired) 
				{
					DoOnUpdateLabelModuleDelegate dlgt1 = new DoOnUpdateLabelModuleDelegate(this.DoOnUpdateLabelModule);
					this.BeginInvoke(dlgt1, new object[] {iVariable, enObserver, newValue});
				} 
				else 
				{
					DoOnUpdateLabelModule(iVariable, enObserver, newValue);
				}
			}
		}

		#endregion // pivate callbacks for labelmodule observer

		void IBaseVariableManager.OnConnectionStatusChange (enumSDKConnectionState iStatus)
		{
			this.OnConnectionStatusChange(iStatus);
		}

		/// <summary>
		/// Stores the managers first, because the registration loops that follow and the
		/// OnInitialised override depend on them.
		/// </summary>
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			this.m_ComponentManager = componentmanager;
			this.m_DisplayManager = displaymanager;

			// add simple control components
			foreach (SDKComponentDesc CompDesc in this.m_SDKComponentList)
				this.AddToComponentManager (CompDesc);

			// add label observer components
			foreach (SDKComponentObserverDesc CompDesc in this.m_SDKComponentObserverList)
				this.m_ComponentManager.AddComponent(CompDesc.VariableName, new CWLabelModuleObserver(enumSDKAccessType.AT_MONITORING, "GLOBAL", CompDesc.VariableName, this.m_ObserverCallbackHelper, CompDesc.Id, enumLabelModuleObserverType.Label));

			// Called only after every stored binding and label observer has been registered.
			this.OnInitialised();
		}

		/// <summary>
		/// Passes the call only to direct child controls, not to deeper descendants; Unlock does
		/// the same.
		/// </summary>
		void IBaseVariableManager.Lock()
		{
			foreach (Control c in this.Controls)
			{
				if (c as IBaseVariableManager != null)
					((IBaseVariableManager)c).Lock();
			}
		}

		void IBaseVariableManager.Unlock()
		{
			foreach (Control c in this.Controls)
			{
				if (c as IBaseVariableManager != null)
					((IBaseVariableManager)c).Unlock();
			}
		}

		
		#region Komponenten-Designer generierter Initialisierungscode
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Name = "BaseControl";
		}
		#endregion

	}
}
