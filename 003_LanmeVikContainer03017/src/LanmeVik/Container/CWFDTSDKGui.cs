/*
 * Extends the DTM user control with an SDK module life cycle. Initialize stores the SDK manager
 * and either asks for the LabelModule asynchronously (state WAIT_FOR_LABELMODULE) or goes straight
 * to READY. Reaching READY with a component manager initializes it, fires OnInitialized and adds
 * observers for the data-set lock and the user level. The lock state combines three inputs: the
 * data-set lock, the user level and the LockGUI flag. Derived controls react through virtual
 * hooks, and QueryDisconnect or Disconnect release the components again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using VelmeVel;
using VelmeVel.Wrappers;
using static VelmeVel.CWBaseSDKControl;
using LanmeVik.Jobs;
using SDKTYPELIBLib;
using CWBASEINTERFACESLib;
using LanmeVik.General;


namespace LanmeVik.Container
{
	using CSDKObserverCallback = LanmeVik.Container.CWXPObserverCallback;
	using CWAsyncConnectLabelModule = LanmeVik.Jobs.CWAsyncConnectLabelModule;
    using System.Runtime.InteropServices;

	[Guid(GeneralConsts.CSDKCONTAINER_CLASSID)]
    [ComVisible(true)]
    [ProgId(GeneralConsts.CSDKCONTAINER_PROGID)]
	public class CWFDTSDKGuiConainer : CWFDTGuiConainer, ISDKModule, ISDKModuleProvider
	{
		#region private data
		private string					                 m_ModuleID						= null;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private ISDKManager				m_SDKManager					= null;
		private ISDKDDProcessing		m_SDKProcessing					= null;
		private IXPComponentManager		m_ComponentManager				= null;
		private ISDKLabelModule			m_SDKLabelModule				= null;
        private CWAsyncConnectLabelModule m_AsyncConnectLabelModule     = null;
        /// <summary>
        /// Only READY has an effect in SetState; other states are just recorded.
        /// </summary>
        private MODULE_STATE            m_CurrentState                  = MODULE_STATE.START;
        /// <summary>
        /// Set between the READY setup and QueryDisconnect. Connection and language hooks are
        /// forwarded only while it is set, and OnRelease runs only if it was set.
        /// </summary>
        private bool                    m_bOnInitializedCalled          = false;
		/// <summary>
		/// Chosen by the constructor and read by Initialize; when it is false, the LabelModule is
		/// never requested and m_SDKLabelModule stays null.
		/// </summary>
		private bool					m_bConnectToLabelModule			= false;
        /// <summary>
        /// The language used when READY initializes the component manager; OnLanguageIDChange keeps
        /// it current even before that.
        /// </summary>
        private string                  m_CurrentLanguageID             = "en";
        private CSDKObserverCallback	m_SingleObserverCB              = null;
        /// <summary>
        /// m_bLockGUI, m_iDataSetLock and m_UserLevel are the three lock inputs. OnUnlock is called
        /// only when the GUI is not locked, the data-set lock is 0 and the user level is not
        /// OBSERVER.
        /// </summary>
        private bool                    m_bLockGUI                      = false;
        private int                     m_iDataSetLock                  = 0;
        /// <summary>
        /// Starts as OBSERVER, so UnlockGUI and Handle_DataSetLock do not unlock until a
        /// non-observer user level has been reported.
        /// </summary>
        private enUserLevel				m_UserLevel                     = enUserLevel.OBSERVER;
		/// <summary>
		/// Created in the constructor with this container for both arguments, handed out by
		/// GetSDKModuleInterface and disposed with the control.
		/// </summary>
		private CSDKModuleWrapper		m_SDKModuleWrapper				= null;
		#endregion

		#region constructor/destructor

		public CWFDTSDKGuiConainer()
		{

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();         
			m_SDKModuleWrapper = new CSDKModuleWrapper(this, this);
		}

		/// <summary>
		/// Chains to the default constructor first, so the wrapper exists before the flag is set;
		/// the flag takes effect only if set before Initialize runs.
		/// </summary>
		public CWFDTSDKGuiConainer(bool bConnectToLabelModule):this()
		{
			m_bConnectToLabelModule = bConnectToLabelModule;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components!=null) 
					components.Dispose();
				// The wrapper is disposed only on explicit disposal, and the reference is cleared
				// so that a second Dispose skips it.
				if( m_SDKModuleWrapper != null )
				{
					m_SDKModuleWrapper.Dispose();
					m_SDKModuleWrapper = null;
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region  Designer

		private void InitializeComponent()
		{
		  this.components = new System.ComponentModel.Container();

		}
		#endregion
		#region ComponentsManeger

		/// <summary>
		/// ReleaseComponents
		/// </summary>
		private void ReleaseComponents()
		{
			// Can be called repeatedly, because each reference is released or cleared once and
			// then left null. Removing the async handler means a LabelModule result that arrives
			// after release no longer reaches OnLabelModuleConnected and cannot set READY again.
			if(m_ComponentManager !=null)
			{
				m_ComponentManager.Release();
				m_ComponentManager = null;
			}
			if (m_SingleObserverCB !=null)
			{
				m_SingleObserverCB.Release();
				m_SingleObserverCB = null;
			}

			m_SDKLabelModule = null;
			m_SDKManager = null;

			m_SDKProcessing = null;
			if(m_AsyncConnectLabelModule != null)
			{
                m_AsyncConnectLabelModule._EventOnAsyncResult -= new CWAsyncConnectLabelModule.delOnAsyncResult(this.OnLabelModuleConnected);
                m_AsyncConnectLabelModule = null;
			}
		}


		/// <summary>
		/// SetState
		/// </summary>
		/// <param name="nextState"></param>
		private void SetState(MODULE_STATE nextState)
		{
			m_CurrentState = nextState;
			// Without a component manager nothing is set up and m_bOnInitializedCalled stays
			// false, so the later hooks stay silent.
			if (m_CurrentState == MODULE_STATE.READY)
			{
                if( m_ComponentManager != null )
                {
                    // Runs before OnInitialized, so overrides see an initialized manager; the two
                    // observers are added only after the hook returns.
                    m_ComponentManager.Initialize(m_SDKManager, m_SDKLabelModule, m_CurrentLanguageID);

				    m_bOnInitializedCalled = true;
				    this.OnInitialized();				
				
				    // The callback object receives this container. The two observers share it, are
				    // told apart by the handles DATA_SET_LOCK and USER_LEVEL, and read their
				    // values without caching.
				    m_SingleObserverCB = new CSDKObserverCallback(this);
				    m_ComponentManager.AddComponent(CSDKObserverCallback._cstrDataSetLock, new CWSingleObserver(enumSDKAccessType.NOT_CACHED, CSDKObserverCallback._cstrDataSetLock, m_SingleObserverCB, (int)CSDKObserverCallback.enHandles.DATA_SET_LOCK, new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE }));
				    m_ComponentManager.AddComponent(CSDKObserverCallback._cstrUserLevel, new CWSingleObserver(enumSDKAccessType.NOT_CACHED, CSDKObserverCallback._cstrUserLevel, m_SingleObserverCB, (int)CSDKObserverCallback.enHandles.USER_LEVEL, new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE }));
			    }
            }
        }

        #endregion

        #region Connections

        /// <summary>
        /// OnLabelModuleConnected
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="bSuccess"></param>
        private void OnLabelModuleConnected(object Value,bool bSuccess)
        {
            // A failed request still reaches READY, and the component manager is then initialized
            // with a null label module.
            if (bSuccess)
                m_SDKLabelModule = (ISDKLabelModule)Value;                      
                         
            SetState(MODULE_STATE.READY);
        }

        /// <summary>
        /// Handle_UserLevelUpdate
        /// </summary>
        /// <param name="varNewValue"></param>
        internal void Handle_UserLevelUpdate(enUserLevel varNewValue)
        {
            // OBSERVER always locks. Any other level unlocks only when no data-set lock or GUI
            // lock is active; for example, a new level while m_iDataSetLock is 1 calls OnUserLevel
            // but neither OnLock nor OnUnlock.
            m_UserLevel = varNewValue;
            this.OnUserLevel(varNewValue);
            switch (varNewValue)
            {
                case enUserLevel.OBSERVER:
                    this.OnLock();
                    break;
                default:
                    if(m_iDataSetLock == 0 && !m_bLockGUI)
                        this.OnUnlock();
                    break;
            }
        }

        /// <summary>
        /// Handle_DataSetLock
        /// </summary>
        /// <param name="iDataSetLock"></param>
        internal void Handle_DataSetLock(int iDataSetLock)
        {
            // Any non-zero value locks. Zero unlocks only when the user level is not OBSERVER and
            // LockGUI is not in effect. OnDataSet is called first in every case.
            m_iDataSetLock = iDataSetLock;
            this.OnDataSet(iDataSetLock);
            if(iDataSetLock != 0)
                this.OnLock();
            else if(m_UserLevel != enUserLevel.OBSERVER && !m_bLockGUI)
                this.OnUnlock();
        }

        #endregion

        #region ISDKModuleimplementation

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="lFunctionId"></param>
        /// <param name="bstrInitialization"></param>
        /// <param name="pSDKManager"></param>
        public void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
        {
            // Exceptions are logged and swallowed, leaving the state as far as it got. For
            // example, a null pSDKManager fails at DDProcessing, so no component manager is
            // created.
            try
            {
                m_SDKManager = pSDKManager;
                m_SDKProcessing = pSDKManager.DDProcessing;
                m_ComponentManager = new CWComponentManager();
                m_ModuleID = moduleID;

                if (m_bConnectToLabelModule)
                {
                    m_AsyncConnectLabelModule = new CWAsyncConnectLabelModule(this);
                    m_AsyncConnectLabelModule._EventOnAsyncResult += new LanmeVik.Jobs.CWAsyncConnectLabelModule.delOnAsyncResult(this.OnLabelModuleConnected);
                    // The state and the result handler are set before RequestModule, so a result
                    // delivered during the request moves the module to READY and is not
                    // overwritten afterwards.
                    this.SetState(MODULE_STATE.WAIT_FOR_LABELMODULE);
                    m_SDKManager.RequestModule("LabelModule", m_AsyncConnectLabelModule);
                }
                else
                    this.SetState(MODULE_STATE.READY);

            }
            catch (Exception ex)
            {
                CWLog.Log(string.Format("exception: {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// QueryDisconnect
        /// </summary>
        /// <returns></returns>
        public enumSDKQueryDisconnectResult QueryDisconnect()
        {
            // OnRelease runs at most once per initialization because the flag is cleared first.
            if (m_bOnInitializedCalled)
            {
                m_bOnInitializedCalled = false;
                OnRelease();
            }

            this.ReleaseComponents();

            // Always lets the disconnect go ahead.
            return enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE;
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        public void Disconnect()
        {
            // Releases the components without calling OnRelease and without clearing
            // m_bOnInitializedCalled.
            this.ReleaseComponents();
        }      

        /// <summary>
        /// OnConnectionStatusChange
        /// </summary>
        /// <param name="BusID"></param>
        /// <param name="iStatus"></param>
        public void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
        {
            // Ignored until the READY setup has run; the bus id is not used.
            if (m_bOnInitializedCalled)
                OnConnectionStateChange(iStatus);
        }
	
        /// <summary>
        /// OnLanguageIDChange
        /// </summary>
        /// <param name="bstrNewLanguageID"></param>
        public void OnLanguageIDChange(string bstrNewLanguageID)
        {
            m_CurrentLanguageID = bstrNewLanguageID;
            // The component manager is notified as soon as it exists, even before READY, while
            // OnLangIDChange waits for OnInitialized.
            if( m_ComponentManager != null )
                m_ComponentManager.OnLanguageIDChange( bstrNewLanguageID );

            if (m_bOnInitializedCalled)
                OnLangIDChange(bstrNewLanguageID);

        }

        /// <summary>
        /// QueryDestroyModule
        /// </summary>
        /// <param name="moduleID"></param>
        /// <returns></returns>
        public enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
        {
            return enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE;
        }

        /// <summary>
        /// LockGUI
        /// </summary>
        public void LockGUI()
        {
            // Sets the GUI lock and always calls OnLockGUI and then OnLock, whatever the other two
            // lock inputs are.
            this.m_bLockGUI = true;
            this.OnLockGUI();
            this.OnLock();
        }

        /// <summary>
        /// UnlockGUI
        /// </summary>
        public void UnlockGUI()
        {
            this.m_bLockGUI = false;
            this.OnUnlockGUI();
            // OnUnlockGUI always runs; OnUnlock also needs the data-set lock at 0 and a
            // non-observer user level.
            if(m_iDataSetLock == 0 && m_UserLevel != enUserLevel.OBSERVER)
            this.OnUnlock();
        }
      
        /// <summary>
        /// GetPersistentData
        /// </summary>
        /// <returns></returns>
        public object GetPersistentData()
        {
            // Nothing is persisted: GetPersistentData returns null and SetPersistentData ignores
            // its argument.
            return null;
        }

        /// <summary>
        /// SetPersistentData
        /// </summary>
        /// <param name="varData"></param>
        public void SetPersistentData(object varData)
        {		
        }

        /// <summary>
        /// OnIdle
        /// </summary>
        /// <param name="lCount"></param>
        /// <returns></returns>
        public bool OnIdle(int lCount)
        {
            // These SDK callbacks give fixed answers: false for idle and print requests, and null
            // for the module key.
            return false;
        }

        /// <summary>
        /// OnPrint
        /// </summary>
        /// <param name="PrintData"></param>
        /// <param name="lType"></param>
        /// <returns></returns>
        public bool OnPrint(ref object PrintData, int lType)
        {
            return false;
        }

        /// <summary>
        /// GetModuleKey
        /// </summary>
        /// <returns></returns>
        public object GetModuleKey()
        {
            return null;
        }		

        /// <summary>
        /// OnFdtPrint
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
		public bool OnFdtPrint(ref string xmlDocument)
		{
			return false;
		}
	
        #endregion
        #region overridables

        /// <summary>
        /// OnInitialized
        /// </summary>
        protected virtual void OnInitialized()
        {            
        }

        /// <summary>
        /// OnRelease
        /// </summary>
        protected virtual void OnRelease()
        {
        }

        /// <summary>
        /// OnLangIDChange
        /// </summary>
        /// <param name="strNewLangId"></param>
        protected virtual void OnLangIDChange(string strNewLangId)
        {
        }

        /// <summary>
        /// OnConnectionStateChange
        /// </summary>
        /// <param name="newstate"></param>
        protected virtual void OnConnectionStateChange(enumSDKConnectionState newstate)
        {
        }

        /// <summary>
        /// OnLockGUI
        /// </summary>
        protected virtual void OnLockGUI()
        {
        }

        /// <summary>
        /// OnUnlockGUI
        /// </summary>
        protected virtual void OnUnlockGUI()
        {
        }

        /// <summary>
        /// OnUserLevel
        /// </summary>
        /// <param name="value"></param>
        protected virtual void OnUserLevel(enUserLevel value)
        {
        }

        /// <summary>
        /// OnDataSet
        /// </summary>
        /// <param name="value"></param>
        protected virtual void OnDataSet(int value)
        {
        }

        /// <summary>
        /// OnLock
        /// </summary>
        protected virtual void OnLock()
        {
        }

        /// <summary>
        /// OnUnlock
        /// </summary>
        protected virtual void OnUnlock()
        {
        }

        /// <summary>
        /// OnActiveXControlInit
        /// </summary>
        /// <returns></returns>
        protected override bool OnActiveXControlInit()
        {
            // Base Init calls this only after the connector's OnInit succeeded, so GuiConnector
            // and InvokeId are already set. It passes this control to the connector as the inner
            // control.
            this.GuiConnector.OnInnerControlCreated(this.InvokeId, this);

            return true;
        }
        #endregion
        #region Properties

        public IXPComponentManager ComponentManager
        {
            get { return m_ComponentManager; }
        }

        protected ISDKManager SDKManager
        {
            get { return m_SDKManager; }
        }

		public string ModuleID
		{
			get { return m_ModuleID; }
		}

        #endregion

        #region WriteVariable

       /// <summary>
       /// Writes a value by running one menu object: StartMenu, EnterMenuObject and
       /// ExecuteMenuObject, then ExitMenuObject and ExitMenu. Returns false without touching the
       /// processing when either id cannot be resolved or Initialize has not supplied DDProcessing.
       /// </summary>
       public bool WriteValue(enumSDKAccessType enAccessType, string strMenu, string strVariable, object oValue)
       {
           bool bSuccess = false;

           try
           {
               ISDKDDObjectID menuID = m_SDKManager.GetObjectID(enAccessType, strMenu);
               ISDKDDObjectID variableID = m_SDKManager.GetObjectID(enAccessType, strVariable);

               if ((menuID != null) && (variableID != null) && (m_SDKProcessing != null))
               {
                   // The nested finally blocks run the exits in reverse order of the starts even
                   // when Execute throws; the exception then skips bSuccess and is caught below.
                   m_SDKProcessing.StartMenu(menuID, null);
                   try
                   {
                       m_SDKProcessing.EnterMenuObject(menuID, variableID, null);
                       try
                       {
                           m_SDKProcessing.ExecuteMenuObject(menuID, variableID, oValue, null);
                       }
                       finally
                       {
                           m_SDKProcessing.ExitMenuObject(menuID, variableID, null);
                       }
                   }
                   finally
                   {
                       m_SDKProcessing.ExitMenu(menuID, null);
                   }
                   bSuccess = true;
               }
           }
           catch (Exception ex)
           {
               // Reached as well when Initialize has not run, since m_SDKManager is then null.
               // Debug.Assert shows the message only in debug builds, and the method returns false
               // either way.
               Debug.Assert(false, "WriteValue Exception: " + ex.Message);
           }

           return bSuccess;
       }

        #endregion

		object ISDKModuleProvider.GetSDKModuleInterface()
		{
			// Returns the wrapper created in the constructor, or null after disposal.
			return m_SDKModuleWrapper;
		}

		#region Temporary Compatibility

        protected ISDKDDProcessing SDKProcessing
        {
            get { return m_SDKProcessing; }
        }

		#endregion
	}

}
