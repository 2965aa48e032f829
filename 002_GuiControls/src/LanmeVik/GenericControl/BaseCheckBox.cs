/*
 * Binds a Windows Forms check box to a boolean SDK variable in both directions. InitializeControl
 * registers a label observer, plus a value observer for value, handling, validity and
 * to-be-written state. Their callbacks are moved onto the UI thread and handled in DoOnUpdate,
 * which sets Checked without treating it as a user edit. A user edit marks the box as changed and
 * bold, then either writes at once or waits for WriteValue or DiscardUnsavedChanges, depending on
 * ControlWriteValueMode. Dispose writes any pending auto-write value before it unregisters the
 * observers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;
using LanmeVik.Classes;

namespace LanmeVik.GenericControl
{
	//---------------------------------------------------------
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class BaseCheckBox : System.Windows.Forms.CheckBox , IBaseVariableManager, IBaseVariable
	{
		private System.ComponentModel.Container components = null;
		private string m_SDKVariable = "";
		private string m_Scope = "GLOBAL";
        private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
        private enumSDKAccessType m_UsedSDKAccessType = enumSDKAccessType.AT_MONITORING;
		private enumSDKLabelUsage m_SDKLabelUsage = enumSDKLabelUsage.Text;
		private IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		/// <summary>
		/// The control's own write mode; UseContainerSetting defers to the display manager through
		/// ControlWriteValueMode.
		/// </summary>
		private enumWriteValueMode m_WriteValueMode = enumWriteValueMode.UseContainerSetting;
		private bool m_Changed = false;
		/// <summary>
		/// Set around programmatic changes to Checked so that OnCheckedChanged does not mark them
		/// as user edits or write them back.
		/// </summary>
		private bool m_ChangeBlocked = false;
		private bool m_ShowToBeWrittenState = true;
		/// <summary>
		/// Fore color captured in the constructor and restored when the to-be-written warning ends.
		/// </summary>
		private Color m_DefForeColor;
		private bool m_bReadonly = false;
		private bool m_bLocked = false;
		private bool m_UseValidity = true;
		/// <summary>
		/// Last value received from the value observer; DiscardUnsavedChanges restores Checked to
		/// it.
		/// </summary>
		private bool m_Value = false;
		private bool m_UseHandling = true;
		private bool m_OnlyLabelObserver = false;
		/// <summary>
		/// String keys of every component added through AddObserver, removed from the component
		/// manager in Dispose.
		/// </summary>
		private ArrayList m_SdkIdList = null;
        private ObserverCallbackHelper m_ObserverCallbackHelper = null;

		private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
		private delegate void DoOnUpdateLabelModuleDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);
		//-----------------------------------------------------
		// Construction
		//-----------------------------------------------------
		public BaseCheckBox()
		{
			InitializeComponent();
			m_DefForeColor = this.ForeColor;
            m_SdkIdList = new ArrayList();
            m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(OnObserverUpdate), new OnLabelObserverUpdateDelegate(OnLabelObserverUpdate));
        }
		//-----------------------------------------------------
		// Destruction
		//-----------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
            {
                // The pending value is flushed first, while the writer and observers are still in
                // place. WriteValue does nothing when no edit is pending.
                if (m_VariableWriter != null && ControlWriteValueMode == enumWriteValueMode.AutoWrite)
					 WriteValue();

                if (m_ComponentManager != null && m_SdkIdList != null)
                {
                    for (int i = 0; i < m_SdkIdList.Count; i++)
                        m_ComponentManager.RemoveComponent((string)m_SdkIdList[i]);
                }
                if (m_ObserverCallbackHelper != null)
                    m_ObserverCallbackHelper.Dispose();

                if (components != null)
					components.Dispose();
			}
            m_ObserverCallbackHelper = null;
            m_SdkIdList = null;
            m_VariableWriter = null;
			m_ComponentManager = null;
			m_DisplayManager = null;
			
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Hides Control.Enabled, but only for calls made through a BaseCheckBox reference. Setting
		/// it to false marks the box read-only, and updateLockStatus computes the real enabled
		/// state on base.Enabled so the read-only flag and manager locks combine. The getter
		/// reports only the read-only flag, not the lock.
		/// </summary>
		[DefaultValue(true)]
		public bool Enabled
		{
			get 
			{
				return !m_bReadonly; 
			}
			set 
			{
				m_bReadonly = !value;
				updateLockStatus();
			}
		}
		[DefaultValue("GLOBAL")]
		public string Scope
		{
			get {return m_Scope;}
			set {m_Scope = value;}
		}

		[DefaultValue(false)]
		public bool OnlyLabelObserver
		{
			get { return m_OnlyLabelObserver;}
			set { m_OnlyLabelObserver = value;}
		}
		
		#endregion
		#region IBaseVariableManager Members
		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		/// <summary>
		/// Each call adds new observers with fresh ids, and earlier ones stay registered until
		/// Dispose. A non-null component manager is required whenever VariableName is set.
		/// </summary>
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;

			if (m_OnlyLabelObserver == false)
				CToolFunctions.DebugOut("BaseButton with Valueobserver!");

			if(m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(this.Parent);
			
			if(this.m_SDKVariable != "")
            {
                int id = 0;

                if (m_OnlyLabelObserver == false)
                {
                    id = SDKComponentObserverDesc.GetNextId();
					// Unlike the button, the check box also observes the to-be-written state,
					// which drives the warning fore color.
					AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, id, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE));
                }

                id = SDKComponentObserverDesc.GetNextId();
                // The label observer is registered even when OnlyLabelObserver is set; its updates
                // reach DoOnUpdateLabelModule.
                AddObserver(id, new CWLabelModuleObserver(m_UsedSDKAccessType, m_Scope, this.m_SDKVariable, m_ObserverCallbackHelper, id, enumLabelModuleObserverType.Label));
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
		#endregion
        #region From Observer
		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			switch(enObserver)
			{
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL:
				{
					switch(m_SDKLabelUsage)
					{
						case enumSDKLabelUsage.Text:
							this.Text = newValue.ToString();
							break;
							
						case enumSDKLabelUsage.Tooltip:
							if(m_DisplayManager != null)
								m_DisplayManager.SetTooltip(this, newValue.ToString());
							break;
						
						case enumSDKLabelUsage.TextAndTooltip:
							this.Text = newValue.ToString();
						
							if(m_DisplayManager != null)
								m_DisplayManager.SetTooltip(this, newValue.ToString());
							break;
					}
					break;
				}
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
				{
					// Assigning Checked raises OnCheckedChanged, and the block keeps an incoming
					// value from being marked bold or written back. For example, a newValue of 0
					// sets Checked and m_Value to false and leaves m_Changed as it was.
					m_ChangeBlocked = true;
					this.Checked = Convert.ToBoolean(newValue);
					m_Value = this.Checked;
					m_ChangeBlocked = false;
					break;
				}
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
				{
					if(m_UseHandling)
					{
						// Any handling other than SDKReadOnly clears the read-only flag. While
						// UseHandling is false, the flag keeps whatever Enabled or Handling set.
						if(((enumSDKVariableHandling)newValue ==  enumSDKVariableHandling.SDKReadOnly ))
						{
							m_bReadonly = true;
							updateLockStatus();
						}
						else
						{
							m_bReadonly = false;
							updateLockStatus();
						}
					}
					break;
				}
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
				{
					// An invalid value hides the check box rather than disabling it.
					if(m_UseValidity)
						this.Visible = Convert.ToBoolean(newValue);
					break;
				}
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
				{
					// A WARNING status paints the text in CCOLOR_TOBEWRITTEN, and any other status
					// restores the default fore color.
					if(m_ShowToBeWrittenState)
						if((enumSDKObserverStatusType)newValue == enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING)
							this.ForeColor = CConsts.CCOLOR_TOBEWRITTEN;
						else
							this.ForeColor = m_DefForeColor;
					break;
				}
			}
		}
			
		/// <summary>
		/// May run on the observer's thread. When that is not the UI thread, the update is queued
		/// with BeginInvoke and applied later on the UI thread.
		/// </summary>
		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			if(!this.IsDisposed)
			{
				if(InvokeRequired)
				{
					DoOnUpdateDelegate d = new DoOnUpdateDelegate(DoOnUpdate);
                    BeginInvoke(d, new object[] { iVariable, enObserver, newValue });
				}
				else
					DoOnUpdate(iVariable, enObserver, newValue);
            }
		}

		/// <summary>
		/// Folds label module updates into the LABEL case of DoOnUpdate and ignores the observer
		/// kind.
		/// </summary>
		private void DoOnUpdateLabelModule(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{
			DoOnUpdate(iVariable, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL, newValue);
		}

		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{
			if(!this.IsDisposed)
			{
				if(InvokeRequired)
				{
					DoOnUpdateLabelModuleDelegate d = new DoOnUpdateLabelModuleDelegate(DoOnUpdateLabelModule);
                    BeginInvoke(d, new object[] {iVariable,enObserver,newValue});
				}
				else
					DoOnUpdateLabelModule(iVariable, enObserver, newValue);
			}
		}
        #endregion
        #region IBaseVariableUsage Members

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

		/// <summary>
		/// Shares the read-only flag with Enabled: ReadOnly here is the same as Enabled set to
		/// false.
		/// </summary>
		[DefaultValue(enumHandling.ReadWrite)]
		public enumHandling Handling
		{
			get
			{
				if(m_bReadonly)
					return enumHandling.ReadOnly;
				else
					return enumHandling.ReadWrite;
			}
			set
			{
				if( value == enumHandling.ReadOnly)
					m_bReadonly = true;
				else
					m_bReadonly = false;

				updateLockStatus();
			}
		}
		#endregion
		#region IBaseVariable Members

		/// <summary>
		/// Subscriptions are accepted and dropped, so handlers added here are never called.
		/// </summary>
		event DelegateOnChanged IBaseVariable.OnChanged
		{
			add
			{
			}
			remove
			{
			}
		}

		public bool ValidateVariable() {return false;}

		public string VariableName
		{
			get { return m_SDKVariable;}
			set { m_SDKVariable = value; }
		}
		public enumSDKAccessType AccessType
		{
			get { return m_SDKAccessType;}
			set
			{ 
				m_SDKAccessType = value; 
				m_UsedSDKAccessType = value;
			}
		}
		[DefaultValue(true)]
		public bool ShowToBeWrittenState
		{
			get { return m_ShowToBeWrittenState;}
			set { m_ShowToBeWrittenState = value; }
		}
		
		public enumSDKLabelUsage LabelUsage
		{
			get {return m_SDKLabelUsage;}
			set {m_SDKLabelUsage = value;}
		}

		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode
		{
			get { return m_WriteValueMode;}
			set { m_WriteValueMode = value; }
		}

		/// <summary>
		/// Schreibt den Wert ins Target, falls etwas geändert wurde
		/// und ein VariableWriter vorhanden ist
		/// </summary>
		/// <returns>
		/// True, wenn geschrieben wurde oder nichts zu schreiben war
		/// </returns>
		public bool WriteValue()
		{
			bool writeok = false;
			if(m_Changed && m_VariableWriter != null)
			{
				this.Font = new Font(this.Font,FontStyle.Regular);
				// Writes 1 for checked and 0 for unchecked. The bold edit marker is dropped before
				// the write, whether or not the write succeeds.
				writeok = m_VariableWriter.WriteVariable(m_UsedSDKAccessType, (m_DisplayManager != null ? m_DisplayManager.WriteMenuName : ""), m_SDKVariable, this.Checked?1:0);
				// The flag is cleared even when the write fails, so a failed write is not retried.
				m_Changed = false;
			}
			else
				writeok = true;

			return writeok;
		}

		public bool UseValidity
		{
			get {return m_UseValidity;}
			set {m_UseValidity = value;}
		}
		#endregion

		public bool DiscardUnsavedChanges()
		{
			bool ret = false;
			// Auto-write edits are already written, so there is nothing to roll back and false is
			// returned. True means a pending edit was reverted to the last observed value m_Value
			// and its bold marker was removed.
			if(ControlWriteValueMode != enumWriteValueMode.AutoWrite)
			{
				if(m_Changed)
				{
					m_ChangeBlocked = true;
					this.Checked = m_Value;
					m_ChangeBlocked = false;
					this.Font = new Font(this.Font,FontStyle.Regular);
					m_Changed = false;
					ret = true;
				}
			}
			return ret;
		}

        /// <summary>
        /// The check box offers no generic value access; both calls report false.
        /// </summary>
        public bool GetValue(ref object value) { return false; }
        public bool SetValue(object value) { return false; }
		
		protected override void OnCheckedChanged(System.EventArgs e)
		{
			// Only edits made after InitializeControl supplied a writer are tracked. Bold marks an
			// unwritten edit; in AutoWrite mode it is written immediately and WriteValue resets
			// the font.
			if(m_ChangeBlocked==false && m_VariableWriter != null)
			{
				this.Font = new Font(this.Font,FontStyle.Bold);
				m_Changed = true;

				if(ControlWriteValueMode == enumWriteValueMode.AutoWrite)
					WriteValue();
			}
			base.OnCheckedChanged (e);
		}
		
		protected override void OnParentBackColorChanged(EventArgs e)
		{
			base.OnParentBackColorChanged(e);
			if(Parent != null)
				this.BackColor = Parent.BackColor;
		}

		private void AddObserver(int id, IXPComponent comp)
		{
			string key = id.ToString();
			m_SdkIdList.Add(key);
			m_ComponentManager.AddComponent(key, comp);
		}

		/// <summary>
		/// Resolves the effective mode. An explicit setting wins, while UseContainerSetting takes
		/// the display manager's DefaultWriteValueMode, or AutoWrite when there is no display
		/// manager.
		/// </summary>
		private enumWriteValueMode ControlWriteValueMode
		{
			get
			{
				enumWriteValueMode ret  = m_WriteValueMode;
				if(m_WriteValueMode == enumWriteValueMode.UseContainerSetting)
					if(m_DisplayManager != null)
						ret =  m_DisplayManager.DefaultWriteValueMode;
					else
						ret = enumWriteValueMode.AutoWrite;

				return ret;
			}
		}
		/// <summary>
		/// Writes base.Enabled directly because the Enabled property in this class stands for the
		/// read-only flag. The box is enabled only when neither that flag nor the manager lock is
		/// set.
		/// </summary>
		private void updateLockStatus()
		{
			if(m_bReadonly || m_bLocked)
				base.Enabled = false;
			else
				base.Enabled = true;
		}
	}
}
