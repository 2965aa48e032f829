using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

namespace ZenbeFen.JobManager
{
	/// <summary>
	/// Runs a job; bSynchronous tells whether it runs within QueueJob.
	/// </summary>
	public delegate bool delAsyncJobExecute(clsAsyncJob job, bool bSynchronous);

	/// <summary>
	/// A job for the job manager: its id, its name and the method that runs it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class clsAsyncJob
	{
		private int m_JobId;
		private string m_Name;
		private delAsyncJobExecute m_Executor;

		public clsAsyncJob(int iJobId, string strName, delAsyncJobExecute delExecutor)
		{
			m_JobId = iJobId;
			m_Name = strName;
			m_Executor = delExecutor;
		}

		public int JobId
		{
			get { return m_JobId; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		internal bool Execute(bool bSynchronous)
		{
			return m_Executor(this, bSynchronous);
		}
	}

	/// <summary>
	/// A queue that runs its jobs in order: within QueueJob when it is synchronous, else after the
	/// caller's current message on its GUI thread, or on a worker when the caller has no message loop.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class clsJobManager
	{
		private bool m_Synchronous;
		private int m_MaxJobs;
		private string m_Owner;
		private Queue m_Jobs = new Queue();
		private object m_Running = new object();
		private Control m_Marshal = null;

		/// <param name="bSynchronous">Run each job within QueueJob.</param>
		/// <param name="iMaxJobs">The most jobs waiting at once; -1 for no limit.</param>
		/// <param name="ownerType">The type of the owner of the queue.</param>
		/// <param name="strModuleName">The module of the owner.</param>
		public clsJobManager(bool bSynchronous, int iMaxJobs, Type ownerType, string strModuleName)
		{
			m_Synchronous = bSynchronous;
			m_MaxJobs = iMaxJobs;
			m_Owner = strModuleName + ":" + ownerType.Name;
			if (!bSynchronous && Application.MessageLoop)
			{
				m_Marshal = new Control();
				m_Marshal.CreateControl();
			}
		}

		/// <summary>
		/// Queues a job; false when the queue is full, or when a synchronous job fails.
		/// </summary>
		public bool QueueJob(clsAsyncJob job)
		{
			if (m_Synchronous)
			{
				return job.Execute(true);
			}
			lock (m_Jobs.SyncRoot)
			{
				if (m_MaxJobs >= 0 && m_Jobs.Count >= m_MaxJobs)
				{
					return false;
				}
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
					job.Execute(false);
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine(m_Owner + ": job " + job.Name + " failed: " + e);
				}
			}
		}
	}
}
