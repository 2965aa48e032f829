/*
 * Converts between floats and the protocol's two-decimal text form, and splits delimited strings.
 * ToUCPROG1Float parses that text, FloatToUCPROG1String writes it, and NextString takes off one
 * token at a time.
 */
using System;

namespace SELBERO.DTM.General
{
  public class UCPROG1ToolFunctions
  {
    /// <summary>
    /// Reads "[-]whole[.fraction]" and keeps at most two fraction digits without rounding, padding
    /// a single digit: "-12.3" gives -12.30 and "1.239" gives 1.23. Empty text or any exception
    /// gives 0.
    /// </summary>
    public static float ToUCPROG1Float(string data)
    {
      float ret = 0;

      int intval = 0;
      int decimalval = 0;
      bool neg = false;

      data = data.Trim();
      if( data != "" ) {
        try {
      	  if( data.Substring(0, 1) == "-" ) {
            data = data.Substring(1);
            neg = true;
          }
          intval = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, "."));
          if( data != "" ) {
            if( data.Length > 1 ) {
              data = data.Substring(0, 2);
            }
            else {
              data = data + "0";
            }
            decimalval = ToolFunctions.ToInt(data);
          }
      	  ret = intval + (float)decimalval / 100;
      	  if( neg ) {
      	  	ret = -ret;
      	  }
    	} catch {
      	  ret = 0;
      	}
      }

      return ret;
    }

    internal static string FloatToUCPROG1String(float data)
    {
      string ret = "";

      int intval = 0;
      int decimalval = 0;
      
      try {
        // Rounds the magnitude to hundredths and splits it: -3.456 becomes 346, so 3 and 46,
        // giving "-3.46". A zero fraction is dropped (2.0 gives "2"). The minus sign is left out
        // when the rounded value is zero.
        decimalval = (int)Math.Round(Math.Abs(data) * 100);
        intval = decimalval / 100;
        decimalval = decimalval % 100;

        ret = decimalval.ToString("00");
        if( ret.Length > 1 ) {
          ret = ret.Substring(0, 2);
        }
        if( ToolFunctions.ToInt(ret) == 0 ) {
          ret = "";
        }
        else {
          ret = "." + ret;
        }
        ret = ((data < 0 && (intval != 0 || decimalval != 0)) ? "-" : "") + intval.ToString() + ret;
      } catch {
      	ret = "";
      }
      
      return ret;
    }


    // Character string of the mark "," from these character train into the characteristic retrieve the value. 
    // txt[target string
    // sign[target character

    public static string NextString(ref string txt, string sign)
    {
      // Returns the trimmed text before the first sign and leaves the trimmed rest in txt. With no
      // sign it returns all of txt and empties it, so "a | b|c" gives "a" and leaves "b|c".
      int i;
      string ret = "";

      i = txt.IndexOf(sign);

      if( i >= 0 ) {
        ret = txt.Substring(0, i);
        
        txt = txt.Substring(i + sign.Length);
      } else {
        ret = txt;
        txt = "";
      }

      txt = txt.Trim();

      return ret.Trim();
    }
  }
}
