// Stand-in for the CodeWrights framework's resource labels: texts of the DTM by scope and name, read from
// the resource file in the DTM's data path (<RESOURCES><SCOPE Name><ENTRY Name Label Description><ITEM Index Label>).
using System.IO;
using System.Xml;

namespace CWGenericBase
{
	public class PacResource
	{
		private const string CGLOBAL = "GLOBAL";

		private XmlDocument m_Doc = new XmlDocument();

		public PacResource(string filename)
		{
			if (File.Exists(filename)) m_Doc.Load(filename);
		}

		private XmlElement GetEntry(string scope, string name)
		{
			if (m_Doc.DocumentElement == null || name == null || scope == null) return null;
			foreach (XmlElement entry in m_Doc.DocumentElement.SelectNodes("SCOPE/ENTRY"))
			{
				if (entry.GetAttribute("Name") == name && ((XmlElement)entry.ParentNode).GetAttribute("Name") == scope) return entry;
			}
			return null;
		}

		/// <summary>The label of a GLOBAL entry, or "".</summary>
		public string GetResourceLabel(string name)
		{
			return GetResourceLabel(CGLOBAL, name);
		}

		/// <summary>The label of an entry of a scope, or "".</summary>
		public string GetResourceLabel(string scope, string name)
		{
			XmlElement entry = GetEntry(scope, name);
			return entry != null ? entry.GetAttribute("Label") : "";
		}

		public string GetResourceDescription(string name)
		{
			XmlElement entry = GetEntry(CGLOBAL, name);
			return entry != null ? entry.GetAttribute("Description") : "";
		}

		/// <summary>The text of an enum value of a GLOBAL entry, or null.</summary>
		public string GetResourceEnumItem(string name, int index)
		{
			XmlElement entry = GetEntry(CGLOBAL, name);
			XmlElement item = entry != null ? entry.SelectSingleNode("ITEM[@Index='" + index + "']") as XmlElement : null;
			return item != null ? item.GetAttribute("Label") : null;
		}
	}
}
