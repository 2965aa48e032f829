/*
 * Static helpers used across the module: ASCII byte/string conversion, numeric conversion that
 * returns zero on failure, string formatting of floats with two fixed decimals, token splitting,
 * finding the access type of the enclosing container, and filtering input text with a beep per
 * rejected character.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanmeVik.General
{
	/// <summary>
	/// Summary description for CToolFunctions.
	/// </summary>
    class CToolFunctions
    {
        /// <summary>
        /// Native beep used by DoBeep.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool Beep(uint frequency, uint duration);

        public static byte[] StringToByte(string data)
        {
            return System.Text.Encoding.ASCII.GetBytes(data);
        }

        /// <summary>
        /// Null gives ""; the text is cut at the first NUL, so the bytes of "AB\0C" give "AB".
        /// </summary>
        public static string ByteToString(byte[] data)
        {
            string bRetVal = "";
            if (data != null)
            {
                bRetVal = System.Text.Encoding.ASCII.GetString(data);
                int ptr = bRetVal.IndexOf("\0");
                if (ptr >= 0)
                    bRetVal = bRetVal.Substring(0, ptr);
            }
            return bRetVal;
        }

        /// <summary>
        /// Any conversion failure returns 0, so a result of 0 does not tell a real zero from bad
        /// input.
        /// </summary>
        internal static int ToInt(object data)
        {
            int iRetVal = 0;
            try
            {
                iRetVal = Convert.ToInt32(data);
            }
            catch
            {
                iRetVal = 0;
            }
            return iRetVal;
        }

        internal static float ToFloat(object data)
        {
            float iRetVal = 0.0f;
            try
            {
                iRetVal = Convert.ToSingle(data);
            }
            catch
            {
                iRetVal = 0.0f;
            }
            return iRetVal;
        }

        /// <summary>
        /// Parses "int.frac" and keeps at most two fraction digits, truncating the rest. "12.5"
        /// gives 12.5; "7.123" gives 7.12; "-3.25" gives -3 - 0.25. The sign is read from the text,
        /// so "-0.5" still gives -0.5 even though the integer part parses to 0. Any exception gives
        /// 0.
        /// </summary>
        internal static float ToUltraFloat(string data)
        {
            float bRetVal = 0.0f;
            int iNum = 0;
            int iUltraNum = 0;

            try
            {
                bool bNegative = data.Trim().StartsWith("-");
                iNum = ToInt(NextString(ref data, "."));
                if (data != "")
                {
                    // A single digit is padded to hundredths, so "5" means 50.
                    if (data.Length >1)
                        data = data.Substring(0, 2);
                    else
                        data += "0";
                    iUltraNum = ToInt(data);
                }
                bRetVal = iNum + (bNegative ? -iUltraNum : iUltraNum)/100.0f;
            }
            catch
            {
                bRetVal = 0.0f;
            }
            return bRetVal;
        }

        /// <summary>
        /// Rounds the absolute value to hundredths, then prints the integer part and a two-digit
        /// fraction that is left out when zero. For example 3.456 gives "3.46", 2.5 gives "2.50",
        /// 4.0 gives "4", and -0.004 rounds to zero and prints "0" with no minus sign.
        /// </summary>
        internal static string FloatToUltraString(float data)
        {
            string bRetVal = "";
            int iNum = 0;
            int iUltraNum = 0;

            try
            {
                iUltraNum = (int)Math.Round(Math.Abs(data) * 100.0f);
                iNum = iUltraNum / 100;
                iUltraNum = iUltraNum % 100;
                bRetVal = iUltraNum.ToString("00");
                if (bRetVal.Length > 1)
                    bRetVal = bRetVal.Substring(0, 2);
                if (ToInt(bRetVal) == 0)
                    bRetVal = "";
                else
                    bRetVal = "." + bRetVal;
                bRetVal                                 = ((data < 0 && (iNum != 0 || iUltraNum != 0)) ? "-" : "") + iNum.ToString() + bRetVal;
            }
            catch
            {
                bRetVal = "";
            }
            return bRetVal;
        }

        //same as ultra, but only decimal goes to front range !!!!
        internal static string FloatToUltraFailureAmpString(float data)
        {
            string bRetVal = "";
            int iNum = 0;
            int iUltraNum = 0;

            try
            {
                iUltraNum = (int)Math.Round(Math.Abs(data) * 100.0f);
                iNum = iUltraNum / 100;
                iUltraNum = iUltraNum % 100;
                bRetVal = iUltraNum.ToString("00");
                bRetVal = bRetVal.Substring(0, 1);
                bRetVal = "." + bRetVal;
                bRetVal                                 = ((data < 0 && (iNum != 0 || iUltraNum != 0)) ? "-" : "") + iNum.ToString() + bRetVal;
            }
            catch
            {
                bRetVal = "";
            }
            return bRetVal;
        }

        /// <summary>
        /// Splits txt at the first occurrence of sign. It returns the trimmed part before it and
        /// leaves the trimmed rest in txt. With no match the whole text is returned and txt becomes
        /// "". Example: "A: B" with ":" returns "A" and leaves "B".
        /// </summary>
        internal static string NextString(ref string txt, string sign)
        {
            int n;
            string rv = "";

            n = txt.IndexOf(sign);
            if (n >= 0)
            {
                rv = txt.Substring(0, n);
                txt = txt.Substring(n + sign.Length);
            }
            else
            {
                rv = txt;
                txt = "";
            }
            txt = txt.Trim();
            return rv.Trim();
        }

        /// <summary>
        /// Walks up the parent chain to the nearest display manager; with none found, monitoring
        /// access is the default.
        /// </summary>
        internal static SDKTYPELIBLib.enumSDKAccessType GetContainerAccessType(Control parent)
        {
            SDKTYPELIBLib.enumSDKAccessType bRetVal = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            while (parent != null)
            {
                if (parent is IBaseDisplayManager)
                {
                    bRetVal = ((IBaseDisplayManager)parent).AccessType;
                    break;
                }
                parent = parent.Parent;
            }
            return bRetVal;
        }

        internal static void DoBeep()
        {
            Beep(1000, 300);
        }

        /// <summary>
        /// Removes every character not found in validtext, beeping once per removed character, and
        /// writes the text back only if something was removed. With digits allowed, "1a2" becomes
        /// "12" and the result is false.
        /// </summary>
        internal static bool ValidateControlText(Control ctrl, string validtext)
        {
            bool bRetVal = true;
            string s = ctrl.Text;
            string t = "";

            for (int i = 0; i < s.Length; i++)
                if (validtext.IndexOf(s.Substring(i, 1)) < 0)
                {
                    DoBeep();
                    bRetVal = false;
                }
                else
                    t += s.Substring(i, 1);

            if (!bRetVal)
                ctrl.Text = t;

            return bRetVal;
        }
    }
}
