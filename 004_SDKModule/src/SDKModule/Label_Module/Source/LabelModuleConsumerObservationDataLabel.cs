/*
 * Publishes a parameter's label text through ModData.Callback.Update. When the label depends on a
 * condition, the LABEL attribute is observed, and each condition string it delivers selects the
 * label. Otherwise the label for the empty condition is sent and any such observation is stopped.
 */
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a parameter Identifier
  /// </summary>
  public class ObservationDataLabel : ObservationDataBase
  {
    #region Variable definitions
    private const int _ciLabelRefHandle = 0;
    /// <summary>
    /// Condition last received from the observer; null means none is known yet.
    /// </summary>
    private string _strLastDDString=null;
    #endregion

    /// <summary>
    /// Constructor with all parameters
    /// </summary>
    public ObservationDataLabel (string bstrLanguageId, string bstrScope, 
                                  string bstrParameter, string strCurrentLanguage,
                                  enumSDKAccessType enAccessType, int lInHandle, int lOutHandle) :
      base(bstrLanguageId, bstrScope, 
            bstrParameter, strCurrentLanguage,
            enAccessType, lInHandle, lOutHandle)
    {
    }

    #region ObservationDataBase abstract method and event implementations


    /// <summary>
    /// Inform this object about the Parameter Data
    /// </summary>
    protected override void OnParamDataChange (IParamData pParamData)
    {
      UpdateData ();
    }


    protected override void OnInitialized ()
    {
      UpdateData();
    }
    #endregion


    #region Internal methods
    /// <summary>
    /// Update mod data
    /// </summary>
    private void UpdateData()
    {
      if (ParameterData != null)
      {
        if (ParameterData.IsLabelConditional())
        {
          // Without a known condition nothing is pushed now; the first observed value triggers the
          // push in Update.
          if (_strLastDDString == null)
            StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL, _ciLabelRefHandle);
          else
            ModData.Callback.Update (HandleUpdate, ParameterData.GetLabel (_strLastDDString));
        }
        else
        {
          StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL);
          // Reset to null so that, if the label later becomes conditional, observation is started
          // again.
          _strLastDDString = null;
          ModData.Callback.Update (HandleUpdate, ParameterData.GetLabel (""));
        }
      }
    }

    #endregion

    #region ISDKObserverSimple Members

    /// <summary>
    /// <see cref="ISDKObserverSimple.Update">Update</see>
    /// </summary>
    public override void Update (int hObserver, object varNewValue)
    {
      // The cast requires the observed value to be a string or null; any other type throws
      // InvalidCastException.
      _strLastDDString = (string)varNewValue;
      ModData.Callback.Update (HandleUpdate, ParameterData.GetLabel (_strLastDDString));
    }
    #endregion
  }
}
