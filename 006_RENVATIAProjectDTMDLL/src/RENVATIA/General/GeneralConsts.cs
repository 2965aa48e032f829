/*
 * Holds constants for the UC-PROG1 protocol id and name, character sets of digits and separators,
 * and message keys. DtmBo passes the reset message keys to GetLangStringMsg, AddActionCmd and
 * ResetAllValuesToDefault.
 */
namespace SELBERO.DTM.General
{
	/// <summary>
	/// Summary description for GeneralConsts.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class GeneralConsts
	{
		#region construction
		public GeneralConsts() {}
		#endregion
		#region protocol
		public const string CPROTID_UCPROG1				= "A12EA18C-3799-40B6-80F9-36A9E4CE51C3";
		public const string CPROTNAME_UCPROG1			= "UC-PROG1";
		#endregion 
		#region limits
		/// <summary>
		/// The decimal set allows '.' and ',' as separators. The MINUS variant also allows '-', and
		/// the INT set allows digits only.
		/// </summary>
		public static readonly string CVALIDDECCHARS			= "01234567890.,";			
		public static readonly string CVALIDINTCHARS			= "01234567890";			
		public static readonly string CVALIDDECCHARSMINUS		= "01234567890.,-";			
		#endregion 
		#region strings
		/// <summary>
		/// These are lookup keys, not display texts; for example, CMSG_RESETTODEFAULTS is resolved
		/// through GetLangStringMsg before it is shown.
		/// </summary>
		public const string CMSG_UPLOADERROR				= "MsgUploadError";			
		public const string CMSG_DOWNLOADERROR				= "MsgDownloadError";			
		public const string CMSG_CONNECTERROR				= "MsgConnectError";			
		public const string CMSG_RESETTODEFAULTS			= "MsgResetToDefaults";
		public const string CMSG_RESETTODEFAULTSSUCCESS		= "MsgResetToDefaultsSuccess";
		public const string CMSG_RESETTODEFAULTSFAIL		= "MsgResetToDefaultsFail";
		public const string CMSG_RESETDTMTODEFAULTS			= "MsgResetDtmToDefaults";
		#endregion strings
	}

}
