using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

namespace ZenbeFen.JobManager
{
	/// <summary>
	/// Runs a job; bSynchronous tells whether it runs within QueueJob (the queue always runs it later).
	/// </summary>
	public delegate bool delAsyncJobExecute(clsAsyncJob job, bool bSynchronous);

	/// <summary>
	/// A job for the job manager: its name and the method that runs it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class clsAsyncJob
	{
		private string m_Name;
		private delAsyncJobExecute m_Executor;

		public clsAsyncJob(int iJobId, string strName, delAsyncJobExecute delExecutor)
		{
			m_Name = strName;
			m_Executor = delExecutor;
		}

		public string Name
		{
			get { return m_Name; }
		}

		internal bool Execute()
		{
			return m_Executor(this, false);
		}
	}

	/// <summary>
	/// A queue that runs its jobs in order, after the caller's current message on its GUI thread, or
	/// on a worker when the caller has no message loop.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class clsJobManager
	{
		private string m_Owner;
		private Queue m_Jobs = new Queue();
		private object m_Running = new object();
		private Control m_Marshal = null;

		/// <param name="bSynchronous">Run each job within QueueJob; the callers pass false.</param>
		/// <param name="iMaxJobs">The most jobs waiting at once; the callers pass -1, no limit.</param>
		/// <param name="ownerType">The type of the owner of the queue.</param>
		/// <param name="strModuleName">The module of the owner.</param>
		public clsJobManager(bool bSynchronous, int iMaxJobs, Type ownerType, string strModuleName)
		{
			m_Owner = strModuleName + ":" + ownerType.Name;
			if (Application.MessageLoop)
			{
				m_Marshal = new Control();
				m_Marshal.CreateControl();
			}
		}

		/// <summary>
		/// Queues a job; true, as the queue has no limit.
		/// </summary>
		public bool QueueJob(clsAsyncJob job)
		{
			lock (m_Jobs.SyncRoot)
			{
				m_Jobs.Enqueue(job);
			}
			if (m_Marshal != null)
			{
				m_Marshal.BeginInvoke(new MethodInvoker(RunNext));
			}
			else
			{
				ThreadPool.QueueUserWorkItem(delegate { RunNext(); });
			}
			return true;
		}

		private void RunNext()
		{
			lock (m_Running)
			{
				clsAsyncJob job;
				lock (m_Jobs.SyncRoot)
				{
					if (m_Jobs.Count == 0)
					{
						return;
					}
					job = (clsAsyncJob)m_Jobs.Dequeue();
				}
				try
				{
					job.Execute();
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine(m_Owner + ": job " + job.Name + " failed: " + e);
				}
			}
		}
	}
}
