using System;
using VelmeVel;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule
{
  namespace LabelModule
  {
    /// <summary>
    /// Internal class implementing the ISDKResource interface donating it to the system.
    /// Used to resolve data synchronously.
    /// </summary>
    public class SynchronousLabelModuleAccess : ISDKResource
    {
      #region Variable definitions

      private const string _cstrEmptyString = "";
      private LabelModuleBase _LabelModuleMain;

      #endregion

      /// <summary>
      /// Constructor
      /// </summary>
      public SynchronousLabelModuleAccess (LabelModuleBase pMainObject) 
      {
        _LabelModuleMain = pMainObject;
      }

      #region ISDKResource Members

      /// <summary>
      /// This member function is called to retrieve a label resource
      /// </summary>
      public string GetLabelResource(int hModuleHandle, string bstrScope, string bstrParameter)
      {
        string strLabelResult=null;
        // All three resource getters return null when there is no module or no DianavLoc.
        if ((_LabelModuleMain != null)&& (_LabelModuleMain.DianavLoc != null))
        {
          // The current language is tried first. "en" is retried only if nothing was found and the
          // current language is not already "en".
          IParamData pParamData = _LabelModuleMain.DianavLoc.GetParameterData (_LabelModuleMain.CurrentLanguage, bstrScope, bstrParameter);
          if ((pParamData == null) && (_LabelModuleMain.CurrentLanguage != "en"))
            // Not found in the current language - fallback (english will always be implemented)
            pParamData = _LabelModuleMain.DianavLoc.GetParameterData ("en", bstrScope, bstrParameter);

          // "" selects the default label. The result stays null when the parameter exists in
          // neither language.
          if (pParamData != null)
            strLabelResult = pParamData.GetLabel ("");
        }
        return strLabelResult;
      }

      /// <summary>
      /// This member function is called to retrieve a tooltip resource
      /// </summary>
      public string GetTooltipResource(int hModuleHandle, string bstrScope, string bstrParameter)
      {
        string strTooltipResult=null;
        if ((_LabelModuleMain != null)&& (_LabelModuleMain.DianavLoc != null))
        {
          IParamData pParamData = _LabelModuleMain.DianavLoc.GetParameterData (_LabelModuleMain.CurrentLanguage, bstrScope, bstrParameter);
          if ((pParamData == null) && (_LabelModuleMain.CurrentLanguage != "en"))
            // Not found in the current language - fallback (english will always be implemented)
            pParamData = _LabelModuleMain.DianavLoc.GetParameterData ("en", bstrScope, bstrParameter);

          // "" selects the default tooltip.
          if (pParamData != null)
            strTooltipResult = pParamData.GetToolTip ("");
        }
        return strTooltipResult;
      }

      /// <summary>
      /// This member function is called to retrieve an enumerated item resource
      /// </summary>
      public string GetEnumItemResource(int hModuleHandle, string bstrScope, string bstrParameter, int iIndex)
      {
        string strEnumItemResult=null;
        if ((_LabelModuleMain != null)&& (_LabelModuleMain.DianavLoc != null))
        {
          IParamData pParamData = _LabelModuleMain.DianavLoc.GetParameterData (_LabelModuleMain.CurrentLanguage, bstrScope, bstrParameter);
          if ((pParamData == null) && (_LabelModuleMain.CurrentLanguage != "en"))
            // Not found in the current language - fallback (english will always be implemented)
            pParamData = _LabelModuleMain.DianavLoc.GetParameterData ("en", bstrScope, bstrParameter);

          if (pParamData != null)
            strEnumItemResult = pParamData.GetEnumItem (Convert.ToInt64((uint)iIndex), "", false);
        }
        return strEnumItemResult;
      }

      /// <summary>
      /// This member function is called to retrieve menu elements
      /// </summary>
      public Object GetMenuElements(int hModuleHandle, string bstrScope, string bstrMenuName)
      {
        // Menus are not provided by this resource; the result is always null.
        return null;
      }

      /// <summary>
      /// This member function is called to retrieve root menus
      /// </summary>
      public Object GetRootMenus(int hModuleHandle, string bstrScope)
      {
        return null;
      }

      #endregion
    }
  }
}
