/*
 * Shared helpers for the framework. They include a high-resolution stopwatch built on the Windows
 * performance counter and a static toolbox of lenient type conversions, decimal string formatting,
 * big-endian byte packing, resource label lookup with placeholder filling, bit extraction and
 * text-control filtering. The conversion helpers follow one convention: invalid, out-of-range or
 * unparsable input yields 0 or an empty string instead of an exception, and DeviceDesription
 * relies on this when reading XML attributes. NextString is the common tokenizer: ToUltraDouble
 * and ToUltraFloat split on the decimal point with it, and GetLabel and ShowErrorMessage split
 * "|"-separated fill values with it.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SELBERO.DTM.General
{
	/// <summary>
	/// 高精度计时器
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class PerformanceTime
	{
		/// <summary>
		/// PerformanceTime初始化
		/// </summary>
		public PerformanceTime()
		{
			// QueryPerformanceFrequency reports counts per second. Dividing by 1000 stores counts
			// per millisecond, so every MS value below is a single division. Example: a frequency
			// of 10,000,000 gives 10,000, and 50,000 counts then convert to 5 ms.
			long ret = 1;

			QueryPerformanceFrequency(ref ret);
			_frequency = ret/1000.0;
		}

		/// <summary>
		/// 查询系统计时周期	
		/// </summary>
		/// <param name="lpFrequency">计时器频率</param>
		/// <returns>是否成功</returns>
		[DllImport("kernel32.dll")]
		private static extern int QueryPerformanceFrequency(ref long lpFrequency);
		
		/// <summary>
		/// 获取系统计时器的当前值
		/// </summary>
		/// <param name="lpPerformanceCount">计时器当前值</param>
		/// <returns>是否成功</returns>
		[DllImport("kernel32.dll")]
		private static extern int QueryPerformanceCounter(ref long lpPerformanceCount);

		/// <summary>
		/// 系统当前时间
		/// </summary>
		public static long CurrentTimeTick
		{
			// This is static and unscaled: it returns the raw counter value, which only means
			// something as a difference between two readings or after conversion with Ticks2MS.
			get
			{
				long currentVal = 0; 

				QueryPerformanceCounter(ref currentVal); 
				return currentVal;
			}
		}

		/// <summary>
		/// 系统当前时间
		/// </summary>
		public double CurrentTimeMS
		{
			get
			{
				long currentVal = 0; 

				QueryPerformanceCounter(ref currentVal); 
				// This gives milliseconds since the counter's origin, not since SetStart, so it is
				// only useful for differences.
				return currentVal / _frequency;
			}
		}

		/// <summary>
		/// 已经过去的时间
		/// </summary>
		public double TimeElapstMS
		{
			get
			{
				long currentVal = 0; 

				QueryPerformanceCounter(ref currentVal); 
				// _startTick is 0 until SetStart runs, so call SetStart first; otherwise this
				// returns the same value as CurrentTimeMS.
				return (currentVal - _startTick) / _frequency;
			}
		}

		/// <summary>
		/// 距离上一次调用TimeElapstInc过去的时间
		/// </summary>
		public double TimeElapstIncMS
		{
			get
			{
				long currentVal = 0;
				long curinc = 0;
			
				QueryPerformanceCounter(ref currentVal); 
				// Reading this property moves _startTickInc to now, so each read measures the
				// interval since the previous read or since SetStart. Two reads in a row give two
				// consecutive, non-overlapping intervals.
				curinc = currentVal - _startTickInc;
				_startTickInc = currentVal;
				return curinc / _frequency;
			}
		}

		/// <summary>
		/// 重置计时器，用来计算两次操作消耗的时间
		/// </summary>
		public void SetStart()
		{
			long currentVal = 0; 
			QueryPerformanceCounter(ref currentVal);
			// Both the total and the incremental reference are reset to the same instant.
			_startTick = currentVal;
			_startTickInc = currentVal;
		}

		/// <summary>
		/// 毫秒转计时周期数
		/// </summary>
		/// <param name="ms">毫秒数</param>
		/// <returns>转换后相应计时周期数</returns>
		public long MS2Ticks(double ms)
		{
			// Convert.ToInt64 rounds to the nearest integer, with ties to even. With 10,000 counts
			// per ms, 1.25 ms gives 12,500 ticks.
			return System.Convert.ToInt64(ms * _frequency);
		}

		/// <summary>
		/// 计时器周期数转化为毫秒数
		/// </summary>
		/// <param name="ticks">计时周期数</param>
		/// <returns>毫秒数</returns>
		public double Ticks2MS(long ticks)
		{
			return ticks / _frequency;
		}

		//每ms计时次数
		private double _frequency;

		//计时开始记号
		private long _startTick; 
		//距离上次调用计时开始记号
		private long _startTickInc; 
	}

	/// <summary>
	/// 类型转换和字符函数
	/// </summary>
	public class ToolFunctions
	{
		#region 类型转换函数

		/// <summary>
		/// ASCII字符串类型转换函数
		/// </summary>
		/// <param name="data">string类型数据</param>
		/// <returns>byte[]类型数据</returns>
		public static byte[] StringToByte(string data)
		{
			// Encoding.ASCII replaces characters outside the 7-bit range with '?', so non-ASCII
			// text does not round-trip.
			return System.Text.Encoding.ASCII.GetBytes(data);
		}

		/// <summary>
		/// ASCII字符串类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">byte[]类型数据</param>
		/// <returns>string类型数据</returns>
		public static string ByteToString(byte[] data)
		{
			string retstring = "";
			int index = 0;

			if(data != null)
			{
				retstring = System.Text.Encoding.ASCII.GetString(data);
				// The string is cut at the first NUL, so zero-padded buffers become normal
				// strings: bytes 41 42 00 43 give "AB". A null array gives "".
				index = retstring.IndexOf("\0");
				if(index >= 0)
				{
					retstring = retstring.Substring(0, index);
				}
			}
			return retstring;
		}

		/// <summary>
		/// Long强制类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">object类型数据</param>
		/// <returns>long类型数据</returns>
		internal static long ToLong(object data)
		{
			long retval = 0;
			string tmpstr = null;

			if(data is string)
			{
				tmpstr = (string)data;
				// Only unsigned digit strings are accepted, and they are not trimmed, so "-5", "
				// 5" and "1.0" all give 0. Digit strings too large for a long fail in Convert and
				// also give 0.
				if(System.Text.RegularExpressions.Regex.IsMatch(tmpstr, @"^[0-9]+$"))
				{
					try
					{
						retval = System.Convert.ToInt64(data);
					}
					catch
					{
						retval = 0;
					}
				}
			}
			else
			{
				try
				{
					// Non-string input goes straight to Convert. Null, an unconvertible object or
					// an overflow all end as 0.
					retval = System.Convert.ToInt64(data);
				}
				catch
				{
					retval = 0;
				}
			}
			return retval;
		}

		/// <summary>
		/// Double强制类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">object类型数据</param>
		/// <returns>double类型数据</returns>
		internal static double ToDouble(object data)
		{
			double retval = 0;
			try
			{
				// Strings are parsed with the current culture's number format, and any failure
				// returns 0.
				retval = System.Convert.ToDouble(data);
			}
			catch
			{
				retval = 0;
			}
			return retval;
		}

		/// <summary>
		/// UltraDouble(带小数点）强制类型转换函数
		/// </summary>
		/// <param name="data">带小数点的string类型数据 -1.23</param>
		/// <returns>double类型数据</returns>
		internal static double ToUltraDouble(string data)
		{
			double retval = 0;
			long intdata = 0;
			long floatdata = 0;
			bool isnagetive = false;

			// The decimal string is parsed to two fractional digits without culture rules. The
			// sign is stripped first, the integer part goes through ToLong, and the fraction is
			// cut or padded to two digits. Example: "-1.234" gives intdata 1 and fraction "23", so
			// 1 + 23/100 = 1.23, negated to -1.23; "1.5" pads to "50" and gives 1.5.
			data = data.Trim();
			if(data != "")
			{
				try
				{
					if(data.Substring(0, 1) == "-")
					{
						data = data.Substring(1);
						isnagetive = true;
					}
					// NextString removes the integer part and the point from data. With no point,
					// data becomes "" and the fraction stays 0.
					intdata = ToLong(NextString(ref data, "."));
					if(data != "")
					{
						if(data.Length > 1 )
						{
							data = data.Substring(0, 2);
						}
						else
						{
							data += "0";
						}
						floatdata = ToLong(data);
					}
					retval = intdata + floatdata/100.0;
					if(isnagetive)
						retval =  -retval;
				}
				catch
				{
					retval = 0;
				}
			}
			return retval;
		}

		/// <summary>
		/// 十六进制字符串强制类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">string类型数据</param>
		/// <returns>int类型数据</returns>
		public static int HexStringToInt(string data)
		{
			int retval = 0;
			try
			{
				// The text is parsed as base 16, so "1A" gives 26. An eight-digit value with the
				// high bit set, such as "FFFFFFFF", gives a negative number (-1). Invalid or
				// overlong text gives 0.
				retval = System.Convert.ToInt32(data, 16);
			}
			catch
			{
				retval = 0;
			}
			return retval;
		}

		/// <summary>
		/// Int32强制类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">object类型数据</param>
		/// <returns>Int32类型数据</returns>
		public static int ToInt(object data)
		{
			int retval = 0;
			string tmpstr = null;
			bool parsesucc = false;

			if(data is string)
			{
				tmpstr = ((string)data).Trim();
				parsesucc = false;
				// One leading minus sign is allowed and the rest must be digits, so "+5", "1.5"
				// and a lone "-" give 0. The untrimmed original is passed to Convert, which
				// tolerates surrounding white space. Values outside the int range give 0.
				if(tmpstr.StartsWith("-"))
				{
					parsesucc = System.Text.RegularExpressions.Regex.IsMatch(tmpstr.Substring(1), @"^[0-9]+$");
				}
				else
				{
					parsesucc = System.Text.RegularExpressions.Regex.IsMatch(tmpstr, @"^[0-9]+$");
				}
				if(parsesucc)
				{
					try
					{
						retval = System.Convert.ToInt32(data);
					}
					catch
					{
						retval = 0;
					}
				}
			}
			else
			{
				try
				{
					retval = System.Convert.ToInt32(data);
				}
				catch
				{
					retval = 0;
				}
			}
			return retval;
		}

		/// <summary>
		/// Byte强制类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">object类型数据</param>
		/// <returns>byte类型数据</returns>
		public static byte ToByte(object data)
		{
			byte retval = 0;
			string tmpstr = null;
			bool parsesucc = false;

			if(data is string)
			{
				tmpstr = ((string)data).Trim();
				parsesucc = false;
				// No sign is allowed. Digit strings above 255, such as "300", overflow in Convert
				// and give 0, as do non-string numbers outside the byte range.
				parsesucc = System.Text.RegularExpressions.Regex.IsMatch(tmpstr, @"^[0-9]+$");
				if(parsesucc)
				{
					try
					{
						retval = System.Convert.ToByte(data);
					}
					catch
					{
						retval = 0;
					}
				}
			}
			else
			{
				try
				{
					retval = System.Convert.ToByte(data);
				}
				catch
				{
					retval = 0;
				}
			}
			return retval;
		}

		/// <summary>
		/// float强制类型转换函数，考虑NULL值
		/// </summary>
		/// <param name="data">object类型数据</param>
		/// <returns>float类型数据</returns>
		public static float ToFloat(object data)
		{
			float retval = 0;
			try
			{
				retval = System.Convert.ToSingle(data);
			}
			catch
			{
				retval = 0;
			}
			return retval;
		}

		/// <summary>
		/// UltraFloat(带小数点）强制类型转换函数
		/// </summary>
		/// <param name="data">带小数点的string类型数据</param>
		/// <returns>float类型数据</returns>
		public static float ToUltraFloat(string data)
		{
			float retval = 0.00f;
			int intdata = 0;
			int floatdata = 0;

			try
			{
				// The sign is read before splitting because ToInt("-0") is 0 and would lose it.
				// The flag then negates only the fraction, since the integer part already carries
				// its sign. Example: "-1.50" gives -1 + (-50)/100 = -1.5, and "-0.5" gives 0 -
				// 0.5. A null string throws in Trim, which is caught and returns 0.
				bool negative = data.Trim().StartsWith("-");
				intdata = ToInt(NextString(ref data, "."));
				if(data != "")
				{
					if(data.Length > 1 )
					{
						data = data.Substring(0, 2);
					}
					else
					{
						data += "0";
					}
					floatdata = ToInt(data);
				}
				retval = intdata + (negative ? -floatdata : floatdata)/100.0f;
			}
			catch
			{
				retval = 0.00f;
			}
			return retval;
		}

		/// <summary>
		/// 将单精度浮点转换为string，最多两位小数，小数为0则不带小数点
		/// </summary>
		/// <param name="data">单精度浮点数据</param>
		/// <returns>转换后的字符串</returns>
		internal static string FloatToUltraString(float data)
		{
			string retval = "";
			int intval = 0;
			int decimalval = 0;
			try
			{
				// The method works on the absolute value rounded to hundredths and adds the sign
				// back separately, so a value that rounds to zero never prints as "-0". Example:
				// 3.456 gives 346, intval 3, decimals "46" and "3.46"; 2.5 gives "2.50"; 2.0 and
				// -0.001 give "2" and "0".
				decimalval = (int)Math.Round(Math.Abs(data) * 100);
				intval = decimalval / 100;
				decimalval = decimalval % 100;
				retval = decimalval.ToString("00");
				if(retval.Length > 1)
				{
					retval = retval.Substring(0, 2);
				}
				// A zero fraction drops the decimal point entirely. A non-zero fraction keeps both
				// digits, including a trailing zero.
				if(ToInt(retval) == 0)
				{
					retval = "";
				}
				else
				{
					retval = "." + retval;
				}
				retval = ((data < 0 && (intval != 0 || decimalval != 0)) ? "-" : "") + intval.ToString() + retval;
			}
			catch
			{
				retval = "";
			}
			return retval;
		}
		#endregion

		#region 字节序转换函数

		/// <summary>
		/// 将单精度浮点转换为string=".X"
		/// </summary>
		/// <param name="data">单精度浮点数据</param>
		/// <returns>转换后的字符串</returns>
		internal static string FloatToUltraFailureAmpString(float data)
		{
			string retval = "";
			int intval = 0;
			int decimalval = 0;
			try
			{
				decimalval = (int)Math.Round(Math.Abs(data) * 100);
				intval = decimalval / 100;
				decimalval = decimalval % 100;
				retval = decimalval.ToString("00");
				// Only the first of the two rounded decimal digits is kept, so the second is
				// truncated rather than rounded, and the point is always written. Example: 1.26
				// gives "1.2", 0.05 gives "0.0" and 3 gives "3.0".
				retval = retval.Substring(0, 1);
				retval = "." + retval;
				retval = ((data < 0 && (intval != 0 || decimalval != 0)) ? "-" : "") + intval.ToString() + retval;
			}
			catch
			{
				retval = "";
			}
			return retval;
		}


		/// <summary>
		/// 32位无符号整型转大端序byte[]
		/// </summary>
		/// <param name="uidata">32位无符号整型数据</param>
		/// <returns>大端序4字节数组</returns>
		internal static byte[] BigEndianUintToByteArray(uint uidata)
		{
			byte[] retbarray = new byte[4];
			byte[] barray = null;

			// BitConverter returns bytes in host order, and reversing them puts the most
			// significant byte first on a little-endian host. Example: 0x01020304 becomes 01 02 03
			// 04.
			barray = System.BitConverter.GetBytes(uidata);
			retbarray[0] = barray[3];
			retbarray[1] = barray[2];
			retbarray[2] = barray[1];
			retbarray[3] = barray[0];
			return retbarray;
		}

		/// <summary>
		/// 32位整型转大端序byte[]
		/// </summary>
		/// <param name="idata">32位整型数据</param>
		/// <returns>大端序4字节数组</returns>
		internal static byte[] BigEndianIntToByteArray(int idata)
		{
			byte[] retbarray = new byte[4];
			byte[] barray = null;

			// Signed values get the same reversal, so -1 gives FF FF FF FF.
			barray = System.BitConverter.GetBytes(idata);
			retbarray[0] = barray[3];
			retbarray[1] = barray[2];
			retbarray[2] = barray[1];
			retbarray[3] = barray[0];
			return retbarray;
		}

		/// <summary>
		/// 大端序4字节byte[]到32位无符号整型转换
		/// </summary>
		/// <param name="barray">字节数组</param>
		/// <param name="startindex">起始位置</param>
		/// <returns>32位无符号整型数据</returns>
		internal static uint BigEndianBytesToUint(byte[] barray, int startindex)
		{
			uint retvalue = 0;
			byte[] lbarray = null;
			// The four bytes at startindex are read most significant first. A null array, or fewer
			// than four bytes from startindex, returns 0 rather than throwing. Example: 00 00 01
			// 02 at index 0 gives 258.
			if(barray != null && barray.Length >= startindex + 4)
			{
				lbarray = new byte[4];
				lbarray[0] = barray[3 + startindex];
				lbarray[1] = barray[2 + startindex];
				lbarray[2] = barray[1 + startindex];
				lbarray[3] = barray[0 + startindex];
				retvalue = System.BitConverter.ToUInt32(lbarray, 0);
			}
			return retvalue;
		}

		/// <summary>
		/// 大端序4字节byte[]到int型转换
		/// </summary>
		/// <param name="barray">字节数组</param>
		/// <param name="startindex">起始位置</param>
		/// <returns>32位整型数据</returns>
		internal static int BigEndianBytesToInt(byte[] barray, int startindex)
		{
			int retvalue = 0;
			byte[] lbarray = null;
			if(barray != null && barray.Length >= startindex + 4)
			{
				lbarray = new byte[4];
				lbarray[0] = barray[3 + startindex];
				lbarray[1] = barray[2 + startindex];
				lbarray[2] = barray[1 + startindex];
				lbarray[3] = barray[0 + startindex];
				// Read as a signed value, bytes 80 00 00 00 give int.MinValue.
				retvalue = System.BitConverter.ToInt32(lbarray, 0);
			}
			return retvalue;
		}

		#endregion 

		/// <summary>
		/// 裁剪指定字符串并返回
		/// </summary>
		/// <param name="txt">要裁剪的字符串，传递引用，将会被改变</param>
		/// <param name="sign">查找的字符串</param>
		/// <returns>Sign之前的Txt部分</returns>
		public static string NextString(ref string txt, string sign)
		{
			int signpos;
			string retstr = "";
			// The text is split at the first occurrence of sign: the trimmed part before it is
			// returned and the trimmed rest stays in txt. Example: "a | b|c" with "|" returns "a"
			// and leaves "b|c". With no match the whole text is returned and txt becomes "", which
			// ends the fill loops in GetLabel and ShowErrorMessage.
			signpos = txt.IndexOf(sign);
			if (signpos >= 0)
			{
				retstr = txt.Substring(0, signpos);
				txt = txt.Substring(signpos + sign.Length);
			}
			else
			{
				retstr = txt;
				txt = "";
			}

			txt = txt.Trim();
			return retstr.Trim();
		}

		/// <summary>
		/// 通过指定范围及词条名得到资源文件对应值
		/// </summary>
		/// <param name="resource">资源基类</param>
		/// <param name="scope">范围名称</param>
		/// <param name="entryname">词条名</param>
		/// <param name="defvalue">如无相关资源或为空时返回默认值</param>
		/// <param name="filldata">如果本字符串不为空则自动更换文本中指定标志</param>
		/// <param name="doxmltagging">是否将"符号替换成&quot;，XML中使用</param>
		/// <returns>返回相应词条内容</returns>
		public static string GetLabel(CWGenericBase.PacResource resource, string scope, string entryname, string defvalue, string filldata, bool doxmltagging)
		{
			string returnstring = "";
			int index = 1;

			// An empty scope falls back to the GLOBAL scope.
			if (scope == "")
				scope = "GLOBAL";

			returnstring = resource.GetResourceLabel(scope, entryname);
			if (returnstring == null)
				returnstring = defvalue;
			else if (returnstring == "")
				returnstring = defvalue;

			// The two-character escape backslash-n in resource text becomes a real line break. The
			// optional quote escaping keeps the text usable inside an XML attribute.
			returnstring = returnstring.Replace("\\n", "\n");
			if(doxmltagging)
				returnstring = returnstring.Replace("\"", "&quot;");
			// Fill values are separated by "|" and replace %s1, %s2 and so on, in order. Example:
			// filldata "COM3|9600" replaces %s1 with COM3 and %s2 with 9600. An empty segment
			// replaces its token with "", and the loop runs until filldata is used up.
			while (filldata != "")
			{
				returnstring = returnstring.Replace("%s" + index.ToString(), NextString(ref filldata, "|"));
				index ++;
			}
			return returnstring;
		}

		/// <summary>
		/// 通过指定范围及词条名得到资源文件对应值
		/// </summary>
		/// <param name="resource">资源基类</param>
		/// <param name="scope">范围名称</param>
		/// <param name="entryname">词条名</param>
		/// <param name="defvalue">如无相关资源或为空时返回默认值</param>
		/// <returns>返回相应词条内容</returns>
		public static string GetLabel(CWGenericBase.PacResource resource, string scope, string entryname, string defvalue)
		{
			return GetLabel(resource, scope, entryname, defvalue, "", false);
		}

		/// <summary>
		/// 通过词条名得到资源文件对应值
		/// </summary>
		/// <param name="resource">资源基类</param>
		/// <param name="entryname">词条名</param>
		/// <param name="defvalue">如无相关资源或为空时返回默认值</param>
		/// <param name="doxmltagging">是否将"符号替换成&quot;，XML中使用</param>
		/// <returns>返回相应词条内容</returns>
		public static string GetLabel(CWGenericBase.PacResource resource, string entryname, string defvalue, bool doxmltagging)
		{
			string returnstring = "";

			returnstring = resource.GetResourceLabel(entryname);
			if (returnstring == null)
				returnstring = defvalue;
			else if  (returnstring == "")
				returnstring = defvalue;

			returnstring = returnstring.Replace("\\n", "\n");
			if(doxmltagging)
				returnstring = returnstring.Replace("\"", "&quot;");

			return returnstring;
		}

		/// <summary>
		/// 通过词条名得到资源文件对应值
		/// </summary>
		/// <param name="resource">资源基类</param>
		/// <param name="menustr">项目名，如XXX_STR</param>
		/// <returns>返回相应词条内容，如无相关资源则返回#menustr#</returns>
		public static string GetLabel(CWGenericBase.PacResource resource, string menustr)
		{
			// A missing or empty entry comes back as the name wrapped in #, such as "#XXX_STR#",
			// with quotes XML-escaped.
			return GetLabel(resource, menustr, "#" + menustr + "#", true);
		}

		/// <summary>
		/// 根据资源词条显示错误信息
		/// </summary>
		/// <param name="dtm">外围Container</param>
		/// <param name="entryname">词条名</param>
		/// <param name="filldata">如果本字符串不为空则自动更换文本中指定标志</param>
		public static void ShowErrorMessage(CWGenericBase.CWBaseDTM dtm, string entryname, string filldata)
		{
			// The scope-less lookup is used without XML escaping, and the %s tokens are filled the
			// same way as in GetLabel. The text is then passed to the container's error event.
			string retstring = GetLabel(dtm.Resource, entryname, "#" + entryname + "#", false);
			int index = 1;
			while (filldata != "")
			{
				retstring = retstring.Replace("%s" + index.ToString(), NextString(ref filldata, "|"));
				index++;
			}
			dtm.Events.OnErrorMessage(retstring);
		}

		/// <summary>
		/// 执行外部程序
		/// </summary>
		/// <param name="file">执行路径应用程序文件</param>
		/// <returns>是否执行成功</returns>
		public static bool RunShellExecute(string file)
		{
			bool retval = false;
			Process proc = new Process();
		
			proc.StartInfo.ErrorDialog = true;
			proc.StartInfo.FileName = file;
			proc.StartInfo.UseShellExecute = true;
			// On Unix the file is opened through xdg-open and quoted, so a path with spaces stays
			// one argument.
			if(Environment.OSVersion.Platform == PlatformID.Unix)
			{
				// Mono打开文档时使用桌面的打开程序
				proc.StartInfo.FileName = "xdg-open";
				proc.StartInfo.Arguments = "\"" + file + "\"";
			}
			try
			{
				// Any start failure is swallowed and reported only as false; because ErrorDialog
				// is set, the shell may also show its own error dialog. Disposing the Process
				// object releases its handle but does not end the started program.
				proc.Start();
				retval = true;
			}
			catch
			{
			}
			proc.Dispose();
			return retval;
		}

		#region 按位操作

		/// <summary>
		/// 获得byte的位信息
		/// </summary>
		/// <param name="data">数据</param>
		/// <param name="bitpos">获取位置</param>
		/// <returns>对应位的值0或1</returns>
		public static byte GetBit(byte data, byte bitpos)
		{
			// Example: data 0x0A (binary 1010) with bitpos 1 gives 1, and with bitpos 0 gives 0.
			return (byte) ((data >> bitpos) & 0x01);
		}

		/// <summary>
		/// 获得byte的位范围信息
		/// </summary>
		/// <param name="data">数据</param>
		/// <param name="bitstartpos">获取起始位置</param>
		/// <param name="bitendpos">获取结束位置</param>
		/// <returns>对应位范围的值</returns>
		public static byte GetBitRange(byte data, byte bitstartpos, byte bitendpos)
		{
			byte tmpmask = 0;
			int index = 0;
			// A mask of (end - start + 1) ones is built, then data is shifted right by start and
			// masked. Example: data 0xD4 (11010100), start 2, end 4: mask 111, shifted 110101,
			// result 101 = 5. If end is below start the mask is 0 and so is the result.
			for(index=0; index <= bitendpos - bitstartpos; index++)
			{
				tmpmask += (byte) (0x01 << index);
			}
			return (byte) ((data >> bitstartpos) & tmpmask);
		}	
		
		#endregion

		/// <summary>
		/// 响铃
		/// </summary>
		[DllImport("Kernel32.dll")]
		private static extern bool Beep(uint frequency, uint duration);

		/// <summary>
		/// 响铃0.3秒
		/// </summary>
		internal static void DoBeep()
		{
			// This plays a 1000 Hz tone for 300 ms through the Windows Beep API.
			Beep(1000, 300);
		}

		/// <summary>
		/// 验证文本框内的字符只能是指定字符
		/// </summary>
		/// <param name="ctrl">控件</param>
		/// <param name="validtext">合法字符</param>
		/// <returns>合法则返回真，否则返回假</returns>
		public static bool ValidateControlText(System.Windows.Forms.Control ctrl, string validtext)
		{
			bool succ = true;
			string tmpstring = ctrl.Text;
			string validstring = "";
			for(int i=0; i<tmpstring.Length; i++)
			{
				// Each character of the control text is checked against validtext, and valid ones
				// are kept in order. Example: validtext "0123456789" and text "12a3" leave "123",
				// beep once and return false.
				if(validtext.IndexOf(tmpstring.Substring(i, 1)) < 0)
				{
					succ = false;
				}
				else
				{
					validstring += tmpstring.Substring(i, 1);
				}
			}

			if(! succ)
			{
				// The control text is rewritten only when something was removed, so valid text is
				// left untouched.
				ctrl.Text = validstring;
				DoBeep();
			}
			return succ;
		}
	}
}
