namespace SELBERO.DTM.UCPROG1
{
    using CWGenericBase;
    using Jigfdt.Fdt100;
    using System;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Xml;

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
        private const string CXML_START = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
        private DelegateOnConnectRequestFailed m_OnConnectRequestFailed;
        private string m_DeviceType = "";

        public event DelegateOnConnectRequestFailed OnConnectRequestFailed
        {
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
            string str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
            if (this.m_DeviceType != "")
            {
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
            return new UCPROG1ConnectInfo(callBack, invokeId, fieldbusFrame);
        }

        public override string ConvertConnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            string str = "";
            str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
            if ((CInfo != null) && (bResult != false))
            {
                str = str + "<ConnectResponse communicationReference=\"" + CInfo.CommRef + "\"/>";
            }
            else
            {
                str = str + "<fdt:CommunicationError communicationError=\"noConnection\"/>";
            }
            str = str + "</FDT>";
            return str;
        }

        public override string ConvertDisconnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            string str = "";
            str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
            if ((CInfo != null) && (bResult != false))
            {
                str = str + "<DisconnectResponse communicationReference=\"" + CInfo.CommRef + "\"/>";
            }
            else
            {
                str = str + "<fdt:CommunicationError communicationError=\"noConnection\"/>";
            }
            str = str + "</FDT>";
            return str;
        }

        public override bool ConvertFailedTransactionResponse(BaseTransactionInfo TInfo, CWBaseDefinitions.COMMUNICATION_ERROR error)
        {
            bool flag = false;
            if (TInfo != null)
            {
                TInfo.FieldbusFrameResponse = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n<fdt:CommunicationError communicationError=\"";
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

                    default:
                        TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "unknownError";
                        break;
                }
                TInfo.FieldbusFrameResponse = TInfo.FieldbusFrameResponse + "\"/></FDT>";
                flag = true;
            }
            return flag;
        }

        public override bool ConvertIFdtCommunicationEvent_OnConnectResponse(string response, ref string CommRef)
        {
            bool flag = false;
            flag = base.ConvertIFdtCommunicationEvent_OnConnectResponse(response, ref CommRef);
            if ((!flag && (this.m_OnConnectRequestFailed != null)) && (this.m_OnConnectRequestFailed != null))
            {
                string str = "Unknown error";
                try
                {
                    XmlSeeker seeker = new XmlSeeker(response);
                    XmlNode node = seeker.SelectSingleNode("//x:FDT/fdt:CommunicationError/@communicationError");
                    if (node != null)
                    {
                        str = node.Value;
                    }
                }
                catch (Exception exception)
                {
                    str = exception.Message;
                }
                this.m_OnConnectRequestFailed(str);
            }
            return flag;
        }

        public override bool ConvertIFdtCommunicationEvent_OnTransactionResponse(BaseTransactionInfo TInfo)
        {
            bool flag = false;
            UCPROG1TransactionInfo info = null;
            if (TInfo is UCPROG1TransactionInfo)
            {
                XmlSeeker seeker = null;
                try
                {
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
                    element = seeker.SelectSingleNode("//x:FDT/x:DataExchangeResponse") as XmlElement;
                    if (element != null)
                    {
                        if (element.HasAttribute("cmdresponsedata"))
                        {
                            cmdResponseData = element.Attributes["cmdresponsedata"].Value;
                        }
                        info.SetCmdResponseData(cmdResponseData);
                        flag = true;
                    }
                }
            }
            return flag;
        }

        public override bool ConvertTransactionRequest(BaseTransactionInfo TInfo)
        {
            bool flag = false;
            if (TInfo is UCPROG1TransactionInfo)
            {
                UCPROG1TransactionInfo info = TInfo as UCPROG1TransactionInfo;
                string str = "";
                str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
                str = (str + "<DataExchangeRequest communicationReference=\"" + info.CommRef + "\" timeout=\"" + info.Timeout.ToString() + "\" " + "cmd=\"") + info.Cmd.ToString() + "\" ";
                if (info.CmdRequestData != null)
                {
                    str = str + "cmdrequestdata=\"" + SecurityElement.Escape(info.CmdRequestData) + "\"";
                }
                str = str + "/>\n</FDT>";
                info.FieldbusFrameRequest = str;
                flag = true;
            }
            return flag;
        }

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
                string str = "";
                string str2 = "";
                string commandData = null;
                UCPROG1CMD nop = UCPROG1CMD.NOP;
                int timeOut = 0;
                element = seeker.SelectSingleNode("//x:FDT/x:DataExchangeRequest") as XmlElement;
                if (element != null)
                {
                    if (element.HasAttribute("communicationReference"))
                    {
                        str = element.Attributes["communicationReference"].Value;
                    }
                    if (element.HasAttribute("cmd"))
                    {
                        str2 = element.Attributes["cmd"].Value;
                        try
                        {
                            nop = (UCPROG1CMD) Enum.Parse(typeof(UCPROG1CMD), str2, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (element.HasAttribute("timeout"))
                    {
                        str2 = element.Attributes["timeout"].Value;
                        try
                        {
                            timeOut = Convert.ToInt32(str2, 10);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (element.HasAttribute("cmdrequestdata"))
                    {
                        commandData = element.Attributes["cmdrequestdata"].Value;
                    }
                    if (timeOut != 0)
                    {
                        info = UCPROG1TransactionInfo.MakeTransaction(str, nop, commandData, timeOut);
                    }
                    else
                    {
                        info = UCPROG1TransactionInfo.MakeTransaction(str, nop, commandData);
                    }
                    info.InvokeID = invokeId;
                }
            }
            return info;
        }

        public override bool ConvertTransactionResponse(BaseTransactionInfo TInfo)
        {
            bool flag = false;
            if (TInfo is UCPROG1TransactionInfo)
            {
                UCPROG1TransactionInfo info = TInfo as UCPROG1TransactionInfo;
                string str = "";
                str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
                str = (str + "<DataExchangeResponse communicationReference=\"" + info.CommRef + "\"" + " cmd=\"") + info.Cmd.ToString() + "\" ";
                if (info.CmdRequestData != null)
                {
                    str = str + "cmdrequestdata=\"" + SecurityElement.Escape(info.CmdRequestData) + "\" ";
                }
                str = str + "cmdresponsedata=\"" + SecurityElement.Escape(info.CmdResponseData) + "\"/>\n";
                str = str + "</FDT>";
                info.FieldbusFrameResponse = str;
                flag = true;
            }
            return flag;
        }

        public override string DisconnectRequest()
        {
            string str = "";
            str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
            str = str + "<DisconnectRequest communicationReference=\"" + base.CommModule.CommunicationReference + "\"/>\n";
            str = str + "</FDT>";
            return str;
        }

        public override string GetCommRefInTransaction(string strXMLTransactionDoc)
        {
            string innerXml = "";
            XmlSeeker seeker = new XmlSeeker(strXMLTransactionDoc);
            XmlNode node = seeker.SelectSingleNode("//x:FDT/x:DataExchangeRequest/@communicationReference");
            if (node != null)
            {
                innerXml = node.InnerXml;
            }
            return innerXml;
        }

        public override string ProtocolId()
        {
            return "A12EA18C-3799-40B6-80F9-36A9E4CE51C3";
        }

        public delegate void DelegateOnConnectRequestFailed(string reason);
    }
}
