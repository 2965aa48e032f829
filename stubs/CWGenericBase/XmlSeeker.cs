// Stand-in for the CodeWrights framework's XmlSeeker: XPath over an FDT document, where "x:" is the
// document's own namespace and "fdt:" the FDT data types namespace.
using System.Xml;

namespace CWGenericBase
{
	public class XmlSeeker
	{
		private const string CFDT_NAMESPACE = "x-schema:FDTDataTypesSchema.xml";

		private XmlDocument m_Doc = new XmlDocument();
		private XmlNamespaceManager m_Namespaces;

		/// <summary>Throws XmlException when the text is not XML.</summary>
		public XmlSeeker(string xml)
		{
			m_Doc.LoadXml(xml);
			m_Namespaces = new XmlNamespaceManager(m_Doc.NameTable);
			foreach (XmlAttribute attr in m_Doc.DocumentElement.Attributes)
			{
				if (attr.Prefix == "xmlns") m_Namespaces.AddNamespace(attr.LocalName, attr.Value);
			}
			m_Namespaces.AddNamespace("x", m_Doc.DocumentElement.NamespaceURI);
			if (!m_Namespaces.HasNamespace("fdt")) m_Namespaces.AddNamespace("fdt", CFDT_NAMESPACE);
		}

		public XmlNode SelectSingleNode(string xpath)
		{
			return m_Doc.SelectSingleNode(xpath, m_Namespaces);
		}
	}
}
