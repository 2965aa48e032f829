// Stand-in for the CodeWrights framework's tracer: it writes the exceptions the DTM catches to the trace and to standard error.
using System;
using System.Diagnostics;

namespace CWGenericBase
{
	public enum TRACE_MODULE
	{
		CLIENT,
		TRACE_CPDEVICELIB,
		USEREXCEPTION
	}

	public class CWTracer
	{
		public void TraceIn()
		{
		}

		public void TraceOut()
		{
		}

		public void Exception(TRACE_MODULE module, Exception e)
		{
			Trace.WriteLine(module + ": " + e);
			Console.Error.WriteLine(module + ": " + e);
		}
	}
}
