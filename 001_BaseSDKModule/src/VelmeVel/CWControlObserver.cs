using System.Windows.Forms;
using SDKTYPELIBLib;

namespace VelmeVel
{
	/// <summary>
	/// Shows an SDK variable in two plain controls: its label from the label module in one, its value in
	/// the other. Each control can follow the validity of the variable, hidden while it is invalid.
	/// </summary>
	public class CWControlObserver : CWSingleObserver
	{
		private delegate void SetTextDelegate(Control control, string text);
		private delegate void SetVisibleDelegate(Control control, bool visible);

		/// <summary>
		/// Scope passed with every label request from this class.
		/// </summary>
		private const string CSCOPE = "GLOBAL";

		private enumSDKAccessType m_Access;
		private string m_Variable;
		private Control m_LabelControl;
		private bool m_ShowLabel;
		private bool m_LabelValidity;
		private Control m_ValueControl;
		private bool m_ShowValue;
		private bool m_ValueValidity;
		/// <summary>
		/// -1 means no label observation is running. StopLabel calls StopObservation only for
		/// handles above zero and then sets this back to -1.
		/// </summary>
		private int m_LabelHandle = -1;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="enAccess">Access to the variable</param>
		/// <param name="variable">Name of the variable</param>
		/// <param name="labelControl">Control for the label, or null</param>
		/// <param name="showLabel">Show the label in the label control</param>
		/// <param name="labelValidity">Hide the label control while the variable is invalid</param>
		/// <param name="valueControl">Control for the value, or null</param>
		/// <param name="showValue">Show the value in the value control</param>
		/// <param name="valueValidity">Hide the value control while the variable is invalid</param>
		public CWControlObserver(enumSDKAccessType enAccess, string variable, Control labelControl, bool showLabel, bool labelValidity,
			Control valueControl, bool showValue, bool valueValidity)
			: base(enAccess, variable, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY)
		{
			m_Access = enAccess;
			m_Variable = variable;
			m_LabelControl = labelControl;
			m_ShowLabel = showLabel;
			m_LabelValidity = labelValidity;
			m_ValueControl = valueControl;
			m_ShowValue = showValue;
			m_ValueValidity = valueValidity;
		}

		public override bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strLangID)
		{
			bool bSuccess = base.Initialize(pComponentManager, pManager, pLabelModule, strLangID);
			// The label starts even when base initialisation returns false; its result is only
			// passed on.
			StartLabel();
			return bSuccess;
		}

		public override void Release()
		{
			StopLabel();
			base.Release();
		}

		public override void OnLanguageIDChange(string strLangID)
		{
			base.OnLanguageIDChange(strLangID);
			// Stop and start again so the label comes back in the new language.
			StopLabel();
			StartLabel();
		}

		/// <summary>
		/// Value and validity of the variable
		/// </summary>
		public override void Update(int hObserver, object varNewValue)
		{
			// The cookie is the attribute; anything other than VALIDITY is treated as the value.
			if ((enumSDKStdAttributeObserver)hObserver == enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY)
			{
				// Convert.ToBoolean(null) is false, so a null validity hides the controls.
				bool valid = System.Convert.ToBoolean(varNewValue);
				if (m_LabelValidity) SetVisible(m_LabelControl, valid);
				if (m_ValueValidity) SetVisible(m_ValueControl, valid);
			}
			else if (m_ShowValue && varNewValue != null)
			{
				SetText(m_ValueControl, varNewValue.ToString());
			}
		}

		/// <summary>
		/// Label of the variable from the label module
		/// </summary>
		public override void Update(int hObserver, string bstrCurrentLabel)
		{
			SetText(m_LabelControl, bstrCurrentLabel);
		}

		private void StartLabel()
		{
			if (m_LabelControl != null && m_ShowLabel && SDKLabelModule != null)
			{
				// lHandle is 0; the label arrives through Update(int, string).
				SDKLabelModule.StartLabelObservation(LabelModuleHandle, m_Access, m_Variable, CurrentLanguage, CSCOPE, 0, out m_LabelHandle);
			}
		}

		private void StopLabel()
		{
			if (m_LabelHandle > 0 && SDKLabelModule != null)
			{
				SDKLabelModule.StopObservation(m_LabelHandle);
			}
			m_LabelHandle = -1;
		}

		private static void SetText(Control control, string text)
		{
			// A null or disposed control is skipped. BeginInvoke does not wait; the reposted call
			// runs on the UI thread and checks IsDisposed again there.
			if (control == null || control.IsDisposed) return;
			if (control.InvokeRequired)
				control.BeginInvoke(new SetTextDelegate(SetText), new object[] { control, text });
			else
				control.Text = text;
		}

		private static void SetVisible(Control control, bool visible)
		{
			if (control == null || control.IsDisposed) return;
			if (control.InvokeRequired)
				control.BeginInvoke(new SetVisibleDelegate(SetVisible), new object[] { control, visible });
			else
				control.Visible = visible;
		}
	}
}
