// Stand-in for the CodeWrights framework's FDT information types: what a DTM tells its frame about
// itself, its device types and its functions, written as the XML documents the frame reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CWBaseDefinitions
{
	public enum DTMACCESS
	{
		FULL
	}

	public enum COMMTYPE
	{
		RS232
	}

	/// <summary>Languages by their Windows LCID.</summary>
	public enum LANGUAGE_ID
	{
		DEUTSCH_DEUTSCHLAND = 0x407,
		ENGLISH = 0x409
	}

	public enum APPLIDS
	{
		CONFIGURATION,
		MAINTENANCE
	}

	[Flags]
	public enum STATUS
	{
		IS_VISIBLE = 1,
		IS_ENABLED = 2
	}

	public enum FEATURE
	{
		IS_NOT_AVAIL,
		IS_DEFAULT,
		/// <summary>The function connects to the device directly when it opens.</summary>
		DIRECTEX_CONN
	}

	public enum EXPORT
	{
		IMMEDIATE
	}

	/// <summary>Release dates of DTMs.</summary>
	public static class REL_DATE
	{
		public static readonly DateTime AUGUST_24_2008 = new DateTime(2008, 8, 24);
	}

	/// <summary>Name, vendor, access, version, date, languages and buses of a DTM or device type.</summary>
	public class VersionInfo
	{
		public string Name = "";
		public string Vendor = "";
		public DTMACCESS Access;
		public string Version = "";
		public DateTime Date;
		public string Description = "";
		private List<LANGUAGE_ID> m_Languages = new List<LANGUAGE_ID>();
		private List<string> m_Buses = new List<string>();

		public void Initialize(string name, string vendor, DTMACCESS access, string version, DateTime date)
		{
			Name = name;
			Vendor = vendor;
			Access = access;
			Version = version;
			Date = date;
		}

		public void AddLanguage(LANGUAGE_ID language)
		{
			m_Languages.Add(language);
		}

		public void AddBusCategory(string protocolId, string protocolName, COMMTYPE type)
		{
			m_Buses.Add("<fdt:BusCategory busCategory=\"" + protocolId + "\" name=\"" + BaseFunctions.XmlEscapeString(protocolName) + "\" type=\"" + type + "\"/>");
		}

		/// <summary>The fdt:VersionInformation element with the languages and buses.</summary>
		protected string VersionXml(string extra)
		{
			StringBuilder xml = new StringBuilder("<fdt:VersionInformation name=\"" + BaseFunctions.XmlEscapeString(Name)
				+ "\" vendor=\"" + BaseFunctions.XmlEscapeString(Vendor) + "\" version=\"" + BaseFunctions.XmlEscapeString(Version)
				+ "\" date=\"" + Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\" descriptor=\"" + BaseFunctions.XmlEscapeString(Description)
				+ "\"" + extra + ">");
			foreach (LANGUAGE_ID language in m_Languages) xml.Append("<fdt:Language lcid=\"" + ((int)language).ToString("X") + "\"/>");
			foreach (string bus in m_Buses) xml.Append(bus);
			return xml.Append("</fdt:VersionInformation>").ToString();
		}
	}

	/// <summary>The DTM's parameters: its device's name, vendor, version, date, description and tag.</summary>
	public class ParameterInfo : VersionInfo
	{
		public string Tag = "";

		public string ToXml()
		{
			return "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmDevice fdt:tag=\""
				+ BaseFunctions.XmlEscapeString(Tag) + "\">" + VersionXml("") + "</DtmDevice></FDT>";
		}
	}

	/// <summary>A device type the DTM supports.</summary>
	public class DeviceTypeInfo : VersionInfo
	{
		private string m_Icon = "";

		public DeviceTypeInfo(string name, string vendor, string description, string model, string hardwareVersion,
			DTMACCESS access, string version, DateTime date)
		{
			Initialize(name, vendor, access, version, date);
			Description = description;
		}

		public void SetIcon(string path)
		{
			m_Icon = path;
		}

		internal string ToXml()
		{
			return "<fdt:DtmDeviceType>" + VersionXml(" icon=\"" + BaseFunctions.XmlEscapeString(m_Icon) + "\"") + "</fdt:DtmDeviceType>";
		}
	}

	/// <summary>The DTM and the device types it supports.</summary>
	public class InformationInfo : VersionInfo
	{
		private List<DeviceTypeInfo> m_DeviceTypes = new List<DeviceTypeInfo>();

		public void AddDeviceType(DeviceTypeInfo deviceType)
		{
			m_DeviceTypes.Add(deviceType);
		}

		public string ToXml()
		{
			StringBuilder xml = new StringBuilder("<FDT xmlns=\"x-schema:DTMInformationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmInfo>"
				+ VersionXml("") + "<DtmDeviceTypes>");
			foreach (DeviceTypeInfo deviceType in m_DeviceTypes) xml.Append(deviceType.ToXml());
			return xml.Append("</DtmDeviceTypes></DtmInfo></FDT>").ToString();
		}
	}

	/// <summary>One function of the DTM.</summary>
	public class FunctionEntry
	{
		public int Id;
		public string Label;
		public APPLIDS? ApplicationId;
		public STATUS Status;
		public FEATURE Feature;
		public DATASET DataSet;
		/// <summary>The ProgId of the function's GUI, or "".</summary>
		public string ProgId = "";
	}

	/// <summary>The DTM's functions: standard applications and user functions, each with its id and GUI.</summary>
	public class FunctionInfo
	{
		private List<FunctionEntry> m_Functions = new List<FunctionEntry>();

		public List<FunctionEntry> Functions { get { return m_Functions; } }

		public void AddStandardFunction(APPLIDS applicationId, string label, string description, int functionId, STATUS status,
			FEATURE feature, string helpFile, string helpTopic, DATASET dataSet, string progId)
		{
			Add(label, functionId, status, feature, dataSet, progId).ApplicationId = applicationId;
		}

		public void AddUserFunction(string label, string description, string icon, int functionId, STATUS status,
			FEATURE feature, string helpFile, string helpTopic, DATASET dataSet)
		{
			Add(label, functionId, status, feature, dataSet, "");
		}

		public void AddUserFunction(string label, string description, string icon, int functionId, STATUS status,
			FEATURE feature, string helpFile, string helpTopic, DATASET dataSet, string progId)
		{
			Add(label, functionId, status, feature, dataSet, progId);
		}

		private FunctionEntry Add(string label, int functionId, STATUS status, FEATURE feature, DATASET dataSet, string progId)
		{
			FunctionEntry entry = new FunctionEntry();
			entry.Label = label;
			entry.Id = functionId;
			entry.Status = status;
			entry.Feature = feature;
			entry.DataSet = dataSet;
			entry.ProgId = progId;
			m_Functions.Add(entry);
			return entry;
		}

		/// <summary>The function of that id, or null.</summary>
		public FunctionEntry Find(int functionId)
		{
			return m_Functions.Find(delegate(FunctionEntry f) { return f.Id == functionId; });
		}

		public string ToXml()
		{
			StringBuilder xml = new StringBuilder("<FDT xmlns=\"x-schema:DTMFunctionsSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmFunctions>");
			foreach (FunctionEntry f in m_Functions)
			{
				xml.Append("<Function functionId=\"" + f.Id + "\" label=\"" + BaseFunctions.XmlEscapeString(f.Label) + "\""
					+ (f.ApplicationId.HasValue ? " applicationId=\"" + f.ApplicationId.Value + "\"" : "")
					+ " status=\"" + f.Status + "\" feature=\"" + f.Feature + "\" progId=\"" + f.ProgId + "\"/>");
			}
			return xml.Append("</DtmFunctions></FDT>").ToString();
		}
	}
}
