/*
 * Async job that asks the SDK manager to destroy one module. The constructor captures the manager
 * and module id. The static executer, given a job of this type, calls DestroyModule and returns
 * true; for any other job it does nothing and returns false.
 */
using ZenbeFen.JobManager;
using VelmeVel;
using SDKTYPELIBLib;

namespace LanmeVik.Jobs
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CJobDestroyModule : clsAsyncJob
	{
		public static bool DestroyModuleJobExecuter(clsAsyncJob job, bool bSynchronous)
		{
			bool bResult = false;
			if (job is CJobDestroyModule)
			{
				bResult = true;
				CJobDestroyModule destroyJob = (CJobDestroyModule)job;
				// Module destroy requests processing
				destroyJob.SDKManager.DestroyModule(destroyJob.ModuleId);
			}
			return bResult;
		}

		public CJobDestroyModule(SDKTYPELIBLib.ISDKManager SDKManager, string strModuleId, 
			delAsyncJobExecute delExecutor)	: base(0, "CJobDestroyModule", delExecutor)
		{
			// The assertion runs only in debug builds; release builds store whatever manager was
			// passed.
			System.Diagnostics.Debug.Assert(SDKManager != null,"CJobDestroyModule: SDKManager is invalid");
			_SDKManager = SDKManager;

			_strModuleId = strModuleId;
		}

		internal SDKTYPELIBLib.ISDKManager SDKManager
		{
			get
			{
				return _SDKManager;
			}
		}
		internal string ModuleId
		{
			get
			{
				return _strModuleId;
			}
		}
		private SDKTYPELIBLib.ISDKManager _SDKManager = null;
		private string _strModuleId = string.Empty;
	}
}
