/*
 * Routes VALUE updates from the two observers CWBaseSDKControl registers back to that control,
 * choosing user level or data-set lock by the handle and converting the value to int.
 */
using System;
using SDKTYPELIBLib; 
namespace VelmeVel
{
	/// <summary>
	/// Summary description for CWXPObserverCallback.
	/// </summary>
	internal class CWXPObserverCallback : IXPObserverCallback
	{
    internal enum enHandles
    {
      USER_LEVEL = 0,
      DATA_SET_LOCK
    }; 

    internal const string _cstrUserLevel = "__DDC__FDTUserLevel"; 
    internal const string _cstrDataSetLock = "__DDC__DATASETLOCKSTATE"; 
    CWBaseSDKControl _Parent; 
		internal CWXPObserverCallback(CWBaseSDKControl parent)
		{
      _Parent = parent; 
		}
    #region IXPObserverCallback implementation

    /// <summary>
    /// Other attribute kinds are only logged, and a VALUE update with an unknown handle is ignored.
    /// A value that Convert.ToInt32 cannot read throws to the caller.
    /// </summary>
    public void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
    {
      switch(enObserver)
      {
        case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
          switch ( (enHandles) iVariable)
          {
            case enHandles.USER_LEVEL:
              _Parent.Handle_UserLevelUpdate( (CWBaseSDKControl.enUserLevel) Convert.ToInt32(newValue)); 
            break;
            case enHandles.DATA_SET_LOCK:
              _Parent.Handle_DataSetLock(Convert.ToInt32(newValue));
            break; 
          }
        break; 
        default:
          CWLog.LogDebugInfo("Unhandled case in OnUpdate"); 
        break; 
      }
    }


    #endregion
  }
}
