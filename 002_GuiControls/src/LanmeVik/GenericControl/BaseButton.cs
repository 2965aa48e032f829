/*
 * Wraps a Windows Forms button so that it follows one SDK variable and writes to it when clicked.
 * The variable manager calls InitializeControl, which registers a label observer with the
 * component manager, and also a value observer unless OnlyLabelObserver is set. Both observers
 * share one ObserverCallbackHelper whose delegates point back at this control. Callbacks go
 * through OnObserverUpdate or OnLabelObserverUpdate, which move them onto the UI thread when
 * needed; DoOnUpdate and DoOnLabelUpdate then change the back color, enabled state, visibility,
 * text or tooltip. A click writes the value 1 through the variable writer, and Dispose unregisters
 * every observer id the control added.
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
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class BaseButton : System.Windows.Forms.Button, IBaseVariableManager, IBaseVariable
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Name of the bound SDK variable; while it is empty, InitializeControl registers no
		/// observers.
		/// </summary>
		private string m_SDKVariable = "";
		private string m_Scope = "GLOBAL";
		private enumSDKLabelUsage m_SDKLabelUsage = enumSDKLabelUsage.Text;
        private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
        /// <summary>
        /// Access type actually passed to the observers and to writes. InitializeControl replaces
        /// AT_UNKNOWN with the parent container's access type, and setting AccessType overwrites
        /// this value.
        /// </summary>
        private enumSDKAccessType m_UsedSDKAccessType = enumSDKAccessType.AT_MONITORING;
		private IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		/// <summary>
		/// Pending-write flag consumed by WriteValue; only OnClick sets it.
		/// </summary>
		private bool m_Changed = false;
		/// <summary>
		/// The read-only flag comes from the SDK HANDLING attribute or the Handling property, and
		/// the lock flag from Lock and Unlock. updateLockStatus disables the button while either is
		/// set, so unlocking does not re-enable a read-only button.
		/// </summary>
		private bool m_bReadonly = false;
		private bool m_bLocked = false;
		private bool m_OnlyLabelObserver = false;
		/// <summary>
		/// Back color captured in the constructor and restored when the observed value turns false.
		/// </summary>
		private Color m_DefColor = Color.Empty;
		private Color m_ValueColor = Color.Empty;
		private bool m_UseValueColor = false;
		private bool m_UseValidity = true;
		private bool m_UseHandling = true;
        /// <summary>
        /// String keys of every component added through AddObserver, kept so that Dispose can
        /// remove them from the component manager.
        /// </summary>
        private ArrayList m_SdkIdList = null;
        private ObserverCallbackHelper m_ObserverCallbackHelper = null;
	
		private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);

		private delegate void DoOnLabelUpdateDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);
		
		public BaseButton()
		{
			InitializeComponent();
			m_DefColor = this.BackColor;
            m_SdkIdList = new ArrayList();
            // The helper holds delegates to this instance's update methods and is passed to every
            // observer created in InitializeControl.
            m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(OnObserverUpdate), new OnLabelObserverUpdateDelegate(OnLabelObserverUpdate));
        }

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
            {
                // Observers are removed and the helper is disposed before the references are
                // nulled. Later callbacks through the helper then find null delegates and do
                // nothing.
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
            m_SdkIdList = null;
            m_ObserverCallbackHelper = null;
            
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
		/// A non-null component manager is required whenever VariableName is set, because
		/// AddObserver calls it directly. Each call adds new observers with fresh ids, and earlier
		/// ones stay registered until Dispose.
		/// </summary>
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;
			
			if(m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(this.Parent);
			
			if (m_OnlyLabelObserver == false)
				CToolFunctions.DebugOut("BaseButton " + m_SDKVariable + " with Valueobserver!");
			
			if(this.m_SDKVariable != "")
            {
                int id = 0;
                
                if (m_OnlyLabelObserver == false)
                {
                    // The id from GetNextId is passed to the observer and also becomes its
                    // registration key in AddObserver.
                    id = SDKComponentObserverDesc.GetNextId();
                    // Watches value, handling and validity, which DoOnUpdate maps to back color,
                    // enabled state and visibility.
                    AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, id, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
                }

                id = SDKComponentObserverDesc.GetNextId();
                // The label observer is registered even when OnlyLabelObserver is set, and it uses
                // Scope as well as the variable name.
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
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
				{
					// The color changes only when a distinct ValueColor is set and UseValueColor
					// is on. For example, a newValue of 1 converts to true and shows ValueColor,
					// while 0 restores the default color.
					if(m_ValueColor != m_DefColor && m_UseValueColor)
						if(Convert.ToBoolean(newValue))
							this.BackColor = m_ValueColor;
						else
							this.BackColor = m_DefColor;
					break;
				}
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
				{
					if(m_UseHandling)
					{
						// Any handling other than SDKReadOnly clears the read-only flag. When
						// UseHandling is false, the flag keeps whatever the Handling property last
						// set.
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
					// An invalid value hides the button rather than disabling it.
					if(m_UseValidity)
						this.Visible = Convert.ToBoolean(newValue);
					break;
				}
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_ADDED_TEXT_ITEM_LIST:
				{
					// Applies the incoming text according to LabelUsage, the same way
					// DoOnLabelUpdate does.
					switch(m_SDKLabelUsage)
					{
						case enumSDKLabelUsage.Text:
							this.Text = newValue.ToString();
							break;
							
						case enumSDKLabelUsage.Tooltip:
							// Tooltips need the display manager; without it, tooltip updates are
							// dropped.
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
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL:
					((IXPLabelModuleObserverCallback)this).OnUpdate(iVariable, enumLabelModuleObserverType.Label, newValue);
					break;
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
		/// The observer kind is ignored; every label update becomes text, tooltip or both according
		/// to LabelUsage.
		/// </summary>
		private void DoOnLabelUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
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
		}

		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{
			if(!this.IsDisposed)
			{
				if(InvokeRequired)
				{
					DoOnLabelUpdateDelegate d = new DoOnLabelUpdateDelegate(DoOnLabelUpdate);
                    BeginInvoke(d, new object[] { iVariable, enObserver, newValue });
				}
				else
					DoOnLabelUpdate(iVariable, enObserver, newValue);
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
		/// Reads and sets only the read-only flag. A later HANDLING update can overwrite a value
		/// set here while UseHandling is true.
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

		/// <summary>
		/// The button keeps no value of its own, so validation reports false.
		/// </summary>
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

		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode
		{
			// Fixed to UseContainerSetting and assignments are ignored; a click writes immediately
			// in any case.
			get { return enumWriteValueMode.UseContainerSetting;}
			set { }
		}

		[DefaultValue(false)]
		public bool ShowToBeWrittenState
		{
			get { return false;}
			set { }
		}
		
		public enumSDKLabelUsage LabelUsage
		{
			get {return m_SDKLabelUsage;}
			set {m_SDKLabelUsage = value;}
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
			if( m_Changed && m_VariableWriter != null)
			{
				// The written value is always 1, so the button acts as a trigger rather than a
				// toggle. Without a display manager, an empty menu name is passed.
				writeok = m_VariableWriter.WriteVariable(m_UsedSDKAccessType, (m_DisplayManager != null ? m_DisplayManager.WriteMenuName : ""), m_SDKVariable, 1);
				// The flag is cleared even when the write fails, so a failed write is not retried.
				m_Changed = false;
			}
			else
				writeok = true;

			return writeok;
		}

		
		public Color ValueColor
		{
			get { return m_ValueColor;}
			set { m_ValueColor = value; }
		}

		public bool UseValueColor
		{
			get {return m_UseValueColor;}
			set {m_UseValueColor = value;}
        }

        public bool UseValidity
        {
            get { return m_UseValidity; }
            set { m_UseValidity = value; }
        }
        /// <summary>
        /// With no held value, discarding, reading and setting all report false.
        /// </summary>
        public bool DiscardUnsavedChanges() { return false; }
        public bool GetValue(ref object value) { return false; }
        public bool SetValue(object value) { return false; }
#endregion
        /// <summary>
        /// Keeps the background matching the parent. m_DefColor is not updated, so a later false
        /// value restores the color captured in the constructor.
        /// </summary>
        protected override void OnParentBackColorChanged(EventArgs e)
		{
			base.OnParentBackColorChanged(e);
			if(Parent != null)
				this.BackColor = Parent.BackColor;
		}
		
		protected override void OnClick(System.EventArgs e)
		{
			base.OnClick (e);
			// The flag is set only for this write and cleared again, so each click attempts
			// exactly one write.
			m_Changed = true;
			WriteValue();
			m_Changed = false;
		}

		/// <summary>
		/// Records the key before registering it so Dispose can remove it; m_ComponentManager must
		/// already be set by InitializeControl.
		/// </summary>
		private void AddObserver(int id, IXPComponent comp)
		{
			string key = id.ToString();
			m_SdkIdList.Add(key);
			m_ComponentManager.AddComponent(key, comp);
		}

		/// <summary>
		/// Enabled only when neither the read-only flag nor the manager lock is set.
		/// </summary>
		private void updateLockStatus()
		{
			if(m_bReadonly || m_bLocked)
				this.Enabled = false;
			else
				this.Enabled = true;
		}
	}
}
