/*
 * Shows one attribute of an SDK variable as label text. When a display manager calls
 * InitializeControl, the label registers observers with the component manager. LabelType and
 * OnlyLabelObserver decide which observers, and each observer id is recorded so Dispose can remove
 * it again. Observer callbacks are marshalled onto the UI thread: value, unit and label updates go
 * through SetLabelValue, and validity updates toggle Visible. For enumerations a separate observer
 * delivers the item list that turns raw data into display labels, so VariableName, LabelType,
 * Scope and AccessType must be set before InitializeControl.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Zusammenfassung für BaseLabel.
	/// Stellt standard Label dar, die zum Anzeigen von Systemvariablen bzw.
	/// Variablenwerten dienen.
	/// Label können über die Membervariablen LabelType zugewiesen werden, der
	/// festlegt ob es sich um Bezeichner der Systemvariablen oder die jeweiligen
	/// Werte derselben handelt.
	/// Die Zuordnung der jeweiligen Systemvariablen erfolgt über die Eigenschaft
	/// VariableName.
	/// Durch die Membervariable Supplement kann ein Text angehängt werden
	/// (z.B. "[V]" bei Spannungswerten)
	/// </summary>
	[ComVisible(false)]
	public class BaseLabel : Label, IBaseVariableManager, IBaseVariable
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string m_SDKVariable = "";
		/// <summary>
		/// Value exposed through AccessType; the AccessType setter overwrites this field and
		/// m_UsedSDKAccessType together.
		/// </summary>
		private SDKTYPELIBLib.enumSDKAccessType m_SDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		/// <summary>
		/// Access type actually handed to every observer; InitializeControl replaces it with the
		/// container's type only when it is AT_UNKNOWN.
		/// </summary>
		private SDKTYPELIBLib.enumSDKAccessType	m_UsedSDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private VelmeVel.IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private EnumBaseLabelType m_SDKLabelType = EnumBaseLabelType.Label;
		/// <summary>
		/// Filled together with m_ItemLabelList from the enum item list, so the same index pairs
		/// raw data with its label; while null, SetLabelValue shows raw data.
		/// </summary>
		private string[] m_ItemDataList = null;
		private string[] m_ItemLabelList = null;
		private string m_Scope = "GLOBAL";
		private bool m_UseValidity = true;
		private string m_Supplement = "";
		/// <summary>
		/// Last value shown, without Supplement; after enum translation it holds the label text,
		/// and GetValue returns it.
		/// </summary>
		private string m_Value = "";
		private bool m_OnlyLabelObserver = false;
		/// <summary>
		/// String ids of every observer added through AddObserver, kept so Dispose can remove
		/// exactly these.
		/// </summary>
		private ArrayList m_SdkIdList =	null;
		private LanmeVik.Classes.ObserverCallbackHelper m_ObserverCallbackHelper = null;

		public BaseLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			m_SdkIdList = new ArrayList();
			// The helper receives callbacks from both observer kinds and forwards them to the two
			// handlers below.
			m_ObserverCallbackHelper = new LanmeVik.Classes.ObserverCallbackHelper(new LanmeVik.Classes.OnObserverUpdateDelegate( OnObserverUpdate ),new LanmeVik.Classes.OnLabelObserverUpdateDelegate( OnLabelObserverUpdate ));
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
					// Each stored id is removed from the component manager so it holds none of
					// this label's observers after disposal.
					for(int i=0;i<m_SdkIdList.Count;i++)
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
			// These references are cleared whether or not disposing is true.
			m_SdkIdList				= null;
			m_ItemDataList			= null;
			m_ItemLabelList			= null;
			m_ComponentManager		= null;
			m_DisplayManager		= null;
			m_ObserverCallbackHelper	= null;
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
			int newid = 0;
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			// AT_UNKNOWN means "use the containing control's access type", so Parent must already
			// be set when this runs.
			if(m_UsedSDKAccessType == SDKTYPELIBLib.enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(Parent);
			if(!m_OnlyLabelObserver)
				CToolFunctions.DebugOut("BaseLabel "+m_SDKVariable+" with Valueobserver!");
			// With an empty VariableName no observer is registered and the label keeps its
			// designer text.
			if (m_SDKVariable!="")
			{
				//Create observers
				switch (m_SDKLabelType)
				{
					// A Unit label watches UNIT and VALIDITY through one observer; with
					// OnlyLabelObserver set, nothing is registered for this type.
					case EnumBaseLabelType.Unit:
						// always create an unit label
						if(!m_OnlyLabelObserver)
						{
							newid =  SDKComponentObserverDesc.GetNextId();
							AddObserver(newid, new VelmeVel.CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, newid, SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT, SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
						}
						break;
					// Value and ValueEnum share one VALUE plus VALIDITY observer, again skipped
					// under OnlyLabelObserver.
					case EnumBaseLabelType.Value:
					case EnumBaseLabelType.ValueEnum:
						if(!m_OnlyLabelObserver)
						{
							// value as real ( only if it's not already an unit label ) OBSERVER
							newid =  SDKComponentObserverDesc.GetNextId();
							AddObserver(newid, new VelmeVel.CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, newid, SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
						}
						break;

					// Label and any other type always get a label module observer that uses Scope;
					// the separate validity observer is added only without OnlyLabelObserver.
					default:
						// Misc LABEL OBSERVER
						newid =  SDKComponentObserverDesc.GetNextId();
						AddObserver(newid, new VelmeVel.CWLabelModuleObserver(m_UsedSDKAccessType, m_Scope, m_SDKVariable, m_ObserverCallbackHelper, newid, VelmeVel.enumLabelModuleObserverType.Label));
						// validity OBSERVER
						if(!m_OnlyLabelObserver)
						{
							newid =  SDKComponentObserverDesc.GetNextId();
							AddObserver(newid, new VelmeVel.CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, newid, SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
						}
						break;
				}
				// for enumerations get the descriptions
				if (m_SDKLabelType == EnumBaseLabelType.ValueEnum)
				{
					// The item list observer is added even with OnlyLabelObserver set; the raw
					// value for translation then has to arrive through SetValue.
					newid =  SDKComponentObserverDesc.GetNextId();
					AddObserver(newid, new VelmeVel.CWLabelModuleObserver(m_UsedSDKAccessType, m_Scope, m_SDKVariable, m_ObserverCallbackHelper, newid, VelmeVel.enumLabelModuleObserverType.EnumItemList));
				}
			}
		}

		void IBaseVariableManager.Lock()
		{
		}

		void IBaseVariableManager.Unlock()
		{
		}
		#endregion

		private delegate void DoOnUpdateDelegate(int iVariable,SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver,object newValue);
		/// <summary>
		/// Runs on the UI thread only, reached directly or through BeginInvoke from
		/// OnObserverUpdate or DoOnUpdateLabelModule.
		/// </summary>
		private void DoOnUpdate(int iVariable,SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver,object newValue)
		{
			switch (enObserver)
			{				
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT:	
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL:
					// Value, unit and label text share one path, so what is shown depends only on
					// which observers InitializeControl registered.
					SetLabelValue(newValue.ToString());
					break;
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:						
					// With UseValidity false, validity updates are ignored and Visible is left as
					// it was.
					if(m_UseValidity)
						Visible = Convert.ToBoolean(newValue);
					break;				
				// Text changes, prealarms and any other attribute leave the label unchanged.
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TXTCHANGED:
					break;							
				case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_PREALARM:
					break;
			}
		}

		private void OnObserverUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// Callbacks after disposal are dropped; BeginInvoke queues the update without blocking
			// the calling thread, and queued updates run in the order they were posted.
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

		private delegate void DoOnUpdateLabelModuleDelegate(int iVariable,VelmeVel.enumLabelModuleObserverType enObserver,object newValue);
		/// <summary>
		/// Converts label module notifications: plain label text joins the standard LABEL path, and
		/// the enum item list rebuilds the translation tables.
		/// </summary>
		private void DoOnUpdateLabelModule(int iVariable, VelmeVel.enumLabelModuleObserverType enObserver, object newValue)
		{
			switch (enObserver)
			{				
				case VelmeVel.enumLabelModuleObserverType.Label:
					DoOnUpdate(iVariable,SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL,newValue);
					break;
				case VelmeVel.enumLabelModuleObserverType.EnumItemList:
					// Parsing takes two passes over the same string. The first counts how many "|"
					// steps of NextString empty it, which sizes both arrays. The second repeats
					// the walk on a fresh copy of newValue, so it yields the same number of items.
					int count		= 0;
					string item		= "";
					string enuminfo = (string)newValue;
					while (enuminfo != "") // Count the items in the enum
					{
						count++;
						CToolFunctions.NextString(ref enuminfo, "|");
					}
					m_ItemLabelList	= new string[count];
					m_ItemDataList	= new string[count];
					count			= 0;
					enuminfo        = (string)newValue;
					while (enuminfo != "") // Split up item data and item GUI label
					{
						item = CToolFunctions.NextString(ref enuminfo, "|");
						// The part NextString returns before "=" is the raw data, and whatever
						// remains in item becomes the display label at the same index.
						m_ItemDataList[count]  = CToolFunctions.NextString(ref item,  "=");
						m_ItemLabelList[count] = item;
						count++;
					}
					// Reapplies the stored value, so a raw value that arrived before the item list
					// is translated now.
					SetLabelValue(m_Value);
					break;
			}			
		}

		private void OnLabelObserverUpdate(int iVariable, VelmeVel.enumLabelModuleObserverType enObserver, object newValue)
		{
			if (!IsDisposed)
			{
				if(InvokeRequired)
					BeginInvoke(
							new DoOnUpdateLabelModuleDelegate(DoOnUpdateLabelModule),
							new object[]{iVariable,enObserver,newValue});

				else
					DoOnUpdateLabelModule(iVariable,enObserver,newValue);
			}
		}

		#region IBaseVariable Member
		/// <summary>
		/// This label only displays, so these IBaseVariable members return fixed values and their
		/// setters do nothing.
		/// </summary>
		[DefaultValue(true)]
		bool IBaseVariable.UseHandling 
		{
			get { return true; }
			set { ; }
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
			set
			{
				m_SDKAccessType = value;
				m_UsedSDKAccessType = value;
			}
		}

		[DefaultValue(false)]
		public bool ShowToBeWrittenState 
		{
			get { return false; }
			set { ; }
		}

		public enumSDKLabelUsage LabelUsage
		{
			get { return enumSDKLabelUsage.Text;}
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
		/// Returns the displayed value without Supplement, which is the enum label when a
		/// translation matched.
		/// </summary>
		public bool GetValue(ref object value)
		{
			value = m_Value;
			return true;
		}

		/// <summary>
		/// Goes through enum translation and Supplement like observer updates do; value must not be
		/// null because ToString is called on it.
		/// </summary>
		public bool SetValue(object value)
		{
			SetLabelValue(value.ToString());
			return true;
		}
		#endregion
		
		#region HELPER FUNCTIONS
		/// <summary>
		/// The id is recorded before registration so Dispose removes it; m_ComponentManager must
		/// already be set, as it is in InitializeControl.
		/// </summary>
		private void AddObserver(int id,VelmeVel.IXPComponent comp)
		{
			string strId = id.ToString();
			m_SdkIdList.Add(strId);
			m_ComponentManager.AddComponent(strId,comp);
		}

		private void SetText()
		{
			// For example, value "230" with Supplement "[V]" displays "230[V]".
			Text = m_Value + m_Supplement;
		}

		private void SetLabelValue(string data)
		{
			// Linear search where the first matching entry wins; when no entry matches, or the
			// list has not arrived, the raw data is shown unchanged.
			if (m_SDKLabelType == EnumBaseLabelType.ValueEnum && m_ItemDataList != null)
			{
				// Search for the item index of the corresponding item data
				// and print the respective label
				for (int index=0; index < m_ItemDataList.Length; index++)
				{
					if (m_ItemDataList[index] == data)
					{
						data = m_ItemLabelList[index];
						break;
					}
				}
			}
			m_Value = data;
			SetText();
		}

		/// <summary>
		/// Read when InitializeControl chooses observers, so changing it afterwards changes only
		/// the enum translation in SetLabelValue.
		/// </summary>
		public EnumBaseLabelType LabelType
		{
			get { return m_SDKLabelType; }
			set { m_SDKLabelType = value;}
		}

		/// <summary>
		/// The setter refreshes Text at once using the current value.
		/// </summary>
		public string Supplement
		{
			get { return m_Supplement; }
			set 
			{ 
				m_Supplement = value; 
				SetText();
			}
		}

		/// <summary>
		/// Used only by the label module observers, not by single attribute observers.
		/// </summary>
		[DefaultValue("GLOBAL")]
		public string Scope
		{
			get { return m_Scope; }
			set { m_Scope = value; }
		}

		/// <summary>
		/// When true, no value, unit or validity observer is created; only label module observers
		/// are registered.
		/// </summary>
		[DefaultValue(false)]
		public bool OnlyLabelObserver
		{
			get { return m_OnlyLabelObserver; }
			set { m_OnlyLabelObserver = value; }
		}
		#endregion
	}
}
