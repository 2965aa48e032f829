using System;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a specific enumerated item
  /// </summary>
  public class ObservationDataEnumItem : ObservationDataBase
  {
    /// <summary>
    /// Retrieves the enumeration index for this object
    /// </summary>
    public long EnumIndex
    {
      get { return _lItemIndex; }
    }

    #region Variable definitions
    private const int _ciLabelRefHandle = 0;
    /// <summary>
    /// The fixed enumeration index this consumer shows. It is set once in the constructor.
    /// </summary>
    private long _lItemIndex = 0;
    /// <summary>
    /// Empty means no condition has been received yet. While it stays empty, UpdateData starts the
    /// valid-items observation.
    /// </summary>
    private string _strLastDDString = "";
    #endregion

    /// <summary>
    /// Constructor including all needed parameters
    /// </summary>
    /// <param name="bstrLanguageId"></param>
    /// <param name="bstrScope"></param>
    /// <param name="bstrParameter"></param>
    /// <param name="strCurrentLanguage"></param>
    /// <param name="enAccessType"></param>
    /// <param name="lEnumItemIndex"></param>
    /// <param name="lInHandle"></param>
    /// <param name="lOutHandle"></param>
    public ObservationDataEnumItem (string bstrLanguageId, string bstrScope, 
                                    string bstrParameter, string strCurrentLanguage,
                                    enumSDKAccessType enAccessType, long lEnumItemIndex, 
                                    int lInHandle, int lOutHandle) : base (bstrLanguageId, bstrScope, 
                                                        bstrParameter, strCurrentLanguage,
                                                        enAccessType, lInHandle, lOutHandle)
    {
      _lItemIndex = lEnumItemIndex;
    }
    #region ObservationDataBase abstract method and event implementations

    /// <summary>
    /// Inform this object about the Parameter Data
    /// </summary>
    protected override void OnInitialized ()
    {
      UpdateData ();
    }


    protected override void OnRelease ()
    {
    }


    protected override void OnParamDataChange (IParamData pParamData)
    {
      UpdateData ();
    }
    #endregion
    #region ISDKObserverSimple Members

    /// <summary>
    /// An Observer updates the data
    /// </summary>
    public override void Update (int hObserver, object varNewValue)
    {
      // Only array updates are handled. If the list has no entry for _lItemIndex, no callback is
      // made.
      if (varNewValue is Array)
      {
        foreach (string sItem in varNewValue as Array)
        {
          // Entries are "index:ddstring". For example, "4:cond" matches index 4 with DD string
          // "cond".
          long lIndex = Convert.ToInt64(
            sItem.Substring (0, sItem.IndexOf(':',0)));
          if (lIndex == _lItemIndex)
          {
            _strLastDDString = sItem.Substring (sItem.IndexOf(':',0) + 1);
            ModData.Callback.Update (HandleUpdate, 
              ParameterData.GetEnumItem (_lItemIndex, _strLastDDString, false));
            break;
          }
        }
      }
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// Updates the displayed data
    /// </summary>
    private void UpdateData ()
    {
      if (ParameterData != null)
      {
        if (ParameterData.IsEnumerationConditional())
        {
          // The condition is unknown, so the text is only sent once Update() receives the
          // valid-items list.
          if (_strLastDDString == "")
            // we don't know the condition yet
            StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS, _ciLabelRefHandle);
          else
            ModData.Callback.Update (HandleUpdate, 
              ParameterData.GetEnumItem (_lItemIndex, _strLastDDString, false));
        }
        else
        {
          // An unconditional enumeration does not need the observer. Clearing the DD string makes
          // later lookups use the default entry.
          StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS);
          _strLastDDString = "";
          ModData.Callback.Update (HandleUpdate, 
            ParameterData.GetEnumItem (_lItemIndex, _strLastDDString, false));
        }
      }
    }
    #endregion
  }
}
