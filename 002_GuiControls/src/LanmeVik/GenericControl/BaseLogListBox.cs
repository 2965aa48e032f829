/*
 * Appends log lines from one SDK variable to a list box. InitializeControl registers a single
 * VALUE observer, and its callbacks are marshalled onto the UI thread. DoOnUpdate treats the first
 * character of each value as a toggle marker and adds the rest as a new item only when the marker
 * changes. Observer ids are collected so Dispose can remove them from the component manager. Lock
 * and Unlock switch Enabled, and value access through IBaseVariable returns false.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Zusammenfassung für BaseLogListBox.
	/// </summary>
	[ComVisible(false)]
	public class BaseLogListBox : ListBox, IBaseVariableManager, IBaseVariable
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string m_SDKVariable = "";
		private SDKTYPELIBLib.enumSDKAccessType m_SDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private VelmeVel.IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		/// <summary>
		/// Marker character of the last received value; a differing marker signals a new log line.
		/// </summary>
		private string m_ToggleString = "";
		/// <summary>
		/// Stays true until the first VALUE update, which only records the marker.
		/// </summary>
		private bool m_FirstCallFlag = true;
		private bool m_UseValidity = true;
		private bool m_UseHandling = true;
		private ArrayList m_SdkIdList =	null;
		private LanmeVik.Classes.ObserverCallbackHelper m_ObserverCallbackHelper = null;

		public BaseLogListBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			m_SdkIdList = new ArrayList();
			// Only the value callback is supplied, because this control registers no label module
			// observer.
			m_ObserverCallbackHelper = new LanmeVik.Classes.ObserverCallbackHelper(new LanmeVik.Classes.OnObserverUpdateDelegate( OnObserverUpdate));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Alle Observer von der Observermap entfernen und die Observer freigeben
				if(m_ComponentManager!=null && m_SdkIdList!=null)
				{
					for(int i=0; i<m_SdkIdList.Count; i++)
					{
						m_ComponentManager.RemoveComponent((string)m_SdkIdList[i]);
					}
				}
				if(m_ObserverCallbackHelper!=null)
					m_ObserverCallbackHelper.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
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
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region IBaseVariableManager Member
		void IBaseVariableManager.OnConnectionStatusChange(SDKTYPELIBLib.enumSDKConnectionState iStatus)
		{
		}

		void IBaseVariableManager.InitializeControl(VelmeVel.IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;
			// With an empty VariableName no observer is registered and the list stays empty.
			if (m_SDKVariable!="")
			{
				int newid = 0;
				//Create observer
				newid =	SDKComponentObserverDesc.GetNextId();
                AddObserver(newid, new VelmeVel.CWSingleObserver(m_SDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, newid, SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE));
			}
		}

		/// <summary>
		/// Lock and Unlock only change Enabled; the logged items stay in place.
		/// </summary>
		void IBaseVariableManager.Lock()
		{
			Enabled = false;
		}

		void IBaseVariableManager.Unlock()
		{
			Enabled = true;
		}
		#endregion

		private delegate void DoOnUpdateDelegate(int iVariable,SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver,object newValue);
		/// <summary>
		/// Runs on the UI thread; only VALUE updates have an effect.
		/// </summary>
		private void DoOnUpdate(int iVariable,SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver,object newValue)
		{
			switch (enObserver)
			{				
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
					string toggleString  = "";
					string loggedString  = newValue.ToString();
					// Beginning of line contains a toggle character
					// because CANopen doesn't support enumeration of
					// fixed alternating values
					if (loggedString.Length > 0)
					{
						// For example "Aabc" gives marker "A" and text "abc"; "A" alone gives
						// empty text; an empty value leaves both empty.
						toggleString = loggedString.Substring(0,1);
						if (loggedString.Length > 1)
						{
							loggedString = loggedString.Substring(1);
						}
						else
						{
							loggedString = "";						
						}
					}
					// The same marker twice, such as "Aabc" received again, adds nothing, so
					// consecutive log lines must alternate markers.
					if (m_ToggleString != toggleString)
					{
						m_ToggleString = toggleString;
						// The value present on the first update is never logged, and empty text
						// updates the marker without adding an item.
						if (! m_FirstCallFlag && loggedString != "")
							SelectedIndex = Items.Add(loggedString.Replace("\r","<CR>"));
					}
					// Cleared on every VALUE update, whether or not an item was added.
					m_FirstCallFlag = false;
					break;
			}
		}

		private void OnObserverUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// Drops callbacks after disposal and queues the rest onto the UI thread with
			// BeginInvoke.
			if (!IsDisposed)
			{
				if(InvokeRequired)
					BeginInvoke(
							new DoOnUpdateDelegate(DoOnUpdate),
							new object[]{iVariable,enObserver,newValue});
				else
					DoOnUpdate(iVariable,enObserver,newValue);
			}
		}

		#region IBaseVariable Member
		[DefaultValue(true)]
		bool IBaseVariable.UseHandling 
		{
			get { return m_UseHandling; }
			set { m_UseHandling = value; }
		}

		[DefaultValue(enumHandling.ReadWrite)]
		enumHandling IBaseVariable.Handling 
		{
			get { return enumHandling.ReadWrite; }
			set { ; }
		}

		event DelegateOnChanged IBaseVariable.OnChanged 
		{ 
			add {;}
			remove {;}
		}

		public bool ValidateVariable()
		{
			return false;
		}

		public string VariableName 
		{
			get { return m_SDKVariable; }
			set { m_SDKVariable = value; }
		}

		public SDKTYPELIBLib.enumSDKAccessType AccessType 
		{
			get { return m_SDKAccessType; }
			set { m_SDKAccessType = value; }
		}

		[DefaultValue(false)]
		public bool ShowToBeWrittenState 
		{
			get { return false; }
			set { ; }
		}

		public enumSDKLabelUsage LabelUsage
		{
			get { return enumSDKLabelUsage.Text; }
			set { ; }
		}

		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode 
		{
			get { return enumWriteValueMode.AutoWrite; }
			set { ; }
		}

		public bool WriteValue()
		{
				return true;
		}

		public bool UseValidity 
		{
			get { return m_UseValidity; }
			set { m_UseValidity = value; }
		}

		public bool DiscardUnsavedChanges()
		{
			return false;
		}

		/// <summary>
		/// Log contents are not exposed through IBaseVariable; GetValue leaves value untouched, and
		/// neither method changes the list.
		/// </summary>
		public bool GetValue(ref object value)
		{
			return false;
		}

		public bool SetValue(object value)
		{
			return false;
		}
		#endregion
		
		#region HELPER FUNCTIONS
		/// <summary>
		/// The id is recorded before registration so Dispose can remove it; m_ComponentManager must
		/// already be set.
		/// </summary>
		private void AddObserver(int id,VelmeVel.IXPComponent comp)
		{
			string strId = id.ToString();
			m_SdkIdList.Add(strId);
			m_ComponentManager.AddComponent(strId,comp);
		}
		#endregion
	}
}
