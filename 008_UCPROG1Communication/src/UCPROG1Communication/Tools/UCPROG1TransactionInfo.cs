/*
 * Carries one protocol command through the transaction queue: the command, its request text, its
 * reply text and a timeout. Every constructor is private, so instances come only from the static
 * MakeTransaction overloads. Overloads that take a BaseConnectInfo copy its communication
 * reference and attach it as ContextInfo. Overloads that take a plain reference string leave
 * ContextInfo unset. The reply is either given at creation or stored later through
 * SetCmdResponseData, and it is read back through CmdResponseData, as the connect validator does
 * for ID replies.
 */
using System.Runtime.InteropServices;

namespace SELBERO.DTM.UCPROG1
{
	/// <summary>
	/// UCPROG1 TransactionInfo.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1TransactionInfo : CWGenericBase.BaseTransactionInfo
	{
		/// <summary>
		/// The new modifier hides the same-named static member inherited from BaseTransactionInfo,
		/// so these overloads return the derived type.
		/// </summary>
		public static new UCPROG1TransactionInfo MakeTransaction(CWGenericBase.BaseConnectInfo coninfo, UCPROG1CMD cmd, string cmdrequestdata, int timeout)
		{
			UCPROG1TransactionInfo ret = new UCPROG1TransactionInfo(coninfo.CommRef, cmd, cmdrequestdata, timeout);
			ret.ContextInfo = coninfo;
			return ret;
		}

		public static new UCPROG1TransactionInfo MakeTransaction(CWGenericBase.BaseConnectInfo coninfo, UCPROG1CMD cmd, string cmdrequestdata, string cmdresponsedata)
		{
			UCPROG1TransactionInfo ret = new UCPROG1TransactionInfo(coninfo.CommRef, cmd, cmdrequestdata, cmdresponsedata);
			ret.ContextInfo = coninfo;
			return ret;
		}

		public static new UCPROG1TransactionInfo MakeTransaction(CWGenericBase.BaseConnectInfo coninfo, UCPROG1CMD cmd, string cmdrequestdata)
		{
			UCPROG1TransactionInfo ret = new UCPROG1TransactionInfo(coninfo.CommRef, cmd, cmdrequestdata);
			ret.ContextInfo = coninfo;
			return ret;
		}

		public static new UCPROG1TransactionInfo MakeTransaction(CWGenericBase.BaseConnectInfo coninfo, UCPROG1CMD cmd)
		{
			// Passes null request data, so CmdRequestData is null rather than empty.
			return MakeTransaction(coninfo, cmd, null);
		}

		public static UCPROG1TransactionInfo MakeTransaction(string commref, UCPROG1CMD cmd, string cmdrequestdata, int timeout)
		{
			UCPROG1TransactionInfo ret = new UCPROG1TransactionInfo(commref, cmd, cmdrequestdata, timeout);
			return ret;
		}

		public static UCPROG1TransactionInfo MakeTransaction(string commref, UCPROG1CMD cmd, string cmdrequestdata, string cmdresponsedata)
		{
			UCPROG1TransactionInfo ret = new UCPROG1TransactionInfo(commref, cmd, cmdrequestdata, cmdresponsedata);
			return ret;
		}

		public static UCPROG1TransactionInfo MakeTransaction(string commref, UCPROG1CMD cmd, string cmdrequestdata)
		{
			UCPROG1TransactionInfo ret = new UCPROG1TransactionInfo(commref, cmd, cmdrequestdata);
			return ret;
		}

		public static UCPROG1TransactionInfo MakeTransaction(string commref, UCPROG1CMD cmd)
		{
			return MakeTransaction(commref, cmd, null);
		}

		/// <summary>
		/// Used by every constructor except the one that takes an explicit timeout.
		/// </summary>
		private const int CTIMEOUT_DEF = 200;

		private UCPROG1CMD m_Cmd = UCPROG1CMD.NOP;
		private string m_CmdRequestData = "";
		/// <summary>
		/// Stays empty until a reply is given at creation or through SetCmdResponseData.
		/// </summary>
		private string m_CmdResponseData = "";
		private int m_Timeout = CTIMEOUT_DEF;

		private UCPROG1TransactionInfo(string commref, UCPROG1CMD cmd, string cmdrequestdata)
		{
			CommRef = commref;
			m_Cmd = cmd;
			m_CmdRequestData = cmdrequestdata;
		}

		private UCPROG1TransactionInfo(string commref, UCPROG1CMD cmd, string cmdrequestdata, int timeout)
		{
			CommRef = commref;
			m_Cmd = cmd;
			m_CmdRequestData = cmdrequestdata;
			m_Timeout = timeout;
		}

		private UCPROG1TransactionInfo(string commref, UCPROG1CMD cmd, string cmdrequestdata, string cmdresponsedata)
		{
			CommRef = commref;
			m_Cmd = cmd;
			m_CmdRequestData = cmdrequestdata;
			m_CmdResponseData = cmdresponsedata;
		}

		public void SetCmdResponseData(string dataresponse)
		{
			m_CmdResponseData = dataresponse;
		}

		public UCPROG1CMD Cmd {
			get { return m_Cmd; }
		}

		public string CmdRequestData {
			get { return m_CmdRequestData; }
		}

		public string CmdResponseData {
			get { return m_CmdResponseData; }
		}

		public int Timeout {
			get { return m_Timeout; }
		} 
	}
}
