// Stand-in for the CodeWrights framework's DTM base: it holds the DTM's business object and communication,
// answers the frame's FDT calls through the DTM's hooks and passes the DTM's events to the frame.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CWBaseDefinitions;
using Jigfdt.Fdt100;
using Microsoft.Win32;

namespace CWGenericBase
{
	public delegate void DelegateStateChanged(FDT_STATE oldState, FDT_STATE newState);

	public delegate void DelegateActiveXChange(bool bOpened, int functionId, string instanceId, int nInstances);

	public enum FDT_STATE
	{
		LOGGED_OFF,
		LOGGED_ON,
		DATA_INITIALISED,
		/// <summary>No communication set.</summary>
		ONLINE_DATA_OK,
		/// <summary>A communication is set.</summary>
		ONLINE_DATA_CHANGED_OK,
		CONNECTED,
		DISCONNECTED,
		ONLINE
	}

	/// <summary>The listeners of the DTM's state changes.</summary>
	public class CWDelegates
	{
		public DelegateStateChanged DelegateStateChanged;
	}

	/// <summary>Settings of a DTM or its communication.</summary>
	public class CWConfiguration
	{
		public EXPORT ExportMode;
		/// <summary>A GUI of a function with FEATURE.DIRECTEX_CONN connects to the device when it opens.</summary>
		public bool DirectConnect;
	}

	/// <summary>The DTM's events, passed on to the frame.</summary>
	public class CWEvents
	{
		private CWBaseDTM m_Dtm;

		internal CWEvents(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		private IDtmEvents Frame { get { return m_Dtm.Frame as IDtmEvents; } }

		public void OnErrorMessage(string message)
		{
			if (Frame != null) Frame.OnErrorMessage(m_Dtm.SystemTag, message);
		}

		public void OnParameterChanged(string parameterPath)
		{
			if (Frame != null) Frame.OnParameterChanged(m_Dtm.SystemTag, parameterPath);
		}

		public void OnInvokedFunctionFinished(string invokeId, bool success)
		{
			if (Frame != null) Frame.OnInvokedFunctionFinished(invokeId, success);
		}

		internal void OnUploadFinished(string invokeId, bool success)
		{
			if (Frame != null) Frame.OnUploadFinished(invokeId, success);
		}

		internal void OnDownloadFinished(string invokeId, bool success)
		{
			if (Frame != null) Frame.OnDownloadFinished(invokeId, success);
		}

		internal void OnOnlineStateChanged(bool online)
		{
			if (Frame != null) Frame.OnOnlineStateChanged(m_Dtm.SystemTag, online);
		}

		/// <summary>Asks the frame to close the GUI of that invoke id.</summary>
		public void CloseActiveXControl(string invokeId)
		{
			IFdtActiveX frame = m_Dtm.Frame as IFdtActiveX;
			if (frame != null) frame.CloseActiveXControlRequest(invokeId);
		}
	}

	/// <summary>The frame's dialogs; without a frame dialog, a message box.</summary>
	public class CWDialog
	{
		private CWBaseDTM m_Dtm;

		internal CWDialog(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		public MSGBOXBTN FdtMessageBox(string text, MSGBOXTYPE type, MSGBOXBTNGROUP buttons, MSGBOXBTN defaultButton)
		{
			IFdtDialog frame = m_Dtm.Frame as IFdtDialog;
			bool yes = frame != null ? frame.UserDialog(m_Dtm.SystemTag, text)
				: MessageBox.Show(text, m_Dtm.DtmDeviceName, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
					defaultButton == MSGBOXBTN.NO ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1) == DialogResult.Yes;
			return yes ? MSGBOXBTN.YES : MSGBOXBTN.NO;
		}
	}

	/// <summary>The frame's project tree, as the DTM asks it about its parents.</summary>
	public class CWTopology
	{
		private CWBaseDTM m_Dtm;

		internal CWTopology(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		private IFdtTopology Frame { get { return m_Dtm.Frame as IFdtTopology; } }

		public bool GetParentNodes(string systemTag, ref string parentTag, ref string[] nodePath)
		{
			string[] parents = Frame != null ? Frame.GetParentNodes(systemTag) : null;
			if (parents == null || parents.Length == 0) return false;
			parentTag = parents[0];
			nodePath = parents;
			return true;
		}

		public object GetDtmForSystemTag(string systemTag)
		{
			return Frame != null ? Frame.GetDtmForSystemTag(systemTag) : null;
		}

		public void ReleaseDtmForSystemTag(string systemTag)
		{
			if (Frame != null) Frame.ReleaseDtmForSystemTag(systemTag);
		}
	}

	/// <summary>The DTM's open GUIs: their listeners hear of each GUI that opens or closes.</summary>
	public class CWActiveX
	{
		private DelegateActiveXChange m_Delegates;
		private int m_Instances;

		public void AddDelegate(DelegateActiveXChange change)
		{
			m_Delegates += change;
		}

		public void RemoveDelegate(DelegateActiveXChange change)
		{
			m_Delegates -= change;
		}

		/// <summary>Called by the GUI connector when a GUI of a function opens or closes.</summary>
		public void OnActiveXChanged(bool opened, int functionId, string instanceId)
		{
			m_Instances += opened ? 1 : -1;
			if (m_Delegates != null) m_Delegates(opened, functionId, instanceId, m_Instances);
		}
	}

	public abstract class CWBaseDTM : IDtm, IDtmInformation, IDtmParameter, IDtmDocumentation, IDtmOnlineParameter, IPersistXML
	{
		/// <summary>The data path setting; null means the Data folder beside the DTM's assembly.</summary>
		public static string DataPath;

		private const string CRESOURCEFILE = "Resources.xml";
		private const string CCATID_DTM = "{0A8D3C2E-6B41-4C1E-9F0B-5D7E2A1C4B60}";

		private CWTracer m_Tracer = new CWTracer();
		private CWConfiguration m_Configuration = new CWConfiguration();
		private CWCustomBusinessObject m_Bo;
		private CWBaseComm m_Comm;
		private PacResource m_Resource;
		private CWEvents m_Events;
		private CWDialog m_Dialog;
		private CWTopology m_Topology;
		private CWActiveX m_ActiveX = new CWActiveX();
		private CWDelegates m_Delegates = new CWDelegates();
		private CWComponents m_Components;
		private ParameterInfo m_Parameter = new ParameterInfo();
		private FunctionInfo m_Functions = new FunctionInfo();
		private FDT_STATE m_State = FDT_STATE.LOGGED_OFF;
		private string m_DeviceName = "";
		private string m_SystemTag = "";
		private int m_LanguageId = (int)LANGUAGE_ID.ENGLISH;
		private IFdtContainer m_Frame;

		protected CWBaseDTM()
		{
			m_Events = new CWEvents(this);
			m_Dialog = new CWDialog(this);
			m_Topology = new CWTopology(this);
			m_Components = new CWComponents(this);
		}

		public CWTracer Tracer { get { return m_Tracer; } }
		public CWConfiguration Configuration { get { return m_Configuration; } }
		public CWCustomBusinessObject BOModule { get { return m_Bo; } }
		public CWBaseComm CommModule { get { return m_Comm; } }
		public CWEvents Events { get { return m_Events; } }
		public CWDialog Dialog { get { return m_Dialog; } }
		public CWTopology Topology { get { return m_Topology; } }
		public CWActiveX ActiveX { get { return m_ActiveX; } }
		public CWDelegates Delegates { get { return m_Delegates; } }
		public CWComponents Components { get { return m_Components; } }
		public ParameterInfo Parameter { get { return m_Parameter; } }
		/// <summary>The functions as the DTM last calculated them.</summary>
		public FunctionInfo Functions { get { return m_Functions; } }
		public string DtmDeviceName { get { return m_DeviceName; } }
		public string SystemTag { get { return m_SystemTag; } }
		public int LanguageId { get { return m_LanguageId; } }
		internal IFdtContainer Frame { get { return m_Frame; } }

		public string DtmDataPath
		{
			get { return DataPath ?? Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Data"); }
		}

		/// <summary>The resource labels of the DTM's data path.</summary>
		public PacResource Resource
		{
			get
			{
				if (m_Resource == null) m_Resource = new PacResource(Path.Combine(DtmDataPath, CRESOURCEFILE));
				return m_Resource;
			}
		}

		/// <summary>Joins the DTM to its communication and business object.</summary>
		protected bool InitializeComponents(CWBaseComm comm, CWCustomBusinessObject bo)
		{
			m_Comm = comm;
			m_Bo = bo;
			comm.Initialize(this);
			bo.Initialize(this);
			return true;
		}

		/// <summary>Writes the registry keys of a DTM class: its FDT category, so a frame finds it.</summary>
		public static void RegisterAll(string key, string classId)
		{
			using (RegistryKey clsid = Registry.ClassesRoot.CreateSubKey(@"CLSID\{" + classId + "}"))
			{
				clsid.SetValue("", key);
				clsid.CreateSubKey(@"Implemented Categories\" + CCATID_DTM).Close();
			}
		}

		public static void UnregisterAll(string key, string classId)
		{
			Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\{" + classId + "}", false);
		}

		/// <summary>Tells the frame that the DTM's parameters changed.</summary>
		public void OnParameterChanged(bool notify)
		{
			if (notify) m_Events.OnParameterChanged("");
		}

		/// <summary>Calculates the functions again; standard functions without a label take the resource label of their application.</summary>
		public bool RecalculateFunctions(bool notify)
		{
			FunctionInfo functions = new FunctionInfo();
			if (!CalculateFunctions(ref functions)) return false;
			foreach (FunctionEntry f in functions.Functions)
			{
				if (f.Label == "" && f.ApplicationId.HasValue) f.Label = Resource.GetResourceLabel("APPLIDS." + f.ApplicationId.Value);
			}
			m_Functions = functions;
			return true;
		}

		private void RecalculateParameters()
		{
			ParameterInfo parameters = new ParameterInfo();
			CalculateParameters(ref parameters);
			m_Parameter = parameters;
		}

		internal void ChangeState(FDT_STATE newState)
		{
			FDT_STATE oldState = m_State;
			m_State = newState;
			if (m_Delegates.DelegateStateChanged != null) m_Delegates.DelegateStateChanged(oldState, newState);
		}

		#region hooks of the DTM

		/// <summary>The DTM's licence check for a device type; without one, no instance is created.</summary>
		protected virtual bool CheckLicense(string DtmDeviceName)
		{
			return false;
		}

		protected virtual void UncheckLicense()
		{
		}

		protected virtual bool CalculateParameters(ref ParameterInfo ParameterInfo)
		{
			return true;
		}

		protected virtual bool CalculateFunctions(ref FunctionInfo FuncInfo)
		{
			return true;
		}

		/// <summary>Sets the loaded values (object name, value) into the business object.</summary>
		protected virtual void Handle_LoadPersistentData(Hashtable xmlres)
		{
			foreach (DictionaryEntry entry in xmlres)
			{
				CWGenericDataType obj = m_Bo.GetObject(DATASET.COMPLETE, m_Bo.GetIdByName(DATASET.COMPLETE, (string)entry.Key));
				if (obj != null)
				{
					obj.InitValue = entry.Value;
					obj.Status = OBJECT_STATUS.VALUE_ACCEPTED;
				}
			}
		}

		protected virtual bool HandleIDtm_SetCommunication(IFdtCommunication communication)
		{
			return true;
		}

		protected virtual bool HandleIDtm_GetFunctions(string operationState, ref string FktInfo)
		{
			FktInfo = m_Functions.ToXml();
			return true;
		}

		protected virtual bool HandleIDtm_InvokeFunctionRequest(string invokeId, long functionId, string functionCall)
		{
			return false;
		}

		protected virtual void HandleIDtmInformation_GetInformation(ref InformationInfo DtmInfo)
		{
		}

		protected virtual bool HandleIDtmDocumentation_GetDocumentation(string strXMLFDTFunctionCall, int functionId, ref string strXMLFDTDocumentation)
		{
			return false;
		}

		/// <summary>Calculates the parameters again after a change and tells the frame.</summary>
		protected virtual bool HandleIDtmParameter_SetParameters(string parameterPath, string FdtXmlDocument)
		{
			RecalculateParameters();
			OnParameterChanged(true);
			return true;
		}

		#endregion

		#region FDT interfaces

		bool IDtm.Environment(string systemTag, IFdtContainer container)
		{
			m_SystemTag = systemTag;
			m_Frame = container;
			ChangeState(FDT_STATE.LOGGED_ON);
			return true;
		}

		/// <summary>Creates the data set of a new instance of the device type, if the licence allows it.</summary>
		bool IDtm.InitNew(string deviceType)
		{
			return InitData(deviceType, null);
		}

		private bool InitData(string deviceType, Hashtable persistentData)
		{
			if (!CheckLicense(deviceType)) return false;
			m_DeviceName = deviceType;
			m_Bo.InitializeDataSet(deviceType);
			if (persistentData != null) Handle_LoadPersistentData(persistentData);
			RecalculateParameters();
			ChangeState(FDT_STATE.DATA_INITIALISED);
			ChangeState(FDT_STATE.ONLINE_DATA_OK);
			return true;
		}

		/// <summary>Sets or, with null, releases the channel to the device.</summary>
		bool IDtm.SetCommunication(IFdtCommunication communication)
		{
			if (communication == null)
			{
				m_Comm.SetChannel(null);
				if (m_State == FDT_STATE.ONLINE_DATA_CHANGED_OK) ChangeState(FDT_STATE.ONLINE_DATA_OK);
				return true;
			}
			if (!HandleIDtm_SetCommunication(communication)) return false;
			m_Comm.SetChannel(communication);
			if (m_State == FDT_STATE.ONLINE_DATA_OK) ChangeState(FDT_STATE.ONLINE_DATA_CHANGED_OK);
			return true;
		}

		bool IDtm.SetLanguage(int languageId)
		{
			m_LanguageId = languageId;
			return true;
		}

		string IDtm.GetFunctions(string operationState)
		{
			string functions = "";
			return HandleIDtm_GetFunctions(operationState, ref functions) ? functions : "";
		}

		bool IDtm.InvokeFunctionRequest(string invokeId, string functionCall)
		{
			return HandleIDtm_InvokeFunctionRequest(invokeId, FunctionId(functionCall), functionCall);
		}

		bool IDtm.ReleaseDtm()
		{
			m_Components.Release();
			m_Comm.SetChannel(null);
			m_Comm.Release();
			m_Bo.Release();
			UncheckLicense();
			return true;
		}

		string IDtmInformation.GetInformation(string parameterPath)
		{
			InformationInfo info = new InformationInfo();
			HandleIDtmInformation_GetInformation(ref info);
			return info.ToXml();
		}

		string IDtmParameter.GetParameters(string parameterPath)
		{
			return m_Parameter.ToXml();
		}

		bool IDtmParameter.SetParameters(string parameterPath, string xmlDocument)
		{
			return HandleIDtmParameter_SetParameters(parameterPath, xmlDocument);
		}

		string IDtmDocumentation.GetDocumentation(string functionCall)
		{
			string documentation = "";
			return HandleIDtmDocumentation_GetDocumentation(functionCall, FunctionId(functionCall), ref documentation) ? documentation : "";
		}

		bool IDtmOnlineParameter.UploadRequest(string invokeId, string parameterPath)
		{
			return m_Comm.UploadRequest(invokeId, parameterPath);
		}

		bool IDtmOnlineParameter.DownloadRequest(string invokeId, string parameterPath)
		{
			return m_Comm.DownloadRequest(invokeId, parameterPath);
		}

		/// <summary>The device type and the persistent objects' values.</summary>
		string IPersistXML.Save()
		{
			StringBuilder xml = new StringBuilder("<DtmData deviceType=\"" + BaseFunctions.XmlEscapeString(m_DeviceName) + "\">");
			foreach (CWGenericDataType obj in m_Bo.Objects)
			{
				if (obj.Persistent == PERSISTENT.PERSISTENT_ALWAYS)
				{
					xml.Append("<Object name=\"" + BaseFunctions.XmlEscapeString(obj.Name) + "\">" + BaseFunctions.XmlEscapeString(obj.String) + "</Object>");
				}
			}
			return xml.Append("</DtmData>").ToString();
		}

		bool IPersistXML.Load(string xmlDocument)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xmlDocument);
			Hashtable values = new Hashtable();
			foreach (XmlElement obj in doc.DocumentElement.SelectNodes("Object"))
			{
				values[obj.GetAttribute("name")] = obj.InnerText;
			}
			return InitData(doc.DocumentElement.GetAttribute("deviceType"), values);
		}

		/// <summary>The functionId of a function call document, or 0.</summary>
		internal static int FunctionId(string functionCall)
		{
			try
			{
				XmlNode node = new XmlSeeker(functionCall).SelectSingleNode("//x:FDT/x:FunctionCall/@functionId");
				return node != null ? int.Parse(node.Value) : 0;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		#endregion
	}

	/// <summary>The base of a device DTM: it hands each of its GUIs a GUI connector.</summary>
	public abstract class CWDeviceDTM : CWBaseDTM, CWBASEINTERFACESLib.ICWGUIConnProvider
	{
		CWBASEINTERFACESLib.ICWGUIConnector CWBASEINTERFACESLib.ICWGUIConnProvider.GetGuiConnector()
		{
			return new CWGuiConnector(this);
		}
	}
}
