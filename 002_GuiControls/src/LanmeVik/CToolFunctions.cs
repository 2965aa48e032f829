/*
 * Static helpers used by the controls. They cover ASCII byte/string conversion, lenient number
 * parsing and two-decimal formatting, and walking a control's Parent chain to find its writer or
 * display manager. They also filter input with an audible beep and append lines to a log file. The
 * parse and format helpers catch every exception and fall back to 0 or an empty string.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace LanmeVik
{
	/// <summary>
	/// Summary description for CToolFunctions.
	/// </summary>
	internal class CToolFunctions
	{
		[DllImport("Kernel32.dll",EntryPoint="Beep")]
		static extern bool Beep(uint frequency,uint duration);

		public static byte[] StringToByte(string data)
		{
			return ASCIIEncoding.ASCII.GetBytes(data);
		}

		/// <summary>
		/// Decodes ASCII and cuts at the first NUL, so a zero-padded fixed-size buffer yields only
		/// its text; null gives an empty string.
		/// </summary>
		public static string ByteToString(byte[] data)
		{
			string retValue = "";
			if (data!=null)
			{
				retValue = ASCIIEncoding.ASCII.GetString(data);
				int pos = retValue.IndexOf("\0");
				if (pos>=0)
				{
					retValue = retValue.Substring(0,pos);
				}
			}
			return retValue;
		}

		/// <summary>
		/// Any value Convert.ToInt32 rejects, such as "abc" or an out-of-range number, gives 0
		/// instead of an exception.
		/// </summary>
		internal static int ToInt(object data)
		{
			int value = 0;
			try
			{
				value = Convert.ToInt32(data);
			}
			catch
			{
				value = 0;
			}
			return value;
		}

		internal static float ToFloat(object data)
		{
			float value = 0;
			try
			{
				value = Convert.ToSingle(data);
			}
			catch
			{
				value = 0;
			}
			return value;
		}

		/// <summary>
		/// Parses at most two decimals by splitting at the dot and truncating. "-3.456" gives whole
		/// part -3 and "45", so -3.45; "2.5" pads to "50" and gives 2.5. The sign is read
		/// separately because "-0.5" has whole part 0. A null input is caught and gives 0.
		/// </summary>
		internal static float ToUltraFloat(string data)
		{
			float value = 0;
			int vord = 0;
			int vnach = 0;
			try
			{
				bool negative = data.Trim().StartsWith("-");
				vord = ToInt(NextString(ref data,"."));
				if (data != "")
				{
					if (data.Length>1) data = data.Substring(0,2);
					else data += "0";
					vnach = ToInt(data);
				}
				value =vord + ((negative ? -vnach : vnach)/100f);
			}
			catch
			{
				value = 0;
			}
			
			return value;	
		}

		/// <summary>
		/// Rounds to hundredths and drops a zero fraction: 1.5 gives "1.50", 2.0 gives "2", and
		/// -0.004 rounds to 0 and prints "0" without a minus.
		/// </summary>
		internal static string FloatToUltraString(float data)
		{
			string value = "";
			int vord = 0;
			int vnach = 0;
			try
			{
				vnach = (int)Math.Round(Math.Abs(data)*100);
				vord = vnach / 100;
				vnach = vnach % 100;
				value = vnach.ToString("00");
				if (value.Length>1) value = value.Substring(0,2);
				if (ToInt(value)==0) value = "";
				else value =  "." + value;
				value = (data < 0 && (vord != 0 || vnach != 0) ? "-" : "") + vord.ToString() + value;
			}
			catch
			{
				value = "";
			}
			
			return value;	
		}
		
		/// <summary>
		/// Keeps only the first of the two rounded decimals and always shows it: 1.57 gives "1.5",
		/// and 2 gives "2.0".
		/// </summary>
		internal static string FloatToUltraFailureAmpString(float data)
		{
			string value = "";
			int vord = 0;
			int vnach = 0;
			try
			{
				vnach = (int)Math.Round(Math.Abs(data)*100);
				vord = vnach / 100;
				vnach = vnach % 100;
				value = vnach.ToString("00");
				value= value.Substring(0,1);
				value =  "." + value;
				value = (data < 0 && (vord != 0 || vnach != 0) ? "-" : "") + vord.ToString() + value;
			}
			catch
			{
				value = "";
			}
			
			return value;	
		}
		/// <summary>
		/// Returns the trimmed text before the first sign and leaves the trimmed rest in txt.
		/// Without the sign, the whole text is returned and txt becomes empty.
		/// </summary>
		internal static string NextString(ref string txt,string sign)
		{
			int vtest;
			string vret = "";
			vtest = txt.IndexOf(sign);
			if (vtest >= 0)
			{
				vret = txt.Substring(0,vtest);
				txt = txt.Substring(vtest + sign.Length);
			}
			else
			{
				vret = txt;
				txt = "";
			}
			txt = txt.Trim();
			return vret.Trim();
		}

		/// <summary>
		/// Starts with the control itself and climbs Parent links; returns null when no ancestor
		/// implements IBaseVariableWriter.
		/// </summary>
		internal static IBaseVariableWriter GetVariableWriter(Control parent)
		{
			IBaseVariableWriter writer = null;
			while (parent!=null)
			{
				if (parent is IBaseVariableWriter) 
				{
					writer = parent as IBaseVariableWriter;
					break;
				}
				parent = parent.Parent;
			}
			return writer;
		}

		/// <summary>
		/// Falls back to AT_MONITORING when no ancestor is an IBaseDisplayManager.
		/// </summary>
		internal static SDKTYPELIBLib.enumSDKAccessType GetContainerAccessType(Control parent)
		{
			SDKTYPELIBLib.enumSDKAccessType retValue = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			while (parent!=null)
			{
				if (parent is IBaseDisplayManager)
				{
					retValue = (parent as IBaseDisplayManager).AccessType;
					break;
				}
				parent = parent.Parent;
			}
			return retValue;
		}
		

		internal static void DoBeep()
		{
			if (Environment.OSVersion.Platform != PlatformID.Unix)	// no Kernel32 under Mono
				Beep(1000,300);
		}
		
		/// <summary>
		/// Strips every character not found in validtext, writes the filtered text back and beeps
		/// only when something was removed; empty text returns true.
		/// </summary>
		internal static bool ValidateControlText(Control ctrl, string validtext)
		{
			bool vret = true;
			string txt = ctrl.Text;
			string t = "";
			for (int i=0;i<txt.Length;i++)
			{
				if (validtext.IndexOf(txt.Substring(i,1))<0) vret = false;
				else t = t + txt.Substring(i,1);
			}
			if (!vret)
			{
				ctrl.Text = t;
				DoBeep();
			}
			return vret;
		}

		
		#region DEBUGOUT

		internal static void DebugOut(string text)
		{
			try
			{
				StreamWriter s = new StreamWriter("C:\\GUICONTROLS.LOG",true);
				s.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + ": " + text);
				s.Close();
			}
			catch
			{}
			
		}
		#endregion


	}
}
