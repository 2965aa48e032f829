/*
 * Draws a round or square lamp whose colour follows an SDK variable. InitializeControl registers
 * one CWSingleObserver for the variable's value and validity with the component manager, and
 * Dispose removes it again. The observer's updates reach OnObserverUpdate through the callback
 * helper. OnObserverUpdate moves each update onto the control's thread, turns the value into
 * m_Color and repaints. OnPaint then fills the shape with the CCOLORS entry at m_Color's index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanmeVik;
using LanmeVik.Classes;
using LanmeVik.GenericControl;
using SDKTYPELIBLib;
using VelmeVel;

namespace SELBERO.DTM.UI.Controls
{
	/// <summary>
	/// A lamp that follows its variable: off at 0, else on in the colour the value names,
	/// or in FixColor where that is set.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ctrlLED : System.Windows.Forms.UserControl, IBaseVariableManager
	{
		/// <summary>
		/// Each member is an index into CCOLORS, so a new member needs a colour at the same
		/// position there.
		/// </summary>
		public enum TLedColor
		{
			ledNone = 0,
			ledGreen,
			ledYellow,
			ledOrange,
			ledBlue,
			ledRed
		}

		/// <summary>
		/// Indexed by (int)TLedColor, with gray at 0 for an LED that is off. Its length also bounds
		/// the values that OnObserverUpdate takes directly as colours.
		/// </summary>
		private static readonly Color[] CCOLORS = new Color[] { Color.Gray, Color.LimeGreen, Color.Yellow, Color.Orange, Color.DodgerBlue, Color.Red };

		private string m_SDKVariable = "";
		private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
		private enumSDKLabelUsage m_SDKLabelUsage = enumSDKLabelUsage.Text;
		private bool m_UseValidity = true;
		private bool m_DrawBorder = true;
		private bool m_GradientFill = true;
		private bool m_GrayTransparent = false;
		private bool m_Rectangular = false;
		private TLedColor m_FixColor = TLedColor.ledNone;
		private TLedColor m_Color = TLedColor.ledNone;
		private IXPComponentManager m_ComponentManager = null;
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;
		/// <summary>
		/// Ids, as strings, of the observers this control added to the component manager; Dispose
		/// removes each of them.
		/// </summary>
		private ArrayList m_SdkIdList = new ArrayList();

		public ctrlLED()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(OnObserverUpdate));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Without a component manager no observer was ever added, so there is nothing to
				// remove.
				if (m_ComponentManager != null)
				{
					foreach (string id in m_SdkIdList)
						m_ComponentManager.RemoveComponent(id);
				}
				m_ObserverCallbackHelper.Dispose();
			}
			m_ComponentManager = null;
			base.Dispose(disposing);
		}

		#region Properties

		public string VariableName
		{
			get { return m_SDKVariable; }
			set { m_SDKVariable = value; }
		}

		public enumSDKAccessType AccessType
		{
			get { return m_SDKAccessType; }
			set { m_SDKAccessType = value; }
		}

		public enumSDKLabelUsage LabelUsage
		{
			get { return m_SDKLabelUsage; }
			set { m_SDKLabelUsage = value; }
		}

		public bool UseValidity
		{
			get { return m_UseValidity; }
			set { m_UseValidity = value; }
		}

		public bool DrawBorder
		{
			get { return m_DrawBorder; }
			set { m_DrawBorder = value; Invalidate(); }
		}

		public bool GradientFill
		{
			get { return m_GradientFill; }
			set { m_GradientFill = value; Invalidate(); }
		}

		/// <summary>An LED that is off is not drawn, only its border.</summary>
		public bool GrayTransparent
		{
			get { return m_GrayTransparent; }
			set { m_GrayTransparent = value; Invalidate(); }
		}

		public bool Rectangular
		{
			get { return m_Rectangular; }
			set { m_Rectangular = value; Invalidate(); }
		}

		/// <summary>The colour of the LED when on; ledNone: the colour the value names.</summary>
		public TLedColor FixColor
		{
			get { return m_FixColor; }
			set { m_FixColor = value; Invalidate(); }
		}

		/// <summary>The colour the LED shows, ledNone when off.</summary>
		public TLedColor LedColor
		{
			get { return m_Color; }
		}

		#endregion

		#region IBaseVariableManager

		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			// AT_UNKNOWN means the container's setting, read from Parent here, so the control must
			// already be placed in its container.
			if (m_SDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_SDKAccessType = CToolFunctions.GetContainerAccessType(this.Parent);
			// With no variable name no observer is added, and the LED stays off.
			if (m_SDKVariable != "")
			{
				int id = SDKComponentObserverDesc.GetNextId();
				m_SdkIdList.Add(id.ToString());
				componentmanager.AddComponent(id.ToString(), new CWSingleObserver(m_SDKAccessType, m_SDKVariable,
					m_ObserverCallbackHelper, id, new enumSDKStdAttributeObserver[2]
					{
						enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE,
						enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY
					}));
			}
		}

		void IBaseVariableManager.Lock()
		{
		}

		void IBaseVariableManager.Unlock()
		{
		}

		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		#endregion

		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			if (IsDisposed)
				return;
			// Called off the control's thread, the method re-posts itself with the same arguments
			// and returns, so the switch only runs where the control may be touched.
			if (InvokeRequired)
			{
				BeginInvoke(new OnObserverUpdateDelegate(OnObserverUpdate), new object[] { iVariable, enObserver, newValue });
				return;
			}
			switch (enObserver)
			{
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
					int value = CToolFunctions.ToInt(newValue.ToString());
					// Examples: value 0 gives ledNone whatever FixColor is. Value 3 gives
					// ledOrange, or ledRed when FixColor is ledRed. Value 9 or -2 gives ledGreen.
					m_Color = value == 0 ? TLedColor.ledNone
						: m_FixColor != TLedColor.ledNone ? m_FixColor
						: value > 0 && value < CCOLORS.Length ? (TLedColor) value : TLedColor.ledGreen;
					Invalidate();
					break;
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
					// With UseValidity false the validity updates are ignored and the LED stays
					// visible.
					if (m_UseValidity)
						Visible = Convert.ToBoolean(newValue);
					break;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// One pixel smaller than the client area, so the border's right and bottom edges are
			// drawn inside the control.
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			if (r.Width <= 0 || r.Height <= 0)
				return;
			GraphicsPath path = new GraphicsPath();
			if (m_Rectangular)
				path.AddRectangle(r);
			else
				path.AddEllipse(r);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// An LED that is off gets no fill only when GrayTransparent is set; otherwise it is
			// filled gray.
			if (m_Color != TLedColor.ledNone || !m_GrayTransparent)
			{
				Color color = CCOLORS[(int) m_Color];
				// The gradient runs at 45 degrees from white into the lamp colour.
				using (Brush brush = m_GradientFill ? (Brush) new LinearGradientBrush(r, Color.White, color, 45F) : new SolidBrush(color))
					e.Graphics.FillPath(brush, path);
			}
			if (m_DrawBorder)
				e.Graphics.DrawPath(Pens.DimGray, path);
			path.Dispose();
		}
	}
}
