using System;
using System.Collections;
using System.Diagnostics;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a ParamData observer for a parameter with complex DD-Attributes
  /// </summary>
  public class ParamDataComplex : ParamDataBase
  {
    #region Variable definitions
    /// <summary>
    /// Hashtable of Labels
    /// </summary>
    private Hashtable _htLabels;
    /// <summary>
    /// Hashtable of Tooltips
    /// </summary>
    private Hashtable _htTooltips;
    /// <summary>
    /// Enumeration conditional or not
    /// </summary>
    private bool _bIsEnumerationConditional = false;

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strParamID"></param>
    public ParamDataComplex(string strParamID):base(strParamID)
    {
      // The label and tooltip tables are keyed by DD string. The key "" is the default condition.
      _htLabels = new Hashtable();
      _htTooltips = new Hashtable();
    }

    /// <summary>
    /// Constructor converting from ParamDataSimple
    /// </summary>
    /// <param name="pSimpleParam"></param>
    public ParamDataComplex(ParamDataSimple pSimpleParam):this(pSimpleParam.ParamID)
    {
      // Single label and tooltip values become the "" default entry.
      if (pSimpleParam.Label != null)
        _htLabels.Add("", pSimpleParam.Label);
      if (pSimpleParam.Tooltip != null)
        _htTooltips.Add("", pSimpleParam.Tooltip);
      // Each simple item is copied with its DD string. The ids are unique there, so the copy is
      // not enumeration-conditional.
      if ((pSimpleParam.EnumList != null) && (pSimpleParam.EnumList.Count > 0))
      {
        foreach (long lEnumID in pSimpleParam.EnumList)
        {
          // Ids listed in EnumList but missing from EnumItems are skipped.
          if (pSimpleParam.EnumItems.Contains(lEnumID))
          {
            EnumData pEnumData = pSimpleParam.EnumItems[lEnumID] as EnumData;
            AddEnumItem (lEnumID, pEnumData.Label, pEnumData.DDString, pEnumData.Legend);
          }
        }
      }
    }
    #region ParamDataBase methods
    /// <summary>
    /// Release ourself
    /// </summary>
    public override void OnRelease()
    {
      // Only the label and tooltip tables are released here. After this call GetLabel, GetToolTip
      // and the Add methods must not be used, because both tables are null.
      _htLabels.Clear();
      _htLabels = null;
      _htTooltips.Clear();
      _htTooltips = null;
    }

    /// <summary>
    /// Method to add a label
    /// </summary>
    /// <param name="strLabel"></param>
    /// <param name="strDDString"></param>
    public override void AddLabel(string strLabel, string strDDString)
    {
      // A duplicate DD string keeps the first label and asserts in debug builds.
      if (!_htLabels.Contains(strDDString))
        _htLabels.Add (strDDString, strLabel);
      else
        Debug.Assert (false, "Label with given DDString already in ParamDataComplex");
    }

    /// <summary>
    /// Method to add a tooltip
    /// </summary>
    /// <param name="strToolTip"></param>
    /// <param name="strDDString"></param>
    public override void AddTooltip(string strToolTip, string strDDString)
    {
      // A duplicate DD string keeps the first tooltip and asserts in debug builds.
      if (!_htTooltips.Contains(strDDString))
        _htTooltips.Add (strDDString, strToolTip);
      else
        Debug.Assert (false, "ToolTip with given DDString already in ParamDataComplex");
    }

    /// <summary>
    /// Method to add a enum item
    /// </summary>
    /// <param name="lID"></param>
    /// <param name="strEnumLabel"></param>
    /// <param name="strDDString"></param>
    /// <param name="strLegend"></param>
    public override void AddEnumItem(long lID, string strEnumLabel, string strDDString, string strLegend)
    {
      Hashtable htEnumID;
      // A second entry for the same id makes the whole enumeration conditional. For example, id 2
      // added with "" and "cond" counts as conditional.
      if (EnumItems.Contains(lID))
      {
        htEnumID = EnumItems[lID] as Hashtable;
        _bIsEnumerationConditional = true;
      }
      else
      {
        // A new id is appended to EnumList in first-seen order. Its per-condition table maps DD
        // string to EnumData.
        htEnumID = new Hashtable();
        EnumList.Add (lID);
        EnumItems.Add (lID, htEnumID);
      }
      // A duplicate DD string for the same id keeps the first entry.
      Debug.Assert (!htEnumID.Contains (strDDString));
      if (!htEnumID.Contains (strDDString))
        htEnumID.Add (strDDString, new EnumData (lID, strEnumLabel, strDDString, strLegend));
      else
        Debug.Fail ("DDString for enum item has a duplicate");
    }

    /// <summary>
    /// Checks wether label is conditional
    /// </summary>
    /// <returns></returns>
    public override bool IsLabelConditional()
    {
      // Conditional only with more than one label. A single label counts as unconditional,
      // whatever its key.
      return (_htLabels.Count > 1);
    }

    /// <summary>
    /// Checks wether tooltip is conditional
    /// </summary>
    /// <returns></returns>
    public override bool IsToolTipConditional()
    {
      return (_htTooltips.Count > 1);
    }

    /// <summary>
    /// Checks wether enumeration is conditional
    /// </summary>
    /// <returns></returns>
    public override bool IsEnumerationConditional()
    {
      return _bIsEnumerationConditional;
    }

    /// <summary>
    /// Get label from data
    /// </summary>
    /// <returns></returns>
    public override string GetLabel(string strDDString)
    {
      // Lookup order is the exact DD string, then the "" default, then the only entry if
      // unconditional, then the fallback. The result is null if all of these miss.
      string strLabel = null;
      if (_htLabels.Contains (strDDString))
        strLabel = _htLabels[strDDString] as string;
      else if (_htLabels.Contains (""))
        strLabel = _htLabels[""] as string;
      else if (!IsLabelConditional())
      {
        // the label is not conditional - get the first value
        foreach (DictionaryEntry pEntry in _htLabels)
        {
          // Not conditional means at most one entry exists, so the first entry is the only one.
          strLabel = pEntry.Value as string;
          break;
        }
      }

      if ((strLabel == null) && (FallbackParamData != null))
        strLabel = FallbackParamData.GetLabel (strDDString);
      return strLabel;
    }

    /// <summary>
    /// Get tooltip from data
    /// </summary>
    /// <returns></returns>
    public override string GetToolTip(string strDDString)
    {
      // The lookup order is the same as in GetLabel: exact, "", the only entry, then the fallback.
      string strToolTip = null;
      if (_htTooltips.Contains (strDDString))
        strToolTip = _htTooltips[strDDString] as string;
      else if (_htTooltips.Contains (""))
        strToolTip = _htTooltips[""] as string;
      else if (!IsToolTipConditional())
      {
        // the tooltip is not conditional - get the first value
        foreach (DictionaryEntry pEntry in _htTooltips)
        {
          strToolTip = pEntry.Value as string;
          break;
        }
      }
      if ((strToolTip == null) && (FallbackParamData != null))
        strToolTip = FallbackParamData.GetToolTip (strDDString);
      return strToolTip;
    }

    /// <summary>
    /// Get enum item string
    /// </summary>
    /// <returns></returns>
    public override string GetEnumItem (long lID, string strDDString, bool bUseLegends)
    {
      string strEnumLabel = string.Empty;
      // EnumItems is never null, because the property creates it. An id that is present but has
      // neither a matching DD string nor a "" entry returns empty without consulting the fallback.
      if ((EnumItems != null) && EnumItems.Contains(lID))
      {
        // Unlike the base class, each id maps to a table of DD string to EnumData.
        Hashtable htEnumList = EnumItems[lID] as Hashtable;
        EnumData pEnumData = null;
        if (htEnumList.Contains (strDDString))
          pEnumData = htEnumList[strDDString] as EnumData;
        else if (htEnumList.Contains (string.Empty))
          pEnumData = htEnumList[string.Empty] as EnumData;

        if (pEnumData != null)
        {
          strEnumLabel = pEnumData.Label;
          // The legend prefix works as in the base class: legend "A" with label "On" gives "A On".
          if (bUseLegends && (pEnumData.Legend != null) && (pEnumData.Legend.Length > 0))
          {
            strEnumLabel = pEnumData.Legend + " " + strEnumLabel;
          }
        }
      }
      else if (FallbackParamData != null)
      {
        // Not Found but we have a fallback
        // try there
        strEnumLabel = FallbackParamData.GetEnumItem (lID, strDDString, bUseLegends);
      }
      return strEnumLabel;
    }
    #endregion
  }
}
