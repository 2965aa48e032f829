// Stand-in for the CodeWrights framework's XML converter base: a protocol's converter turns transactions
// into the FDT documents of its channel and back.
using System;
using System.Xml;
using CWBaseDefinitions;
using Jigfdt.Fdt100;

namespace CWGenericBase
{
	public abstract class CWBaseXMLConverter
	{
		private CWBaseComm m_CommModule;

		/// <summary>The communication module the converter is set on.</summary>
		public CWBaseComm CommModule
		{
			get { return m_CommModule; }
			internal set { m_CommModule = value; }
		}

		public abstract string ConnectRequest();
		public abstract string DisconnectRequest();
		public abstract string ProtocolId();
		public abstract BaseConnectInfo ConvertConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame);
		public abstract string ConvertConnectResponse(bool bResult, BaseConnectInfo CInfo);
		public abstract string ConvertDisconnectResponse(bool bResult, BaseConnectInfo CInfo);
		public abstract bool ConvertFailedTransactionResponse(BaseTransactionInfo TInfo, COMMUNICATION_ERROR error);
		public abstract bool ConvertIFdtCommunicationEvent_OnTransactionResponse(BaseTransactionInfo TInfo);
		public abstract bool ConvertTransactionRequest(BaseTransactionInfo TInfo);
		public abstract BaseTransactionInfo ConvertTransactionRequest(CWChannel channel, string invokeId, string strXMLDoc);
		public abstract bool ConvertTransactionResponse(BaseTransactionInfo TInfo);
		public abstract string GetCommRefInTransaction(string strXMLTransactionDoc);

		/// <summary>Reads the communication reference of a ConnectResponse; false for any other answer.</summary>
		public virtual bool ConvertIFdtCommunicationEvent_OnConnectResponse(string response, ref string CommRef)
		{
			try
			{
				XmlNode node = new XmlSeeker(response).SelectSingleNode("//x:FDT/x:ConnectResponse/@communicationReference");
				if (node != null)
				{
					CommRef = node.Value;
					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
	}
}
