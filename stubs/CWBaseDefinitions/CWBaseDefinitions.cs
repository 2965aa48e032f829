// Stand-in for the CodeWrights DTM framework's definitions (CWBaseDefinitions), which cannot be had:
// the enums and helpers the DTM's files use, each defined once; names that mean one thing share a value.
using System;
using System.Security;

namespace CWBaseDefinitions
{
	/// <summary>The data sets of a business object. The DTM keeps one set of objects under all these names.</summary>
	public enum DATASET
	{
		COMPLETE = 0,
		GUI = COMPLETE,
		PARAMETER = COMPLETE,
		VALUETAG = COMPLETE,
		BUFFER = COMPLETE,
		DATASET_RTC = COMPLETE,
		CW_DATASET_VOLATILE = COMPLETE
	}

	public enum PERSISTENT
	{
		PERSISTENT_NEVER = 0,
		PERSISTENT_ALWAYS = 1
	}

	public enum HANDLING
	{
		READ_WRITE = 0,
		READ_ONLY = 1
	}

	public enum OBJECT_STATUS
	{
		VALUE_ACCEPTED = 0,
		VALUE_CHANGED = 1,
		SPOOL_UPLOADED = 2
	}

	public enum DATATYPES
	{
		STRING = 0,
		INTEGER,
		FLOAT,
		BOOLEAN,
		BYTE
	}

	/// <summary>The error of a transaction: COMM_ERR_NO_ERROR when the device answered.</summary>
	public enum enCommError
	{
		COMM_ERR_NO_ERROR = 0,
		COMM_ERR_TIMEOUT,
		COMM_ERR_FAILED
	}

	/// <summary>The FDT communication errors a converter writes into a failed response.</summary>
	public enum COMMUNICATION_ERROR
	{
		ABORT,
		BUSY,
		DTMSPECIFIC,
		INVALIDCOMMUNICATIONREFERENCE,
		NOCONNECTION,
		NOPARALLELSERVICES,
		NOPENDINGREQUEST,
		TIMEOUT,
		UNKNOWNERROR
	}

	public enum TBLOCK_STATE
	{
		SUCCESS,
		FAILED,
		CANCELLED
	}

	public enum TRANSACTION_TYPE
	{
		TRANSACTIONTYPE_SERVICE
	}

	public enum TRANSACTION_PRIORITY
	{
		TRANSPRIO_ACYCLIC
	}

	public enum TBLOCK_ATTRIBUTES
	{
		TBA_DEFAULT
	}

	public enum MSGBOXTYPE
	{
		FDT_QUESTION = 0
	}

	public enum MSGBOXBTNGROUP
	{
		FDT_YESNO = 0
	}

	public enum MSGBOXBTN
	{
		YES = 0,
		NO = 1
	}

	public static class BaseFunctions
	{
		/// <summary>Escapes a text for an XML attribute or element.</summary>
		public static string XmlEscapeString(string text)
		{
			return SecurityElement.Escape(text ?? "");
		}
	}
}
