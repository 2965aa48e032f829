using System;
using System.Collections;
using SDKTYPELIBLib;

namespace ZenbeFen.SDKModule.LabelModule
{
  /// <summary>
  /// Abstract base class for all ParamData implementations
  /// </summary>
  public abstract class ParamDataBase : IParamData
  {
    #region Variable definitions
    /// <summary>
    /// Parameter ID
    /// </summary>
    private string _strParamID;
    /// <summary>
    /// Help topic for this parameter
    /// </summary>
    private string _strHelpTopic;
    /// <summary>
    /// List of enum items of this parameter
    /// </summary>
    private ArrayList _alEnumList;
    /// <summary>
    /// Hashtable of enum items
    /// </summary>
    private Hashtable _htEnumItems;
    /// <summary>
    /// Fallback object
    /// </summary>
    private ParamDataBase _FallbackParamData;

    #endregion
    #region Property Definitions
    /// <summary>
    /// Retrieve the ParamID string
    /// </summary>
    internal string ParamID
    {
      get { return _strParamID; }
    }

    /// <summary>
    /// Retrieve the EnumList
    /// </summary>
    internal Hashtable EnumItems
    {
      // Created on first access, so derived AddEnumItem calls never see null. After OnRelease, the
      // next access creates a fresh empty table.
      get 
      {
        if (_htEnumItems == null)
          _htEnumItems = new Hashtable();

        return _htEnumItems; 
      }
    }

    /// <summary>
    /// Retrieve the EnumList
    /// </summary>
    internal ArrayList EnumList
    {
      // Keeps ids in insertion order. GetEnumItemIndices returns them in this order unless a
      // fallback merge sorts them.
      get 
      {
        if (_alEnumList == null)
          _alEnumList = new ArrayList();

        return _alEnumList; 
      }
    }

    /// <summary>
    /// Transfers/retrieves the Element fallback
    /// </summary>
    internal ParamDataBase FallbackParamData
    {
      // Consulted when a lookup misses here. A fallback may have its own fallback, so lookups can
      // chain.
      get { return _FallbackParamData; }
      set { _FallbackParamData = value; }
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strParamID"></param>
    public ParamDataBase(string strParamID)
    {
      _strParamID = strParamID;
    }
    #region abstract methods
    /// <summary>
    /// Method to add a label
    /// </summary>
    /// <param name="strLabel"></param>
    /// <param name="strDDString"></param>
    public abstract void AddLabel(string strLabel, string strDDString);

    /// <summary>
    /// Method to add a tooltip
    /// </summary>
    /// <param name="strToolTip"></param>
    /// <param name="strDDString"></param>
    public abstract void AddTooltip(string strToolTip, string strDDString);

    /// <summary>
    /// Method to add a enum item
    /// </summary>
    /// <param name="lID"></param>
    /// <param name="strEnumLabel"></param>
    /// <param name="strDDString"></param>
    /// <param name="strLegend"></param>
    public abstract void AddEnumItem(long lID, string strEnumLabel, string strDDString, string strLegend);

    /// <summary>
    /// Checks wether label is conditional
    /// </summary>
    /// <returns></returns>
    public abstract bool IsLabelConditional();

    /// <summary>
    /// Checks wether tooltip is conditional
    /// </summary>
    /// <returns></returns>
    public abstract bool IsToolTipConditional();

    /// <summary>
    /// Checks wether enumeration is conditional
    /// </summary>
    /// <returns></returns>
    public abstract bool IsEnumerationConditional();

    /// <summary>
    /// Get label from data
    /// </summary>
    /// <returns></returns>
    public abstract string GetLabel(string strDDString);

    /// <summary>
    /// Get tooltip from data
    /// </summary>
    /// <returns></returns>
    public abstract string GetToolTip(string strDDString);

    #endregion
    #region Public methods
    /// <summary>
    /// Release method
    /// </summary>
    public virtual void OnRelease()
    {
      // The tables are dropped rather than just cleared. The EnumItems and EnumList properties
      // recreate empty ones if used again.
      if (_htEnumItems != null)
      {
        _htEnumItems.Clear();
        _htEnumItems = null;
      }
      if (_alEnumList != null)
      {
        _alEnumList.Clear();
        _alEnumList = null;
      }
    }

    #endregion
    #region IParamData member functions

    /// <summary>
    /// Get help topic
    /// </summary>
    /// <returns></returns>
    public virtual string GetHelpTopic()
    {
      return _strHelpTopic;
    }

    /// <summary>
    /// Retrieve Identifier/DataDictionaryName
    /// </summary>
    /// <returns></returns>
    public virtual string GetIdentifier()
    {
      return _strParamID;
    }
    
    /// <summary>
    /// Get enumeration items
    /// </summary>
    /// <returns></returns>
    public virtual long[] GetEnumItemIndices()
    {
      // Stays null when there is no own list and no fallback indices.
      long[] arEnumIndices = null;
      // The field is read rather than the property, so asking for indices never creates an empty
      // list.
      if (_alEnumList != null)
      {
        arEnumIndices = new long[_alEnumList.Count];
        int i = 0;
        foreach(long lEnumIndex in _alEnumList)
        {
          arEnumIndices[i] = lEnumIndex;
          i++;
        }
      }
      if (FallbackParamData != null)
      {
        // Also add the indices of the fallback
        long[] arFallbackIndices = FallbackParamData.GetEnumItemIndices();
        // When both sides have indices, the result is the sorted union without duplicates.
        // Otherwise the non-null side is returned unchanged.
        arEnumIndices = MergeArrays (arEnumIndices, arFallbackIndices);
      }
      return arEnumIndices;
    }

    /// <summary>
    /// Set the help topic
    /// </summary>
    /// <param name="strHelpTopic"></param>
    public virtual void AddHelpTopic(string strHelpTopic)
    {
      _strHelpTopic = strHelpTopic;
    }

    /// <summary>
    /// Get enum item
    /// </summary>
    /// <returns></returns>
    public virtual string GetEnumItem(long lID, string strDDString, bool bUseLegends)
    {
      string strEnumLabel = "";
      // This base lookup expects EnumData values keyed by id and ignores strDDString, except when
      // passing it on to the fallback.
      if ((_htEnumItems != null) && (_htEnumItems.Contains(lID)))
      {
        EnumData pEnumData = _htEnumItems[lID] as EnumData;
        strEnumLabel = pEnumData.Label;
        // With legends enabled, a legend "A" and label "On" give "A On". A null or empty legend
        // leaves the label alone.
        if (bUseLegends && (pEnumData.Legend != null) && (pEnumData.Legend.Length > 0))
        {
          strEnumLabel = pEnumData.Legend + " " + strEnumLabel;
        }
      }
      else if (FallbackParamData != null)
      {
        // Not Found but we have a fallback
        // try there
        strEnumLabel = FallbackParamData.GetEnumItem (lID, strDDString, bUseLegends);
      }
      // Empty when the id is found neither here nor in any fallback.
      return strEnumLabel;
    }
    #endregion
    #region Private methods
	  /// <summary>
    /// Merges two arrays
	  /// </summary>
    /// <param name="arList1">Retrieves first array</param>
    /// <param name="arList2">Retrieves second array</param>
    /// <returns>Returns the merged array</returns>
	  private long[] MergeArrays(long[] arList1, long[] arList2)
	  {
      long[] arMergedArray = null;
      // If one side is null, the other array is returned as is, unsorted and possibly with
      // duplicates.
      if (arList1 == null)
        arMergedArray = arList2;
      else if (arList2 == null)
        arMergedArray = arList1;
      else
      {
        // For example, {3,1} and {1,2} merge to {1,2,3}. Duplicates from arList2 are dropped and
        // the result is sorted ascending.
        ArrayList alMergedList = new ArrayList();
        foreach (long lItem in arList1)
          alMergedList.Add (lItem);
        foreach (long lItem in arList2)
          if (!alMergedList.Contains (lItem))
            alMergedList.Add (lItem);
        
        alMergedList.Sort();

        arMergedArray = new long[alMergedList.Count];
        int i = 0;
        foreach (long lItem in alMergedList)
        {
          arMergedArray[i] = lItem;
          i++;
        }
      }
      return arMergedArray;
	  }
    #endregion
  }
}
