/*
 * Base for components held by the component manager that also receive label module callbacks.
 * Initialize stores the manager, label module and language, attaches a wrapper built around this
 * object to the label module and keeps the returned handle. Release and ReleaseLabelModule detach
 * using that handle. Subclasses must implement Update(int, object) and may override the label
 * Update(int, string) and OnLanguageIDChange.
 */
using SDKTYPELIBLib;

namespace VelmeVel
{
	/// <summary>
	/// Generic Observer for label proxy access - updated - with language switch 
	/// </summary>
	/// 
	public abstract class CWGenericObserver : SDKTYPELIBLib.ISDKObserverCallback, SDKTYPELIBLib.ISDKLabelModuleCB, IXPComponent
  {

    #region ctor
    /// <summary>
      /// default constructor
      /// </summary>
    public CWGenericObserver()
    {
      // Without a control the wrapper gets null; the other constructor passes the given object on.
      _SDKLabelModuleCBWrapper = new CSDKLabelModuleCBWrapper(null, this); 
    }
    /// <summary>
    /// 
    /// synchronized version 
    /// </summary>
    /// <param name="ControlToInvoke"></param>
    public CWGenericObserver(object ControlToInvoke)
    {
      _SDKLabelModuleCBWrapper = new CSDKLabelModuleCBWrapper(ControlToInvoke, this); 
    }
    #endregion 

    /// <summary>
    /// release reference only 
    /// </summary>
    public void ReleaseLabelModule()
    {
      // The handle stays -1 unless Attach ran, and only positive handles are detached. Unlike
      // Release, this keeps the manager and component manager references.
      if (_LabelModuleHandle > 0)
        _SDKLabelModule.Detach(_LabelModuleHandle); 
      _SDKLabelModule = null; 
    }

    public abstract void Update(int hObserver, object varNewValue);

    #region protected common properties goes here... 
    /// <summary>
    /// Current ComponentManager 
    /// </summary>
    protected IXPComponentManager ComponentManager
    {
      get
      {
        return _ComponentManager; 
      }
    }

    protected ISDKManager SDKManager
    {
      get
      {
        return _SDKManager;
      }
    }

    protected ISDKLabelModule SDKLabelModule
    {
      get
      {
        return _SDKLabelModule;
      }
    }

    protected int LabelModuleHandle
    {
      get
      {
        return _LabelModuleHandle; 
      }
    }

    protected string CurrentLanguage
    {
      get
      {
        return _strCurrentLanguage; 
      }
    }
    private IXPComponentManager _ComponentManager = null; 
    private ISDKManager _SDKManager = null; 
    private ISDKLabelModule _SDKLabelModule = null; 
    private int _LabelModuleHandle = -1; 
    string _strCurrentLanguage; 
    #endregion 

    #region ISDKLabelModuleCB implementation
    /// <summary>
    /// Empty by default, so label changes are ignored unless a subclass overrides this.
    /// </summary>
    public virtual void Update(int hHandle, string bstrCurrentLabel)
    {}

    #endregion 


    #region IXPComponent implementation
    private CSDKLabelModuleCBWrapper _SDKLabelModuleCBWrapper = null;
    /// <summary>
    /// default interface initialization method for XPComponents
    /// </summary>
    /// <param name="pManager"></param>
    /// <param name="pLabelModule"></param>
    /// <param name="strCurrentLanguage"></param>
    /// <returns></returns>
    public virtual bool Initialize(IXPComponentManager pComponentManager, SDKTYPELIBLib.ISDKManager pManager, SDKTYPELIBLib.ISDKLabelModule pLabelModule, string strCurrentLanguage)
    {
      _strCurrentLanguage = strCurrentLanguage; 
      _ComponentManager = pComponentManager; 
      _SDKManager = pManager; 
      _SDKLabelModule = pLabelModule;
      //attach to labelmodule..

      if (_SDKLabelModule != null)
        _LabelModuleHandle = _SDKLabelModule.Attach(_SDKLabelModuleCBWrapper, "CWGenericObserver");

      return true; 
    }

    /// <summary>
    /// default cleanup method for XPComponents
    /// </summary>
    public virtual void Release()
    {
      // Detaches first, while the label module reference is still available, then drops every
      // reference including the wrapper.
      if ( (_SDKLabelModule != null) && (_LabelModuleHandle > 0))
        _SDKLabelModule.Detach(_LabelModuleHandle);
      _SDKLabelModule = null; 

      _SDKManager = null;
      _ComponentManager = null;  
      _SDKLabelModuleCBWrapper = null; 
    }

    /// <summary>
    /// default method for languagechange in XPCompontents
    /// </summary>
    /// <param name="strLangID"></param>
    public virtual void OnLanguageIDChange(string strLangID)
    {
      // Overrides should call this base method so CurrentLanguage stays current.
      _strCurrentLanguage = strLangID; 
    }


    #endregion
  }
}
