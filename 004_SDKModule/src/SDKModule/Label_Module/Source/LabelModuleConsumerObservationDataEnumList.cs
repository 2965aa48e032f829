/*
 * Publishes an enumerated parameter's items as one string of index=text pairs joined by '|'.
 * Initialization, a parameter data change and an observer update all lead to GetUpdateString,
 * whose result goes out through ModData.Callback.Update on HandleUpdate. For a conditional
 * enumeration, the list comes from the observed extended valid enum items. Otherwise every index
 * the parameter data reports is listed with the empty condition.
 */
using System;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a complete valid enumerated list
  /// </summary>
  public class ObservationDataEnumList : ObservationDataBase
  {
    #region Variable definitions
    private const int _ciLabelRefHandle = 0;
    /// <summary>
    /// Latest observed extended valid item list, with entries shaped 'index:condition'. Null means
    /// no list is known, and GetUpdateString then uses the full index set instead.
    /// </summary>
    private Array _arExtEnumItems = null;
    #endregion

    /// <summary>
    /// Constructor with all paramters
    /// </summary>
    public ObservationDataEnumList (string bstrLanguageId, string bstrScope, 
      string bstrParameter, string strCurrentLanguage, enumSDKAccessType enAccessType,
      int lInHandle, int lOutHandle) : base (bstrLanguageId, bstrScope, 
                                        bstrParameter, strCurrentLanguage,
                                        enAccessType, lInHandle, lOutHandle)
    {
    }

    #region ObservationDataNP impl
    protected override void OnParamDataChange (IParamData pParamData)
    {
      UpdateData ();
    }

    protected override void OnInitialized ()
    {
      UpdateData ();
    }

    protected override void OnRelease ()
    {
    }
    #endregion
    #region Internal methods
    /// <summary>
    /// Update all connected strings
    /// </summary>
    private void UpdateData ()
    {
      if (ParameterData != null)
      {
        if (ParameterData.IsEnumerationConditional())
        {
          // With no observed list yet, nothing is pushed here; the first list arrives through
          // Update, which then pushes the string.
          if (_arExtEnumItems == null)
            StartObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS, _ciLabelRefHandle);
          else
            ModData.Callback.Update (HandleUpdate, GetUpdateString());
        }
        else
        {
          StopObservation (enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS);
          // Clearing the cached list makes GetUpdateString fall back to the full index set with
          // the empty condition.
          _arExtEnumItems = null;
          ModData.Callback.Update (HandleUpdate, GetUpdateString());
        }
      }
    }
    #endregion
    #region ISDKObserverSimple Members

    /// <summary>
    /// Consumer received new values from observer
    /// </summary>
    public override void Update (int hObserver, object varNewValue)
    {
      // A value that is not an array leaves the cache null, so the full index set is published
      // instead.
      _arExtEnumItems = varNewValue as Array;
      ModData.Callback.Update (HandleUpdate, GetUpdateString());
    }
    #endregion

    #region Internal methods

    /// <summary>
    /// Helper function to get the current update string
    /// </summary>
    /// <returns></returns>
    private string GetUpdateString ()
    {
      string sEnumList = "";
      if (_arExtEnumItems == null)
      {
        long[] lenumItems = ParameterData.GetEnumItemIndices();
        if (lenumItems != null)
        {
          foreach (long lIndex in lenumItems)
          {
            if (sEnumList.Length > 0)
              sEnumList += "|";
            sEnumList += lIndex.ToString() + "=" + ParameterData.GetEnumItem (lIndex, "", false);

          }
        }
      }
      else
      {
        string sDDString;
        long lIndex;
        foreach (string sItem in _arExtEnumItems)
        {
          // Each entry is split at its first colon: for '3:X' the index is 3 and the condition is
          // X, which appends '3=<text for 3 under X>'.
          lIndex = Convert.ToInt64(
            sItem.Substring (0, sItem.IndexOf(':',0)));
          sDDString = sItem.Substring (sItem.IndexOf(':',0) + 1);
          if (sEnumList.Length > 0)
            sEnumList += "|";
          sEnumList += lIndex.ToString() + "=" + ParameterData.GetEnumItem (lIndex, sDDString, false);
        }

      }
      return sEnumList;
    }
    #endregion
  }
}
