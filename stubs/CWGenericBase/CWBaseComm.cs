// Stand-in for the CodeWrights framework's communication module: the DTM's connection to its device
// through the channel the frame hands it, with the protocol's XML converter. Requests go out one at a
// time; answers, timeouts and the listeners' calls run in order on the frame's GUI thread (as COM would
// do) or, without one, on the module's own worker thread.
using System;
using System.Collections.Generic;
using System.Threading;
using CWBaseDefinitions;
using Jigfdt.Fdt100;

namespace CWGenericBase
{
	public abstract class CWBaseComm : IFdtCommunicationEvents
	{
		/// <summary>How long the module waits for the channel's answer to a transaction, in ms.</summary>
		public static int TransactionTimeout = 3000;

		private class Job
		{
			internal TransactionQueue Queue;
			internal ITransactionCallback Callback;
			internal TransactionBlock Block;
			internal Action<bool> Finished;
			internal bool Failed;
		}

		private CWTracer m_Tracer = new CWTracer();
		private CWConfiguration m_Configuration = new CWConfiguration();
		private CWBaseDTM m_Dtm;
		private CWBaseXMLConverter m_Converter;
		private IFdtCommunication m_Channel;
		private System.Windows.Forms.Control m_Marshal;
		private volatile string m_CommRef = "";
		private bool m_Online;
		private string m_ConnectInvokeId;
		private List<Action<bool>> m_ConnectWaiters = new List<Action<bool>>();
		private Queue<Job> m_Jobs = new Queue<Job>();
		private Job m_Job;
		private BaseTransactionInfo m_Current;
		private Timer m_Timer;
		private Queue<Action> m_Actions = new Queue<Action>();
		private Thread m_Worker;

		public CWTracer Tracer { get { return m_Tracer; } }
		public CWConfiguration Configuration { get { return m_Configuration; } }
		public CWBaseDTM DTMModule { get { return m_Dtm; } }
		public CWCustomBusinessObject BOModule { get { return m_Dtm.BOModule; } }

		/// <summary>The reference of the open connection, or "".</summary>
		public string CommunicationReference { get { return m_CommRef; } }

		protected CWBaseXMLConverter SetXMLConverter
		{
			set
			{
				m_Converter = value;
				value.CommModule = this;
			}
		}

		#region hooks of the DTM

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnRelease()
		{
		}

		protected virtual void GetUploadTransactions(ref TransactionQueue TUpload, ref ITransactionCallback TCallback)
		{
		}

		protected virtual void GetDownloadTransactions(ref TransactionQueue TDownload, ref ITransactionCallback TCallback)
		{
		}

		/// <summary>The transactions that check a new connection; false when there are none.</summary>
		protected virtual bool GetValidationTransactions(ref TransactionQueue TValidation, ref ITransactionCallback TCallback)
		{
			return false;
		}

		/// <summary>Runs the upload transactions, connecting first when needed; false when it cannot start.</summary>
		protected virtual bool HandleIDtmOnlineParameter_UploadRequest(string invokeId, string parameterPath)
		{
			TransactionQueue queue = null;
			ITransactionCallback callback = null;
			GetUploadTransactions(ref queue, ref callback);
			return queue != null && RunOnline(queue, callback, "Upload", delegate(bool success)
			{
				if (success) m_Dtm.Events.OnUploadFinished(invokeId, true);
				else HandleIDtmOnlineParameter_UploadRequestFailed(invokeId, parameterPath);
			});
		}

		protected virtual void HandleIDtmOnlineParameter_UploadRequestFailed(string invokeId, string parameterPath)
		{
			m_Dtm.Events.OnUploadFinished(invokeId, false);
		}

		/// <summary>Runs the download transactions, connecting first when needed; false when it cannot start.</summary>
		protected virtual bool HandleIDtmOnlineParameter_DownloadRequest(string invokeId, string parameterPath)
		{
			TransactionQueue queue = null;
			ITransactionCallback callback = null;
			GetDownloadTransactions(ref queue, ref callback);
			return queue != null && RunOnline(queue, callback, "Download", delegate(bool success)
			{
				if (success) m_Dtm.Events.OnDownloadFinished(invokeId, true);
				else HandleIDtmOnlineParameter_DownloadRequestFailed(invokeId, parameterPath);
			});
		}

		protected virtual void HandleIDtmOnlineParameter_DownloadRequestFailed(string invokeId, string parameterPath)
		{
			m_Dtm.Events.OnDownloadFinished(invokeId, false);
		}

		#endregion

		#region requests

		/// <summary>Asks the channel for a connection; the device is validated before the DTM works with it.</summary>
		public bool ConnectRequest()
		{
			return Connect(null);
		}

		/// <summary>Closes the connection; false when there is none.</summary>
		public bool DisconnectRequest()
		{
			if (m_CommRef == "") return false;
			string request = m_Converter.DisconnectRequest();
			IFdtCommunication channel = m_Channel;
			m_CommRef = "";
			Run(CancelAll);
			if (channel != null) channel.DisconnectRequest(Guid.NewGuid().ToString(), request);
			m_Dtm.ChangeState(FDT_STATE.DISCONNECTED);
			if (m_Online)
			{
				m_Online = false;
				m_Dtm.Events.OnOnlineStateChanged(false);
			}
			return true;
		}

		/// <summary>Sends one transaction; the callback gets its answer. False when not connected.</summary>
		public bool TransactionRequest(BaseTransactionInfo TInfo, ITransactionCallback TCallback)
		{
			TransactionQueue queue = new TransactionQueue();
			queue.Enqueue(TInfo);
			return Request(queue, TCallback, null, null);
		}

		/// <summary>Sends the transactions of a block in order; the block's callback gets each answer and the block's end.</summary>
		public bool TransactionRequest(TransactionBlock TBlock)
		{
			return Request(TBlock.Queue, TBlock.Callback, TBlock, null);
		}

		#endregion

		#region IFdtCommunicationEvents

		void IFdtCommunicationEvents.OnConnectResponse(string invokeId, string response)
		{
			Run(delegate
			{
				if (invokeId != m_ConnectInvokeId) return;
				m_ConnectInvokeId = null;
				string commRef = "";
				if (!m_Converter.ConvertIFdtCommunicationEvent_OnConnectResponse(response, ref commRef))
				{
					ConnectFinished(false);
					return;
				}
				m_CommRef = commRef;
				m_Dtm.ChangeState(FDT_STATE.CONNECTED);
				TransactionQueue queue = null;
				ITransactionCallback callback = null;
				if (GetValidationTransactions(ref queue, ref callback) && queue != null)
				{
					Enqueue(NewJob(queue, callback, "Validation", delegate(bool success) { ConnectFinished(success && m_CommRef != ""); }));
				}
				else
				{
					ConnectFinished(true);
				}
			});
		}

		void IFdtCommunicationEvents.OnDisconnectResponse(string invokeId, string response)
		{
		}

		void IFdtCommunicationEvents.OnTransactionResponse(string invokeId, string response)
		{
			Run(delegate
			{
				BaseTransactionInfo info = m_Current;
				if (info == null || info.InvokeID != invokeId) return;
				StopCurrent();
				info.FieldbusFrameResponse = response;
				if (!m_Converter.ConvertIFdtCommunicationEvent_OnTransactionResponse(info)) info.CommError = enCommError.COMM_ERR_FAILED;
				Deliver(info);
				SendNext();
			});
		}

		#endregion

		#region the module's work

		internal void Initialize(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
			OnInitialized();
		}

		internal void Release()
		{
			OnRelease();
			lock (m_Actions)
			{
				m_Worker = null;
				Monitor.Pulse(m_Actions);
			}
		}

		/// <summary>Sets or, with null, releases the channel; answers then come on the caller's GUI thread, if it has one.</summary>
		internal void SetChannel(IFdtCommunication channel)
		{
			if (channel == null && m_Channel != null) DisconnectRequest();
			m_Channel = channel;
			m_Marshal = null;
			if (channel != null && System.Windows.Forms.Application.MessageLoop)
			{
				m_Marshal = new System.Windows.Forms.Control();
				m_Marshal.CreateControl();
			}
		}

		internal bool UploadRequest(string invokeId, string parameterPath)
		{
			return HandleIDtmOnlineParameter_UploadRequest(invokeId, parameterPath);
		}

		internal bool DownloadRequest(string invokeId, string parameterPath)
		{
			return HandleIDtmOnlineParameter_DownloadRequest(invokeId, parameterPath);
		}

		private bool Connect(Action<bool> connected)
		{
			if (m_Channel == null || m_Converter == null) return false;
			if (m_CommRef != "")
			{
				if (connected == null) return false;
				Run(delegate { connected(true); });
				return true;
			}
			string invokeId = Guid.NewGuid().ToString();
			Run(delegate
			{
				if (connected != null) m_ConnectWaiters.Add(connected);
				if (m_ConnectInvokeId != null) return;
				m_ConnectInvokeId = invokeId;
				if (!m_Channel.ConnectRequest(this, invokeId, m_Converter.ProtocolId(), m_Converter.ConnectRequest()))
				{
					m_ConnectInvokeId = null;
					ConnectFinished(false);
				}
			});
			return true;
		}

		/// <summary>Tells the frame and the waiting requests whether the connection is up and valid.</summary>
		private void ConnectFinished(bool success)
		{
			m_Online = success;
			m_Dtm.Events.OnOnlineStateChanged(success);
			List<Action<bool>> waiters = new List<Action<bool>>(m_ConnectWaiters);
			m_ConnectWaiters.Clear();
			foreach (Action<bool> waiter in waiters) waiter(success);
		}

		/// <summary>Runs transactions after connecting when there is no connection yet.</summary>
		private bool RunOnline(TransactionQueue queue, ITransactionCallback callback, string name, Action<bool> finished)
		{
			return Connect(delegate(bool connected)
			{
				if (connected) Enqueue(NewJob(queue, callback, name, finished));
				else finished(false);
			});
		}

		private bool Request(TransactionQueue queue, ITransactionCallback callback, TransactionBlock block, Action<bool> finished)
		{
			if (m_CommRef == "" || m_Channel == null) return false;
			Job job = new Job();
			job.Queue = queue;
			job.Callback = callback;
			job.Block = block;
			job.Finished = finished;
			Run(delegate { Enqueue(job); });
			return true;
		}

		private static Job NewJob(TransactionQueue queue, ITransactionCallback callback, string name, Action<bool> finished)
		{
			Job job = new Job();
			job.Queue = queue;
			job.Callback = callback;
			job.Block = new TransactionBlock(queue, callback, TRANSACTION_TYPE.TRANSACTIONTYPE_SERVICE, TRANSACTION_PRIORITY.TRANSPRIO_ACYCLIC,
				TBLOCK_ATTRIBUTES.TBA_DEFAULT, Guid.NewGuid().ToString(), name);
			job.Finished = finished;
			return job;
		}

		private void Enqueue(Job job)
		{
			m_Jobs.Enqueue(job);
			SendNext();
		}

		/// <summary>Sends the next transaction when none is waiting for its answer; a failed one ends its block.</summary>
		private void SendNext()
		{
			while (m_Current == null)
			{
				if (m_Job != null && (m_Job.Queue.Count == 0 || m_Job.Failed))
				{
					Job done = m_Job;
					m_Job = null;
					Finish(done, done.Failed ? TBLOCK_STATE.FAILED : TBLOCK_STATE.SUCCESS);
					continue;
				}
				if (m_Job == null)
				{
					if (m_Jobs.Count == 0) return;
					m_Job = m_Jobs.Dequeue();
					continue;
				}
				if (m_CommRef == "")
				{
					m_Job.Failed = true;
					continue;
				}
				BaseTransactionInfo info = (BaseTransactionInfo)m_Job.Queue.Dequeue();
				info.CommRef = m_CommRef;
				info.InvokeID = Guid.NewGuid().ToString();
				if (!m_Converter.ConvertTransactionRequest(info))
				{
					Fail(info, COMMUNICATION_ERROR.DTMSPECIFIC, enCommError.COMM_ERR_FAILED);
					continue;
				}
				m_Current = info;
				m_Timer = new Timer(OnTimeout, info, TransactionTimeout, Timeout.Infinite);
				if (!m_Channel.TransactionRequest(info.InvokeID, info.FieldbusFrameRequest))
				{
					StopCurrent();
					Fail(info, COMMUNICATION_ERROR.BUSY, enCommError.COMM_ERR_FAILED);
				}
			}
		}

		private void OnTimeout(object state)
		{
			Run(delegate
			{
				if (m_Current != state) return;
				StopCurrent();
				Fail((BaseTransactionInfo)state, COMMUNICATION_ERROR.TIMEOUT, enCommError.COMM_ERR_TIMEOUT);
				SendNext();
			});
		}

		private void StopCurrent()
		{
			m_Current = null;
			if (m_Timer != null) m_Timer.Dispose();
			m_Timer = null;
		}

		private void Fail(BaseTransactionInfo info, COMMUNICATION_ERROR error, enCommError commError)
		{
			m_Converter.ConvertFailedTransactionResponse(info, error);
			info.CommError = commError;
			Deliver(info);
		}

		private void Deliver(BaseTransactionInfo info)
		{
			if (info.CommError != enCommError.COMM_ERR_NO_ERROR && m_Job != null) m_Job.Failed = true;
			if (m_Job != null && m_Job.Callback != null)
			{
				ITransactionCallback callback = m_Job.Callback;
				Execute(delegate { callback.OnTransactionResponse(info); });
			}
		}

		private void Finish(Job job, TBLOCK_STATE state)
		{
			if (job.Block != null && job.Callback != null) Execute(delegate { job.Callback.OnTransactionBlockStateChange(job.Block, state); });
			if (job.Finished != null) Execute(delegate { job.Finished(state == TBLOCK_STATE.SUCCESS); });
		}

		/// <summary>Ends the waiting transaction and all blocks after the connection is gone.</summary>
		private void CancelAll()
		{
			BaseTransactionInfo info = m_Current;
			if (info != null)
			{
				StopCurrent();
				Fail(info, COMMUNICATION_ERROR.NOCONNECTION, enCommError.COMM_ERR_FAILED);
			}
			List<Job> jobs = new List<Job>(m_Jobs);
			if (m_Job != null) jobs.Insert(0, m_Job);
			m_Job = null;
			m_Jobs.Clear();
			foreach (Job job in jobs) Finish(job, TBLOCK_STATE.CANCELLED);
		}

		/// <summary>Runs an action after the ones before it, on the GUI thread or the worker thread.</summary>
		private void Run(Action action)
		{
			System.Windows.Forms.Control marshal = m_Marshal;
			if (marshal != null)
			{
				marshal.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate { Execute(action); }));
				return;
			}
			lock (m_Actions)
			{
				m_Actions.Enqueue(action);
				if (m_Worker == null)
				{
					m_Worker = new Thread(Work);
					m_Worker.IsBackground = true;
					m_Worker.Start();
				}
				Monitor.Pulse(m_Actions);
			}
		}

		private void Work()
		{
			while (true)
			{
				Action action;
				lock (m_Actions)
				{
					while (m_Actions.Count == 0)
					{
						if (m_Worker != Thread.CurrentThread) return;
						Monitor.Wait(m_Actions);
					}
					action = m_Actions.Dequeue();
				}
				Execute(action);
			}
		}

		private void Execute(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				m_Tracer.Exception(TRACE_MODULE.CLIENT, e);
			}
		}

		#endregion
	}

	public class CWBaseDeviceComm : CWBaseComm
	{
		public CWBaseDeviceComm(bool isChannel)
		{
		}
	}
}
