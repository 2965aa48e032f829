// Stand-in for the CodeWrights framework's DTM base: it holds the DTM's business object and communication,
// answers the frame's FDT calls through the DTM's hooks and passes the DTM's events to the frame.
using System;
using System.IO;
using System.Windows.Forms;
using CWBaseDefinitions;
using Jigfdt.Fdt100;

namespace CWGenericBase
{
	public delegate void DelegateStateChanged(FDT_STATE oldState, FDT_STATE newState);

	public enum FDT_STATE
	{
		LOGGED_OFF,
		LOGGED_ON,
		DATA_INITIALISED,
		ONLINE_DATA_OK,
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

	/// <summary>The DTM's events, passed on to the frame.</summary>
	public class CWEvents
	{
		private CWBaseDTM m_Dtm;

		internal CWEvents(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		public void OnErrorMessage(string message)
		{
			IDtmEvents frame = m_Dtm.Frame as IDtmEvents;
			if (frame != null) frame.OnErrorMessage(m_Dtm.SystemTag, message);
		}

		public void OnParameterChanged(string parameterPath)
		{
			IDtmEvents frame = m_Dtm.Frame as IDtmEvents;
			if (frame != null) frame.OnParameterChanged(m_Dtm.SystemTag, parameterPath);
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

	public abstract class CWBaseDTM : IDtm
	{
		/// <summary>The data path setting; null means the Data folder beside the DTM's assembly.</summary>
		public static string DataPath;

		private const string CRESOURCEFILE = "Resources.xml";

		private CWTracer m_Tracer = new CWTracer();
		private CWCustomBusinessObject m_Bo;
		private CWBaseComm m_Comm;
		private PacResource m_Resource;
		private CWEvents m_Events;
		private CWDialog m_Dialog;
		private CWDelegates m_Delegates = new CWDelegates();
		private CWComponents m_Components;
		private ParameterInfo m_Parameter = new ParameterInfo();
		private FDT_STATE m_State = FDT_STATE.LOGGED_OFF;
		private string m_DeviceName = "";
		private string m_SystemTag = "";
		private IFdtContainer m_Frame;

		protected CWBaseDTM()
		{
			m_Events = new CWEvents(this);
			m_Dialog = new CWDialog(this);
			m_Components = new CWComponents(this);
		}

		public CWTracer Tracer { get { return m_Tracer; } }
		public CWCustomBusinessObject BOModule { get { return m_Bo; } }
		public CWBaseComm CommModule { get { return m_Comm; } }
		public CWEvents Events { get { return m_Events; } }
		public CWDialog Dialog { get { return m_Dialog; } }
		public CWDelegates Delegates { get { return m_Delegates; } }
		public CWComponents Components { get { return m_Components; } }
		public ParameterInfo Parameter { get { return m_Parameter; } }
		public string DtmDeviceName { get { return m_DeviceName; } }
		public string SystemTag { get { return m_SystemTag; } }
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

		/// <summary>Tells the frame that the DTM's parameters changed.</summary>
		public void OnParameterChanged(bool notify)
		{
			if (notify) m_Events.OnParameterChanged("");
		}

		/// <summary>The DTM's licence check for a device type; without one, no instance is created.</summary>
		protected virtual bool CheckLicense(string DtmDeviceName)
		{
			return false;
		}

		protected virtual bool CalculateParameters(ref ParameterInfo ParameterInfo)
		{
			return true;
		}

		internal void ChangeState(FDT_STATE newState)
		{
			FDT_STATE oldState = m_State;
			m_State = newState;
			if (m_Delegates.DelegateStateChanged != null) m_Delegates.DelegateStateChanged(oldState, newState);
		}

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
			if (!CheckLicense(deviceType)) return false;
			m_DeviceName = deviceType;
			m_Bo.InitializeDataSet(deviceType);
			CalculateParameters(ref m_Parameter);
			ChangeState(FDT_STATE.DATA_INITIALISED);
			ChangeState(FDT_STATE.ONLINE_DATA_OK);
			return true;
		}
	}

	/// <summary>The base of a device DTM.</summary>
	public abstract class CWDeviceDTM : CWBaseDTM
	{
	}
}
