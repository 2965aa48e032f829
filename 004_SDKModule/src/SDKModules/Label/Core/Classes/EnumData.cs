/*
 * Immutable record of a numeric ID and three strings (label, DDString and legend), all set in the
 * constructor and exposed through read-only properties.
 */
namespace ZenbeFen.SDKModule.LabelModule
{
	public class EnumData
	{
		private long _lID;
		private string _strLabel;
		private string _strDDString;
		private string _strLegend;

		public long ID { get{ return _lID; } }
		public string Label { get{ return _strLabel; } }
		public string DDString { get{ return _strDDString; } }
		public string Legend { get{ return _strLegend; } }
		
		/// <summary>
		/// The values are stored exactly as passed; null strings are not replaced.
		/// </summary>
		public EnumData(long lID, string strLabel, string strDDString, string strLegend)
		{
			_lID = lID;
			_strLabel = strLabel;
			_strDDString = strDDString;
			_strLegend = strLegend;
		}
	}
}
