using System;

namespace SELBERO.DTM.General
{
  public class UCPROG1ToolFunctions
  {
    public static float ToUCPROG1Float(string data)
    {
      float ret = 0;

      int i1 = 0;
      int i2 = 0;
      bool neg = false;

      data = data.Trim();
      if( data != "" ) {
        try {
      	  if( data.Substring(0, 1) == "-" ) {
            data = data.Substring(1);
            neg = true;
          }
          i1 = ToolFunctions.ToInt(ToolFunctions.NextString(ref data, "."));
          if( data != "" ) {
            if( data.Length > 1 ) {
              data = data.Substring(0, 2);
            }
            else {
              data = data + "0";
            }
            i2 = ToolFunctions.ToInt(data);
          }
      	  ret = i1 + (float)i2 / 100;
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

      int tmp1 = 0;
      int tmp2 = 0;
      
      try {
        tmp2 = (int)Math.Round(Math.Abs(data) * 100);
        tmp1 = tmp2 / 100;
        tmp2 = tmp2 % 100;

        ret = tmp2.ToString("00");
        if( ret.Length > 1 ) {
          ret = ret.Substring(0, 2);
        }
        if( ToolFunctions.ToInt(ret) == 0 ) {
          ret = "";
        }
        else {
          ret = "." + ret;
        }
        ret = ((data < 0 && (tmp1 != 0 || tmp2 != 0)) ? "-" : "") + tmp1.ToString() + ret;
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
