using System;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a current enumerated item
  /// </summary>
  public class ObservationDataCurrentEnumItem : ObservationDataBase
  {
    #region Variable definitions
    /// <summary>
    /// Update() tells the two observers apart by these handles, so they must stay distinct.
    /// </summary>
    private const int _ciValueHandle = 0;
    private const int _ciLabelRefHandle = 1;
    
    private bool _bUseLegends;
    /// <summary>
    /// Stays null until the first value update arrives. It then holds a boxed long.
    /// </summary>
    private object _lLastIndex = null;
    /// <summary>
    /// Holds "index:ddstring" entries from EXT_VALID_ENUM_ITEMS. It is null until the first list
    /// arrives, and it is reset to null whenever the enumeration is unconditional.
    /// </summary>
    private Array _arLastValidItems = null;
    #endregion

    /// <summary>
    /// Constructor with all parameters
    /// </summary>
    public ObservationDataCurrentEnumItem (string bstrLanguageId, string bstrScope, 
      string bstrParameter, string strCurrentLanguage, enumSDKAccessType enAccessType, bool bUseLegends,
      int lInHandle, int lOutHandle) : base (bstrLanguageId, bstrScope, 
                                            bstrParameter, strCurrentLanguage,
                                            enAccessType, lInHandle, lOutHandle)
    {
      _bUseLegends = bUseLegends;
    }

    #region ObservationDataBase abstract method and event implementations

    /// <summary>
    /// Inform this object about the Parameter Data
    /// </summary>
    protected override void OnInitialized ()
    {
      StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, _ciValueHandle);
      UpdateData ();
    }


    protected override void OnRelease ()
    {
      StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE);
    }


    protected override void OnParamDataChange (IParamData pParamData)
    {
      UpdateData ();
    }
    #endregion

    #region LabelModuleBase overrides
    /// <summary>
    /// The current language changed
    /// </summary>
    /// <param name="strNewLangId"></param>
    internal override void OnLanguageChange (string strNewLangId)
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
      if (hObserver == _ciValueHandle)
      {
        // Value update (i.e. current enumeration item)
        _lLastIndex = Convert.ToInt64(varNewValue);
        // For a conditional enumeration, the text is only sent once the valid items are known, so
        // the lookup uses the right condition.
        if (ParameterData != null)
          // if is not enumeration conditional then we should not check the valid items 
          if ((ParameterData.IsEnumerationConditional() == false) ||
              (_arLastValidItems != null))
            // _arLastValidItems contains the latest update for valid items - if set
            ModData.Callback.Update (HandleUpdate, GetUpdateString());
      }
      else if (hObserver == _ciLabelRefHandle)
      {
        // Condition update
        _arLastValidItems = varNewValue as Array;
        if (ParameterData != null)
          ModData.Callback.Update (HandleUpdate, GetUpdateString());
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
          // The observation is started only while no list is cached. Later calls send the text
          // from the cached list.
          if (_arLastValidItems == null)
            StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS, _ciLabelRefHandle);
          else if (_lLastIndex != null)
            ModData.Callback.Update (HandleUpdate, GetUpdateString());
        }
        else
        {
          // An unconditional enumeration needs no condition, so the observer is stopped and the
          // cache dropped. GetUpdateString then looks up with an empty DD string.
          StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS);
          _arLastValidItems = null;
          if (_lLastIndex != null)
            ModData.Callback.Update (HandleUpdate, GetUpdateString());
        }
      }
    }

    /// <summary>
    /// Helper method to determine the string that should be passed to the handle update function
    /// </summary>
    /// <returns></returns>
    private string GetUpdateString()
    {
      string strEnumItem = null;
      // If no valid item matches the current index, the lookup uses the empty DD string.
      string strDDString = "";
      if (_lLastIndex != null)
      {
        // Any parse or lookup exception leaves strEnumItem null, and null is then passed to the
        // callback.
        try
        {
          if (_arLastValidItems != null)
          {
            // Each entry is "index:ddstring". For example, "3:cond" gives index 3 and DD string
            // "cond". An entry without ':' or with a non-numeric index throws.
            foreach (string sItem in _arLastValidItems)
            {
              long lIndex = Convert.ToInt64(
                sItem.Substring (0, sItem.IndexOf(':',0)));
              if (lIndex == Convert.ToInt64 (_lLastIndex))
              {
                strDDString = sItem.Substring (sItem.IndexOf(':',0) + 1);
                break;
              }
            }
          }
          strEnumItem = ParameterData.GetEnumItem (
                                Convert.ToInt64 (_lLastIndex), strDDString, 
                                _bUseLegends);
        } catch {}
      }
      // Null when no value has been received yet or the lookup failed.
      return strEnumItem;
    }
    #endregion
  }
}
