/*
 * Manages localized text lookups for client modules that attach through a callback and then open
 * observations on a parameter, for a label, tooltip, enum list, enum item, help topic, help file
 * or current enum item. Attach hands out a module handle. Each Start method checks that handle and
 * the parameter, takes a fresh observation handle, and asks a virtual factory for an observation
 * object. The factory returns null when the parameter is not found under "en". A created
 * observation is initialized with its module data, the localization provider and the SDK manager,
 * then stored under its handle. StopObservation, Detach, language changes and OnRelease all work
 * on cloned snapshots of the two handle tables, which are guarded by their SyncRoot locks. Each
 * observation resolves its own parameter data with a scope and language fallback, and keeps its
 * SDK attribute observers keyed by observer type.
 */
namespace ZenbeFen.SDKModule.LabelModule {
    using System;
    using System.Collections;
    using System.Diagnostics;
    using SDKTYPELIBLib;
    using VelmeVel;
#pragma warning disable 618

    /// <summary>
    /// Label module component that hosts ObservationDataBase instances. It must be initialized
    /// before any Start method is called, because _DianavLoc is created only in OnInitialized and
    /// ParameterExists dereferences it. It must not be used after OnRelease, which sets both handle
    /// tables to null.
    /// </summary>
    public class LabelModuleBase : CWBaseSDKControl, ISDKLabelModule2, ISDKLabelModule
    {
        //  CONSTANTS
        private const string _cstrDefaultLanguage = "en";
        /// <summary>
        /// Fallback scope for ParameterExists. The existence check always uses the "en" language,
        /// whatever language the caller asked for.
        /// </summary>
        private const string _cstrDefaultScope = "GLOBAL";
        /// <summary>
        /// Name of the init parameter read in OnInitialized. Its value may list several extra
        /// localization files separated by ',' or '+'.
        /// </summary>
        private const string _cstrAdditionalDianavLocFiles = "AdditionalFiles";

        //  VARIABLES
        private Hashtable _AttachedModules = null;
        /// <summary>
        /// Maps each observation handle (int) to its ObservationDataBase. The key always equals the
        /// observation's HandleOut, because the Start methods pass the same hObservation both as
        /// the key and as lOutHandle. Guarded by its SyncRoot.
        /// </summary>
        private Hashtable _ObservedObjects = null;
        private DianavLocExposer _DianavLoc = null;
        /// <summary>
        /// Last module handle given out. It is only incremented under the _AttachedModules lock, so
        /// module handles start at 1 and never repeat within one instance.
        /// </summary>
        private int _LastModuleIndex = 0;
        /// <summary>
        /// Last observation handle given out, shared by every observation kind and every module.
        /// The first observation gets 1, so the out values 0 and -1 can signal failure.
        /// </summary>
        private int _LastVariableIndex = 0;

        //  PROPERTIES
        internal DianavLocExposer DianavLoc
        {
            get { return _DianavLoc; }
        }

        internal string CurrentLanguage
        {
            get { return base.CurrentLanguageID; }
        }

        //  CONSTRUCTORS
        public LabelModuleBase()
            :base(false)
        {
            // Both tables exist from construction on, so Attach works before OnInitialized. The
            // Start methods still need _DianavLoc, which is set only in OnInitialized.
            _AttachedModules = new Hashtable();
            _ObservedObjects = new Hashtable();
        }

        //  METHODS
        protected override void OnInitialized()
        {
            string[] pAdditionalFiles = null;
            // A missing or empty init parameter leaves pAdditionalFiles null. For example
            // "a.xml+b.xml,c.xml" splits into three entries.
            string strAdditionalFiles = base.GetInitParameter(_cstrAdditionalDianavLocFiles);
            if ((null != strAdditionalFiles) && (strAdditionalFiles.Length > 0))
                  pAdditionalFiles = strAdditionalFiles.Split(',', '+');

            // The provider is created before base.OnInitialized is called, so _DianavLoc is
            // already set when the base initialization runs.
            _DianavLoc = new DianavLocExposer(base.SDKManager.DDInformation.DataPath, pAdditionalFiles);
            base.OnInitialized();
        }

        /// <summary>
        /// Tears down in a fixed order. First every attached client is told to release the module,
        /// then the observations are stopped, and the localization provider is released last
        /// because every observation holds it as its parameter data provider.
        /// </summary>
        protected override void OnRelease()
        {
            //  RELEASE ALL ITEMS
            Hashtable pLocatedTable = null;
            ModuleData pData;
            ObservationDataBase pObservedData;
            lock (_AttachedModules.SyncRoot)
            {
                // The table is cloned under the lock and then enumerated outside it. Client
                // callbacks therefore run without the lock held, and changes to the live table
                // cannot break the enumeration.
                pLocatedTable = _AttachedModules.Clone() as Hashtable;
            }

            foreach (DictionaryEntry pEntry in pLocatedTable)
            {
                pData = pEntry.Value as ModuleData;
                if (pData != null)
                    pData.Callback.ReleaseLabelModule();
            }

            lock (_AttachedModules.SyncRoot)
            {
                _AttachedModules.Clear();
            }
            // From here on, Attach, Detach and the Start methods would dereference a null table,
            // so nothing may call them after release.
            _AttachedModules = null;

            lock (_ObservedObjects.SyncRoot)
            {
                // The snapshot is required here because StopObservation removes entries from
                // _ObservedObjects. Enumerating the live table while entries are removed would
                // throw.
                pLocatedTable = _ObservedObjects.Clone() as Hashtable;
            }

            foreach (DictionaryEntry pEntry in pLocatedTable)
            {
                pObservedData = pEntry.Value as ObservationDataBase;
                if (pObservedData != null)
                    StopObservation(pObservedData.HandleOut);
            }

            lock (_ObservedObjects.SyncRoot)
            {
                _ObservedObjects.Clear();
            }
            _ObservedObjects = null;

            // The provider is released only after every observation that uses it has been
            // released.
            _DianavLoc.Release();
            _DianavLoc = null;
        }

        /// <summary>
        /// Forwards the new language to every live observation. Only observations created without
        /// an explicit language ID refresh their data (see ObservationDataBase.OnLanguageChange).
        /// </summary>
        protected override void OnLangIDChange(string strNewLangID)
        {
            //  SEND NOTIFICATION TO OBSERVATIONS THAT DEPEND ON THE LANGUAGE
            Hashtable pLocatedTable = null;
            lock (_ObservedObjects.SyncRoot)
            {
                pLocatedTable = _ObservedObjects.Clone() as Hashtable;
            }

            ObservationDataBase pObservedData;
            foreach (DictionaryEntry pEntry in pLocatedTable)
            {
                pObservedData = pEntry.Value as ObservationDataBase;
                if (pObservedData != null)
                    pObservedData.OnLanguageChange(strNewLangID);
            }
        }

        /// <summary>
        /// Stores the callback under a new handle and returns it, for example 1 for the first
        /// caller and 2 for the next. The counter is incremented and the entry added inside one
        /// lock, so concurrent callers never get the same handle. Neither argument is checked for
        /// null.
        /// </summary>
        public int Attach(SDKTYPELIBLib.ISDKLabelModuleCB pLabelModuleCB, string bstrModuleName)
        {

            int hModuleHandle = 0;
            lock(_AttachedModules.SyncRoot)
            {
                _LastModuleIndex++;
                hModuleHandle = _LastModuleIndex;
                _AttachedModules.Add(hModuleHandle, new ModuleData(pLabelModuleCB, hModuleHandle));
            }

            return hModuleHandle;
        }
        
        /// <summary>
        /// An unknown handle is ignored. For a known one, the callback is set to null before the
        /// entry is removed, so observations that still reference this ModuleData through ModData
        /// see no callback. Then every observation belonging to the module is stopped.
        /// </summary>
        public void Detach(int hModuleHandle)
        {

            ModuleData pModData = null;
            lock(_AttachedModules.SyncRoot)
            {
                // Contains and the indexer run in the same lock section, so the entry cannot
                // vanish between them.
                if (_AttachedModules.Contains(hModuleHandle))
                {
                    pModData = _AttachedModules[hModuleHandle] as ModuleData;
                    pModData.Callback = null;
                    _AttachedModules.Remove(hModuleHandle);
                }
            }

            //	STOP OBSERVATION
            if (null != pModData)
            {
                Hashtable pLocatedTable = null;
                lock(_ObservedObjects.SyncRoot)
                {
                    // Snapshot, because StopObservation below removes entries from the live table.
                    pLocatedTable = _ObservedObjects.Clone() as Hashtable;
                }

                ObservationDataBase pObservationData;
                foreach (DictionaryEntry pEntry in pLocatedTable)
                {
                    pObservationData = pEntry.Value as ObservationDataBase;
                    // Only ObservationDataBase instances are ever added to _ObservedObjects, so a
                    // failed cast here would be unexpected.
                    System.Diagnostics.Debug.Assert((null != pObservationData));
                    // ModData is non-null for every stored observation, because Initialize sets it
                    // before the observation is added and Release clears it only after
                    // StopObservation has removed the entry.
                    if ((null != pObservationData) && (pObservationData.ModData.ModuleHandle == hModuleHandle))
                        StopObservation(pObservationData.HandleOut);
                }

                // Clearing the clone does not touch _ObservedObjects.
                pLocatedTable.Clear();
                pLocatedTable = null;
            }
        }

        /// <summary>
        /// Return contract shared by all Start methods. It returns 0 with a positive handle on
        /// success. It returns -1 with handle 0 when the parameter is null or empty, the module
        /// handle is unknown, or the module was detached during the call. It returns -2 with handle
        /// -1 when the factory returns null, which in the base class means the parameter was not
        /// found.
        /// </summary>
        public int StartLabelObservation(int  hModuleHandle,
                                         enumSDKAccessType  enAccessType,
                                         string  bstrParameter,
                                         string  bstrLanguageId,
                                         string  bstrScope,
                                         int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;
            if ((null != bstrParameter) && (bstrParameter.Length > 0))
            {
                bool bSuccess = false;
                lock(_AttachedModules.SyncRoot)
                {
                    bSuccess = _AttachedModules.Contains(hModuleHandle);
                }

                if (bSuccess == true)
                {
                    // The handle is taken before the factory runs, so a -2 failure still uses up a
                    // number. For example, a failed call takes 5 and the next success gets 6.
                    hObservation = GetNextHandle();
                    // Virtual factory, so a derived module can supply its own observation type or
                    // lookup rule.
                    ObservationDataBase pObservationData = GetLabelObservationObject(hModuleHandle, enAccessType, bstrParameter, bstrLanguageId, bstrScope, lHandle, hObservation);
                    if (null != pObservationData)
                    {
                        ModuleData pModuleData = null;
                        lock(_AttachedModules.SyncRoot)
                        {
                            // The module is looked up again in a second lock section. It may have
                            // been detached since the Contains check, and the null test below
                            // turns that case into -1.
                            pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                        }

                        if (null == pModuleData)
                        {
                            lObservationHandle = 0;
                            return -1;
                        }

                        // Initialize runs before the observation is added, so its parameter data
                        // is resolved before StopObservation, Detach or OnLangIDChange can reach
                        // it.
                        pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                        lock(_ObservedObjects.SyncRoot)
                        {
                            _ObservedObjects.Add(hObservation, pObservationData);
                        }

                        result = 0;
                    }
                    else
                    {
                        hObservation = -1;
                        result = -2;
                    }
                }
            }

            lObservationHandle = hObservation;
            return result;
        }

        /// <summary>
        /// Same flow and return codes as StartLabelObservation, with the tooltip factory.
        /// </summary>
        public int StartTooltipObservation(int  hModuleHandle,
                                           enumSDKAccessType  enAccessType,
                                           string  bstrParameter,
                                           string  bstrLanguageId,
                                           string  bstrScope,
                                           int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;
            if ((null != bstrParameter) && (bstrParameter.Length > 0))
            {
                bool bSuccess = false;
                lock(_AttachedModules.SyncRoot)
                {
                    bSuccess = _AttachedModules.Contains(hModuleHandle);
                }

                if (bSuccess == true)
                {
                    hObservation = GetNextHandle();
                    ObservationDataBase pObservationData = GetTooltipObservationObject(hModuleHandle, enAccessType, bstrParameter, bstrLanguageId, bstrScope, lHandle, hObservation);
                    if (pObservationData != null)
                    {
                        ModuleData pModuleData = null;
                        lock(_AttachedModules.SyncRoot)
                        {
                            pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                        }

                        if (null == pModuleData)
                        {
                            lObservationHandle = 0;
                            return -1;
                        }

                        pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                        lock(_ObservedObjects.SyncRoot)
                        {
                            _ObservedObjects.Add(hObservation, pObservationData);
                        }

                        result = 0;
                    }
                    else
                    {
                        hObservation = -1;
                        result = -2;
                    }
                }
            }

            lObservationHandle = hObservation;
            return result;
        }

        /// <summary>
        /// Same flow and return codes as StartLabelObservation, with the enum list factory.
        /// </summary>
        public int StartEnumListObservation(int  hModuleHandle,
                                            enumSDKAccessType  enAccessType,
                                            string  bstrParameter,
                                            string  bstrLanguageId,
                                            string  bstrScope,
                                            int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;
            if ((null != bstrParameter) && (bstrParameter.Length > 0))
            {
                bool bSuccess = false;
                lock(_AttachedModules.SyncRoot)
                {
                    bSuccess = _AttachedModules.Contains(hModuleHandle);
                }

                if (bSuccess == true)
                {
                    hObservation = GetNextHandle();
                    ObservationDataBase pObservationData = GetEnumListObservationObject(hModuleHandle, enAccessType, bstrParameter, bstrLanguageId, bstrScope, lHandle, hObservation);
                    if (null != pObservationData)
                    {
                        ModuleData pModuleData = null;
                        lock(_AttachedModules.SyncRoot)
                        {
                            pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                        }

                        if (null == pModuleData)
                        {
                            lObservationHandle = 0;
                            return -1;
                        }

                        pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                        lock(_ObservedObjects.SyncRoot)
                        {
                            _ObservedObjects.Add(hObservation, pObservationData);
                        }

                        result = 0;
                    }
                    else
                    {
                        hObservation = -1;
                        result = -2;
                    }
                }
            }

            lObservationHandle = hObservation;
            return result;
        }

        /// <summary>
        /// Same return codes as StartLabelObservation, but the module is checked before the
        /// parameter. The outcome for a bad module or an empty parameter is still -1 with handle 0.
        /// The int item index widens to the factory's long parameter.
        /// </summary>
        public int StartEnumItemObservation(int  hModuleHandle,
                                            enumSDKAccessType  enAccessType,
                                            string  bstrParameter,
                                            int  iItemIndex,
                                            string  bstrLanguageId,
                                            string  bstrScope,
                                            int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;

            bool bSuccess = false;
            lock(_AttachedModules.SyncRoot)
            {
                bSuccess = _AttachedModules.Contains(hModuleHandle);
            }

            if ((bSuccess == true) && (null != bstrParameter) && (bstrParameter.Length > 0))
            {
                hObservation = GetNextHandle();
                ObservationDataBase pObservationData = GetEnumItemObservationObject(hModuleHandle, enAccessType, bstrParameter, iItemIndex, bstrLanguageId, bstrScope, lHandle, hObservation);
                if (null != pObservationData)
                {
                    ModuleData pModuleData = null;
                    lock(_AttachedModules.SyncRoot)
                    {
                        pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                    }

                    if (null == pModuleData)
                    {
                        lObservationHandle = 0;
                        return -1;
                    }

                    pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                    lock(_ObservedObjects.SyncRoot)
                    {
                        _ObservedObjects.Add(hObservation, pObservationData);
                    }

                    result = 0;
                }
                else
                {
                    hObservation = -1;
                    result = -2;
                }
            }

            lObservationHandle = hObservation;
            return result;
        }
        
        /// <summary>
        /// Unknown or already stopped handles are ignored, so a second call with the same handle
        /// does nothing. Removal happens under the lock, and Release runs outside it so that its
        /// SDK calls do not hold up the table.
        /// </summary>
        public void StopObservation(int lObservationHandle)
        {
            ObservationDataBase pObservationData = null;
            lock(_ObservedObjects.SyncRoot)
            {
                if (_ObservedObjects.Contains(lObservationHandle))
                {
                    pObservationData = _ObservedObjects[lObservationHandle] as ObservationDataBase;
                    _ObservedObjects.Remove(lObservationHandle);
                }
            }

            if (null != pObservationData)
                pObservationData.Release();
        }
        /// <summary>
        /// Same flow and return codes as StartLabelObservation, with the help topic factory.
        /// </summary>
        public int StartHelpTopicObservation(int  hModuleHandle,
                                             enumSDKAccessType  enAccessType,
                                             string  bstrParameter,
                                             string  bstrLanguageId,
                                             string  bstrScope,
                                             int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;
            if ((null != bstrParameter) && (bstrParameter.Length > 0))
            {
                bool bSuccess = false;
                lock(_AttachedModules.SyncRoot)
                {
                    bSuccess = _AttachedModules.Contains(hModuleHandle);
                }

                if (bSuccess == true)
                {
                    hObservation = GetNextHandle();
                    ObservationDataBase pObservationData = GetHelpTopicObservationObject(hModuleHandle, enAccessType, bstrParameter, bstrLanguageId, bstrScope, lHandle, hObservation);
                    if (null != pObservationData)
                    {
                        ModuleData pModuleData = null;
                        lock(_AttachedModules.SyncRoot)
                        {
                            pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                        }

                        if (null == pModuleData)
                        {
                            lObservationHandle = 0;
                            return -1;
                        }

                        pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                        lock(_ObservedObjects.SyncRoot)
                        {
                            _ObservedObjects.Add(hObservation, pObservationData);
                        }

                        result = 0;
                    }
                    else
                    {
                        hObservation = -1;
                        result = -2;
                    }
                }
            }

            lObservationHandle = hObservation;
            return result;
        }
        
        /// <summary>
        /// Same flow and return codes as StartLabelObservation. bUseLegends is passed through to
        /// the valid enum list factory.
        /// </summary>
        public int StartValidEnumListObservation(int  hModuleHandle,
                                                 enumSDKAccessType  enAccessType,
                                                 string  bstrParameter,
                                                 string  bstrLanguageId,
                                                 string  bstrScope,
                                                 bool bUseLegends,
                                                 int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;
            if ((null != bstrParameter) && (bstrParameter.Length > 0))
            {
                bool bSuccess = false;
                lock(_AttachedModules.SyncRoot)
                {
                    bSuccess = _AttachedModules.Contains(hModuleHandle);
                }

                if (bSuccess == true)
                {
                    hObservation = GetNextHandle();
                    ObservationDataBase pObservationData = GetValidEnumListObservationObject(hModuleHandle, enAccessType, bstrParameter, bstrLanguageId, bstrScope, bUseLegends, lHandle, hObservation);
                    if (null != pObservationData)
                    {
                        ModuleData pModuleData = null;
                        lock(_AttachedModules.SyncRoot)
                        {
                            pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                        }

                        if (null == pModuleData)
                        {
                            lObservationHandle = 0;
                            return -1;
                        }

                        pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                        lock(_ObservedObjects.SyncRoot)
                        {
                            _ObservedObjects.Add(hObservation, pObservationData);
                        }

                        result = 0;
                    }
                    else
                    {
                        hObservation = -1;
                        result = -2;
                    }
                }
            }

            lObservationHandle = hObservation;
            return result;
        }
        
        /// <summary>
        /// Takes no parameter or scope, so only the module handle is checked. The base factory
        /// never returns null, so -2 can only come from an override.
        /// </summary>
        public int StartHelpFileObservation(int  hModuleHandle,
                                            string  bstrLanguageId,
                                            int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;

            bool bSuccess = false;
            lock(_AttachedModules.SyncRoot)
            {
                bSuccess = _AttachedModules.Contains(hModuleHandle);
            }

            if (bSuccess == true)
            {
                hObservation = GetNextHandle();
                ObservationDataBase pObservationData = GetHelpFileObservationObject(hModuleHandle, bstrLanguageId, lHandle, hObservation);
                if (null != pObservationData)
                {
                    ModuleData pModuleData = null;
                    lock(_AttachedModules.SyncRoot)
                    {
                        pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                    }

                    if (null == pModuleData)
                    {
                        lObservationHandle = 0;
                        return -1;
                    }

                    pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                    lock(_ObservedObjects.SyncRoot)
                    {
                        _ObservedObjects.Add(hObservation, pObservationData);
                    }

                    result = 0;
                }
                else
                {
                    hObservation = -1;
                    result = -2;
                }
            }

            lObservationHandle = hObservation;
            return result;
        }
        
        /// <summary>
        /// Same flow and return codes as StartLabelObservation. bUseLegends is passed through to
        /// the current enum item factory.
        /// </summary>
        public int StartCurrentEnumItemObservation(int  hModuleHandle,
                                                   enumSDKAccessType  enAccessType,
                                                   string  bstrParameter,
                                                   string  bstrLanguageId,
                                                   string  bstrScope,
                                                   bool bUseLegends,
                                                   int  lHandle, out int lObservationHandle)
        {
            //  Pre-conditions
            int result = -1;
            int hObservation = 0;
            if ((null != bstrParameter) && (bstrParameter.Length > 0))
            {
                bool bSuccess = false;
                lock(_AttachedModules.SyncRoot)
                {
                    bSuccess = _AttachedModules.Contains(hModuleHandle);
                }

                if (bSuccess == true)
                {
                    hObservation = GetNextHandle();
                    ObservationDataBase pObservationData = GetCurrentEnumItemObservationObject(hModuleHandle, enAccessType, bstrParameter, bstrLanguageId, bstrScope, bUseLegends, lHandle, hObservation);
                    if (null != pObservationData)
                    {
                        ModuleData pModuleData = null;
                        lock(_AttachedModules.SyncRoot)
                        {
                            pModuleData = _AttachedModules[hModuleHandle] as ModuleData;
                        }

                        if (null == pModuleData)
                        {
                            lObservationHandle = 0;
                            return -1;
                        }

                        pObservationData.Initialize(pModuleData, _DianavLoc, base.SDKManager);

                        lock(_ObservedObjects.SyncRoot)
                        {
                            _ObservedObjects.Add(hObservation, pObservationData);
                        }

                        result = 0;
                    }
                    else
                    {
                        hObservation = -1;
                        result = -2;
                    }
                }
            }

            lObservationHandle = hObservation;
            return result;
        }

        /// <summary>
        /// Returns null when ParameterExists finds nothing, and the Start method then reports -2.
        /// The module's current language is passed in so the observation can resolve its data when
        /// no language ID was given.
        /// </summary>
        public virtual ObservationDataBase GetLabelObservationObject(int hModuleHandle,
                                                                     enumSDKAccessType  enAccessType,
                                                                     string  bstrParameter,
                                                                     string  bstrLanguageId,
                                                                     string  bstrScope,
                                                                     int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataLabel(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, lInHandle, lOutHandle);

            return pObservationData;
        }

        /// <summary>
        /// Tooltip counterpart of GetLabelObservationObject, with the same existence gate.
        /// </summary>
        public virtual ObservationDataBase GetTooltipObservationObject(int hModuleHandle,
                                                                       enumSDKAccessType  enAccessType,
                                                                       string  bstrParameter,
                                                                       string  bstrLanguageId,
                                                                       string  bstrScope,
                                                                       int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataTooltip(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, lInHandle, lOutHandle);

            return pObservationData;
        }

        /// <summary>
        /// Enum item counterpart. The item index is handed to the observation unchanged.
        /// </summary>
        public virtual ObservationDataBase GetEnumItemObservationObject(int hModuleHandle,
                                                                        enumSDKAccessType  enAccessType,
                                                                        string  bstrParameter,
                                                                        long  lItemIndex,
                                                                        string  bstrLanguageId,
                                                                        string  bstrScope,
                                                                        int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataEnumItem(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, lItemIndex, lInHandle, lOutHandle);

            return pObservationData;
        }

        /// <summary>
        /// Enum list counterpart, with the same existence gate.
        /// </summary>
        public virtual ObservationDataBase GetEnumListObservationObject(int hModuleHandle,
                                                                        enumSDKAccessType  enAccessType,
                                                                        string  bstrParameter,
                                                                        string  bstrLanguageId,
                                                                        string  bstrScope,
                                                                        int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataEnumList(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, lInHandle, lOutHandle);

            return pObservationData;
        }
        /// <summary>
        /// Help topic counterpart, with the same existence gate.
        /// </summary>
        public virtual ObservationDataBase GetHelpTopicObservationObject(int hModuleHandle,
                                                                         enumSDKAccessType  enAccessType,
                                                                         string  bstrParameter,
                                                                         string  bstrLanguageId,
                                                                         string  bstrScope,
                                                                         int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataHelpTopic(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, lInHandle, lOutHandle);

            return pObservationData;
        }

        /// <summary>
        /// Valid enum list counterpart. bUseLegends is handed to the observation.
        /// </summary>
        public virtual ObservationDataBase GetValidEnumListObservationObject(int hModuleHandle,
                                                                             enumSDKAccessType  enAccessType,
                                                                             string  bstrParameter,
                                                                             string  bstrLanguageId,
                                                                             string  bstrScope,
                                                                             bool bUseLegends,
                                                                             int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataValidEnumList(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, bUseLegends, lInHandle, lOutHandle);

            return pObservationData;
        }

        public virtual ObservationDataBase GetHelpFileObservationObject(int hModuleHandle,
                                                                        string  bstrLanguageId,
                                                                        int  lInHandle, int  lOutHandle)
        {
            // No existence check. The observation is always built for the fixed help file scope
            // and parameter constants of DianavLocExposer, with monitoring access.
            return new ObservationDataLabel(bstrLanguageId, DianavLocExposer._cstrInternalHelpFileParameters, DianavLocExposer._cstrInternalParamHelpFileFRef, base.CurrentLanguageID, enumSDKAccessType.AT_MONITORING, lInHandle, lOutHandle);
        }

        /// <summary>
        /// Current enum item counterpart, with the same existence gate.
        /// </summary>
        public virtual ObservationDataBase GetCurrentEnumItemObservationObject(int hModuleHandle,
                                                                               enumSDKAccessType  enAccessType,
                                                                               string  bstrParameter,
                                                                               string  bstrLanguageId,
                                                                               string  bstrScope,
                                                                               bool bUseLegends,
                                                                               int  lInHandle, int  lOutHandle)
        {
            ObservationDataBase pObservationData = null;

            if (ParameterExists(bstrScope, bstrParameter))
                pObservationData = new ObservationDataCurrentEnumItem(bstrLanguageId, bstrScope, bstrParameter, base.CurrentLanguageID, enAccessType, bUseLegends, lInHandle, lOutHandle);
            
            return pObservationData;
        }

        //  PRIVATE METHODS
        private int GetNextHandle()
        {
            int result;
            // Uses lock(this) rather than a table lock, so handle allocation does not contend with
            // table access. Every observation kind draws from this one sequence.
            lock (this)
            {
                _LastVariableIndex++;
                result = _LastVariableIndex;
            }
            return result;
        }

        /// <summary>
        /// Checks only the "en" language. The given scope is tried first, unless it is null, empty
        /// or "GLOBAL", and then "GLOBAL". For scope "X" and parameter "P" it tries ("en","X","P")
        /// and then ("en","GLOBAL","P"). For scope "GLOBAL" it makes a single lookup. String !=
        /// compares values, case-sensitively.
        /// </summary>
        protected bool ParameterExists(string strScope, string strParameter)
        {
            bool bResult = false;
            if ((null != strScope) && (strScope.Length > 0) && (_cstrDefaultScope != strScope))
            {
                if (null != _DianavLoc.GetParameterData(_cstrDefaultLanguage, strScope, strParameter))
                    bResult = true;
            }

            if (false == bResult)
            {
                if (null != _DianavLoc.GetParameterData(_cstrDefaultLanguage, _cstrDefaultScope, strParameter))
                    bResult = true;
            }

            return bResult;
        }
    }

#pragma warning restore 618

    /// <summary>
    /// Pairs a client callback with its module handle. The handle is fixed at construction, and the
    /// callback is writable so Detach can clear it.
    /// </summary>
    public class ModuleData
	{
		//	VARIABLES
		private ISDKLabelModuleCB _Callback;
		private int _hModule;

		//	PROPERTIES
		public ISDKLabelModuleCB Callback
		{
			get { return _Callback; }
			set { _Callback = value; }
		}

		public int ModuleHandle
		{
			get { return _hModule; }
		}

		//	CONSTRUCTORS
		public ModuleData(SDKTYPELIBLib.ISDKLabelModuleCB pLabelModuleCB, int hModule) : base()
		{
			//	INITIALIZE VARIABLES
			_Callback = pLabelModuleCB;
			_hModule = hModule;
		}
	}

    /// <summary>
    /// Base for one observation of a parameter's localized data. It resolves the data once in
    /// Initialize and again on language change, and can attach itself to SDK standard attribute
    /// observers, which call back through Update. Derived classes must override Update if they
    /// start any SDK observation.
    /// </summary>
    public abstract class ObservationDataBase : SDKTYPELIBLib.ISDKObserverCallback
    {
        private ModuleData _pModuleData;
        private ISDKManager _SDKManager;
        private IParamDataProvider _ParamDataProvider;
        private IParamData _ParamData;
        
        private string _bstrParameter;
        private enumSDKAccessType _enAccessType;
        private string _bstrLanguageId;
        private string _bstrScope;
        private string _bstrCurrentLangId;
        private int _lUpdateHandle;
        private int _lOutHandle;
        private const string _cstrGlobalScopeName = "GLOBAL";
        private const string _cstrDefaultLanguageName = "en";

        /// <summary>
        /// Enables the scope and language fallback in GetParamData. Within this class it is only
        /// ever initialized to true.
        /// </summary>
        private bool _bFallbackStrategy = true;

        /// <summary>
        /// Maps each enumSDKStdAttributeObserver to its SDKObserveData, so each observer type is
        /// attached at most once. It is created on the first successful StartObservation, guarded
        /// by lock(this), and set to null on Release.
        /// </summary>
        private Hashtable _ActiveObservers = null;
        
        //  PROPERTIES
        public ModuleData ModData { get { return _pModuleData; } }
        public IParamDataProvider ParamDataProvider { get { return _ParamDataProvider; } }
        public ISDKManager SDKManager { get { return _SDKManager; } }
        public enumSDKAccessType AccessType { get { return _enAccessType; } }
        public string ParameterName { get { return _bstrParameter; } }
        public string LanguageId { get { return _bstrLanguageId; } }
        public string Scope { get { return _bstrScope; } }
        public int HandleUpdate { get { return _lUpdateHandle; } }
        public int HandleOut { get { return _lOutHandle; } }
        public IParamData  ParameterData { get { return _ParamData; } }

        /// <summary>
        /// A null or empty language ID leaves _bstrLanguageId null, which means "follow the
        /// module's current language". An empty scope is stored as null and later treated as
        /// "GLOBAL".
        /// </summary>
        public ObservationDataBase(string bstrLanguageId,
                                   string bstrScope,
                                   string bstrParameter,
                                   string strCurrentLanguage,
                                   enumSDKAccessType enAccessType,
                                   int lUpdateHandle, int lOutHandle)
        {
            if ((null != bstrLanguageId) && (bstrLanguageId.Length > 0)) //  Save language only if is not an empty string
                _bstrLanguageId = bstrLanguageId;
            
            if ((null == bstrScope) || (bstrScope.Length == 0))
                _bstrScope = null;
            else
                _bstrScope = bstrScope;

            _bstrParameter = bstrParameter;
            _bstrCurrentLangId = strCurrentLanguage;
            _enAccessType = enAccessType;
            _lUpdateHandle = lUpdateHandle;
            _lOutHandle = lOutHandle;
        }

        /// <summary>
        /// Must run before any data lookup. The provider is assigned before GetParamData
        /// dereferences it, and the OnInitialized hook runs last, so a subclass sees the resolved
        /// data. That data may be null if every fallback lookup fails.
        /// </summary>
        internal void Initialize(ModuleData pModuleData, IParamDataProvider pParamDataProvider, ISDKManager pSDKManager)
        {
            _pModuleData = pModuleData;
            _ParamDataProvider = pParamDataProvider;
            _SDKManager = pSDKManager;

            _ParamData = GetParamData(_bstrLanguageId, _bstrScope, _bstrParameter);
            
            OnInitialized();
        }

        protected virtual void OnInitialized()
        {
        }

        /// <summary>
        /// OnRelease exceptions are swallowed so that the SDK observers are still disabled and
        /// detached. The observer table is cloned and set to null under the lock, and the SDK calls
        /// then run outside it on the snapshot.
        /// </summary>
        internal void Release()
        {
            //  RELEASE OBSERVATIONS
            try
            {
                OnRelease();
            }
            catch
            {
            }

            Hashtable pAttachedObservers = null;
            lock(this)
            {
                if (null != _ActiveObservers)
                {
                    pAttachedObservers = _ActiveObservers.Clone() as Hashtable;

                    _ActiveObservers.Clear();
                    _ActiveObservers = null;
                }
            }

            if (null != pAttachedObservers)
            {
                SDKObserveData pObserveData;
                foreach (DictionaryEntry pEntry in pAttachedObservers)
                {
                    pObserveData = pEntry.Value as SDKObserveData;
                    if (null != pObserveData)
                    {
                        // Each observer is disabled before it is detached, the reverse of the
                        // attach-then-enable order in StartObservation.
                        pObserveData.Observer.Disable(pObserveData.ObserverHandle);
                        pObserveData.Observer.Detach(pObserveData.ObserverHandle);
                        pObserveData.Release();
                    }
                }
            }

			//	RELEASE IP DATA
            _ParamDataProvider = null;
            _pModuleData = null;
            _SDKManager = null;
            _ParamData = null;
        }

        /// <summary>
        /// Attaches this object to the SDK's standard attribute observer of the given type. The
        /// chain is object ID from access type and parameter name, then object observer, then
        /// attribute observer. It returns false if that type is already observed, if any lookup
        /// returns null, or if any call throws.
        /// </summary>
        protected bool StartObservation(enumSDKStdAttributeObserver enObserverType, int hObserver)
        {
            bool bSuccess = false;

            // Already being observed?
            bool bMayProceed;
            lock(this)
            {
                bMayProceed = ((null == _ActiveObservers) || (false == _ActiveObservers.Contains(enObserverType)));
            }

            if (true == bMayProceed)
            {
                try
                {
                    ISDKDDObjectID pDianaId = _SDKManager.GetObjectID(_enAccessType, _bstrParameter);
                    if (null != pDianaId)
                    {
                        ISDKObjectObserver pDianaObserver = _SDKManager.GetObjectObserver(pDianaId);
                        if (null != pDianaObserver)
                        {
                            ISDKObserver pObserver = pDianaObserver.GetStdAttributeObserver(enObserverType);
                            if (null != pObserver)
                            {
                                // Passing this as the callback makes the SDK deliver changes
                                // through Update, with hObserver identifying the observation.
                                int hAttachSDK = pObserver.Attach(hObserver, this);

                                lock(this)
                                {
                                    if (null == _ActiveObservers)
                                        _ActiveObservers = new Hashtable();

                                    Debug.Assert(false == _ActiveObservers.Contains(enObserverType));
                                    // The entry is recorded before Enable. A later StopObservation
                                    // or Release therefore disables and detaches it, even if
                                    // Enable throws and this method returns false.
                                    _ActiveObservers.Add(enObserverType, new SDKObserveData(pObserver, hAttachSDK));
                                }

                                // Enable the observer
                                pObserver.Enable(hAttachSDK);
                                bSuccess = true;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// The entry is removed under the lock, and the SDK calls run outside it. It returns false
        /// when that type was not observed or when a call throws, and in the second case the entry
        /// is already gone.
        /// </summary>
        protected bool StopObservation(enumSDKStdAttributeObserver enObserverType)
        {
            bool bSuccess = false;

            SDKObserveData pObserveDataToStop = null;
            lock(this)
            {
                if ((null != _ActiveObservers) && _ActiveObservers.Contains(enObserverType))
                {
                    pObserveDataToStop = _ActiveObservers[enObserverType] as SDKObserveData;
                    _ActiveObservers.Remove(enObserverType);
                }
            }

            if (null != pObserveDataToStop)
            {
                try
                {
                    pObserveDataToStop.Observer.Disable(pObserveDataToStop.ObserverHandle);
                    pObserveDataToStop.Observer.Detach(pObserveDataToStop.ObserverHandle);
                    pObserveDataToStop.Release();
                    bSuccess = true;
                }
                catch
                {
                }
            }

            return bSuccess;
        }

        protected virtual void OnParamDataChange(IParamData pParamData)
        {
        }

        /// <summary>
        /// A null language becomes the language captured at construction, and a null scope becomes
        /// "GLOBAL". With the fallback on, language "de" and scope "S", the lookups run (de,S),
        /// (de,GLOBAL), (en,S), (en,GLOBAL), stopping at the first non-null result. For "en" with
        /// "S", only (en,S) and (en,GLOBAL) run.
        /// </summary>
        protected virtual IParamData GetParamData(string bstrLanguageId, string bstrScope, string bstrParameter)
        {
            if (null == bstrLanguageId) bstrLanguageId = _bstrCurrentLangId;
            if (null == bstrScope)      bstrScope      = _cstrGlobalScopeName;

            IParamData  pData = _ParamDataProvider.GetParameterData(bstrLanguageId, bstrScope, bstrParameter);

            if (pData == null && _bFallbackStrategy)
            {
                if (bstrScope != _cstrGlobalScopeName)
                    pData = _ParamDataProvider.GetParameterData(bstrLanguageId, _cstrGlobalScopeName, bstrParameter);

                if (pData == null && bstrLanguageId != _cstrDefaultLanguageName)
                    pData = _ParamDataProvider.GetParameterData(_cstrDefaultLanguageName, bstrScope, bstrParameter);

                if (pData == null && bstrLanguageId != _cstrDefaultLanguageName && bstrScope != _cstrGlobalScopeName)
                    pData = _ParamDataProvider.GetParameterData(_cstrDefaultLanguageName, _cstrGlobalScopeName, bstrParameter);
            }

            return (pData);
        }

        /// <summary>
        /// Only observations without a fixed language follow a language change. The new ID is
        /// passed explicitly, because the current language captured at construction is never
        /// updated.
        /// </summary>
        internal virtual void OnLanguageChange(string strNewLangId)
        {
            if (null == _bstrLanguageId) RefreshParamData(strNewLangId, _bstrScope, _bstrParameter);
        }

        /// <summary>
        /// Interface != compares references, so OnParamDataChange fires only when the provider
        /// returns a different object. _ParamData is updated before the hook runs.
        /// </summary>
        internal virtual void RefreshParamData(string bstrLanguageId, string bstrScope, string bstrParameter)
        {
            IParamData pNewData = GetParamData(bstrLanguageId, bstrScope, bstrParameter);
            if (pNewData != _ParamData)
            {
                _ParamData = pNewData;
                OnParamDataChange(_ParamData);
            }
        }
        
        protected virtual void OnRelease()
        {
        }

        /// <summary>
        /// The SDK calls this for every observer attached in StartObservation. The base version
        /// only asserts in debug builds and otherwise ignores the value.
        /// </summary>
        public virtual void Update(int hObserver, object varNewValue)
        {
            Debug.Assert(false, "[ObservationDataBase::Update] Unexpected update call received. Virtual function \"Update\" should be overridden and should NOT call base class.");
        }
    }
}
