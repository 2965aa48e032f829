/*
 * Wraps a request to execute a menu object as an asynchronous job that also serves as its own
 * status object. The constructor stores the SDK manager, menu and element. The static executer
 * hands them to DDProcessing.ExecuteMenuObject along with the job itself, so the SDK can report
 * progress through the ISDKAsyncStatus members.
 */
using System.Runtime.InteropServices;

using ZenbeFen.JobManager;
using SDKTYPELIBLib;

namespace LanmeVik.Jobs
{
	[ComVisible(false)] 
	public class CJobStartMethod: clsAsyncJob, ISDKAsyncStatus
	{
		
		
		/// <summary>
		/// Returns false and does nothing for any other job type. True means only that the job was
		/// a CJobStartMethod and was dispatched, whatever the SDK call did.
		/// </summary>
		public static bool StartMethodJobExecuter(clsAsyncJob job, bool bSynchronous)
		{
			bool bReturn = false;

			if (job is CJobStartMethod)
			{
				bReturn = true;
				CJobStartMethod startJob = job as CJobStartMethod;
				startJob.SDKManager.DDProcessing.ExecuteMenuObject(startJob.Menu, startJob.Element, null, startJob);
			}
			return bReturn;


		}

		public CJobStartMethod(ISDKManager SDKManager, ISDKDDObjectID menu, ISDKDDObjectID element, delAsyncJobExecute delExecutor) : base(0, "CJobDestroyModule", delExecutor)
		{
			m_SDKManager = SDKManager;
			m_Menu = menu;
			m_Element = element;
		}

		internal ISDKManager SDKManager
		{
			get
			{
				return m_SDKManager;
			}
		}

		internal ISDKDDObjectID Menu
		{
			get
			{
				return m_Menu;
			}
		}

		internal ISDKDDObjectID Element
		{
			get
			{
				return m_Element;
			}
		}

		#region ISDKAsyncStatus Members


		#region Member variables

		private ISDKManager m_SDKManager = null;
		private ISDKDDObjectID m_Menu = null;
		private ISDKDDObjectID m_Element = null;
		
		// the parameters the action get
		private object m_WorkerData = null;	
		// the result of the action. This was used by subfunction of the added action
		private object m_Result = null;	
		// Data from the caller (Owner)
		private object m_OwnerData = null;			
		// Error Information should be set
		private string m_ErrorInformation="";		
		//enumSDKAsyncStatus_Running
		private enumSDKAsyncStatus m_Status = enumSDKAsyncStatus.enumSDKAsyncStatus_Running;	
		
		#endregion


		#region Properties

		/// <summary>
		/// Implemented explicitly, so these values are reachable only through an ISDKAsyncStatus
		/// reference. Each one simply stores or returns its backing field, which starts as null,
		/// empty or Running.
		/// </summary>
		object ISDKAsyncStatus.WorkerData
		{
			get
			{
				return m_WorkerData;
			}
			set
			{
				m_WorkerData = value;
			}
		}
		object ISDKAsyncStatus.Result
		{
			get
			{
				return m_Result;
			}
			set
			{
				m_Result = value;
			}
		}
		object ISDKAsyncStatus.OwnerData
		{
			get
			{
				return m_OwnerData;
			}
			set
			{
				m_OwnerData = value;
			}
		}
		string ISDKAsyncStatus.ErrorInformation
		{
			get
			{
				return m_ErrorInformation;
			}
			set
			{
				m_ErrorInformation = value;
			}
		}
		enumSDKAsyncStatus ISDKAsyncStatus.Status
		{
			get
			{
				return m_Status;
			}
			set
			{
				m_Status = value;
			}
		}

		#endregion

		#endregion
	}
}
