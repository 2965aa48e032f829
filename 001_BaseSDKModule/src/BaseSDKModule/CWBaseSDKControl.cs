/*
 * Base for user controls hosted by the SDK. Initialize keeps the SDK services, creates a component
 * manager and then either requests the label module asynchronously or enters READY at once.
 * Entering READY initializes the manager, calls OnInitialized and registers two observers that
 * report user level and data-set lock. Those values, with LockGUI and UnlockGUI, decide when
 * OnLock or OnUnlock fires. QueryDisconnect releases the components before Disconnect drops the
 * references, and helpers write a value through a menu and read key=value pairs from the init
 * string.
 */
using System;
using System.Collections;
using SDKTYPELIBLib;


namespace VelmeVel
{
	/// <summary>
	/// Base class for SDK based components written in .NET
	/// </summary>
	public class CWBaseSDKControl : System.Windows.Forms.UserControl, ISDKModule
  {
    /// <summary>
    /// Values are cast from the integer the user-level observer delivers, so these numbers must
    /// stay as they are; only OBSERVER forces a lock.
    /// </summary>
    public enum enUserLevel
    {
      OBSERVER = 0, 
      OPERATOR = 1, 
      MAINTENENCE = 2, 
      PLANNING_ENGINEER = 3, 
      ADMINISTRATOR = 4, 
    }

    // 
    // SDK Standard variables & settings
    //
    SDKTYPELIBLib.enumSDKConnectionState _CurrentConnectionState = SDKTYPELIBLib.enumSDKConnectionState.DISCONNECTED ; 
    ISDKManager _SDKManager; 
    ISDKLabelModule _SDKLabelModule; 
    ISDKDDProcessing _SDKProcessing ; 
    ISDKDDInformation _SDKDDInformation ; 
    IXPComponentManager _ComponentManager = null; 
    string _InitString  = null;
    string _CurrentLanguageID = "en";
    string _ModuleID;
    int    _FunctionID;
    bool  _bConnectToLabelModule = false; 
    /// <summary>
    /// Filled lazily by GetInitParameter on its first call in READY and never refreshed, so a later
    /// InitString change is not seen there.
    /// </summary>
    Hashtable _InitStringItems = null; 
    bool _bInitStringParsed = false;
    //
    // Handling for async answers from label modules etc.
    //
    CWAsyncConnectLabelModule _AsyncConnectLabelModule = null; 

    //
    // Module State
    //
    public enum MODULE_STATE
    {
      START, 
      WAIT_FOR_LABELMODULE, 
      READY, 
      STOPPED, 
    };
    MODULE_STATE _CurrentState; 
    /// <summary>
    /// True from entering READY with a component manager until the next QueryDisconnect.
    /// OnConnectionStateChange, OnLangIDChange and OnRelease are raised only while it is set, so
    /// OnRelease runs at most once per initialization.
    /// </summary>
    bool _bOnInitializedCalled = false;
    enUserLevel _UserLevel = enUserLevel.OBSERVER; 
    /// <summary>
    /// Nonzero means the data set is locked. OnUnlock needs this to be zero, _bLockGUI false and
    /// the user level above OBSERVER.
    /// </summary>
    int         _iDataSetLock = 0; 
    bool        _bLockGUI = false; 

    public CWBaseSDKControl()
    {
      _CurrentState = MODULE_STATE.START; 
    }

    public CWBaseSDKControl(bool bConnectToLabelModule) : this()
    {
      _bConnectToLabelModule = bConnectToLabelModule; 
    }

    #region Protected or internal Methods and propperties 


    protected SDKTYPELIBLib.enumSDKConnectionState CurrentConnectionState
    {
      get
      {
        return _CurrentConnectionState; 
      }
    }
    
    protected string CurrentLanguageID
    {
      get
      {
        return _CurrentLanguageID; 
      }
    }

    protected 
    ISDKManager SDKManager
    {
      get
      {
        return _SDKManager; 
      }
    }
    protected 
    ISDKLabelModule SDKLabelModule
    {
      get
      {
        return _SDKLabelModule; 
      }
    }
    protected 
    ISDKDDProcessing SDKProcessing
    {
      get
      {
        return _SDKProcessing; 
      }
    }
    protected 
    ISDKDDInformation SDKDDInformation
    {
      get
      {
        return _SDKDDInformation; 
      }
    }
    protected  bool ConnectToLabelObserver
    {
      get
      {
        return _bConnectToLabelModule; 
      }
    }
    #endregion 

    #region Public Methods

    public IXPComponentManager ComponentManager
    {
      get
      {
        return _ComponentManager; 
      }
    }
    public string InitString
    {
      get
      {
        return _InitString; 
      }
      set
      {
        _InitString = value; 
      }
    }
    public string ModuleID
    {
      get
      {
        return _ModuleID; 
      }
    }

    public int FunctionID
    {
      get
      {
        return _FunctionID; 
      }
    }

    public MODULE_STATE CurrentState
    {
      get
      {
        return _CurrentState; 
      }
    }

    /// <summary>
    /// Only READY has side effects, and they need the component manager that Initialize creates
    /// first. The manager is initialized before OnInitialized, so components a subclass adds there
    /// are set up at once with the SDK manager, label module and language. The two observers are
    /// added last on the same terms.
    /// </summary>
    private void SetState(MODULE_STATE nextState)
    {
      _CurrentState = nextState; 
      if(_CurrentState == MODULE_STATE.READY)
      {
        if(_ComponentManager != null)
        {
          _ComponentManager.Initialize(_SDKManager, _SDKLabelModule, _CurrentLanguageID);
          _bOnInitializedCalled=true; 

          OnInitialized();

          //register to some singleobservers 
          _SingleObserverCB = new CWXPObserverCallback(this); 
          // Each constant is both the component key and the observer's variable name. The
          // enHandles value is what CWXPObserverCallback.OnUpdate switches on to reach
          // Handle_DataSetLock or Handle_UserLevelUpdate.
          _ComponentManager.AddComponent(CWXPObserverCallback._cstrDataSetLock,  
            new CWSingleObserver(enumSDKAccessType.NOT_CACHED, CWXPObserverCallback._cstrDataSetLock, _SingleObserverCB, (int)  CWXPObserverCallback.enHandles.DATA_SET_LOCK, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE));
          _ComponentManager.AddComponent(CWXPObserverCallback._cstrUserLevel,  
            new CWSingleObserver(enumSDKAccessType.NOT_CACHED, CWXPObserverCallback._cstrUserLevel, _SingleObserverCB, (int)  CWXPObserverCallback.enHandles.USER_LEVEL, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE));
        }
      }
    }

    CWXPObserverCallback _SingleObserverCB; 
    
    /// <summary>
    /// Reached through the async status object. ACCEPTED and COMPLETED both arrive with bSuccess
    /// true, carrying whatever Result holds at that moment. READY is entered on failure too,
    /// leaving the label module null so components start without one.
    /// </summary>
    void OnLabelModuleConnected(object Value, bool bSuccess)
    {
       //save reference 
      if(bSuccess)
        _SDKLabelModule = (ISDKLabelModule) Value; 
      //set object to ready
      SetState(MODULE_STATE.READY); 
    }

		/// <summary>
		/// OnUserLevel runs before the lock decision. For example, OPERATOR with no data-set lock
		/// and no GUI lock raises OnUnlock, while OBSERVER raises OnLock whatever the other flags
		/// are.
		/// </summary>
		internal void Handle_UserLevelUpdate(enUserLevel varNewValue)
		{
			_UserLevel = varNewValue; 
			OnUserLevel(varNewValue); 
			switch(varNewValue)
			{
				case enUserLevel.OBSERVER: 
					 OnLock(); 
					break; 
				default: 
					if( (_iDataSetLock == 0) && ! _bLockGUI)
						OnUnlock(); 
					break;
			}
		}

    /// <summary>
    /// For example, a value of 1 raises OnLock. A later 0 raises OnUnlock only if the level is not
    /// OBSERVER and LockGUI is not in force; otherwise the control stays locked.
    /// </summary>
    internal void Handle_DataSetLock(int iDataSetLock)
    {
      _iDataSetLock = iDataSetLock; 
      OnDataSet(iDataSetLock); 
      if( iDataSetLock != 0)
        OnLock(); 
      else
      {
        if( (_UserLevel != enUserLevel.OBSERVER) && !_bLockGUI)		  
          OnUnlock(); 
      }
    }

    #endregion 
    #region ISDKModule implementation

    //
    // Initialise object (called by the SDK)
    //
    public void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
    {
      // Any exception, such as one from a null pSDKManager, is logged and swallowed, so the SDK
      // sees no failure and the state can stay START.
      try
      {
        _SDKManager = pSDKManager;
        _SDKProcessing = pSDKManager.DDProcessing; 
        _SDKDDInformation = pSDKManager.DDInformation;
        _ComponentManager = new CWComponentManager(); 

        _InitString = bstrInitialization; 
        _ModuleID = moduleID;
        _FunctionID = lFunctionId; 

        // Subscribing before RequestModule gives the answer a handler. The state is set to
        // WAIT_FOR_LABELMODULE before the request, so the answer then moves it on to READY.
        _AsyncConnectLabelModule = new CWAsyncConnectLabelModule(this); 
        _AsyncConnectLabelModule._EventOnAsyncResult += new CWAsyncConnectLabelModule.delOnAsyncResult(OnLabelModuleConnected);

        VelmeVel.CWLog.LogName = moduleID; 

        if (_bConnectToLabelModule)
        {
          SetState(MODULE_STATE.WAIT_FOR_LABELMODULE); 
          this.SDKManager.RequestModule("LabelModule", _AsyncConnectLabelModule);
        }
        else
        {
          SetState(MODULE_STATE.READY); 
        }
      }
      catch(Exception ex)
      {
        CWLog.Log(String.Format("exception: {0}", ex.ToString())); 
      }
    }

    //
    // Disconnect 
    // 
    public enumSDKQueryDisconnectResult QueryDisconnect()
    {
      // OnRelease and the component release run before the subclass is asked, so they have already
      // happened even when OnQueryDisconnect returns something other than CONTINUE. Initialize
      // must have created the component manager beforehand.
      if(_bOnInitializedCalled)
      {
        _bOnInitializedCalled = false; 
        OnRelease ();
      }
      _ComponentManager.Release (); 
      return OnQueryDisconnect();
    }

    public void Disconnect()
    {
      // Unsubscribing with a new delegate works because delegates compare by target and method.
      // The async object must exist, so Initialize has to have run first.
      _SDKLabelModule = null; 

      _ComponentManager = null; 
      _SDKDDInformation = null; 
      _SDKProcessing = null; 
      _SDKManager = null; 
      _AsyncConnectLabelModule._EventOnAsyncResult -= new CWAsyncConnectLabelModule.delOnAsyncResult(OnLabelModuleConnected);
      _AsyncConnectLabelModule = null; 
    }

    public void  OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
    {
      // The hook runs before the stored state is updated, so inside OnConnectionStateChange
      // CurrentConnectionState still returns the previous state.
      if (_bOnInitializedCalled)
        OnConnectionStateChange(iStatus);
      _CurrentConnectionState = iStatus; 
    }

    //
    // Language notification handler (called by the SDK)
    //
    public void OnLanguageIDChange(string bstrNewLanguageID)
    {
      //save language change
      _CurrentLanguageID = bstrNewLanguageID; 

      //tell components about language change. 
      if (_ComponentManager != null)
        _ComponentManager.OnLanguageIDChange(bstrNewLanguageID); 

      // The language is saved and passed to components even before initialization, so READY uses
      // it when initializing the manager; only the subclass hook waits for OnInitialized.
      if (_bOnInitializedCalled)
        OnLangIDChange(bstrNewLanguageID);
    }

    
    public enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
    {
      //Control wants to be removed. Always ok with me...
      return enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE;
    }

    /// <summary>
    /// Locking is unconditional, whereas UnlockGUI raises OnUnlock only when no data-set lock is
    /// held and the user level is not OBSERVER.
    /// </summary>
    public void LockGUI()
    {
      _bLockGUI = true; 
      OnLockGUI(); 
      OnLock();
    }

    public void UnlockGUI()
    {
      _bLockGUI = false; 
      OnUnlockGUI(); 
      if( (_iDataSetLock == 0) && (_UserLevel != enUserLevel.OBSERVER))
        OnUnlock(); 
    }

    public  object GetPersistentData()
    {
      return null;
    }

    public  void SetPersistentData( object varData)
    {
    }

    public bool OnIdle(int lCount)
    {
      return false;  
    }

    public bool OnPrint(ref object PrintData, int lType)
    {
      return false;
    }

    public object GetModuleKey()
    {
      return null; 
    }

    public bool OnFdtPrint(ref string xmlDocument)
    {
      return false;
    }

    #endregion 
    #region Methods to be overwritten 

    protected virtual  void OnInitialized()
    {
    }

    protected virtual void OnRelease()
    {
    }

    protected virtual enumSDKQueryDisconnectResult OnQueryDisconnect()
    {
      return enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE;
    }

    protected virtual void OnLangIDChange(string strNewLangId)
    {
    }

    protected virtual void OnConnectionStateChange(enumSDKConnectionState newstate)
    {
    }

    protected virtual void OnLockGUI()
    {
    }

    protected virtual void OnUnlockGUI()
    {
    }

    protected virtual void OnUserLevel(enUserLevel value)
    {
    }

    protected virtual void OnDataSet(int value)
    {
    }

    protected virtual void OnUnlock()
    {
    }
    //Lock interface
    protected virtual void OnLock()
    {

    }
    #endregion

    #region Helper Methods (common for Clients...) 

    /// <summary>
    /// Write Value to DD value 
    /// </summary>
    /// <returns></returns>
    public bool  WriteValue(enumSDKAccessType enAccessType, string strMenu, string strVariable, object oValue)
    {
      // Runs StartMenu, EnterMenuObject, ExecuteMenuObject, ExitMenuObject and ExitMenu in that
      // order, and the finally blocks pair every enter with its exit even when execution throws.
      // Returns true only when both IDs resolve, processing exists and nothing throws; exceptions
      // are logged and give false.
      bool bSuccess = false; 
      try
      {
        ISDKDDObjectID objMenu = SDKManager.GetObjectID(enAccessType, strMenu); 
        ISDKDDObjectID objVariable = SDKManager.GetObjectID(enAccessType, strVariable);
        if((objMenu != null) &&(objVariable != null) && (SDKProcessing != null))
        {
          SDKProcessing.StartMenu(objMenu, null);
          try
          {
            SDKProcessing.EnterMenuObject(objMenu, objVariable, null);
            try
            {
              SDKProcessing.ExecuteMenuObject(objMenu, objVariable, oValue, null);
            }
            finally
            {
              SDKProcessing.ExitMenuObject(objMenu, objVariable, null);
            }
          }
          finally
          {
            SDKProcessing.ExitMenu(objMenu, null);
          }
          bSuccess = true; 
        }
      }
      catch(System.Exception ex)
      {
        CWLog.Log(String.Format("exception: {0}", ex.ToString())); 
      }

      return bSuccess; 
    }
    /// <summary>
    /// 
    /// Returns requested parameter from InitString
    /// 
    /// Will parse initstring when called for the first time only 
    /// 
    /// </summary>
    public string  GetInitParameter(string strParameter)
    {
      string strSearchValue = null;
      // Returns null until READY. Keys are upper-cased on both sides, so GetInitParameter("port")
      // on "Port=5|Mode=a" returns "5". A null InitString yields an empty table and therefore
      // null. strParameter must not be null.
      if (this.CurrentState == MODULE_STATE.READY)
      {
        if (! _bInitStringParsed)
        {
          ParseInitString(_InitString, out _InitStringItems); 
          _bInitStringParsed = true; 
        }
        strParameter = strParameter.ToUpper(); 
        if (_InitStringItems.Contains(strParameter))
        {
          strSearchValue = (string) _InitStringItems[strParameter]; 
        }
      }

      return strSearchValue;
    }
    
    
    
    /// <summary>
    /// Returns requested parameters as Hashtable 
    /// 
    ///   used internally by GetInitParameter
    ///   
    ///   (getinitparameter will parse only first time)
    /// 
    /// </summary>
    public void ParseInitString(string strParse, out Hashtable enumItems)
    {
      ArrayList arItems = null; 
      ParseInitString(strParse, out enumItems, ref  arItems);
    }
    
    /// <summary>
    /// 
    /// OrderedHash
    /// 
    /// </summary>
    /// <param name="strParse"></param>
    /// <param name="enumItems"></param>
    /// <param name="arItems"></param>
    public void ParseInitString(string strParse, out Hashtable enumItems,  ref ArrayList arItems)//ordered hash sorting
    {
      // Reads key=value pairs split by '|', where '||' inside a value stands for one '|'. Tracing
      // "A=x||y|B=2": the first '|' is followed by another, so one is removed and the search goes
      // on, giving A="x|y" and then B="2". Keys are upper-cased and values kept as given. Parsing
      // stops at text without '=' or whose '=' comes first.
      enumItems = null; 

      try
      {
        int iToken;
        int iNext; 
        int iIndexOfEqual; 
        bool bNext; 
        string strKeyAndValue; 
        string strKey; 
        string strValue; 

        enumItems = new Hashtable(); 
        do 
        {
          iIndexOfEqual = strParse.IndexOf('='); 
          if (iIndexOfEqual > 0)
          {
            strKeyAndValue = strParse.Substring(0, iIndexOfEqual);
            // read all till seperator 
            bNext =false; 
            iNext = iIndexOfEqual; 
            do
            {
              iToken = strParse.IndexOf('|',iNext); 
              if((strParse.Length >= iToken+2) && (strParse[iToken+1] == '|'))
              {
                // two ||, two literals
                strParse = strParse.Remove(iToken+1, 1);  
                iNext = iToken + 1; 
              }
              else
                bNext = true; 
            }
            while ( ! bNext);
               
            // A negative iToken means no separator is left, so the rest of the string is the
            // value.
            if(iToken > 0)
            {
              strValue = strParse.Substring(iIndexOfEqual+1, iToken -iIndexOfEqual -1);
              strParse = strParse.Substring(iToken+1); 
            }
            else
            {
              strValue = strParse.Substring(iIndexOfEqual+1);
              strParse = ""; 
            }
            strKey = strKeyAndValue.ToUpper() ;
            // Assigning by index lets a repeated key overwrite the earlier value, while arItems
            // receives the key again.
            enumItems[strKey] = strValue; 
            if (! (arItems == null))
              arItems.Add(strKey); 
          }
          else
          {
            //break no more tokens
            strParse = "";
          }
        }
        while (strParse.Length > 0);    
      }
      catch(System.Exception ex)
      {
        // Pairs parsed before the exception remain in enumItems.
        CWLog.Log(String.Format("exception: {0}", ex.ToString())); 
      }
    }
    #endregion



  }
}
