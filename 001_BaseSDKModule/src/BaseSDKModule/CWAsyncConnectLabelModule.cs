/*
 * Turns the SDK's asynchronous status reporting into a plain event. Built with no callback, this
 * status object routes each ACCEPTED, COMPLETED or IN_ERROR change into OnAsyncResult, which
 * passes the result and success flag to any subscribers and drops the object ID.
 */
using SDKTYPELIBLib;

namespace VelmeVel
{
	/// <summary>
	/// Summary description for CWAsyncConnectLabelModule.
	/// </summary>
	/// 
  internal class CWAsyncConnectLabelModule : CWBaseAsyncStatus
  {
    private CWBaseSDKControl _BaseControl; 
    internal CWAsyncConnectLabelModule(CWBaseSDKControl baseControl) : base(0, null)
    {
      _BaseControl = baseControl; 
    }

    public override void Release()
    {
      _BaseControl = null;
      base.Release ();
    }

		internal delegate void delOnAsyncResult(object Value, bool bSuccess); 
		internal event delOnAsyncResult _EventOnAsyncResult = null; 
    protected override void OnAsyncResult(int AsyncObjectID, object oValue, bool bSuccess)
    {
	   if (_EventOnAsyncResult != null)
		    _EventOnAsyncResult(oValue, bSuccess); 
    }

  }
}
