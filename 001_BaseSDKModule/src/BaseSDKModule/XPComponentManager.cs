/*
 * Keeps named components in a Hashtable and gives each the SDK manager, label module and language
 * stored by Initialize. AddComponent initializes a component immediately with those values, so
 * Initialize should come first. Release and language changes loop over a clone, so a component
 * that changes the table during its call does not break the loop.
 */
using System;
using System.Collections;
using SDKTYPELIBLib;
namespace VelmeVel
{
	/// <summary>
	/// Summary description for CWComponentManager.
	/// </summary>
	/// 


  public class CWComponentManager : IXPComponentManager
  {
  	Hashtable _Components = null; 
		ISDKManager _SDKManager = null; 
		ISDKLabelModule _SDKLabelModule = null; 
		string      _strCurrentLangID = "en";

    public CWComponentManager()
    {
      _Components = new Hashtable(); 
    }

    public bool AddComponent(string strComponentName, IXPComponent pNewComponent)
    {
      bool bSuccess = false; 
      // A duplicate name is neither stored nor initialized and returns false. Otherwise the result
      // is the component's own Initialize answer, and the component stays stored even if that
      // answer is false.
      if (! _Components.Contains(strComponentName))
      {
        _Components.Add(strComponentName, pNewComponent); 
        bSuccess = pNewComponent.Initialize(this, _SDKManager, _SDKLabelModule, _strCurrentLangID); 
      }
      return bSuccess; 
    }

    public bool RemoveComponent(string strComponentName)
    {
      bool bSuccess = false; 
      IXPComponent pComponent; 
      if (_Components.Contains(strComponentName))
      {
        pComponent = (IXPComponent) _Components[strComponentName]; 
        pComponent.Release(); 
        _Components.Remove(strComponentName); 
        bSuccess = true; 
      }
      return bSuccess; 
    }

    public IXPComponent GetComponent(string strComponentName)
    {
      IXPComponent pComponent = null; 
      if (_Components.Contains(strComponentName))
        pComponent = (IXPComponent) _Components[strComponentName]; 
      return pComponent; 
    }


    /// <summary>
    /// Only stores the values; components already added keep what they received.
    /// </summary>
    public bool Initialize(ISDKManager pManager, ISDKLabelModule pLabelModule, string strLangID)
    {
      _SDKManager = pManager;
      _SDKLabelModule = pLabelModule;
      _strCurrentLangID = strLangID; 
      return true; 
    }

    public void Release()
    {
      Hashtable tmpHash; 
      IXPComponent Obj; 
      // Each component is released once, then the table is emptied and the SDK references dropped;
      // Initialize can set them again afterwards.
      tmpHash = _Components.Clone() as Hashtable; 
      if (tmpHash != null)
      {
        foreach(DictionaryEntry root in tmpHash)
        {
          Obj = (IXPComponent) root.Value; 
          Obj.Release(); 
        }
        tmpHash.Clear(); 
        tmpHash = null;
      }
      _Components.Clear();  

      _SDKManager = null; 
      _SDKLabelModule = null; 
    }

    public virtual void OnLanguageIDChange(string strLangID)
    {
      // Stored first, so components added later start in the new language.
      _strCurrentLangID = strLangID;
      Hashtable tmpHash; 
      IXPComponent Obj; 
      tmpHash = _Components.Clone() as Hashtable; 
      if (tmpHash != null)
      {
        foreach(DictionaryEntry root in tmpHash)
        {
          Obj = (IXPComponent) root.Value; 
          Obj.OnLanguageIDChange(strLangID); 
        }
        tmpHash.Clear(); 
        tmpHash = null;
      }
      
    }
  }
}
