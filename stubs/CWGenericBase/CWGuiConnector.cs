// Stand-in for the CodeWrights framework's GUI connector: the DTM's side of one of its ActiveX GUIs. It
// tells the DTM's ActiveX listeners when the GUI opens and closes, hands the GUI's SDK module to the DTM's
// module provider, connects for functions that connect directly, and informs the GUI's status bar.
using CWBASEINTERFACESLib;
using CWBaseDefinitions;

namespace CWGenericBase
{
	public class CWGuiConnector : ICWGUIConnector2
	{
		private const int CSTATE_NOCONNECTION = 0;
		private const int CSTATE_CONNECTING = 7;
		private const int CSTATE_CONNECTED = 8;
		private const int CPART_DEVICE = 6;

		private CWBaseDTM m_Dtm;
		private string m_InvokeId;
		private FunctionEntry m_Function;
		private ICWGUIInformer m_Informer;

		internal CWGuiConnector(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		/// <summary>Opens the GUI of a function of the DTM; false for a function the DTM does not have.</summary>
		public bool OnInit(string invokeId, string functionCall)
		{
			if (m_Dtm.Functions.Functions.Count == 0) m_Dtm.RecalculateFunctions(false);
			m_Function = m_Dtm.Functions.Find(CWBaseDTM.FunctionId(functionCall));
			if (m_Function == null) return false;
			m_InvokeId = invokeId;
			m_Dtm.Delegates.DelegateStateChanged += new DelegateStateChanged(OnStateChanged);
			m_Dtm.ActiveX.OnActiveXChanged(true, m_Function.Id, invokeId);
			CWBaseComm comm = m_Dtm.CommModule;
			if (m_Function.Feature == FEATURE.DIRECTEX_CONN && comm.Configuration.DirectConnect && comm.CommunicationReference == "")
			{
				if (comm.ConnectRequest()) Inform(CSTATE_CONNECTING);
			}
			return true;
		}

		public void SetGuiInformer(string invokeId, ICWGUIInformer informer)
		{
			m_Informer = informer;
			Inform(m_Dtm.CommModule.CommunicationReference != "" ? CSTATE_CONNECTED : CSTATE_NOCONNECTION);
			informer.SetStatusPart(CPART_DEVICE, 0, (m_Dtm.DtmDeviceName + " " + m_Dtm.Parameter.Tag).Trim());
		}

		public void OnInnerControlCreated(string invokeId, object control)
		{
			ICompModuleProvider2 provider = m_Dtm.Components.ModuleProvider;
			if (provider != null) provider.InitModule(invokeId, control, m_Function.Id);
		}

		/// <summary>Releases the GUI's module and tells the DTM that the GUI closed.</summary>
		public bool OnPrepareToRelease(string invokeId)
		{
			ICompModuleProvider2 provider = m_Dtm.Components.ModuleProvider;
			if (provider != null) provider.ReleaseModule(invokeId);
			m_Dtm.Delegates.DelegateStateChanged -= new DelegateStateChanged(OnStateChanged);
			m_Dtm.ActiveX.OnActiveXChanged(false, m_Function.Id, invokeId);
			m_Informer = null;
			return true;
		}

		private void OnStateChanged(FDT_STATE oldState, FDT_STATE newState)
		{
			if (newState == FDT_STATE.CONNECTED) Inform(CSTATE_CONNECTED);
			else if (newState == FDT_STATE.DISCONNECTED) Inform(CSTATE_NOCONNECTION);
		}

		private void Inform(int state)
		{
			if (m_Informer != null) m_Informer.OnStateChanged(state);
		}
	}
}
