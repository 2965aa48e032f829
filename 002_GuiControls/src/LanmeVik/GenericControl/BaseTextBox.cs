/*
 * Binds a text box to one SDK variable. Backend value, handling, validity and to-be-written
 * updates arrive through an observer and are applied on the UI thread. User edits are tracked as a
 * pending change and written back through the variable writer. InitializeControl must run first;
 * it stores the managers and registers observers for the main variable and, if one is named, for
 * the validation variable. The effective write mode decides the flow: in AutoWrite, leaving or
 * pressing Enter writes, while in EnterKeyTrigger only Enter writes and leaving or Escape reverts
 * to the last backend text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;
using ZenbeFen.WinForms.Controls;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Derives from TextBox directly; the colours and tab stop captured at construction are what
	/// UpdateLockStatus and the to-be-written colouring restore.
	/// </summary>
	[ComVisible(false)]
		public class BaseTextBox : System.Windows.Forms.TextBox, IBaseVariableManager, IBaseVariable
	{
		private Color m_DefBackColor;
		private bool m_DefTabStop;
		private Color m_DefForeColor;
		/// <summary>
		/// Raised by SetChanged only when the changed flag actually flips, with the new flag value;
		/// the variable writer gets the same notification.
		/// </summary>
		public event LanmeVik.DelegateOnChanged OnChanged;
		private System.ComponentModel.Container components = null;

		//---------------------------------------------------------------------
		// member functions and constructors 
		//---------------------------------------------------------------------
		public BaseTextBox()
		{
			InitializeComponent();
			// Captured right after InitializeComponent, before any lock or to-be-written colouring
			// changes them.
			m_DefForeColor = this.ForeColor ;
			m_DefBackColor = this.BackColor ;
			m_DefTabStop = this.TabStop;
			m_SdkIdList = new ArrayList();
			m_ObserverCallbackHelper = new LanmeVik.Classes.ObserverCallbackHelper(this.OnObserverUpdate);
		}

		//---------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// write values if value handling is applied
				if (m_VariableWriter != null && ControlWriteValueMode == enumWriteValueMode.AutoWrite)
					WriteValue();
				// Observers are removed after the final write, by the string ids recorded in
				// AddObserver; the component manager is null if InitializeControl never ran.
				if (m_ComponentManager != null && m_SdkIdList != null)
				{
					for (int i = 0; i < m_SdkIdList.Count; i++)
						m_ComponentManager.RemoveComponent((string)m_SdkIdList[i]);
				}
				if (m_ObserverCallbackHelper != null)
					m_ObserverCallbackHelper.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}
			// Cleared even when disposing is false, so the control stops holding the managers and
			// the helper.
			m_SdkIdList = null;
			m_ObserverCallbackHelper = null;
			m_VariableWriter = null;
			m_ComponentManager = null;
			m_DisplayManager = null;
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		//---------------------------------------------------------------------
		private void AddObserver(int id, VelmeVel.IXPComponent comp)
		{
			// The id is stored as a string before registering, so Dispose removes the same key;
			// m_ComponentManager must already be set.
			string strId = id.ToString();
			m_SdkIdList.Add(strId);
			m_ComponentManager.AddComponent(strId, comp);
		}

		//---------------------------------------------------------------------
		private void SetChanged(bool changed)
		{
			// Notifies only on a real transition, so repeated calls with the same flag stay
			// silent.
			if (m_Changed != changed)
			{
				m_Changed = changed;
				if (OnChanged != null)
					OnChanged(this, m_Changed);
				if (m_VariableWriter != null)
					m_VariableWriter.OnChanged(this, m_Changed);
			}
		}

		//---------------------------------------------------------------------
		// IBaseVariableManager interface implementations
		//---------------------------------------------------------------------
		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		//---------------------------------------------------------------------
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			int id = 0;
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;
			// AT_UNKNOWN means no access type was resolved, so the parent container's type is
			// taken; setting AccessType assigns it directly.
			if (m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(Parent);
			if (m_SDKVariable != "")
			{
				id =  SDKComponentObserverDesc.GetNextId();
				// Kept so DoOnUpdate can tell main-variable updates from validation-variable
				// updates; without a variable name it stays 0, which the counter, starting at 1,
				// does not hand out.
				m_SDKVariableId = id;
				AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, id,
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE,
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING,
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY,
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE));
			}
			// The validation variable is observed for its value only, and its updates go to the
			// reply branch of DoOnUpdate.
			if (m_SDKValidateVariable != "")
			{
				id =  SDKComponentObserverDesc.GetNextId();
				AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKValidateVariable,m_ObserverCallbackHelper, id, 
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE));
			}
		}

		//---------------------------------------------------------------------
		void IBaseVariableManager.Lock()
		{
			// Lock and Unlock only toggle m_bLocked; UpdateLockStatus combines it with the
			// read-only flag.
			m_bLocked = true;
			UpdateLockStatus();
		}

		//---------------------------------------------------------------------
		void IBaseVariableManager.Unlock()
		{
			m_bLocked = false;
			UpdateLockStatus();
		}
		
		//---------------------------------------------------------------------
		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// With only two observers registered, any other id is the validation variable.
			if (iVariable == m_SDKVariableId)
			{
				switch (enObserver)
				{
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
						// A backend value first discards any unsaved edit outside AutoWrite, then
						// sets the text with m_ChangeBlocked on so OnTextChanged does not count it
						// as an edit; m_Value then holds the translated text as the revert point.
						DiscardUnsavedChanges();
						m_ChangeBlocked = true;
						this.Text = TranslateReadValue(newValue.ToString());
						m_ChangeBlocked = false;
						m_Value = this.Text;
						break;
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
						// With UseHandling off, handling updates are ignored and only the Handling
						// property or a lock changes the read-only state.
						if (m_UseHandling)
						{
							if ((enumHandling)newValue == enumHandling.ReadOnly)
							{
								m_bReadonly = true;
								UpdateLockStatus();
							}
							else
							{
								m_bReadonly = false;
								UpdateLockStatus();
							}
						}
						break;
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
						// With UseValidity off, visibility is not driven by the backend.
						if (m_UseValidity)
							Visible = Convert.ToBoolean(newValue);
						break;
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
						// by default it is assumed that the new value signals a to be written
						// state. This feature has to be switched of with the property
						if (ControlWriteValueMode != enumWriteValueMode.EnterKeyTrigger)
						{
							// In EnterKeyTrigger mode the colour is left alone. Otherwise WARNING,
							// when ShowToBeWrittenState is on, uses the to-be-written colour, and
							// any other state restores the default fore colour.
							if (m_ShowToBeWrittenState && (enumSDKObserverStatusType)newValue == enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING)
								this.ForeColor = CConsts.CCOLOR_TOBEWRITTEN;
							else
								this.ForeColor = m_DefForeColor;
						}
						break;

				}
			}
			else
			{
				// currently we use SDK variables and command addressing.
				// if the SDK variable has a value that is less that the minimum
				// value that can be written, we have a special BC function to manage that
				// The text box constructs an msg that in that case will be send to the module and
				// will set the actual value in the box 
				string strValue = newValue.ToString();
				// NextString takes strValue by reference. The text is set to strValue as those two
				// calls leave it, and only when the first token is UPDATE and the second matches
				// VariableName. Unlike the VALUE case, m_Value is not updated, so a later revert
				// returns to the last VALUE update.
				if (CToolFunctions.NextString(ref strValue, ":") == "UPDATE")
				{
					if (CToolFunctions.NextString(ref strValue, "=") == m_SDKVariable)
					{
						m_ChangeBlocked = true;
						this.Text = strValue;
						m_ChangeBlocked = false;
					}
				}
			}

		}

		//---------------------------------------------------------------------
		private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
		/// <summary>
		/// Observer callbacks may come from another thread; the update is queued with BeginInvoke
		/// when needed, and it is dropped once the control is disposed.
		/// </summary>
		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				DoOnUpdateDelegate dlgt = new DoOnUpdateDelegate(this.DoOnUpdate);
				BeginInvoke(dlgt, new object[] {iVariable, enObserver, newValue});
			}
			else
				DoOnUpdate(iVariable, enObserver, newValue);
		}

		//---------------------------------------------------------------------
		// IBaseVariable interface implementations
		//---------------------------------------------------------------------
		[DefaultValue(true)]
			public bool UseHandling
		{
			get
			{
				return m_UseHandling;
			}
			set
			{
				m_UseHandling = value;
			}
		}
		
		//---------------------------------------------------------------------
		[DefaultValue(enumHandling.ReadWrite)]
			public enumHandling Handling
		{
			get
			{
				// Reflects only m_bReadonly, so a lock alone does not make this report ReadOnly.
				if (m_bReadonly)
					return enumHandling.ReadOnly;
				return enumHandling.ReadWrite;
			}
			set
			{
				// Applied at once through UpdateLockStatus; a later backend handling update
				// overrides it while UseHandling is on.
				if (value == enumHandling.ReadOnly)
					m_bReadonly = true;
				else 
					m_bReadonly = false;				
				UpdateLockStatus();
			}
		}

		//---------------------------------------------------------------------
		public bool ValidateVariable()
		{
			// Example: with VariableName "Speed", text "42" and one additional variable "Max"
			// whose current value is 100, the validation variable receives
			// "VALIDATE:Speed=42|Max=100". Additional variables whose value the display manager
			// cannot supply are left out. With no validation variable named, nothing is written
			// and false is returned.
			bool bResult = false;
			// if we want to validate the value, we have to build a specific validation string
			if (m_SDKValidateVariable != "")
			{
				string strValue = "VALIDATE:" + m_SDKVariable + "=" + this.Text;
				if (m_AdditionalValidateVariables != null)
				{
					object addvalue = null;
					for (int i = 0; i < m_AdditionalValidateVariables.Length; i++)
					{
						if (m_DisplayManager.GetCurrentValue(m_AdditionalValidateVariables[i],ref addvalue))
							strValue += "|" + m_AdditionalValidateVariables[i] + "=" + addvalue.ToString();
					}
				}
				// catch values of variables that should be actualised during
				// validation (e.g. current value max value,...._
				m_VariableWriter.WriteVariable(m_UsedSDKAccessType, (m_DisplayManager != null ? m_DisplayManager.WriteMenuName : ""), 
					m_SDKValidateVariable, strValue);
				bResult = true;
			}
			return bResult;
		}

		//---------------------------------------------------------------------
		public string VariableName
		{
			get
			{
				// Read once by InitializeControl; later changes do not re-register the observer.
				return m_SDKVariable;
			}
			set
			{
				m_SDKVariable = value;
			}
		}

		//---------------------------------------------------------------------
		public SDKTYPELIBLib.enumSDKAccessType AccessType
		{
			get
			{
				return m_SDKAccessType;
			}
			set
			{
				// Sets both the configured and the effective access type, so InitializeControl
				// keeps any value other than AT_UNKNOWN.
				m_SDKAccessType = value;
				m_UsedSDKAccessType = value;
			}
		}
		//---------------------------------------------------------------------
		[DefaultValue(true)]
			public bool ShowToBeWrittenState
		{
			get
			{
				return m_ShowToBeWrittenState;
			}
			set
			{
				m_ShowToBeWrittenState = value;
			}
		}
		//---------------------------------------------------------------------
		public enumSDKLabelUsage LabelUsage
		{
			get
			{
				// currently not supported
				return  enumSDKLabelUsage.Text;
			}
			set
			{
				// currently not supported
			}
		}
		//---------------------------------------------------------------------
		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
			public enumWriteValueMode WriteValueMode
		{
			get
			{
				// UseContainerSetting, the default, is resolved through ControlWriteValueMode.
				return m_WriteValueMode;
			}	
			set
			{
				m_WriteValueMode = value;
			}
		}
		//---------------------------------------------------------------------
		public bool WriteValue()
		{
			// Writes only when an edit is pending and a writer exists; otherwise it returns true
			// because nothing is due. The text passes through TranslateWriteValue and the writer's
			// result is returned. The marking (tooltip in EnterKeyTrigger, bold font otherwise)
			// and the changed flag are cleared whatever that result is.
			bool bResult = false;
			if (m_Changed && m_VariableWriter != null)
			{
				bResult = m_VariableWriter.WriteVariable(m_UsedSDKAccessType, (m_DisplayManager != null ? m_DisplayManager.WriteMenuName : ""),
					m_SDKVariable, TranslateWriteValue(this.Text));
				if (ControlWriteValueMode == enumWriteValueMode.EnterKeyTrigger)
				{
					if (m_DisplayManager != null && m_DisplayManager.ToolTipManager != null)
						m_DisplayManager.ToolTipManager.SetStaticToolTip(this, ToolTipInfo.Empty, ToolTipStaticPosition.Bottom);
				}
				else
					this.Font = new Font(this.Font, FontStyle.Regular);

				SetChanged(false);
			}
			else
				bResult = true;
			return bResult;
		}
		//---------------------------------------------------------------------
		public bool UseValidity
		{
			get
			{
				return m_UseValidity;
			}
			set
			{
				m_UseValidity = value;
			}
		}
		//---------------------------------------------------------------------
		public bool DiscardUnsavedChanges()
		{
			bool bResult = false;
			// Does nothing and returns false in AutoWrite or with no pending edit. Otherwise it
			// restores m_Value with m_ChangeBlocked set, removes the marking, clears the changed
			// flag and cancels the pending validation.
			if ((ControlWriteValueMode != enumWriteValueMode.AutoWrite)	&& m_Changed)
			{
				if (this.Text != m_Value)
				{
					m_ChangeBlocked = true;
					this.Text = m_Value;
					m_ChangeBlocked = false;
				}
				if (ControlWriteValueMode == enumWriteValueMode.EnterKeyTrigger)
				{
					if (m_DisplayManager != null && m_DisplayManager.ToolTipManager != null)
						m_DisplayManager.ToolTipManager.SetStaticToolTip(this, ToolTipInfo.Empty, ToolTipStaticPosition.Bottom);
				}
				else
					this.Font = new Font(this.Font, FontStyle.Regular);
				SetChanged(false);
				m_Validate = false;
				bResult = true;
			}
			return bResult;
		}
		//---------------------------------------------------------------------
		public bool GetValue(ref object value)
		{
			// Returns the current text, including any unsaved edit, not the last backend value.
			value = this.Text;
			return true;
		}
		//---------------------------------------------------------------------
		public bool SetValue(object value)
		{
			// unsupported feature
			return false;
		}

		//---------------------------------------------------------------------
		public string ValidCharacters
		{
			// An empty string turns off the character check in OnTextChanged.
			get
			{	return m_ValidCharacters;	}
			set
			{	m_ValidCharacters = value;	}
		}
		//---------------------------------------------------------------------
		public Color ReadOnlyBackColor
		{
			// Color.Empty, the default, makes the locked or read-only state borrow the parent's
			// back colour.
			get
			{	return m_ReadonlyBackColor;	}
			set
			{	m_ReadonlyBackColor = value;	}
		}
		//---------------------------------------------------------------------
		public string ValidationVariableName
		{
			// Read by InitializeControl to register the second observer and by ValidateVariable to
			// decide whether to send anything.
			get
			{	return m_SDKValidateVariable;	}
			set
			{	m_SDKValidateVariable = value;	}
		}

		//---------------------------------------------------------------------
		public void SetAdditionalValidationVariables(string[] variables)
		{
			// Each name is resolved through the display manager each time a validation string is
			// built.
			m_AdditionalValidateVariables = variables;
		}
			
		//---------------------------------------------------------------------
		// private region
		//---------------------------------------------------------------------
		private string m_SDKVariable = "";
		private string m_SDKValidateVariable = "";
		private string [] m_AdditionalValidateVariables = null;
		private SDKTYPELIBLib.enumSDKAccessType m_SDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private SDKTYPELIBLib.enumSDKAccessType m_UsedSDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private int		m_SDKVariableId = 0;
		private IXPComponentManager	m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		private enumWriteValueMode m_WriteValueMode = enumWriteValueMode.UseContainerSetting;
		// if true the value is changed and must be wrote
		private bool m_Changed = false;
		/// <summary>
		/// Set by each accepted edit and cleared when ValidateAndWriteValue sends a validation or
		/// an edit is discarded.
		/// </summary>
		private bool m_Validate = false;
		// used to prevent events if the text should be changed by application
		private bool m_ChangeBlocked = false;
		private Color m_ReadonlyBackColor = Color.Empty;
		private string m_ValidCharacters = "";
		private bool m_bReadonly = false;
		private bool m_bLocked = false;
		private bool m_UseValidity = true;
		// old value of control
		private string m_Value = "";
		private bool m_UseHandling = true;
		private bool m_ShowToBeWrittenState = true;
		private System.Collections.ArrayList		m_SdkIdList = null;
		private Classes.ObserverCallbackHelper		m_ObserverCallbackHelper = null;

		//---------------------------------------------------------------------
		private enumWriteValueMode ControlWriteValueMode
		{
			// Resolves UseContainerSetting to the display manager's default, or to AutoWrite while
			// no display manager is attached, as before InitializeControl; explicit modes are
			// returned unchanged.
			get
			{
				enumWriteValueMode mode = m_WriteValueMode;
				if (m_WriteValueMode == enumWriteValueMode.UseContainerSetting)
				{
					if (m_DisplayManager != null)
						mode = m_DisplayManager.DefaultWriteValueMode;
					else
						mode = enumWriteValueMode.AutoWrite;
				}
				return mode;
			}
		}
		//---------------------------------------------------------------------
		private void ValidateAndWriteValue(bool enterkeyflag)
		{
			// A pending validation is sent before the write or revert. In AutoWrite the write
			// happens whatever enterkeyflag says, and any other mode neither writes nor reverts.
			if (m_Validate && m_VariableWriter != null)
			{
				m_Validate = false;
				ValidateVariable();
			}
			switch (ControlWriteValueMode)
			{
				case enumWriteValueMode.AutoWrite:
					WriteValue();
					break;
				case enumWriteValueMode.EnterKeyTrigger:
					if (enterkeyflag)
						WriteValue();
					else
						DiscardUnsavedChanges();
					break;
			}
		}
		//---------------------------------------------------------------------
		private void UpdateLockStatus()
		{
			// disable control if one lock flag is set
			if (m_bReadonly || m_bLocked)
			{
				// Locked or read-only state uses ReadOnlyBackColor, or the parent's colour when
				// that is Color.Empty, leaving the colour unchanged without a parent. Unlocking
				// restores the values captured in the constructor.
				if (m_ReadonlyBackColor == Color.Empty)
				{
					if (Parent != null)
						BackColor = Parent.BackColor;
				}
				else
					BackColor = m_ReadonlyBackColor;
				TabStop = false;
				ReadOnly = true;
			}
			else
			{
				BackColor = m_DefBackColor;
				TabStop = m_DefTabStop;
				ReadOnly = false;
			}
		}
		//---------------------------------------------------------------------
		// Event functions
		//---------------------------------------------------------------------
		protected override void OnLeave(System.EventArgs e)
		{	
			// Leaving writes in AutoWrite and reverts in EnterKeyTrigger. WndProc makes the same
			// call on WM_KILLFOCUS, so both may run for one focus change, and whichever runs
			// second finds nothing pending.
			ValidateAndWriteValue(false);
			base.OnLeave (e);
		}
		//---------------------------------------------------------------------
		protected override void WndProc(ref Message m)
		{
			const int WM_KILLFOCUS = 0x0008;   // control is about to lose the focus
			switch (m.Msg)
			{
				case WM_KILLFOCUS:
					ValidateAndWriteValue(false);
					break;
				default:
					break;
			}
			base.WndProc (ref m);
		}
		//---------------------------------------------------------------------
		protected override void OnTextChanged(EventArgs e)
		{
			// Text set by the code with m_ChangeBlocked on skips all edit tracking, though the
			// base TextChanged event still runs.
			if (!m_ChangeBlocked)
			{
				bool textOk = true;
				if (m_ValidCharacters != "")
				{
					// ValidateControlText may change the text itself, so the block keeps that
					// change from re-entering this logic; rejected text moves the caret to the
					// end.
					m_ChangeBlocked = true;
					textOk = CToolFunctions.ValidateControlText(this, m_ValidCharacters);
					if (!textOk)
						SelectionStart = Text.Length;
					m_ChangeBlocked = false;
				}
				if (textOk)
				{
					// Only the first accepted edit marks the control, with a bold font or, in
					// EnterKeyTrigger, the Enter-key tooltip.
					if (!m_Changed)
					{
						SetChanged(true);
						if (ControlWriteValueMode == 	enumWriteValueMode.EnterKeyTrigger)
						{
							if (m_DisplayManager != null && m_DisplayManager.ToolTipManager != null)
								m_DisplayManager.ToolTipManager.SetStaticToolTip(this, new ToolTipInfo(m_DisplayManager.KeyEnterTooltip), ToolTipStaticPosition.Bottom);
						}
						else
							this.Font = new Font(this.Font, FontStyle.Bold);
							
					}
					else
					{
						// special procedure: required to handle correctly num,edits using the slider as reset the backend sends value again
						// after write, therefore the changed status should eb removed and the normal font must apply
						if (m_Value == this.Text)	// matches the back set value (after verification)
							DiscardUnsavedChanges();
					}


					// Set even when the edit was just reverted to the backend value, so the next
					// ValidateAndWriteValue sends a validation request.
					m_Validate = true;
				}
			}
			base.OnTextChanged (e);
		}
		//---------------------------------------------------------------------
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				case CConsts.CKEY_ENTER:
					// Enter runs the write path; in modes other than the two listed below the key
					// still goes on unhandled.
					ValidateAndWriteValue(true);
					switch (ControlWriteValueMode)
					{
						case enumWriteValueMode.AutoWrite:	// write and mark as handled, otherwise the beep will be issued
						case enumWriteValueMode.EnterKeyTrigger:	// write and mark as handled, otherwise the beep will be issued
							e.Handled = true;
							break;
					}
					break;
				case CConsts.CKEY_ESCAPE:
					// Escape reverts only in EnterKeyTrigger; in other modes it passes through
					// unchanged.
					if (ControlWriteValueMode == enumWriteValueMode.EnterKeyTrigger)	// discard text changes
					{
						DiscardUnsavedChanges();
						e.Handled = true;
					}
					break;
			}

			base.OnKeyPress (e);
		}
		//---------------------------------------------------------------------
		protected override void OnParentBackColorChanged(EventArgs e)
		{
			// Re-applies the lock colouring so a locked box that borrows the parent's colour
			// follows the new colour.
			UpdateLockStatus();
		}

		//---------------------------------------------------------------------
		// Optional Translation functions, needed to translate I/O values if
		// control used with e.g. enumerated types
		//---------------------------------------------------------------------
		protected virtual string TranslateWriteValue(string text)
		{
			// do nothing
			return text;
		}
		//---------------------------------------------------------------------
		protected virtual string TranslateReadValue(string text)
		{
			// do nothing
			return text;
		}
	}
}
