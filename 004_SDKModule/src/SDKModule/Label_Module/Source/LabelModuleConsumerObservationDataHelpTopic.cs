/*
 * Publishes a parameter's help anchor, chosen by the label of a separate internal anchors
 * parameter fetched for the current language. OnInitialized and OnLanguageChange both reload that
 * parameter data before UpdateData runs, because UpdateData reads it. The anchors label selects
 * between nothing, the parameter identifier and its help topic.
 */
using System.Diagnostics;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Represents a CWConsumer of a help topic
  /// </summary>
  public class ObservationDataHelpTopic : ObservationDataBase
  {
    #region Variable definitions
    private const string _cstrAnchorsNo = "NO";
    private const string _cstrAnchorsEqToID = "EQTOID";
    private const string _cstrAnchorsEqToHelpTopic = "EQTOHELPTOPIC";
    #endregion

    /// <summary>
    /// Constructor with all paramters
    /// </summary>
    public ObservationDataHelpTopic(string bstrLanguageId, string bstrScope, 
      string bstrParameter, string strCurrentLanguage, enumSDKAccessType enAccessType,
      int lInHandle, int lOutHandle) : base(bstrLanguageId, bstrScope, 
                                            bstrParameter, strCurrentLanguage,
                                            enAccessType, lInHandle, lOutHandle)
    {
    }

    #region ObservationDataBase abstract method and event implementations

    /// <summary>
    /// Parameter data whose label selects the anchor mode in UpdateData.
    /// </summary>
    private IParamData _AnchorParamData;
    private IParamData _FRefParamData;

    /// <summary>
    /// Inform this object about the Parameter Data
    /// </summary>
    protected override void OnInitialized()
    {
      _AnchorParamData = GetParamData (LanguageId, DianavLocExposer._cstrInternalHelpFileParameters, DianavLocExposer._cstrInternalParamHelpFileAnchors);
      _FRefParamData = GetParamData (LanguageId, DianavLocExposer._cstrInternalHelpFileParameters, DianavLocExposer._cstrInternalParamHelpFileFRef);

      UpdateData();
    }

    /// <summary>
    /// Update the help topic data
    /// </summary>
    internal override void OnLanguageChange (string strNewLangId)
    {
      // The base call runs first, and LanguageId is read only after it for the new lookups.
      base.OnLanguageChange (strNewLangId);

      _AnchorParamData = GetParamData (LanguageId, DianavLocExposer._cstrInternalHelpFileParameters, DianavLocExposer._cstrInternalParamHelpFileAnchors);
      _FRefParamData = GetParamData (LanguageId, DianavLocExposer._cstrInternalHelpFileParameters, DianavLocExposer._cstrInternalParamHelpFileFRef);

      UpdateData();
    }

    /// <summary>
    /// Update mod data
    /// </summary>
    private void UpdateData()
    {
      if (ParameterData != null)
      {
        // Stays empty for the NO mode and for unknown modes, so an empty string is still pushed.
        string strHelp = "";
        // The label is read with a null condition; for example, EQTOID yields GetIdentifier, which
        // ParamDataBase answers with the parameter ID.
        switch (_AnchorParamData.GetLabel (null))
        {
          case _cstrAnchorsNo:
            break;
          case _cstrAnchorsEqToID:
            strHelp = ParameterData.GetIdentifier();
            break;
          case _cstrAnchorsEqToHelpTopic:
            strHelp = ParameterData.GetHelpTopic();
            break;
          default:
            // Any other anchors label triggers a debug assertion and continues with the empty
            // string.
            Debug.Assert (false, "Unhandled case in ObservationDataHelpTopic");
            break;
        }
        ModData.Callback.Update (HandleUpdate, strHelp);
      }
    }

    #endregion

  }
}
