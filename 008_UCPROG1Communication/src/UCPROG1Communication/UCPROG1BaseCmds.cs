/*
 * Command objects that move values between a business object's buffer dataset and the string
 * payloads of UCPROG1 device transactions. The base class holds the business object, a command
 * code and an ordered list of variable ids. Each subclass overrides GetCmdData (buffer to request
 * string) and SetCmdData (response string to buffer) for one payload format. A caller builds a
 * transaction with GetReadTransaction or GetWriteTransaction, then hands the completed transaction
 * to OnTransactionResponse. That method parses read responses, resets the written state of every
 * listed variable and raises OnCmdReadResponse for reads.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using SELBERO.DTM.BusinessObject;
using System.Runtime.CompilerServices;
using SELBERO.DTM.General;
using SELBERO.DTM.UCPROG1;
using CWGenericBase;
using CWBaseDefinitions;

namespace SELBERO.DTM.Cmds
{

#region BaseClass/UCPROG1BaseCmd.cs
	
	
	
	
	
	
	/// <summary>
	/// Supplies the shared transaction and response flow, plus a default conversion that treats the
	/// variable at VarList[0] as a plain string.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1BaseCmd : BaseClass
	{      
		/// <summary>
		/// Raised only from OnTransactionResponse, and only for transactions whose request data is
		/// null, with the parse result as the flag.
		/// </summary>
		private DelegateOnCmdReadResponse		m_OnCmdReadResponse;
		private SELBERO.DTM.BusinessObject.BaseBo	m_Bo = null;
		private SELBERO.DTM.UCPROG1.UCPROG1CMD	m_Cmd = SELBERO.DTM.UCPROG1.UCPROG1CMD.NOP;
		/// <summary>
		/// Ordered buffer variable ids. Subclasses address entries by fixed position, so the order
		/// of constructor arguments defines what each index means.
		/// </summary>
		private System.Collections.ArrayList	m_VarList = null;
		/// <summary>
		/// A timeout of zero selects the MakeTransaction overload that takes no timeout; the same
		/// holds for m_ReadTimeout.
		/// </summary>
		private int								m_WriteTimeout = 0;
		private int								m_ReadTimeout = 0;
		
		/// <summary>
		/// var is added only when greater than zero, while vars entries are added unchecked.
		/// Example: (bo, cmd, 5, 7, 8) gives [5,7,8], and (bo, cmd, 0, null) gives an empty list.
		/// </summary>
		public UCPROG1BaseCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, params int[] vars ) : base(bo.Tracer)
		{
			m_Bo = bo;
			m_Cmd = cmd;
			m_VarList = new ArrayList();
			if( var > 0 )
			{
				m_VarList.Add(var);
			}

			if( vars != null )
			{
				for( int i=0; i < vars.Length; i++ )
				{
					m_VarList.Add(vars[i]);
				}
			}
		}
        /// <summary>
        /// Clears the business object and variable list and always returns true; UCPROG1EnumItemCmd
        /// relies on that result. Methods that touch Bo or VarList cannot be used afterwards.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            bool bRet = false;
            m_Bo = null;
            m_VarList = null;
            bRet = true;
            return bRet;
        }
        
		public SELBERO.DTM.UCPROG1.UCPROG1CMD Cmd { get { return m_Cmd; } }
		public System.Collections.ArrayList VarList { get { return m_VarList; } }
		protected SELBERO.DTM.BusinessObject.BaseBo Bo { get { return m_Bo; } }
		public int WriteTimeout { get { return m_WriteTimeout; } set { m_WriteTimeout = value; } }
		public int ReadTimeout { get { return m_ReadTimeout; } set { m_ReadTimeout = value; } }

		/// <summary>
		/// Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe calls
		/// cannot lose a handler while the delegate chain is rebuilt.
		/// </summary>
		public event DelegateOnCmdReadResponse OnCmdReadResponse
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnCmdReadResponse = (DelegateOnCmdReadResponse) Delegate.Combine(m_OnCmdReadResponse, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnCmdReadResponse = (DelegateOnCmdReadResponse) Delegate.Remove(m_OnCmdReadResponse, value);
			}
		}

		/// <summary>
		/// The request carries only the reference and command code. A nonzero ReadTimeout passes an
		/// explicit null payload along with the timeout.
		/// </summary>
		public virtual SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo GetReadTransaction(string commref)
		{
			if( m_ReadTimeout == 0 )
				return SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo.MakeTransaction(commref, m_Cmd);
			else
				return SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo.MakeTransaction(commref, m_Cmd, null, m_ReadTimeout);
		}

		/// <summary>
		/// GetCmdData runs at the moment this is called, so buffer values must already hold what
		/// should be sent.
		/// </summary>
		public virtual SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo GetWriteTransaction(string commref)
		{
			if( m_WriteTimeout == 0 )
				return SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo.MakeTransaction(commref, m_Cmd, GetCmdData());
			else
				return SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo.MakeTransaction(commref, m_Cmd, GetCmdData(), m_WriteTimeout);
		}

		/// <summary>
		/// Returns the string form of the primary variable, or an empty string if the dataset has
		/// no such object. VarList must hold at least one id, or the ArrayList indexer throws.
		/// </summary>
		protected virtual string GetCmdData()
		{
			string ret = "";
			CWGenericDataType varData = m_Bo.GetObject(DATASET.BUFFER, (int)m_VarList[0] );
			if( varData != null )
			{
				ret = varData.String;
			}
			return ret;
		}

		/// <summary>
		/// Stores the raw response text in the primary variable. It returns false when the variable
		/// is missing, and for reads that becomes the result of OnTransactionResponse.
		/// </summary>
		protected virtual bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericDataType varData = m_Bo.GetObject(DATASET.BUFFER, (int)m_VarList[0] );
			if( varData != null )
			{
				varData.Value = data;
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Hook for failed transactions. It returns false here, so by default a failure leaves the
		/// written state of the variables untouched.
		/// </summary>
		protected virtual bool SetCmdDataError()
		{
			bool ret = false;

			return ret;
		}

		/// <summary>
		/// Outcomes by case: a successful read parses the response and returns the parse result; a
		/// successful write only resets variables and returns false. A failed read raises the event
		/// with false, and a failed write only calls SetCmdDataError. The event is raised only for
		/// reads.
		/// </summary>
		public bool OnTransactionResponse(SELBERO.DTM.UCPROG1.UCPROG1TransactionInfo info)
		{
			bool bRet = false;
			bool bCallback = false;
			bool bIsVariableValueChanged = false;
			
			if (info.CommError == enCommError.COMM_ERR_NO_ERROR)
			{
				// Null request data marks the transaction as a read, so the response holds device
				// values to store.
				if (info.CmdRequestData == null)
				{
					bIsVariableValueChanged = SetCmdData(info.CmdResponseData);
					bRet = bIsVariableValueChanged;
					bCallback = true;
				}
				else
				{
					// The device accepted the written values, so only the reset below is needed;
					// bRet stays false.
					bIsVariableValueChanged = true;
				}
			}
			else
			{
				if (info.CmdRequestData == null)
				{
					bRet = false;
					bCallback = true;
				}
				// Runs for both failed reads and failed writes; its result alone decides whether
				// the reset happens.
				bIsVariableValueChanged = SetCmdDataError();
			}

			if (bIsVariableValueChanged)
			{
				// Need to reset all the variables tied to command after a device's variable value has changed
				for (int nIndex = 0; nIndex < m_VarList.Count; nIndex++)
				{
					m_Bo.ResetBoValueToBeWrittenState((int)m_VarList[nIndex]);
				}
			}

			if (bCallback)
			{
				// Null when no handler is subscribed.
				if (m_OnCmdReadResponse != null)
					m_OnCmdReadResponse(this, bRet);
			}

			return bRet;
		}
		
		
	}
#endregion
#region BaseClass/UCPROG1ActionCmd.cs
	
	
	
	/// <summary>
	/// Takes no variables (var 0 and null vars), so the reset loop in OnTransactionResponse does
	/// nothing. It sends an empty payload and treats a response of exactly "+" as success. Each
	/// configured message is shown through ShowErrorMessage, and an empty message suppresses
	/// display.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1ActionCmd : UCPROG1BaseCmd
	{
		private string m_SuccessMsg = "";
		private string m_FailMsg = "";
		
		public UCPROG1ActionCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, string successmsg, string failmsg ) : base(bo, cmd, 0, null)
		{
			m_SuccessMsg = successmsg;
			m_FailMsg = failmsg;
		}

		protected override string GetCmdData()
		{
			return "";
		}

		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			if( data == "+" )
			{
				if( m_SuccessMsg != "" )
				{
					ToolFunctions.ShowErrorMessage(Bo.DTMModule, m_SuccessMsg, "");	
				}
				ret = true;
			}
			else
			{
				if( m_FailMsg != "" )
				{
					ToolFunctions.ShowErrorMessage(Bo.DTMModule, m_FailMsg, "");	
				}
			}

			return ret;
		}
	}
#endregion
#region BaseClass/UCPROG1DTCCmd.cs
	
	
	
	[ComVisible(false)]
	public class UCPROG1DTCCmd : UCPROG1BaseCmd
	{
		/// <summary>
		/// Holds two variables: a unit at index 0 and a temperature at index 1, exchanged as
		/// "unit,temperature".
		/// </summary>
		public UCPROG1DTCCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, int vartemp ) : base(bo, cmd, var, vartemp)
		{
		}

		/// <summary>
		/// Example: "2,30.5". NextString consumes "2" as the unit and leaves "30.5", which is
		/// converted as a float for index 1. Stops with false at the first missing variable.
		/// </summary>
		protected override bool SetCmdData(string data)
		{
			bool ret = true;

			for( int i=0; i < VarList.Count; i++ )
			{
				CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[i] );
				if( varData != null )
				{
					if( i == 0 ) // unit
					{
						varData.Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, ","));
					}
					else
					{
						if( data == "" ) // use the default setting of 25C when it is NE
						{
							varData.Value = 25;
						}
						else
						{
							varData.Value = UCPROG1ToolFunctions.ToUCPROG1Float(data);
						}
					}
				}
				else
				{
					ret = false;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Missing variables are skipped here, unlike SetCmdData, so the string can lack the
		/// temperature field.
		/// </summary>
		protected override string GetCmdData()
		{
			string ret = "";
			for( int i=0; i<VarList.Count; i++ )
			{
				CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[i] );
				if( varData != null )
				{
					if( i == 0 )
					{
						ret = varData.String;
					}
					else
					{
						ret +=  "," + UCPROG1ToolFunctions.FloatToUCPROG1String(varData.Float);
					}
				}
			}
			return ret;
		}
	}
#endregion
#region BaseClass/UCPROG1EMCmd.cs
	
	
	
	/// <summary>
	/// Index 0 holds a mode (0 none, 1 PT1, 2 MXN), followed by three PT1 parameters and two MXN
	/// parameters. Constructor argument var_pt1_s fills the CVARIND_PT1_C slot.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1EMCmd : UCPROG1BaseCmd
	{
		private const int CVARIND_EM=0;
		private const int CVARIND_PT1_W=1;
		private const int CVARIND_PT1_D=2;
		private const int CVARIND_PT1_C=3;
		private const int CVARIND_MXN_M=4;
		private const int CVARIND_MXN_N=5;

		public UCPROG1EMCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, 
			int var_pt1_w, int var_pt1_d, int var_pt1_s,
			int var_mxn_m, int var_mxn_n ) : base(bo, cmd, var, var_pt1_w, var_pt1_d, var_pt1_s, var_mxn_m, var_mxn_n)
		{
		}

		/// <summary>
		/// The tag is upper-cased, so the match ignores case. Any other tag, including NONE, sets
		/// mode 0 and leaves all parameter variables unchanged. Example: "MXN,2,3" sets mode 2, M=2
		/// and N=3. Always returns true.
		/// </summary>
		protected override bool SetCmdData(string data)
		{
			bool ret = true;
			int emindex = 0;

			// Example of Data PT1,0,1000,300   or MXN,2,3        or  NONE
			string cmdType = ToolFunctions.NextString(ref data,",").ToUpper();		
			switch( cmdType )
			{
				case "PT1":
				{
					emindex = 1;
					this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PT1_W]).Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data,","));
					this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PT1_D]).Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data,","));
					this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PT1_C]).Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data,","));
				}
					break;

				case "MXN":
				{
					emindex = 2;
					this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MXN_M]).Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, ","));
					this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MXN_N]).Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, ","));
				}
					break;
			}

			this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_EM]).Value = emindex;

			return ret;

		}

		/// <summary>
		/// The inverse of SetCmdData. Mode 1 with values 0, 1000 and 300 yields "PT1,0,1000,300",
		/// and any mode other than 1 or 2 yields "NONE".
		/// </summary>
		protected override string GetCmdData()
		{
			string ret = "";
			int emindex = this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_EM]).Int;
			switch( emindex )
			{
				case 1:
				{
					ret = "PT1," 
						+ this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PT1_W]).String + ","
						+ this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PT1_D]).String + ","
						+ this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PT1_C]).String;
				}
					break;

				case 2:
				{
					ret = "MXN," 
						+ this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MXN_M]).String + ","
						+ this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MXN_N]).String;
				}
					break;

				default:
						ret = "NONE";
					break;
			}
			return ret;
		}
	}
#endregion
#region BaseClass/UCPROG1EnumItemCmd.cs
	
	
	
	/// <summary>
	/// Maps the integer in one buffer variable to a position in a list of literal device strings.
	/// Index 0 is cmditem, followed by cmditems in order.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1EnumItemCmd : UCPROG1BaseCmd
	{
		private ArrayList m_CmdItems = null;
		
		public UCPROG1EnumItemCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, string cmditem, params string[] cmditems ) : base(bo, cmd, var, null)
		{
			m_CmdItems = new ArrayList();
			m_CmdItems.Add(cmditem);

			if( cmditems != null )
			{
				for( int i=0; i < cmditems.Length; i++ )
				{
					m_CmdItems.Add(cmditems[i]);
				}
			}
		}
        /// <summary>
        /// The item list is cleared only when the base dispose reports success.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            bool bRet = base.Dispose(disposing);
            if (bRet)
            {
                m_CmdItems = null;
            }
            return bRet;
        }

		/// <summary>
		/// The match is exact and case-sensitive. Example: with items {"OFF","ON"}, the response
		/// "ON" stores 1. Returns false only when the variable is missing.
		/// </summary>
		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null )
			{
				for( int i=0; i<m_CmdItems.Count; i++ )
				{
					if( data == (string)m_CmdItems[i] )
					{
						varData.Value = i;
						ret = true;
						break;
					}
				}
				// Action command doesn't return anything indicating the state of the action variable,
				// so "return nothing" means that the action is done.
				if( !ret )
				{
					varData.Value = 0;
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// An index outside the list falls back to item 0, so a write always sends one of the
		/// listed strings when the variable exists. Example: index 5 with two items sends the first
		/// item.
		/// </summary>
		protected override string GetCmdData()
		{
			string ret = "";
			
			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null ) 
			{
				int index = varData.Int;
				if( index >= 0 && index < m_CmdItems.Count )
				{
					ret = (string)m_CmdItems[index];
				}
				else 
				{
					ret = (string)m_CmdItems[0];
				}
			}
			return ret;
		}

	}
#endregion
#region BaseClass/UCPROG1FixedStringCmd.cs
	
	
	
	/// <summary>
	/// Pads the primary variable's string to the template length using the template's own
	/// characters. Reads go through the base SetCmdData, so any padding received is stored
	/// unchanged.
	/// </summary>
	[ComVisible(false)]
	public  class UCPROG1FixedStringCmd : UCPROG1BaseCmd
	{
		private string m_Template = "";  // this template string is used to fill up the content of the variable
		private bool m_LeftPad = false;
		
		public UCPROG1FixedStringCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, string template, bool leftpad ) : base(bo, cmd, var, null)
		{
			m_Template = template;
			m_LeftPad = leftpad;
		}
		
		protected override string GetCmdData()
		{
			string ret = base.GetCmdData();
			// Values as long as the template or longer are sent as they are.
			if( m_Template.Length > ret.Length )
			{
				if( m_LeftPad )
				{
					// Example: template "000000" and value "42" gives "42" followed by the
					// template's last four characters, "420000".
					ret = ret + m_Template.Substring(ret.Length,(m_Template.Length-ret.Length));
				}
				else
				{
					// Example: template "000000" and value "42" gives the template's first four
					// characters followed by "42", "000042".
					ret = m_Template.Substring(0, (m_Template.Length-ret.Length)) + ret;
				}
			}
			return ret;
		}
	}
#endregion
#region BaseClass/UCPROG1FLOATCmd.cs
	
	
	
	/// <summary>
	/// Converts the single variable with the UCPROG1 float helpers in both directions. Returns
	/// false or an empty string when the variable is missing.
	/// </summary>
	[ComVisible(false)]
	public  class UCPROG1FloatCmd : UCPROG1BaseCmd
	{
		public UCPROG1FloatCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var ) : base(bo, cmd, var, null)
		{
		}

		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null )
			{
				varData.Value = UCPROG1ToolFunctions.ToUCPROG1Float(data);
				ret = true;
			}

			return ret;
		}

		protected override string GetCmdData()
		{
			string ret = "";
			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null ) 
			{
				ret = UCPROG1ToolFunctions.FloatToUCPROG1String( varData.Float );
			}
			return ret;
		}

	}
#endregion

#region BaseClass/UCPROG1FloatNECmd.cs
	
	
	
	/// <summary>
	/// Same as UCPROG1FloatCmd, except the exact text "NE" is stored as -9999. A stored float
	/// exactly equal to -9999 is sent back as "NE".
	/// </summary>
	[ComVisible(false)]
	public  class UCPROG1FloatNECmd : UCPROG1BaseCmd
	{
		public UCPROG1FloatNECmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var ) : base(bo, cmd, var, null)
		{
		}

		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null )
			{
				if( data == "NE" )
				{
					varData.Value = (-9999);
				}
				else
				{
					varData.Value = UCPROG1ToolFunctions.ToUCPROG1Float(data);
				}
				ret = true;
			}

			return ret;
		}

		protected override string GetCmdData()
		{
			string ret = "";
			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null ) 
			{
				if( varData.Float == -9999 )
				{
					ret = "NE";
				}
				else
				{
					ret = UCPROG1ToolFunctions.FloatToUCPROG1String( varData.Float );
				}
			}
			return ret;
		}

	}
#endregion
#region BaseClass/UCPROG1FODCmd.cs
	
	
	
	/// <summary>
	/// Holds three variables: mode, on value and off value. Modes 1 and 2 map to the fixed tokens
	/// "I" and "-1", and mode 0 carries an "on,off" pair.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1FODCmd : UCPROG1BaseCmd
	{
		private const int CVARIND_MODE=0;
		private const int CVARIND_ON=1;
		private const int CVARIND_OFF=2;

		public UCPROG1FODCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, int varon, int varoff ) : base(bo, cmd, var, varon, varoff)
		{
		}

		/// <summary>
		/// Example: "5,10" sets mode 0, on 5 and off 10. "I" and "-1" set mode 1 or 2 and zero both
		/// values. Only the mode variable decides whether anything is written.
		/// </summary>
		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericDataType varMode = Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MODE]);
			CWGenericDataType varOn = Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_ON]);
			CWGenericDataType varOff = Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_OFF]);
			if( varMode!=null )
			{
				switch( data )
				{
					case "I":
						varMode.Value = 1;
						varOn.Value = 0;
						varOff.Value = 0;
						break;
					case "-1":
						varMode.Value = 2;
						varOn.Value = 0;
						varOff.Value = 0;
						break;
					default:
						varMode.Value = 0;
						varOn.Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, ","));
						varOff.Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, ","));
						break;
				}
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Any mode other than 0 or 1 sends "-1", so unknown modes are written as mode 2.
		/// </summary>
		protected override string GetCmdData()
		{
			string ret = "";
			CWGenericDataType varMode = Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MODE]);
			if( varMode != null )
			{
				switch( varMode.Int )
				{
					case 0:
					{
						CWGenericDataType varOn = Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_ON]);
						CWGenericDataType varOff = Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_OFF]);
						ret = varOn.String + "," + varOff.String;
					}
						break;
					case 1:
						ret = "I";
						break;
					default:
						ret = "-1";
						break;
				}
			}
			return ret;
		}
	}
#endregion

#region BaseClass/UCPROG1HysteresisCmd.cs
	
	
	
	/// <summary>
	/// Index 0 holds a unit (0 mm, 1 percent), and indices 1 and 2 hold the mm and percent values.
	/// A trailing "%" in the payload selects percent.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1HysteresisCmd : UCPROG1BaseCmd
	{
		private const int CVARIND_UNIT=0;
		private const int CVARIND_MM=1;
		private const int CVARIND_PERCENT=2;

		public UCPROG1HysteresisCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, int var_mm, int var_percent ) : base(bo, cmd, var, var_mm, var_percent)
		{
		}

		/// <summary>
		/// Example: "12.5%" stores the float of "12.5" in the percent variable and sets unit 1,
		/// while "3" goes to the mm variable with unit 0. Only the selected value variable changes.
		/// Always returns true.
		/// </summary>
		protected override bool SetCmdData(string data)
		{
			bool ret = false;
			bool ispercent = false;

			if( data.Length > 0 && data.Substring(data.Length-1) == "%" )
			{
				ispercent = true;
				data = data.Substring(0, data.Length-1);
			}

			if( ispercent )
				this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PERCENT]).Value = UCPROG1ToolFunctions.ToUCPROG1Float(data);
			else
				this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MM]).Value = UCPROG1ToolFunctions.ToUCPROG1Float(data);

			this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_UNIT]).Value = (ispercent) ? 1: 0;
			ret = true;

			return ret;
		}

		/// <summary>
		/// Any unit value other than 1 sends the mm value without a suffix.
		/// </summary>
		protected override string GetCmdData()
		{
			string ret = "";
			if( this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_UNIT]).Int == 1 )
				ret = UCPROG1ToolFunctions.FloatToUCPROG1String(this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_PERCENT]).Float) + "%";
			else
				ret = UCPROG1ToolFunctions.FloatToUCPROG1String(this.Bo.GetObject(DATASET.BUFFER, (int)VarList[CVARIND_MM]).Float);

			return ret;
		}
	}
#endregion

#region BaseClass/UCPROG1IntCmd.cs
	
	
	
	/// <summary>
	/// Parses the response as an integer. Writes use the base GetCmdData, which sends the
	/// variable's string form.
	/// </summary>
	[ComVisible(false)]
	public  class UCPROG1IntCmd : UCPROG1BaseCmd
	{
		public UCPROG1IntCmd( SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var ) : base(bo, cmd, var, null)
		{
		}

		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[0] );
			if( varData != null )
			{
				varData.Value = ToolFunctions.ToInt(data);
				ret = true;
			}

			return ret;
		}
	}
#endregion
#region BaseClass/UCPROG1IntListCmd.cs
	
	
	
	/// <summary>
	/// Maps comma-separated integers to the variables in list order. var is included only when
	/// greater than zero, but every vars entry is included.
	/// </summary>
	[ComVisible(false)]
	public class UCPROG1IntListCmd : UCPROG1BaseCmd
	{
		public UCPROG1IntListCmd(SELBERO.DTM.BusinessObject.BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int var, params int[] vars) : base(bo, cmd, var, vars)
		{ 
		}

		/// <summary>
		/// Example: list [a,b,c] with "1,2,3" stores 1, 2 and 3 in order. On the first missing
		/// variable the loop stops and returns false, and earlier variables keep their new values.
		/// </summary>
		protected override bool SetCmdData(string data)
		{
			bool ret = true;

			for( int i=0; i < VarList.Count; i++ )
			{
				CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[i] );
				if( varData != null )
				{
					varData.Value = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, ","));
				}
				else
				{
					ret = false;
					break;
				}
			}

			return ret;
		}
		
		/// <summary>
		/// Missing variables are skipped, so the string can hold fewer fields than the list has
		/// entries.
		/// </summary>
		protected override string GetCmdData()
		{
			string ret = "";
			for( int i=0; i<VarList.Count; i++ )
			{
				CWGenericDataType varData = Bo.GetObject(DATASET.BUFFER, (int)VarList[i] );
				if( varData != null )
				{
					if( i == 0 )
					{
						ret = varData.String;
					}
					else
					{
						ret +=  "," + varData.String;
					}
				}
			}
			return ret;
		}
	}
#endregion
}
