using SDKTYPELIBLib;
namespace VelmeVel
{
	/// <summary>
	/// Base class to handle the asynchronous status methods of the SDK
	/// </summary>
  public  class CWBaseAsyncStatus : ISDKAsyncStatus
  {
    int _AsnycObjectID;
    IXPAsyncStatusCallback _Callback; 
    object _WorkerData = null; 
    object _Result = null; 
    object _OwnerData = null; 
    string _ErrorInformation = ""; 
    /// <summary>
    /// Assigned to the field directly, so constructing an instance sends no notification even
    /// though the state is ACCEPTED.
    /// </summary>
    enumSDKAsyncStatus _enStatus = enumSDKAsyncStatus.ACCEPTED;

    public CWBaseAsyncStatus(int AsyncObjectID, IXPAsyncStatusCallback pCallback)
    {
      _AsnycObjectID = AsyncObjectID;
      _Callback = pCallback; 
    }


    /// <summary>
    /// Release all used references
    /// </summary> 
    public virtual void Release()
    {
      // After this, later status changes go to the virtual OnAsyncResult and not to the callback.
      _Callback = null; 
    }

       
    /// <summary>
    /// overwritten method where results are written
    /// </summary>
    /// <param name="AsyncObjectID"></param>
    /// <param name="Value"></param>
    /// <param name="bSuccess"></param>
    protected virtual void OnAsyncResult(int AsyncObjectID, object Value, bool bSuccess)
    {
    }

    /// <summary>
    /// Worker Data 
    /// </summary>
    public object WorkerData
    {
      get
      {
        return _WorkerData; 
      }
      set
      {
        _WorkerData = value; 
      }
    }

    /// <summary>
    /// Value collected by a GET handler
    /// </summary>
    public object Result
    {
      get
      {
        return _Result; 
      }
      set
      {
        _Result = value; 
      }
    }

    /// <summary>
    /// Owner Value
    /// </summary>
    public object OwnerData
    {
      get
      {
        return _OwnerData; 
      }
      set
      {
        _OwnerData = value; 
      }
    }

    /// <summary>
    /// An error will be set, when the state is rejected or in error
    /// </summary>
    public string ErrorInformation
    {
      get
      {
        return _ErrorInformation; 
      }
      set
      {
        _ErrorInformation = value; 
      }
    }
    /// <summary>
    /// The new State
    /// </summary>
    public  enumSDKAsyncStatus Status
    {
      get
      {
        return _enStatus; 
      }
      set
      {
        // Setting Status is what delivers the result. ACCEPTED and COMPLETED report success and
        // IN_ERROR reports failure. Any other status notifies no one. Set Result before Status,
        // because the current _Result is the value passed on.
        _enStatus = value; 
        if ((_enStatus == enumSDKAsyncStatus.ACCEPTED) || (_enStatus == enumSDKAsyncStatus.COMPLETED))
        {
          // A callback given to the constructor takes precedence. The virtual OnAsyncResult runs
          // only when the callback is null.
          if (_Callback != null)
            _Callback.OnAsyncResult(_AsnycObjectID, _Result, true);
          else
            OnAsyncResult(_AsnycObjectID, _Result, true);
        }
        else if (_enStatus == enumSDKAsyncStatus.IN_ERROR)
	      {
          if (_Callback != null)
		        _Callback.OnAsyncResult(_AsnycObjectID, _Result, false);
          else
            OnAsyncResult(_AsnycObjectID, _Result, false);
	      }
      }
    }
  }
}
