using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
 
namespace VelmeVel
{
	/// <summary>
	///  used for logging comments in a logfile
	/// </summary>
	/// 

  public class CWLog
  {
    static string  _strFileName = null;
    /// <summary>
    /// Debug output is on by default; LogDebugInfo checks this flag.
    /// </summary>
    static bool  _bLogDebugInfoAllowed = true;

    public CWLog()
    {
    }


    /// <summary>
    /// 
    /// LogDebugInfoAllowed (way to enable only some log statements)
    /// 
    /// </summary>
    public static bool LogDebugInfoAllowed
    {
      get
      {
        return _bLogDebugInfoAllowed; 
      }
      set
      {
        _bLogDebugInfoAllowed = value; 
      }
    }

    /// <summary>
    /// 
    /// Set/Get's the current logfilename
    /// 
    /// </summary>
    public static string LogName
    {
      get
      {
        return _strFileName; 
      }
      // Takes a base name, not a path. The directory is TMP, else TEMP, else c:\tmp. Example:
      // TMP=C:\Temp and "Mod1" give "C:\Temp\Mod1.log". The getter returns the full path, so
      // assigning it back would nest the path.
      set
      {
				string tmp = System.Environment.GetEnvironmentVariable("tmp");
				if(tmp == null)
					tmp = System.Environment.GetEnvironmentVariable("temp"); 
				if(tmp == null)
					tmp = "c:\\tmp"; 
				if(! tmp.EndsWith("\\"))
					tmp += "\\"; 

				_strFileName = tmp + value + ".log"; 
      }
    }
    
    /// <summary>
    /// helper method to log debug information into logfile
    /// 
    /// LogDebugInfoAllowed can be used to disable logging of debug information i.e in release versions 
    /// </summary>
    /// <param name="strLogMessage"></param>
    public static void LogDebugInfo(string strLogMessage)
    {
      // Only this method checks the flag; Log always writes.
      if(_bLogDebugInfoAllowed)
        Log(strLogMessage); 
    }

    /// <summary>
    /// 
    /// helper method to log information into logfile
    /// 
    /// </summary>
    /// <param name="strLogMessage"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static void Log(string strLogMessage)
    {
      // Any failure, including an unwritable directory, silently drops the message.
      try
      {
        // With no name set, the name of this library's assembly is used.
        if ((_strFileName == null) || (_strFileName==String.Empty))
        {
          Assembly execAssembly = Assembly.GetExecutingAssembly() ;
          LogName = execAssembly.GetName().Name;
        }
        // The file is opened and closed on every call. Synchronized on the type means only one
        // thread is in here at a time.
        StreamWriter LogFile = File.AppendText(LogName); 

        // build logging prefix with Module and time etc. 
        StackFrame CallStackFrame = new StackFrame(new StackFrame(1).GetMethod().DeclaringType == typeof(CWLog) ? 2 : 1);
        // The frame above is 2 when called through LogDebugInfo, so the real caller is logged
        // rather than CWLog.
        MethodBase CallMethod = CallStackFrame.GetMethod();
        string strCallingFunctionName = String.Format("\r\n{0} {1}: {2}->{3}: {4}", 
          DateTime.Now.ToLongTimeString(),
          DateTime.Now.ToShortDateString(), 
          CallMethod.ReflectedType.FullName,
          CallMethod.Name, 
          strLogMessage); 

        lock(LogFile)
        {
          LogFile.Write(strCallingFunctionName); 
          LogFile.Flush(); 
          LogFile.Close(); 
        }
      }
      catch(Exception)
      {
        //ignore exceptions from logging routines!!
      }
    }
  }
}
