/*
 * Publishes a parameter's raw value as text, with no localization: the base gets an empty
 * language, the GLOBAL scope and "en". The VALUE attribute is observed from initialization until
 * release, and each new value is converted with ToString, cached and pushed.
 */
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a parameter NP without localization
  /// </summary>
  public class ObservationDataShowValue : ObservationDataBase
  {
    #region Variable definitions
    private const int _ciValueHandle = 0;
    private string _strLastValue = null;
    #endregion

    /// <summary>
    /// Constructor with all parameters
    /// </summary>
    public ObservationDataShowValue (string bstrParameter, enumSDKAccessType enAccessType,
      int lInHandle, int lOutHandle) : base ("", "GLOBAL", 
                                            bstrParameter, "en",
                                            enAccessType, lInHandle, lOutHandle)
    {
    }

    #region ObservationDataNP impl
    protected override void OnInitialized ()
    {
      StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, _ciValueHandle);
    }

    protected override void OnRelease ()
    {
      StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE);
      // Clearing the cache stops language changes after release from re-sending an old value.
      _strLastValue = null;
    }

    internal override void OnLanguageChange (string strNewLangId)
    {
      // The value does not depend on language, so a change only re-sends the cached text; before
      // the first update nothing is sent.
      if (_strLastValue != null)
        ModData.Callback.Update (HandleUpdate, _strLastValue);
    }
    #endregion
    #region ISDKObserverSimple Members

    /// <summary>
    /// A value is updated by the observer
    /// </summary>
    public override void Update (int hObserver, object varNewValue)
    {
      _strLastValue = varNewValue.ToString();
      ModData.Callback.Update (HandleUpdate, _strLastValue);
    }
    #endregion
  }
}
