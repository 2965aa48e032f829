/*
 * Publishes the currently valid items of an enumerated parameter as index=text pairs joined by
 * '|', with legends prefixed when requested. OnInitialized subscribes to the extended valid item
 * list and falls back to the plain valid item list when that subscription fails. A flag records
 * which one is active, so release and string building use the matching attribute and entry format.
 * Each list from Update is cached and rendered, and a language change re-renders the cached list.
 */
using System;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of an enumerated valid list
  /// </summary>
  public class ObservationDataValidEnumList : ObservationDataBase
  {
    #region Variable definitions
    private const int _ciLabelRefHandle = 0;

    private bool _bUseLegends;
    private Array _arExtEnumItems = null;
    /// <summary>
    /// True when the extended list is observed; entries are then 'index:condition' strings,
    /// otherwise plain integer indices.
    /// </summary>
    private bool _UseExtValidEnumItemsFlag = false;
    #endregion

    /// <summary>
    /// Constructor with all parameters
    /// </summary>
    public ObservationDataValidEnumList (string bstrLanguageId, string bstrScope, 
      string bstrParameter, string strCurrentLanguage, enumSDKAccessType enAccessType,
      bool bUseLegends, int lInHandle, int lOutHandle) : 
        base (bstrLanguageId, bstrScope, bstrParameter, strCurrentLanguage,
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
      _UseExtValidEnumItemsFlag = true;
      // The flag is set before the attempt and cleared only when StartObservation returns false.
      if (!StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS, _ciLabelRefHandle))
      {
        // fall back on valid enum values
        _UseExtValidEnumItemsFlag = false;
        StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALID_ENUM_ITEMS, _ciLabelRefHandle);
      }
    }

    /// <summary>
    /// Release stuff
    /// </summary>
    protected override void OnRelease ()
    {
      if (_UseExtValidEnumItemsFlag)
        StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS);
      else
        StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALID_ENUM_ITEMS);
    }

    #endregion
    #region LabelModuleBase overrides

    /// <summary>
    /// The current language changed, update the displayed list
    /// </summary>
    internal override void OnLanguageChange (string strNewLangId)
    {
      base.OnLanguageChange (strNewLangId);
      // Renders only when parameter data is present and a list has been received; before that
      // there is nothing to show.
      if (ParameterData != null)
      {
        // Update observer data
        if (_arExtEnumItems != null)
          ModData.Callback.Update (HandleUpdate, GetUpdateString());
      }
    }

    #endregion
    #region ISDKObserverSimple Members

    /// <summary>
    /// Consumer received new value
    /// </summary>
    public override void Update (int hObserver, object varNewValue)
    {
      _arExtEnumItems = varNewValue as Array;
      // Without parameter data the list is still cached, so a later language change can render it.
      if (ParameterData != null)
      {
        ModData.Callback.Update (HandleUpdate, GetUpdateString());
      }
    }
    #endregion

    #region Internal methods

    /// <summary>
    /// Helper function to get the current update string
    /// </summary>
    /// <returns></returns>
    private string GetUpdateString ()
    {
      string sValidList="";
      if (_arExtEnumItems != null)
      {
        string strDDString;
        long lIndex=0;
        if (_UseExtValidEnumItemsFlag)
        {
          foreach (string sItem in _arExtEnumItems)
          {
            // For '4:X' the index is 4 and the condition is X, appended as '4=<text for 4 under
            // X>', with the legend first if enabled.
            lIndex = Convert.ToInt64(
              sItem.Substring (0, sItem.IndexOf(':',0)));
            strDDString = sItem.Substring (sItem.IndexOf(':',0) + 1);
            if (sValidList.Length > 0)
              sValidList += "|";
            sValidList += lIndex.ToString() + "=" + ParameterData.GetEnumItem (lIndex, strDDString, _bUseLegends);
          }
        }
        else
        {
          // Convert indices to Dataflow format
          foreach (int iIndex in _arExtEnumItems)
          {
            // Plain entries carry no condition, so every lookup uses the empty condition; items 2
            // and 5 give '2=<text>|5=<text>'.
            lIndex = iIndex;
            if (sValidList.Length > 0)
              sValidList += "|";
            sValidList += lIndex.ToString() + "=" + ParameterData.GetEnumItem (lIndex, "", _bUseLegends);
          }
        }
      }
      // Empty when no list has arrived.
      return sValidList;
    }
    #endregion
  }
}
