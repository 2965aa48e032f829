/*
 * Extends the base connect information with the deviceType attribute of the connect request XML.
 * The value is read once in the constructor. If the attribute is missing or the XML cannot be
 * read, DeviceType stays an empty string.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;

namespace SELBERO.DTM.UCPROG1
{
	[ComVisible(false)]
	public class UCPROG1ConnectInfo : CWGenericBase.BaseConnectInfo
	{
		private string m_DeviceType = "";

		public UCPROG1ConnectInfo(IFdtCommunicationEvents callBack, string invokeId, string strConnectRequestDoc) : base(callBack, invokeId, strConnectRequestDoc)
		{
			try {
				CWGenericBase.XmlSeeker seeker = new CWGenericBase.XmlSeeker(strConnectRequestDoc);
				XmlNode node = seeker.SelectSingleNode("//x:FDT/x:ConnectRequest/@deviceType");
				if( node != null ) {
					m_DeviceType = node.Value;
				}
			} catch( Exception ) {}
		}

		public string DeviceType {
			get { return m_DeviceType; }
		}
	}
}
