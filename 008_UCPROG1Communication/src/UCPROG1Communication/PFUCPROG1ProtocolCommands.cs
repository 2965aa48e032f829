/*
 * Decodes the device's read response into volatile variables and a trend log, and adds an error
 * path for plain string commands. UCPROG1RDCmd gets the response as text with two characters per
 * byte and reads fixed byte offsets: echo number, amplitude, timing values, distance, temperature,
 * status bits and a 16-bit analog value. Each decoded field goes to a variable looked up in the
 * business object through VarList. It is also logged as a timestamped "CMD=value" line in one
 * shared trend variable, and each write replaces the one before. How bytes 12-13 are used depends
 * on the analog sensor type given at construction: current, voltage or two switch values.
 * UCPROG1StringCmd only overrides the error path, and it can clear its single variable.
 */
using System;
using System.Runtime.InteropServices;

using SELBERO.DTM.General;
using SELBERO.DTM.BusinessObject;
using CWGenericBase;
using CWBaseDefinitions;
using SELBERO.DTM.UCPROG1;

namespace SELBERO.DTM.Cmds
{
    [ComVisible(false)]
    public class UCPROG1RDCmd : UCPROG1BaseCmd
  	{
    		/// <summary>
    		/// Each index is the position of its variable in the constructor's argument order:
    		/// var_dis first, then the array handed to the base. The constants and that order must
    		/// be kept in step.
    		/// </summary>
    		private const int CVARIND_DIS = 0;
    		private const int CVARIND_TEM = 1;
    		private const int CVARIND_SW1 = 2;
    		private const int CVARIND_SW2 = 3;
    		private const int CVARIND_ECHO = 4;
    		private const int CVARIND_RESULT = 5;
    		private const int CVARIND_ECHOERROR = 6;
    		private const int CVARIND_HARDWAREERROR = 7;
    		private const int CVARIND_SIGNALERROR = 8;
    		private const int CVARIND_LOCAL = 9;
    		private const int CVARIND_TEACHINPUT = 10;
    		private const int CVARIND_TRENDDATA = 11;
    		private const int CVARIND_IOUT = 12;
    		private const int CVARIND_ANALOGLOW = 13;
    		private const int CVARIND_ANALOGHIGH = 14;
    		
    		/// <summary>
    		/// Looked up once in the constructor. Every SetTrendData call overwrites its value with
    		/// one log line, so after a decode it holds only the latest entry.
    		/// </summary>
    		private CWGenericBase.CWGenericDataType m_TrendData = null;
	
    		private string m_AnalogSensorType = "";

    		/// <summary>
    		/// analogsensor picks how SetCmdData treats bytes 12-13: "I" for current, "U" for
    		/// voltage, anything else for switch values. An empty string also suppresses the DAC
    		/// trend line.
    		/// </summary>
    		public UCPROG1RDCmd(BaseBo bo, string analogsensor, UCPROG1CMD cmd, int var_dis, int var_tem, int var_sw1, int var_sw2, int var_echo, int var_result, int var_noechoerror, int var_hardwareerror, int var_signalerror, int var_localcontrol, int var_teachinput, int var_trenddata, int var_iout, int var_analoglow, int var_analoghigh) 
                : base(bo, cmd, var_dis, new int[] { var_tem, var_sw1, var_sw2, var_echo, var_result, var_noechoerror, var_hardwareerror, var_signalerror, var_localcontrol, var_teachinput, var_trenddata, var_iout, var_analoglow, var_analoghigh })
		{
			m_TrendData = this.Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, var_trenddata);
			m_AnalogSensorType = analogsensor;
		}

		/// <summary>
		/// The trend reference is dropped only when the base disposal reports success.
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			bool ret = base.Dispose(disposing);
			if( ret ) {
    				m_TrendData = null;
			}
			
			return ret;
		}

		/// <summary>
		/// Writes one entry as "timestamp: CMD=data" and does nothing when no trend variable was
		/// found.
		/// </summary>
		private void SetTrendData(string datestr, string cmd, string data)
  		{
    			if( m_TrendData != null ) {
    				m_TrendData.Value = datestr + ": " + cmd + "=" + data;
    			}
		}

  		/// <summary>
  		/// Each field is decoded only if the response is long enough to hold it. Otherwise its
  		/// trend value is "0".
  		/// </summary>
  		protected override bool SetCmdData(string data)
		{
			bool ret = false;

			CWGenericBase.CWGenericDataType gdt = null;
			string sb = "";

			bool errval = false;

			int ival;
			byte iTmp;

			string tmpval;

      			int analogmax;
      			int analogmin;

      			float fTmpVal;

      			int iAnalogMax;
      			int iAnalogMin;
      			float	fTemp;

      			DateTime datetime = DateTime.Now;
      			// This one timestamp, local time as yyyy/MM/dd HH:mm:ss.fff, is shared by every
      			// trend line of this response.
      			string datestr = datetime.ToString("yyyy") + "/" + datetime.ToString("MM") + "/" + datetime.ToString("dd") + " " + datetime.ToString("HH") + ":" + datetime.ToString("mm") + ":" + datetime.ToString("ss") + "." + datetime.ToString("fff");
      			
			//Echo number
			if( data.Length >= (1 * 2) ) {
		  		// Byte n starts at character n*2, so a length of (n+1)*2 means bytes 0 to n are
		  		// present.
		  		tmpval = ToolFunctions.HexStringToInt(data.Substring(0, (1 * 2))).ToString();
			} else {
				tmpval = "0";
			}
			SetTrendData(datestr, "EC", tmpval);

			//amp
			if( data.Length >= (2 * 2) ) {
		  		tmpval = ToolFunctions.HexStringToInt(data.Substring((1 * 2), (1 * 2))).ToString();
			} else {
				tmpval = "0";
			}
			SetTrendData(datestr, "AMP", tmpval);
				
			//RTR
			if( data.Length >= (4 * 2) ) {
		  		// Two-byte values are little-endian: the characters of byte 3 go before those of
		  		// byte 2. Bytes "34" and "12" therefore form "1234".
		  		tmpval = ToolFunctions.HexStringToInt(data.Substring((3 * 2), (1 * 2)) + data.Substring((2 * 2), (1 * 2))).ToString();
			} else {
				tmpval = "0";
			}
			SetTrendData(datestr, "RTR", tmpval);
			
			//RT
			if( data.Length >= (6 * 2) ) {
		  		tmpval = ToolFunctions.HexStringToInt(data.Substring((5 * 2), (1 * 2)) + data.Substring((4 * 2), (1 * 2))).ToString();
			} else {
				tmpval = "0";
			}
			SetTrendData(datestr, "RT", tmpval);

			//AD
			if( data.Length >= (9 * 2) ) {
		  		// Bytes 6-7 give the whole part, and byte 8 is appended after a dot as its own
		  		// decimal number. A whole part of 120 with byte 8 equal to 5 yields "120.5".
		  		tmpval = ToolFunctions.HexStringToInt(data.Substring((7 * 2), (1 * 2)) + data.Substring((6 * 2), (1 * 2))).ToString() + "." + ToolFunctions.HexStringToInt(data.Substring((8 * 2), (1 * 2))).ToString();
			} else {
				tmpval = "0";
			}
			SetTrendData(datestr, "ADR", tmpval);

      			gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_DIS]);

      			// Distance needs 12 bytes and is valid only when the echo number in byte 0 is
      			// above zero. Otherwise it is zeroed and marked invalid.
      			if( data.Length >= (12 * 2) ) {
      				if( ToolFunctions.HexStringToInt(data.Substring(0, (1 * 2))) > 0 ) {
      					sb = ToolFunctions.HexStringToInt(data.Substring((10 * 2), (1 * 2)) + data.Substring((9 * 2), (1 * 2))).ToString() + "." + ToolFunctions.HexStringToInt(data.Substring((11 * 2), (1 * 2))).ToString();
					tmpval = sb;
					
					// ToUCPROG1Float reads a single fraction digit as tenths. Fraction bytes 5, 12
					// and 123 after a whole part of 123 give 123.50, 123.12 and 123.12.
					gdt.Value = UCPROG1ToolFunctions.ToUCPROG1Float(sb);
      					gdt.Validity = true;
      				} else {
      					gdt.Value = 0;
      					gdt.Validity = false;
					tmpval = "0";
      				}
      			} else {
      				gdt.Value = 0;
      				gdt.Validity = false;
				tmpval = "0";
      			}

      			SetTrendData(datestr, "AD", tmpval);

			//temperature
			gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_TEM]);
			// Temperature is bytes 14-15 in hundredths, so 2345 becomes 23.45.
			if( data.Length >= (16 * 2) ) {
	      			ival = ToolFunctions.HexStringToInt(data.Substring((15 * 2), (1 * 2)) + data.Substring((14 * 2), (1 * 2)));
				gdt.Value = ival / 100.0f;
				tmpval = UCPROG1ToolFunctions.FloatToUCPROG1String(gdt.Float);
			} else {
				tmpval = "0";
			}
			SetTrendData(datestr, "TEM", tmpval);

			//ERR
			if( data.Length >= (19 * 2) ) {
				// Joins bytes 16-18. Inside sb, offset 1 is data byte 17 and offset 2 is data byte
				// 18.
				sb = data.Substring((16 * 2), (1 * 2)) + data.Substring((17 * 2), (1 * 2)) + data.Substring((18 * 2), (1 * 2));
	      			
	      			iTmp = (byte)ToolFunctions.HexStringToInt(sb.Substring((1 * 2), (1 * 2)));

				// Echo is the inverse of bit 0 of byte 17: a set bit stores 0 and a clear bit
				// stores 1.
				ival = ToolFunctions.GetBit(iTmp, 0) != 0 ? 0 : 1;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ECHO]).Value = ival;
	      			Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_RESULT]).Value = (int)ToolFunctions.GetBit(iTmp, 1);
	
	      			//	[errorstatus]
	      			iTmp = (byte)ToolFunctions.HexStringToInt(sb.Substring((2 * 2), (1 * 2)));

	      			// Bits 5, 7 and 6 of byte 18 are the echo, hardware and signal errors. Any
	      			// nonzero one sets the ERR trend flag.
	      			ival = ToolFunctions.GetBit(iTmp, 5);
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ECHOERROR]).Value = ival;
	      			if( ival != 0 ) {
	      			  	errval = true;
	      			}

	      			ival = ToolFunctions.GetBit(iTmp, 7);
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_HARDWAREERROR]).Value = ival;
	      			if (ival != 0) {
	      			  	errval = true;
	      			}
	      
	      			ival = ToolFunctions.GetBit(iTmp, 6);
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_SIGNALERROR]).Value = ival;
	      			if( ival != 0 ) {
	      			 	errval = true;
	      			}
	      
                    		// Teach input and local are stored one above the extracted bits, so a
                    		// zero field is stored as 1.
                    		ival = ToolFunctions.GetBitRange(iTmp, 3,4);
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_TEACHINPUT]).Value = ival + 1;
				
 				// Local takes bit 0 of byte 18 doubled plus bit 7 of byte 17. iTmp must be
 				// reloaded from byte 17 before the second bit is read.
 				ival = ToolFunctions.GetBit(iTmp, 0) * 2; //	[LOCAL KEY]
	      			iTmp = (byte)ToolFunctions.HexStringToInt(sb.Substring((1 * 2), (1 * 2)));
				ival += ToolFunctions.GetBit(iTmp, 7);
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_LOCAL]).Value = ival + 1;
			} else {
				// When the status bytes are missing, every status variable is reset to 0.
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ECHO]).Value = 0;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_RESULT]).Value = 0;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ECHOERROR]).Value = 0;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_HARDWAREERROR]).Value = 0;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_SIGNALERROR]).Value = 0;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_LOCAL]).Value = 0;
				Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_TEACHINPUT]).Value = 0;
			}

			SetTrendData(datestr, "ERR", errval ? "1" : "0");

			// The raw value from bytes 12-13 is logged as DAC only when a sensor type is set.
			if( data.Length >= (14 * 2) && m_AnalogSensorType != "" ) {
		  		ival = ToolFunctions.HexStringToInt(data.Substring((13 * 2), (1 * 2)) + data.Substring((12 * 2), (1 * 2)));
				SetTrendData(datestr, "DAC", ival.ToString());
			}
      			// Current output scales the raw value linearly from the analog low/high range to
      			// 4-20. With low 0, high 1000 and raw 500: (500-0)/1000*16+4 = 12. Equal bounds
      			// give 4 instead of dividing by zero.
      			if( m_AnalogSensorType == "I" ) {
      			  	if( data.Length >= (14 * 2) ) {
      			    		gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_IOUT]);
      			    		analogmin = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ANALOGLOW]).Int;
      			    		analogmax = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ANALOGHIGH]).Int;
      			    		fTmpVal = 0;
      			    		if( analogmax - analogmin != 0 ) {
      			    		  	ival = ToolFunctions.HexStringToInt(data.Substring((13 * 2), (1 * 2)) + data.Substring((12 * 2), (1 * 2)));
      			    		  	fTmpVal = (float)(ival - analogmin) / (analogmax - analogmin) * 16 + 4;
      			    		} else { 
      			    		  	fTmpVal = 4;
      			    		}
      			    		
      			    		gdt.Value = fTmpVal;
      			  	} else {
      			  		gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_IOUT]);
      			  		gdt.Value = 0;
      			  	}
      			  	SetTrendData(datestr, "IOUT", UCPROG1ToolFunctions.FloatToUCPROG1String(gdt.Float));
      			} else if( m_AnalogSensorType == "U" ) {
      			  	// using voltage
      			  	gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_IOUT]);
      			  	
      			  	if( data.Length >= (14 * 2) ) {
      			  		// Voltage output fixes the lower bound at 0 and scales to 0-10. Raw 250
      			  		// with high 1000 gives 2.5, and a zero high bound gives 0.
      			  		iAnalogMin = 0;
      			  		iAnalogMax = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_ANALOGHIGH]).Int;
      			  		fTemp = 0;
      			  		if( iAnalogMax - iAnalogMin != 0 ) {
      			  		  	ival = ToolFunctions.HexStringToInt(data.Substring((13 * 2), (1 * 2)) + data.Substring((12 * 2), (1 * 2)));
      			  		  	fTemp = (ival - iAnalogMin) / (float)(iAnalogMax - iAnalogMin) * 10;
      			  		} else { 
      				  		fTemp = 0;
      			  		}

      			  		gdt.Value = fTemp;
      			  	} else {
      			  		gdt.Value = 0;
      			  	}
      			  	SetTrendData(datestr, "UOUT", UCPROG1ToolFunctions.FloatToUCPROG1String(gdt.Float));
      			} else {
      			  	// With no analog sensor type, bytes 12 and 13 are single switch values for SW1
      			  	// and SW2, and each one's length is checked on its own.
      			  	gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_SW1]);
      			  	
      			  	if( data.Length >= ((12 + 1) * 2) ) {
      			  		gdt.Value = ToolFunctions.HexStringToInt(data.Substring((12 * 2), (1 * 2)));
      			  	} else {
      			  		gdt.Value = 0;
      			  	}
				SetTrendData(datestr, "SS1", gdt.String);

      			  	gdt = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[CVARIND_SW2]);
      			  	
      			  	if( data.Length >= ((13 + 1) * 2) ) {
      			  		gdt.Value = ToolFunctions.HexStringToInt(data.Substring((13 * 2), (1 * 2)));
      			  	} else {
      			  		gdt.Value = 0;
      			  	}
				SetTrendData(datestr, "SS2", gdt.String);
      			}

			return ret;
		}
	}
	
	[ComVisible(false)]
  	public class UCPROG1StringCmd : UCPROG1BaseCmd
	{
		/// <summary>
		/// When true, an error response clears the variable to an empty string.
		/// </summary>
		private bool m_ResetOnError = false;

    		public UCPROG1StringCmd(BaseBo bo, UCPROG1CMD cmd, int var) : base(bo, cmd, var, null)
		{
		}

		public bool ResetOnError {
			get { return m_ResetOnError; }
			set { m_ResetOnError = value; }
		}

    		/// <summary>
    		/// Returns true only when the variable was cleared. It returns false when ResetOnError
    		/// is off or no variable is found.
    		/// </summary>
    		protected override bool SetCmdDataError()
		{
			bool ret = false;

			if( m_ResetOnError ) {
				CWGenericDataType varData = Bo.GetObject(CWBaseDefinitions.DATASET.CW_DATASET_VOLATILE, (int)VarList[0]);
				if( varData != null ) {
					varData.Value = "";
					ret = true;
				}
			}
    
    			return ret;
		}
	}
}
