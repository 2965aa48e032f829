using System;
using System.Diagnostics;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a ParamData observer for a parameter without DD-Attributes
  /// </summary>
  public class ParamDataSimple : ParamDataBase
  {
    #region Variable definitions
    /// <summary>
    /// Simple Label value
    /// </summary>
    private string _strLabel;
    /// <summary>
    /// Simple Tooltip value
    /// </summary>
    private string _strToolTip;
    #endregion
    #region Property Definitions

    /// <summary>
    /// Retrieve the label
    /// </summary>
    public string Label
    {
      get { return _strLabel; }
    }

    /// <summary>
    /// Retrieve the tooltip
    /// </summary>
    public string Tooltip
    {
      get { return _strToolTip; }
    }
    #endregion

    public ParamDataSimple(string strParamID):base(strParamID)
    {
    }

    #region ParamDataBase methods
    /// <summary>
    /// Method to add a label
    /// </summary>
    /// <param name="strLabel"></param>
    /// <param name="strDDString"></param>
    public override void AddLabel(string strLabel, string strDDString)
    {
      // The first label wins. A later call asserts in debug builds, and the DD string is ignored.
      if (_strLabel == null)
        _strLabel = strLabel;
      else
        Debug.Assert (false, "Label already set in ParamDataSimple");
    }

    /// <summary>
    /// Method to add a tooltip
    /// </summary>
    /// <param name="strToolTip"></param>
    /// <param name="strDDString"></param>
    public override void AddTooltip(string strToolTip, string strDDString)
    {
      // The first tooltip wins. A later call asserts in debug builds.
      if (_strToolTip == null)
        _strToolTip = strToolTip;
      else
        Debug.Assert (false, "ToolTip already set in ParamDataSimple");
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
      // A duplicate id is silently ignored and the first entry kept. The DD string is stored, but
      // lookups never select by it.
      if (!EnumItems.Contains (lID))
      {
        EnumList.Add(lID);
        EnumItems.Add (lID, new EnumData(lID, strEnumLabel, strDDString, strLegend));
      }
    }

    /// <summary>
    /// Checks wether label is conditional
    /// </summary>
    /// <returns></returns>
    public override bool IsLabelConditional()
    {
      bool isConditional = false;
      // Conditional only when there is no own label and the fallback's label is conditional.
      if ((_strLabel == null) && (FallbackParamData != null))
        isConditional = FallbackParamData.IsLabelConditional();

      return isConditional;
    }

    /// <summary>
    /// Checks wether tooltip is conditional
    /// </summary>
    /// <returns></returns>
    public override bool IsToolTipConditional()
    {
      bool isConditional = false;
      // Conditional only when there is no own tooltip and the fallback's tooltip is conditional.
      if ((_strToolTip == null) && (FallbackParamData != null))
        isConditional = FallbackParamData.IsToolTipConditional();

      return isConditional;
    }

    /// <summary>
    /// Checks wether enumeration is conditional
    /// </summary>
    /// <returns></returns>
    public override bool IsEnumerationConditional()
    {
      // there is only one ddstring - just return
      return false;
    }

    /// <summary>
    /// Get label from data
    /// </summary>
    /// <returns></returns>
    public override string GetLabel(string strDDString)
    {
      // The DD string is ignored locally and only passed on to the fallback.
      string strLabel = _strLabel;
      if ((strLabel == null) && (FallbackParamData != null))
        // Label not initialized, get it from fallback
        strLabel = FallbackParamData.GetLabel (strDDString);
      return strLabel;
    }

    /// <summary>
    /// Get tooltip from data
    /// </summary>
    /// <returns></returns>
    public override string GetToolTip(string strDDString)
    {
      // The DD string is ignored locally and only passed on to the fallback.
      string strToolTip = _strToolTip;
      if ((strToolTip == null) && (FallbackParamData != null))
        // Tooltip not initialized, get it from fallback
        strToolTip = FallbackParamData.GetToolTip (strDDString);

      return strToolTip;
    }
    #endregion
  }
}
