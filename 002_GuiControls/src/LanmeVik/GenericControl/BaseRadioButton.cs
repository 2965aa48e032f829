/*
 * Binds one radio button to an integer variable: the button is checked when the variable's value
 * equals CheckValue, and checking it by hand marks a pending change that is written as CheckValue.
 * InitializeControl registers a standard-attribute observer and, depending on LabelType, a
 * label-module observer whose enum item list supplies the button text. Both callback paths marshal
 * to the UI thread before updating state. m_ChangeBlocked separates programmatic changes of
 * Checked from user clicks in OnCheckedChanged, while m_Value remembers whether the variable
 * currently selects this button. WriteValue and DiscardUnsavedChanges use m_Value to settle a
 * pending change, and SetChanged reports each change of the flag to subscribers and to the
 * variable writer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SDKTYPELIBLib;
using VelmeVel;
using LanmeVik.Classes;

namespace LanmeVik.GenericControl
{
	[ComVisibleAttribute(false)]
	public class BaseRadioButton : System.Windows.Forms.RadioButton , IBaseVariableManager, IBaseVariable
	{
		#region Methods and Properties

		/// <summary>
		/// Konstruktor
		/// </summary>
		public BaseRadioButton()
		{
			InitializeComponent();

			// The initial foreground color is saved so the TOBEWRITTENSTATE handler can restore it
			// when the warning state clears.
			m_DefForeColor = this.ForeColor;

			m_SdkIdList = new ArrayList();
			// Two callbacks are given: standard attribute updates go to OnObserverUpdate and
			// label-module updates to OnLabelObserverUpdate.
			m_ObserverCallbackHelper = new ObserverCallbackHelper( new OnObserverUpdateDelegate(OnObserverUpdate), new OnLabelObserverUpdateDelegate(OnLabelObserverUpdate) );
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// A pending change is written before the observers are removed and
				// m_VariableWriter is cleared, since WriteValue needs the writer.
				if(m_VariableWriter != null && this.ControlWriteValueMode == enumWriteValueMode.AutoWrite)
					this.WriteValue();


				if(m_ComponentManager != null && m_SdkIdList != null)
				{
					for(int i=0; i < m_SdkIdList.Count; i++)
						m_ComponentManager.RemoveComponent( (string)m_SdkIdList[i] );
				}

				if(m_ObserverCallbackHelper != null)
					m_ObserverCallbackHelper.Dispose();

				if(components != null)
				{
					components.Dispose();
				}
			}

			m_SdkIdList				= null;
			m_ObserverCallbackHelper= null;
			m_VariableWriter		= null;
			m_ComponentManager		= null;
			m_DisplayManager		= null;
			m_ItemDataList			= null;
			m_ItemLabelList			= null;

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion

		#region Member functions

		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager,IBaseVariableWriter variablewriter)
		{
			// bAdd decides whether the label type adds one attribute at the front of the
			// observer's list; it is cleared only in the default case.
			bool bAdd = true;
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;

			if(m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(this.Parent);

			if(m_SDKVariable != "")
			{
				int iAdd = 0;

				enumSDKStdAttributeObserver SDKLabelType;
				// Unit maps to UNIT, Value and ValueEnum map to VALUE; every other label type,
				// including the default Label, takes the default branch.
				switch (m_SDKLabelType)
				{
					case EnumBaseLabelType.Unit:
						SDKLabelType = enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT;
						break;
					case EnumBaseLabelType.Value:
					case EnumBaseLabelType.ValueEnum:
						SDKLabelType = enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE;
						break;
					default:
						bAdd = false;
						SDKLabelType = enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL;
						break;
				}


				// The id becomes both the component-manager key and the iVariable value passed
				// back in callbacks.
				iAdd = SDKComponentObserverDesc.GetNextId();
				if(bAdd)
				{
					AddObserver(iAdd, new CWSingleObserver( m_UsedSDKAccessType, m_SDKVariable,
						m_ObserverCallbackHelper, iAdd, new enumSDKStdAttributeObserver[5] 
						{
							SDKLabelType, 
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY, 
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, 
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING,
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE
						}));
				}
				else
				{
					AddObserver(iAdd, new CWSingleObserver( m_UsedSDKAccessType, m_SDKVariable,
						m_ObserverCallbackHelper, iAdd, new enumSDKStdAttributeObserver[4] 
						{ 
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY, 
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, 
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING,
							enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE
						}));
				}

				// Label and ValueEnum also need a label-module observer, which uses its own id and
				// m_Scope; only ValueEnum also requests the enum item list used to set the button
				// text.
				if(m_SDKLabelType == EnumBaseLabelType.ValueEnum || m_SDKLabelType == EnumBaseLabelType.Label)
				{
					iAdd = SDKComponentObserverDesc.GetNextId();
					if(m_SDKLabelType == EnumBaseLabelType.ValueEnum)
					{
						AddObserver(iAdd, new CWLabelModuleObserver( m_UsedSDKAccessType, m_Scope, m_SDKVariable,
							m_ObserverCallbackHelper, iAdd, new enumLabelModuleObserverType[2] 
						{ 
							enumLabelModuleObserverType.Label, enumLabelModuleObserverType.EnumItemList
						}));
					}
					else
					{
						AddObserver(iAdd, new CWLabelModuleObserver( m_UsedSDKAccessType, m_Scope, m_SDKVariable,
							m_ObserverCallbackHelper, iAdd, new enumLabelModuleObserverType[1] 
						{ 
							enumLabelModuleObserverType.Label
						}));
					}
				}

			}
		}


		void IBaseVariableManager.Lock()
		{
			m_bLocked = true;
			updateLockStatus();
		}


		void IBaseVariableManager.Unlock()
		{
			m_bLocked = false;
			updateLockStatus();
		}


		private delegate void DoOnUpdateDelegate( int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue);

		/// <summary>
		/// Implements Callback from XPComponents
		/// </summary>
		/// <param name="iVariable">ObserverId, equals to an id from SDKComponentObserverValue</param>
		/// <param name="enObserver">Observer ENUM-Type</param>
		/// <param name="newValue">new Value of Observed Variable</param>
		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue)
		{
			switch (enObserver)
			{
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT:
					this.Text = newValue.ToString();
					break;
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
					// m_ChangeBlocked stops OnCheckedChanged from treating this programmatic check
					// as a user edit.
					m_ChangeBlocked = true;
					// For example, with CheckValue 2 a variable value of 2 checks this button and
					// any other value unchecks it.
					this.Checked = Convert.ToInt32(newValue) == this.m_CheckValue;
					m_ChangeBlocked = false;
					// m_Value stores whether the variable itself selects this button, independent
					// of later clicks.
					m_Value = this.Checked;
					break;
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
					// The handling attribute sets the read-only flag only while UseHandling is
					// true; the flag and Lock both feed updateLockStatus.
					if(m_UseHandling)
						if((int)newValue==(int)enumSDKVariableHandling.SDKReadOnly)
						{
							m_bReadonly = true;
							updateLockStatus();
						}
						else
						{
							m_bReadonly = false;
							updateLockStatus();
						}
					break;
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
					if(m_UseValidity)
						this.Visible = Convert.ToBoolean(newValue);
					break;
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
					// When ShowToBeWrittenState is true, the WARNING status paints the text in the
					// to-be-written color and any other status restores the saved color.
					if(m_ShowToBeWrittenState)
						if((enumSDKObserverStatusType)newValue == enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING)
							this.ForeColor = CConsts.CCOLOR_TOBEWRITTEN;
						else
							this.ForeColor = m_DefForeColor;
					break;
			}
		}


		/// <summary>
		/// Observer Callback
		/// </summary>
		/// <param name="iVariable"></param>
		/// <param name="enObserver"></param>
		/// <param name="newValue"></param>
		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue)
		{
			if(!this.IsDisposed)
				if(this.InvokeRequired)
					this.BeginInvoke (new DoOnUpdateDelegate(DoOnUpdate), new object[] { iVariable, enObserver, newValue });
				else
					DoOnUpdate(iVariable, enObserver, newValue);
		}



		private delegate void DoOnUpdateLabelModuleDelegate( int iVariable, enumLabelModuleObserverType enObserver, Object newValue);

		/// <summary>
		/// Implements Callback from XPComponents
		/// </summary>
		/// <param name="iVariable">ObserverId, equals to an id from SDKComponentObserverValue</param>
		/// <param name="enObserver">Observer ENUM-Type</param>
		/// <param name="newValue">new Value of Observed Variable</param>
		private void DoOnUpdateLabelModule(int iVariable, enumLabelModuleObserverType enObserver, Object newValue)
		{
			switch (enObserver)
			{
				case enumLabelModuleObserverType.Label:
					// A label update is passed on to DoOnUpdate as a LABEL attribute.
					DoOnUpdate(iVariable, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL, newValue);
					break;

				case enumLabelModuleObserverType.EnumItemList:
                    {
                        // The list is read twice: first to count the '|'-separated items and size
                        // both arrays, then to fill them.
                        int iCount = 0;
                        String strTemp, strValue;
                        for (strTemp = (String)newValue; strTemp != ""; CToolFunctions.NextString(ref strTemp, "|"))
                            iCount++;

                        m_ItemLabelList = new String[iCount];
                        m_ItemDataList = new int[iCount];
                        iCount = 0;
                        for (strTemp = (String)newValue; strTemp != ""; )
                        {
                            strValue = CToolFunctions.NextString(ref strTemp, "|");
                            // Each item is split at '=' into an integer before it and a label
                            // after it; for 0=Off|1=On the arrays become {0,1} and {Off,On}.
                            m_ItemDataList[iCount] = CToolFunctions.ToInt(CToolFunctions.NextString(ref strValue, "="));
                            m_ItemLabelList[iCount] = strValue;
                            iCount++;
                        }

                        //check again m_CheckValue in Range
                        for (int i = 0; i < m_ItemDataList.Length; i++)
                        {
                            // The text of the first entry whose number equals CheckValue is shown;
                            // if none matches, Text keeps its current value.
                            if (m_ItemDataList[i] == m_CheckValue)
                            {
                                this.Text = m_ItemLabelList[i];
                                break;
                            }
                        }

                    }
					break;
			}
		}

		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, Object newValue)
		{
			// Label-module updates are marshalled the same way as standard updates and dropped
			// after disposal.
			if(!this.IsDisposed)
				if(this.InvokeRequired)
					this.BeginInvoke (new DoOnUpdateLabelModuleDelegate(DoOnUpdateLabelModule), new object[] { iVariable, enObserver, newValue });
				else
					DoOnUpdateLabelModule(iVariable, enObserver, newValue);
		}


		#region IBaseVariable

		/// <summary>
		/// Sets if the Handing state of the control should be used or if the Handling should be ignored
		/// </summary>
		[DefaultValue(true)]
		public bool UseHandling { get { return m_UseHandling; } set { m_UseHandling = value; } }


		/// <summary>
		/// Sets Readonly Status of Control (when UseHandling == true)
		/// </summary>
		[DefaultValue(enumHandling.ReadWrite)]
        new public enumHandling Handling
		{
			// Handling reflects m_bReadonly, which the HANDLING observer can also change, and
			// setting it updates Enabled right away.
			get
			{
				if(m_bReadonly)
					return  enumHandling.ReadOnly; 
				else
					return  enumHandling.ReadWrite;
			}
			set		
			{ 	
				if(value == enumHandling.ReadOnly)
					m_bReadonly = true;
				else
					m_bReadonly = false;

				updateLockStatus();
			}
		}       
    
		/// <summary>
		/// Subscribers are stored in m_OnChanged; SetChanged calls them each time the
		/// pending-change flag flips.
		/// </summary>
		public event DelegateOnChanged OnChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				this.m_OnChanged += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_OnChanged -= value;
			}
		}


		public bool ValidateVariable()
		{
			return false;
		}

		public string VariableName
		{
			get	{ return m_SDKVariable;	}
			set	{ m_SDKVariable = value; }
		}

		public enumSDKAccessType AccessType
		{
			get	{ return m_SDKAccessType; }
			set	
			{ 	
				m_SDKAccessType = value; 
				m_UsedSDKAccessType = value;
			}
		}
		

		[DefaultValue(true)]
		public bool ShowToBeWrittenState
		{
			get { return m_ShowToBeWrittenState; }
			set	{ m_ShowToBeWrittenState = value; }
		}

		public enumSDKLabelUsage LabelUsage
		{
			get { return m_SDKLabelUsage;  }
			set	{ m_SDKLabelUsage = value; }
		}

		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode
		{
			get { return m_WriteValueMode; }
			set { m_WriteValueMode = value; }
		}

		public bool WriteValue()
		{
			bool bRet = false;
			// With no pending change or no writer, nothing is written and the result is true.
			if(m_Changed && m_VariableWriter != null)
			{
				this.Font = new Font(this.Font, FontStyle.Regular);

				// Only a checked button writes, and the value written is its CheckValue; an
				// unchecked button with a pending change just clears the flag, leaving the checked
				// button of the group to write.
				if(this.Checked)
					bRet = m_VariableWriter.WriteVariable(m_UsedSDKAccessType, (m_DisplayManager != null ? m_DisplayManager.WriteMenuName : ""), m_SDKVariable, m_CheckValue);

                // Always reset modified flag, even if write value failed
                SetChanged(false, true);
			}
			else 
				bRet = true;

			return bRet; 
		}

		/// <summary>
		/// Sets if the Valitity state of the control is respected
		/// </summary>
		public bool UseValidity { get { return m_UseValidity; } set { m_UseValidity = value; } }

		public bool DiscardUnsavedChanges()
		{
			bool bRet = false;
			// In AutoWrite mode changes are written at once, so there is nothing to discard and
			// the result is false.
			if(this.ControlWriteValueMode != enumWriteValueMode.AutoWrite)
			{
				if(m_Changed)
				{
					// If the variable selects this button, it is checked again without raising a
					// change.
					if(m_Value)
					{
						m_ChangeBlocked = true;
						Checked = m_Value;
						m_ChangeBlocked = false;
					}
					else if(this.Parent != null)
					{
						// the radio button of the group that shows the variable's value takes the check back
						foreach(Control sibling in this.Parent.Controls)
						{
							BaseRadioButton radio = sibling as BaseRadioButton;
							if(radio != null && radio.m_Value && radio.m_SDKVariable == m_SDKVariable)
							{
								// Both buttons are blocked while the check moves, so neither
								// OnCheckedChanged treats it as a user edit.
								m_ChangeBlocked = radio.m_ChangeBlocked = true;
								radio.Checked = true;
								m_ChangeBlocked = radio.m_ChangeBlocked = false;
							}
						}
					}

					this.Font = new Font(this.Font, FontStyle.Regular);
					// The flag is cleared with events, so subscribers and the writer learn that
					// the change is gone.
					SetChanged(false, true);
					bRet = true;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Gets value of the control (pointer to local object)
		/// </summary>
		/// <param name="value">returned data or Unsaved data</param>
		/// <returns> <c>true</c> if value is valid</returns>
		public bool GetValue(ref Object value)
		{
			bool bRet = false;
			// Only the checked button reports a value; an unchecked one leaves the argument
			// untouched and returns false.
			if(this.Checked)
			{
				value = m_CheckValue; 
				bRet = true;
			}

			return bRet;
		}

		/// <summary>
		/// Sets value of the control (pointer to local object)
		/// </summary>
		/// <param name="value">new value</param>
		/// <returns> <c>true</c> if value is accepted</returns>
		public bool SetValue(Object value)
		{
			return false;
		}
		#endregion

		#region Overrides
		protected override void OnCheckedChanged(EventArgs e)
		{
			if(m_ChangeBlocked == false)
			{
				// The first user check marks a pending change in bold and writes at once in
				// AutoWrite mode.
				if(m_Changed == false)
				{
					if(base.Checked)
					{
						SetChanged(true, true);
						this.Font = new Font(this.Font, FontStyle.Bold);
						if(this.ControlWriteValueMode == enumWriteValueMode.AutoWrite)
							WriteValue();
					}
					else
					{
						// A button unchecked because another one of the group was clicked clears
						// its flag without raising events.
						SetChanged(false, false);
						this.Font = new Font(this.Font, FontStyle.Regular);
					}
				}
				else if(m_Value == base.Checked)
				{
					DiscardUnsavedChanges();
				}
			}

			base.OnCheckedChanged (e);
		}

		protected override void OnParentBackColorChanged(EventArgs e)
		{
			base.OnParentBackColorChanged (e);
			// The back color follows the parent each time the parent's back color changes.
			if(this.Parent != null)
				this.BackColor = this.Parent.BackColor;
		}
		#endregion

		#region Internal functions
		void AddObserver(int id, IXPComponent comp) 
		{
			string key = id.ToString();
			m_SdkIdList.Add(key);
			m_ComponentManager.AddComponent(key, comp);
		}


		/// <summary>
		/// Set Changed Flag 
		/// </summary>
		/// <param name="changed"></param>
		/// <param name="doevents"></param>
		private void SetChanged(bool changed, bool doevents)
		{
			// Nothing happens when the flag already has the requested value, so repeated calls
			// raise no duplicate events.
			if(m_Changed != changed)
			{
				m_Changed = changed;
				if(doevents)
				{
					if(m_OnChanged != null)
						m_OnChanged(this, m_Changed);
					
					if(m_VariableWriter != null)
						m_VariableWriter.OnChanged(this, m_Changed);
				}
			}
		}

		/// <summary>
		/// ControlWriteValueMode
		/// </summary>
		private enumWriteValueMode ControlWriteValueMode
		{
			get
			{
				// UseContainerSetting resolves to the display manager's default mode, or to
				// AutoWrite when no display manager is set.
				enumWriteValueMode retMode = m_WriteValueMode;
				if(m_WriteValueMode == enumWriteValueMode.UseContainerSetting)
				{
					if(m_DisplayManager != null)
						retMode = m_DisplayManager.DefaultWriteValueMode;
					else
						retMode = enumWriteValueMode.AutoWrite;
				}
				return retMode;
			}
		}
		#endregion

		#region Properties		
		private void updateLockStatus()
		{
			// Locked or read-only disables the control; it is enabled only when both flags are
			// clear.
			if(m_bReadonly || m_bLocked)
				this.Enabled = false;
			else
				this.Enabled = true;
		}



		/// <summary>
		/// CheckValue is the variable value this button stands for: it decides Checked on VALUE
		/// updates, is the value WriteValue writes, and selects the button text from the enum list.
		/// </summary>
		public int CheckValue
		{
			get { return m_CheckValue; }
			set { m_CheckValue = value; }
		}

		public EnumBaseLabelType LabelType
		{
			get { return m_SDKLabelType;  }
			set	{ m_SDKLabelType = value; }
		}
		#endregion
		#endregion


		#region Member attributes
		private Color m_DefForeColor;

		private DelegateOnChanged m_OnChanged;
		private String m_SDKVariable = "";
		private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
		private enumSDKAccessType m_UsedSDKAccessType = enumSDKAccessType.AT_MONITORING;
		private enumSDKLabelUsage m_SDKLabelUsage = enumSDKLabelUsage.Text;
		private EnumBaseLabelType m_SDKLabelType = EnumBaseLabelType.Label;
		

		private IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		private enumWriteValueMode m_WriteValueMode = enumWriteValueMode.UseContainerSetting;

		private bool m_Changed = false;
		/// <summary>
		/// Set only around programmatic changes of Checked, including those made on sibling buttons
		/// by DiscardUnsavedChanges.
		/// </summary>
		private bool m_ChangeBlocked = false;	// this member _must_ be used to decide that an event was fired by a programmatically
		
		// for Labellist Observer
		private int[] m_ItemDataList = null;
		private String[] m_ItemLabelList = null;

		private bool m_ShowToBeWrittenState = true;

		private bool m_bReadonly = false;
		private bool m_bLocked = false;

		private int m_CheckValue = 0;
		/// <summary>
		/// m_Scope is passed only to the label-module observer.
		/// </summary>
		private string m_Scope = "GLOBAL";

		private bool m_UseValidity = true;			// Flag if validity should be used
		/// <summary>
		/// m_Value is set only from VALUE updates, so it holds the variable's state rather than the
		/// button's.
		/// </summary>
		private bool m_Value = false;

		private bool m_UseHandling = true;			// Parameter for UseHandling

		/// <summary>
		/// Holds the string keys of all observers added to the component manager, for removal in
		/// Dispose.
		/// </summary>
		private ArrayList m_SdkIdList = null;
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;

		#endregion
	}
}
