// Stand-in for the CodeWrights framework's transaction types: one request to the device and its answer,
// queues and blocks of them, and the callback that receives their results.
using System.Collections;
using CWBaseDefinitions;
using Jigfdt.Fdt100;

namespace CWGenericBase
{
	public class BaseTransactionInfo
	{
		public string CommRef;
		public object ContextInfo;
		public string InvokeID;
		public string FieldbusFrameRequest;
		public string FieldbusFrameResponse;
		public enCommError CommError = enCommError.COMM_ERR_NO_ERROR;
	}

	/// <summary>A connection asked for by a child DTM, with its callback.</summary>
	public class BaseConnectInfo
	{
		public string CommRef;
		public readonly IFdtCommunicationEvents CallBack;
		public readonly string InvokeId;
		public readonly string ConnectRequestDoc;

		public BaseConnectInfo(IFdtCommunicationEvents callBack, string invokeId, string strConnectRequestDoc)
		{
			CallBack = callBack;
			InvokeId = invokeId;
			ConnectRequestDoc = strConnectRequestDoc;
		}
	}

	public class TransactionQueue : Queue
	{
	}

	/// <summary>Transactions that run in order as one job; the callback hears of each answer and of the block's end.</summary>
	public class TransactionBlock
	{
		public readonly TransactionQueue Queue;
		public readonly ITransactionCallback Callback;
		public readonly string Id;
		public readonly string Name;

		public TransactionBlock(TransactionQueue queue, ITransactionCallback callback, TRANSACTION_TYPE type,
			TRANSACTION_PRIORITY priority, TBLOCK_ATTRIBUTES attributes, string id, string name)
		{
			Queue = queue;
			Callback = callback;
			Id = id;
			Name = name;
		}
	}

	public interface ITransactionCallback
	{
		void OnTransactionBlockStateChange(TransactionBlock TBlock, TBLOCK_STATE blockState);
		void OnTransactionResponse(BaseTransactionInfo TInfo);
	}

	/// <summary>A channel of a communication DTM, for the requests its children send.</summary>
	public class CWChannel
	{
	}
}
