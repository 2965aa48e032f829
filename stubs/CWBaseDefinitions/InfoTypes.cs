// Stand-in for the CodeWrights framework's FDT information types: what a DTM tells its frame about itself.
using System;

namespace CWBaseDefinitions
{
	/// <summary>The DTM's parameters: its device's name, vendor, version, date, description and tag.</summary>
	public class ParameterInfo
	{
		public string Name = "";
		public string Vendor = "";
		public string Version = "";
		public DateTime Date;
		public string Description = "";
		public string Tag = "";
	}
}
