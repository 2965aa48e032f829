/*
 * Converts between the FDT XML documents of the UCPROG1 protocol and the connect and transaction
 * objects of the communication base classes. Outgoing documents are built by string concatenation,
 * each starting with CXML_START and closed with "</FDT>". Incoming documents are parsed with
 * XmlSeeker and XPath lookups, and missing or unparsable attributes fall back to defaults. Each
 * transaction method works on a UCPROG1TransactionInfo, writing the generated XML into its
 * FieldbusFrameRequest or FieldbusFrameResponse, or reading the response data back into it. The
 * only per-instance state is the device type given to the constructor and the subscribers of
 * OnConnectRequestFailed.
 */
namespace SELBERO.DTM.UCPROG1
{
    using CWGenericBase;
    using Jigfdt.Fdt100;
    using System;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Xml;

    /// <summary>
    /// Keeps this class out of COM type exposure even if the assembly is COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class UCPROG1XMLConverter : CWBaseXMLConverter
    {
        private const string CATTR_CMD = "cmd";
        private const string CATTR_COMMREF = "communicationReference";
        private const string CATTR_REQUEST = "cmdrequestdata";
        private const string CATTR_RESPONSE = "cmdresponsedata";
        private const string CATTR_TIMEOUT = "timeout";
        private const string CELEMENT_EXCHANGEREQUEST = "DataExchangeRequest";
        private const string CELEMENT_EXCHANGERESPONSE = "DataExchangeResponse";
        private const string CXML_END = "</FDT>";
        /// <summary>
        /// Shared prefix of every generated document: XML declaration, newline, and the opening FDT
        /// root that binds the default and fdt namespaces. Each builder appends its body and then
        /// either CXML_END or a literal "&lt;/FDT&gt;".
        /// </summary>
        private const string CXML_START = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
        /// <summary>
        /// Backing delegate for the event; it is null while nobody is subscribed, which the
        /// connect-response handler checks before invoking.
        /// </summary>
        private DelegateOnConnectRequestFailed m_OnConnectRequestFailed;
        /// <summary>
        /// When this is empty, ConnectRequest leaves out the deviceType attribute. The
        /// parameterless constructor keeps it empty.
        /// </summary>
        private string m_DeviceType = "";

        public event DelegateOnConnectRequestFailed OnConnectRequestFailed
        {
            // The synchronized accessors lock the instance, so concurrent subscribe and
            // unsubscribe calls cannot lose each other's delegate combine.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_OnConnectRequestFailed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_OnConnectRequestFailed -= value;
            }
        }

        public UCPROG1XMLConverter(string devicetype)
        {
            this.m_DeviceType = devicetype;
        }

        public UCPROG1XMLConverter()
        {
        }

        public override string ConnectRequest()
        {
            string str = CXML_START;
            if (this.m_DeviceType != "")
            {
                // With device type "X" this yields <ConnectRequest
                // deviceType="X"></ConnectRequest></FDT>. A null device type also takes this
                // branch, and the concatenation turns it into an empty attribute value.
                str = str + "<ConnectRequest deviceType=\"" + this.m_DeviceType + "\"></ConnectRequest></FDT>";
            }
            else
            {
                str = str + "<ConnectRequest></ConnectRequest></FDT>";
            }
            return str;
        }

        public override BaseConnectInfo ConvertConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            // Wraps the callback, invoke id and raw frame in a UCPROG1ConnectInfo.
            return new UCPROG1ConnectInfo(callBack, invokeId, fieldbusFrame);
        }

        public override string ConvertConnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            string str = CXML_START;
            // A null CInfo or a false result yields a noConnection CommunicationError element
            // instead of a response. The caller still receives a complete FDT document.
            if ((CInfo != null) && bResult)
            {
                str = str + "<ConnectResponse communicationReference=\"" + CInfo.CommRef + "\"/>";
            }
            else
            {
                str = str + "<fdt:CommunicationError communicationError=\"noConnection\"/>";
            }
            str = str + CXML_END;
            return str;
        }

        /// <summary>
        /// Uses the same success or noConnection pattern as ConvertConnectResponse, but with a
        /// DisconnectResponse element.
        /// </summary>
        public override string ConvertDisconnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            string str = CXML_START;
            if ((CInfo != null) && bResult)
            {
                str = str + "<DisconnectResponse communicationReference=\"" + CInfo.CommRef + "\"/>";
            }
            else
            {
                str = str + "<fdt:CommunicationError communicationError=\"noConnection\"/>";
            }
            str = str + CXML_END;
            return str;
        }

        /// <summary>
        /// Writes the error document straight into TInfo.FieldbusFrameResponse. It returns false
        /// only when TInfo is null, and then nothing is written. For example, TIMEOUT produces a
        /// CommunicationError element whose communicationError attribute is "timeout", followed by
        /// "/&gt;&lt;/FDT&gt;".
        /// </summary>
        public override bool ConvertFailedTransactionResponse(BaseTransactionInfo TInfo, CWBaseDefinitions.COMMUNICATION_ERROR error)
        {
            bool bRet = false;
            if (TInfo != null)
            {
                TInfo.FieldbusFrameResponse = CXML_START + "<fdt:CommunicationError communicationError=\"";
                switch (error)
                {
                    case CWBaseDefinitions.COMMUNICATION_ERROR.ABORT:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "abort";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.BUSY:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "busy";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.DTMSPECIFIC:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "dtmSpecific";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.INVALIDCOMMUNICATIONREFERENCE:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "invalidCommunicationReference";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.NOCONNECTION:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "noConnection";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.NOPARALLELSERVICES:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "noParallelServices";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.NOPENDINGREQUEST:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "noPendingRequest";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.TIMEOUT:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "timeout";
                        break;

                    case CWBaseDefinitions.COMMUNICATION_ERROR.UNKNOWNERROR:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "unknownError";
                        break;

                    // Enum values not listed above report unknownError, the same as UNKNOWNERROR.
                    default:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "unknownError";
                        break;
                }
                TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "\"/></FDT>";
                bRet = true;
            }
            return bRet;
        }

        public override bool ConvertIFdtCommunicationEvent_OnConnectResponse(string response, ref string CommRef)
        {
            // The base class decides success and fills CommRef. The response is parsed for a
            // reason only when that fails and a subscriber exists.
            bool bRet = base.ConvertIFdtCommunicationEvent_OnConnectResponse(response, ref CommRef);
            if (!bRet && (this.m_OnConnectRequestFailed != null))
            {
                // The reason starts as "Unknown error". It is replaced by the CommunicationError
                // attribute if one is found, or by the exception message if parsing throws.
                // Subscribers are invoked once per failed response.
                string reason = "Unknown error";
                try
                {
                    XmlSeeker seeker = new XmlSeeker(response);
                    XmlNode node = seeker.SelectSingleNode("//x:FDT/fdt:CommunicationError/@communicationError");
                    if (node != null)
                    {
                        reason = node.Value;
                    }
                }
                catch (Exception exception)
                {
                    reason = exception.Message;
                }
                this.m_OnConnectRequestFailed(reason);
            }
            return bRet;
        }

        /// <summary>
        /// Returns false, leaving the transaction untouched, when TInfo is not a
        /// UCPROG1TransactionInfo, when the response fails to parse, or when no
        /// DataExchangeResponse element exists.
        /// </summary>
        public override bool ConvertIFdtCommunicationEvent_OnTransactionResponse(BaseTransactionInfo TInfo)
        {
            bool bRet = false;
            UCPROG1TransactionInfo info = null;
            if (TInfo is UCPROG1TransactionInfo)
            {
                XmlSeeker seeker = null;
                try
                {
                    // Parse exceptions are swallowed, which leaves seeker null so the method falls
                    // through to false.
                    seeker = new XmlSeeker(TInfo.FieldbusFrameResponse);
                }
                catch (Exception)
                {
                }
                if (seeker != null)
                {
                    XmlElement element = null;
                    string cmdResponseData = "";
                    info = (UCPROG1TransactionInfo) TInfo;
                    element = seeker.SelectSingleNode("//x:FDT/x:" + CELEMENT_EXCHANGERESPONSE) as XmlElement;
                    if (element != null)
                    {
                        if (element.HasAttribute(CATTR_RESPONSE))
                        {
                            // If the element has no cmdresponsedata attribute, the response data
                            // is set to an empty string and the method still returns true.
                            cmdResponseData = element.Attributes[CATTR_RESPONSE].Value;
                        }
                        info.SetCmdResponseData(cmdResponseData);
                        bRet = true;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Builds the request into FieldbusFrameRequest, writing cmd as the enum name. For commRef
        /// "1", timeout 500 and command NOP with no data, the body is &lt;DataExchangeRequest
        /// communicationReference="1" timeout="500" cmd="NOP" /&gt;.
        /// </summary>
        public override bool ConvertTransactionRequest(BaseTransactionInfo TInfo)
        {
            bool bRet = false;
            if (TInfo is UCPROG1TransactionInfo)
            {
                UCPROG1TransactionInfo info = TInfo as UCPROG1TransactionInfo;
                string str = CXML_START;
                str = str + "<DataExchangeRequest communicationReference=\"" + info.CommRef + "\" timeout=\"" + info.Timeout.ToString() + "\" cmd=\"" + info.Cmd.ToString() + "\" ";
                if (info.CmdRequestData != null)
                {
                    // SecurityElement.Escape turns characters such as & < > and quotes into
                    // entities so the data fits inside the quoted attribute. The attribute is
                    // omitted when the data is null.
                    str = str + "cmdrequestdata=\"" + SecurityElement.Escape(info.CmdRequestData) + "\"";
                }
                str = str + "/>\n</FDT>";
                info.FieldbusFrameRequest = str;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Parses an incoming request into a new transaction. It returns null if the document fails
        /// to parse or has no DataExchangeRequest element. Absent or bad attributes default to an
        /// empty commRef, command NOP, timeout 0 and null command data.
        /// </summary>
        public override BaseTransactionInfo ConvertTransactionRequest(CWChannel channel, string invokeId, string strXMLDoc)
        {
            UCPROG1TransactionInfo info = null;
            XmlSeeker seeker = null;
            try
            {
                seeker = new XmlSeeker(strXMLDoc);
            }
            catch (Exception)
            {
            }
            if (seeker != null)
            {
                XmlElement element = null;
                string commRef = "";
                string value = "";
                string commandData = null;
                UCPROG1CMD cmd = UCPROG1CMD.NOP;
                int timeOut = 0;
                element = seeker.SelectSingleNode("//x:FDT/x:" + CELEMENT_EXCHANGEREQUEST) as XmlElement;
                if (element != null)
                {
                    if (element.HasAttribute(CATTR_COMMREF))
                    {
                        commRef = element.Attributes[CATTR_COMMREF].Value;
                    }
                    if (element.HasAttribute(CATTR_CMD))
                    {
                        value = element.Attributes[CATTR_CMD].Value;
                        try
                        {
                            // Enum.Parse ignores case here, so "nop" matches NOP. It also accepts
                            // numeric strings. Any parse failure keeps NOP.
                            cmd = (UCPROG1CMD) Enum.Parse(typeof(UCPROG1CMD), value, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (element.HasAttribute(CATTR_TIMEOUT))
                    {
                        value = element.Attributes[CATTR_TIMEOUT].Value;
                        try
                        {
                            // Parses as base 10. A non-numeric or out-of-range value throws, and
                            // the catch keeps timeOut at 0.
                            timeOut = Convert.ToInt32(value, 10);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (element.HasAttribute(CATTR_REQUEST))
                    {
                        commandData = element.Attributes[CATTR_REQUEST].Value;
                    }
                    // A timeout of 0, whether absent, unparsable or given literally, selects the
                    // overload without a timeout argument instead of passing 0.
                    if (timeOut != 0)
                    {
                        info = UCPROG1TransactionInfo.MakeTransaction(commRef, cmd, commandData, timeOut);
                    }
                    else
                    {
                        info = UCPROG1TransactionInfo.MakeTransaction(commRef, cmd, commandData);
                    }
                    // Copies the invoke id onto the new transaction.
                    info.InvokeID = invokeId;
                }
            }
            return info;
        }

        /// <summary>
        /// Serializes a finished transaction into FieldbusFrameResponse. It echoes commRef, cmd and
        /// any escaped request data. The cmdresponsedata attribute is always written, unlike
        /// cmdrequestdata, which is skipped when null.
        /// </summary>
        public override bool ConvertTransactionResponse(BaseTransactionInfo TInfo)
        {
            bool bRet = false;
            if (TInfo is UCPROG1TransactionInfo)
            {
                UCPROG1TransactionInfo info = TInfo as UCPROG1TransactionInfo;
                string str = CXML_START;
                str = str + "<DataExchangeResponse communicationReference=\"" + info.CommRef + "\" cmd=\"" + info.Cmd.ToString() + "\" ";
                if (info.CmdRequestData != null)
                {
                    str = str + "cmdrequestdata=\"" + SecurityElement.Escape(info.CmdRequestData) + "\" ";
                }
                str = str + "cmdresponsedata=\"" + SecurityElement.Escape(info.CmdResponseData) + "\"/>\n";
                str = str + CXML_END;
                info.FieldbusFrameResponse = str;
                bRet = true;
            }
            return bRet;
        }

        public override string DisconnectRequest()
        {
            string str = CXML_START;
            // Takes the communication reference from the base CommModule, not from a connect-info
            // object.
            str = str + "<DisconnectRequest communicationReference=\"" + base.CommModule.CommunicationReference + "\"/>\n";
            str = str + CXML_END;
            return str;
        }

        public override string GetCommRefInTransaction(string strXMLTransactionDoc)
        {
            string commRef = "";
            // Unlike the other parsers, this does not catch exceptions from XmlSeeker, so they
            // reach the caller.
            XmlSeeker seeker = new XmlSeeker(strXMLTransactionDoc);
            XmlNode node = seeker.SelectSingleNode("//x:FDT/x:DataExchangeRequest/@communicationReference");
            if (node != null)
            {
                // Returns the attribute's InnerXml, or an empty string when the document has no
                // DataExchangeRequest communicationReference attribute.
                commRef = node.InnerXml;
            }
            return commRef;
        }

        public override string ProtocolId()
        {
            // Returns the UCPROG1 protocol id constant.
            return UCPROG1Consts.CPROTID_UCPROG1;
        }

        /// <summary>
        /// Signature of OnConnectRequestFailed subscribers. They receive the error token from the
        /// response, an exception message, or "Unknown error".
        /// </summary>
        public delegate void DelegateOnConnectRequestFailed(string reason);
    }
}
