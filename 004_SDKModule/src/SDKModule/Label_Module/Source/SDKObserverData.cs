using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule
{
  namespace LabelModule
  {
    /// <summary>
    /// Internal class that is used to temporary store the Observer and handle.
    /// </summary>
    public class SDKObserveData
    {
      #region Variable definitions
      private ISDKObserver _Observer;
      private int _iObserverHandle;
      #endregion

      #region Property Definitions
      /// <summary>
      /// The observer
      /// </summary>
      public ISDKObserver Observer
      {
        get { return _Observer; }
      }
      /// <summary>
      /// The corresponding observer handle
      /// </summary>
      public int ObserverHandle
      {
        get { return _iObserverHandle;}
      }
      #endregion
      #region Public methods
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="pObserver">Observer</param>
      /// <param name="hObserve">ObserverHandle</param>
      public SDKObserveData (ISDKObserver pObserver, int hObserve)
      {
        // The pair is stored as given; neither value is checked.
        _Observer = pObserver;
        _iObserverHandle = hObserve;
      }
      /// <summary>
      /// Release this object
      /// </summary>
      public void Release()
      {
        // After Release, Observer is null and ObserverHandle is -1. Neither should be used
        // afterwards.
        _Observer = null;
        _iObserverHandle = -1;
      }
      #endregion
    }
  }
}
