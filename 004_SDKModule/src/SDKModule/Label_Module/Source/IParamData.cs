namespace ZenbeFen.SDKModule
{
  namespace LabelModule
  {
    #region IParamData interface definition
    /// <summary>
    /// Access interface to the Data Dictionary of a loaded parameter
    /// </summary>
    public interface IParamData
    {
      #region property check methods


      /// <summary>
      /// Checks wether the Label of the parameter is conditional or not
      /// </summary>
      /// <returns>Returns True if the label is conditional.</returns>
      bool IsLabelConditional();

      /// <summary>
      /// Checks wether the Tooltip of the parameter is conditional or not
      /// </summary>
      /// <returns>Returns True if the tooltip is conditional.</returns>
      bool IsToolTipConditional();

      /// <summary>
      /// Checks wether the EnumerationList of the parameter is conditional or not
      /// </summary>
      /// <returns>Returns True if the enumeration list is conditional.</returns>
      bool IsEnumerationConditional();

      #endregion

      #region Data access methods

      /// <summary>
      /// Gets the Identifier of the parameter. This is always unconditional. It is equal to the parameter ID.
      /// </summary>
      /// <returns>Parameter ID.</returns>
      string GetIdentifier();

      /// <summary>
      /// Gets the Label of the parameter for ddstring: strDDString
      /// </summary>
      /// <param name="strDDString">Data dictionary condition.</param>
      /// <returns>Returns Label.</returns>
      string GetLabel(string strDDString);

      /// <summary>
      /// Gets the Tooltip of the parameter for condition: strDDString
      /// </summary>
      /// <param name="strDDString">Data dictionary condition.</param>
      /// <returns>Returns Tooltip.</returns>
      string GetToolTip(string strDDString);

      /// <summary>
      /// Gets the helptopic of the parameter
      /// </summary>
      /// <returns>Returns helptopic</returns>
      string GetHelpTopic();

      /// <summary>
      /// Gets the text of enumeration item lID for condition: strDDString
      /// </summary>
      /// <param name="lID">Enumeration index.</param>
      /// <param name="strDDString">Data dictionary condition.</param>
      /// <param name="bUseLegends">Prefix the text with its legend.</param>
      /// <returns>Returns the enumeration item text.</returns>
      string GetEnumItem(long lID, string strDDString, bool bUseLegends);

      /// <summary>
      /// Gets a list of indices for the enumeration
      /// </summary>
      /// <returns>Returns the indices.</returns>
      long[] GetEnumItemIndices();

      #endregion
    }
    #endregion

    #region IParamDataProvider interface definition
    /// <summary>
    /// Provides access to $IParamData objects.
    /// </summary>
    public interface IParamDataProvider
    {
      /// <summary>
      /// Method used to retrieve $IParamData
      /// </summary>
      /// <param name="bstrLanguageId">Language identifier.</param>
      /// <param name="bstrScope">Data scope.</param>
      /// <param name="bstrParameter">Parameter string.</param>
      /// <returns>Returns $IParamData.</returns>
      IParamData GetParameterData(string bstrLanguageId, string bstrScope, string bstrParameter);
    }
    #endregion
  }
}
