/*
 * Publishes a parameter's tooltip through ModData.Callback.Update. A conditional tooltip waits for
 * a condition string from an observation of the LABEL attribute on handle 0, then looks the
 * tooltip up under that condition. An unconditional tooltip is sent for the empty condition.
 */
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a parameter Tooltip
  /// </summary>
  public class ObservationDataTooltip : ObservationDataBase
  {
    #region Variable definitions
    private const int _ciLabelRefHandle = 0;
    /// <summary>
    /// An empty string means no condition is known. An observed empty value therefore counts as
    /// unknown, and the next UpdateData starts observation rather than pushing.
    /// </summary>
    private string _strLastDDString = "";
    #endregion

    /// <summary>
    /// Constructor with all parameters
    /// </summary>
    public ObservationDataTooltip (string bstrLanguageId, string bstrScope, 
      string bstrParameter, string strCurrentLanguage, enumSDKAccessType enAccessType,
      int lInHandle, int lOutHandle) : base(bstrLanguageId, bstrScope, 
                                            bstrParameter, strCurrentLanguage,
                                            enAccessType, lInHandle, lOutHandle)
    {
    }

    #region ObservationDataBase abstract method and event implementations

    protected override void OnParamDataChange (IParamData pParamData)
    {
      UpdateData ();
    }

    protected override void OnInitialized()
    {
      UpdateData ();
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
        if (ParameterData.IsToolTipConditional())
        {
          if (_strLastDDString == "")
            StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL, _ciLabelRefHandle);
          else
            ModData.Callback.Update (HandleUpdate, ParameterData.GetToolTip (_strLastDDString));
        }
        else
        {
          // Stopping observation and resetting the condition keeps an old condition from being
          // used if the tooltip becomes conditional again.
          StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL);
          _strLastDDString = "";
          ModData.Callback.Update (HandleUpdate, ParameterData.GetToolTip (_strLastDDString));
        }
      }
    }

    #endregion

    #region ISDKObserverSimple Members

    /// <summary>
    /// Update data
    /// </summary>
    public override void Update (int hObserver, object varNewValue)
    {
      // The cast requires a string or null; for null, GetToolTip receives null as the condition.
      _strLastDDString = (string)varNewValue;
      ModData.Callback.Update (HandleUpdate, ParameterData.GetToolTip (_strLastDDString));
    }
    #endregion
  }
}
