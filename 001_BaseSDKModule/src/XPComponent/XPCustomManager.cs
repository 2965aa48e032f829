using System;
using System.Collections;
using CWBaseDefinitions;
using CWGenericBase;
using SDKTYPELIBLib;
using ZenbeFen.SDKModule.LabelModule;

namespace XPComponent.CustomSDK1Manager
{
	/// <summary>
	/// The DTM's SDK manager. It starts the SDK modules, hands the label module to the modules that ask
	/// for it, and shows each object of the DTM's business object to the SDK as a variable of its name.
	/// </summary>
	public class XPCustomManager : IComponent, ICompModuleProvider2, ISDKManager, ISDKDDInformation, ISDKDDProcessing
	{
		/// <summary>
		/// The label module must be started under this name for GetEnumIndices to find it.
		/// </summary>
		private const string CLABELMODULE = "LabelModule";

		private CWBaseDTM m_Dtm = null;
		private Hashtable m_Modules = new Hashtable();
		private Hashtable m_Variables = new Hashtable();
		private ArrayList m_Guis = new ArrayList();

		#region IComponent

		void IComponent.Initialize(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		void IComponent.Release()
		{
			// The keys are copied because DestroyModule removes entries during the loop. Modules
			// that refuse to go stay in m_Modules.
			foreach (string moduleID in new ArrayList(m_Modules.Keys))
			{
				DestroyModule(moduleID);
			}
			m_Variables.Clear();
			m_Dtm = null;
		}

		#endregion

		#region ICompModuleProvider2

		/// <summary>
		/// Creates a module of the type and initialises it under its name.
		/// </summary>
		public bool StartModule(string moduleName, Type moduleType, string initialization, int functionId)
		{
			// Activator throws for a type without a public parameterless constructor. A type that
			// is not an ISDKModule becomes null, so AddModule returns false and the instance is
			// dropped.
			return AddModule(moduleName, Activator.CreateInstance(moduleType) as ISDKModule, initialization, functionId);
		}

		/// <summary>
		/// Initialises the SDK module of a GUI's control under the GUI's id.
		/// </summary>
		public bool InitModule(string moduleId, object control, int functionId)
		{
			ISDKModuleProvider provider = control as ISDKModuleProvider;
			ISDKModule module = provider != null ? provider.GetSDKModuleInterface() as ISDKModule : null;
			if (!AddModule(moduleId, module, "", functionId))
			{
				return false;
			}
			// A module is recorded as a GUI only when it was added, so DestroyModule then closes
			// its control.
			m_Guis.Add(moduleId);
			return true;
		}

		/// <summary>
		/// Keeps a module under its id and initialises it; false for no module or an id in use.
		/// </summary>
		private bool AddModule(string moduleId, ISDKModule module, string initialization, int functionId)
		{
			// A second module under an id in use is refused and the first one is kept.
			if (module == null || m_Modules.Contains(moduleId))
			{
				return false;
			}
			// The module is stored before Initialize, so RequestModule can already find it while
			// it initialises.
			m_Modules.Add(moduleId, module);
			module.Initialize(moduleId, functionId, initialization, this);
			return true;
		}

		/// <summary>
		/// Destroys the module of a GUI that the frame closes.
		/// </summary>
		public void ReleaseModule(string moduleId)
		{
			// It leaves m_Guis first so that DestroyModule does not ask the frame to close the
			// control it is already closing. A module that refuses stays, but is no longer a GUI.
			m_Guis.Remove(moduleId);
			DestroyModule(moduleId);
		}

		#endregion

		#region ISDKManager

		public ISDKDDProcessing DDProcessing
		{
			get { return this; }
		}

		public ISDKDDInformation DDInformation
		{
			get { return this; }
		}

		/// <summary>
		/// Hands the started module of that name to the caller: Result first, then Status.
		/// </summary>
		public void RequestModule(string bstrModuleName, ISDKAsyncStatus pStatus)
		{
			// The Hashtable indexer gives null for an unknown name and throws for a null name.
			object module = m_Modules[bstrModuleName];
			if (module != null)
			{
				pStatus.Result = module;
				pStatus.Status = enumSDKAsyncStatus.COMPLETED;
			}
			else
			{
				pStatus.ErrorInformation = "Module " + bstrModuleName + " is not started";
				pStatus.Status = enumSDKAsyncStatus.IN_ERROR;
			}
		}

		/// <summary>
		/// Disconnects and forgets a module when it agrees to go; the GUI of a GUI's module is closed.
		/// </summary>
		public void DestroyModule(string bstrModuleID)
		{
			ISDKModule module = m_Modules[bstrModuleID] as ISDKModule;
			if (module != null
				&& module.QueryDestroyModule(bstrModuleID) == enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE
				&& module.QueryDisconnect() == enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE)
			{
				// The module is removed before Disconnect, so a DestroyModule call during
				// Disconnect finds nothing.
				m_Modules.Remove(bstrModuleID);
				module.Disconnect();
				if (m_Guis.Contains(bstrModuleID))
				{
					m_Guis.Remove(bstrModuleID);
					// This needs m_Dtm, which is why Release destroys the modules before clearing
					// it.
					m_Dtm.Events.CloseActiveXControl(bstrModuleID);
				}
			}
		}

		/// <summary>
		/// The SDK object of a name: a business-object variable, or else a menu or display.
		/// </summary>
		public ISDKDDObjectID GetObjectID(enumSDKAccessType enAccessType, string bstrName)
		{
			// Null before Initialize, after Release, or for an empty name.
			if (bstrName == null || bstrName == "" || m_Dtm == null)
			{
				return null;
			}
			// Cached by name. Names without a business-object object (id 0 or less) are cached
			// too, with a null object.
			Variable variable = m_Variables[bstrName] as Variable;
			if (variable == null)
			{
				CWCustomBusinessObject bo = m_Dtm.BOModule;
				int id = bo.GetIdByName(DATASET.GUI, bstrName);
				variable = new Variable(this, bstrName, id > 0 ? bo.GetObject(DATASET.GUI, id) : null);
				m_Variables.Add(bstrName, variable);
			}
			return variable;
		}

		public ISDKObjectObserver GetObjectObserver(ISDKDDObjectID pObjectID)
		{
			// Null for IDs this manager did not create.
			return pObjectID as Variable;
		}

		#endregion

		#region ISDKDDInformation

		public string DataPath
		{
			get { return m_Dtm.DtmDataPath; }
		}

		#endregion

		#region ISDKDDProcessing

		/// <summary>
		/// The menu steps complete at once with no result; only ExecuteMenuObject writes.
		/// </summary>
		public void StartMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus)
		{
			Complete(pStatus, null, true);
		}

		public void EnterMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus)
		{
			Complete(pStatus, null, true);
		}

		/// <summary>
		/// Writes a value to a variable as a GUI does, through the business object's WriteGUIValue.
		/// </summary>
		public void ExecuteMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, object varValue, ISDKAsyncStatus pStatus)
		{
			Variable variable = pObject as Variable;
			// pMenu is not used. A name without an object fails with IN_ERROR.
			bool ok = variable != null && variable.Object != null
				&& m_Dtm.BOModule.WriteGUIValue(DATASET.GUI, variable.Object.ID, varValue);
			// On success the written value is given back as Result.
			Complete(pStatus, varValue, ok);
		}

		public void ExitMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus)
		{
			Complete(pStatus, null, true);
		}

		public void ExitMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus)
		{
			Complete(pStatus, null, true);
		}

		private static void Complete(ISDKAsyncStatus pStatus, object result, bool success)
		{
			// A null status is allowed; the result is then dropped.
			if (pStatus != null)
			{
				pStatus.Result = result;
				pStatus.Status = success ? enumSDKAsyncStatus.COMPLETED : enumSDKAsyncStatus.IN_ERROR;
			}
		}

		#endregion

		/// <summary>
		/// The enum indexes the label module knows for a variable; they are its valid items.
		/// </summary>
		private int[] GetEnumIndices(string name)
		{
			// Always the default language, whatever the GUI's language. No label module or no data
			// gives an empty array.
			LabelModuleBase labelModule = m_Modules[CLABELMODULE] as LabelModuleBase;
			IParamData data = labelModule != null && labelModule.DianavLoc != null
				? labelModule.DianavLoc.GetParameterData(DianavLocExposer._cstrDefaultLanguageName, "GLOBAL", name) : null;
			long[] indices = data != null ? data.GetEnumItemIndices() : null;
			// Convert.ToInt32 throws OverflowException for an index outside the int range.
			return indices != null ? Array.ConvertAll(indices, new Converter<long, int>(Convert.ToInt32)) : new int[0];
		}

		/// <summary>
		/// An SDK variable: a business-object object, or a name without one (menus, displays).
		/// </summary>
		private class Variable : ISDKDDObjectID, ISDKObjectObserver
		{
			private XPCustomManager m_Manager;
			private string m_Name;
			private CWGenericDataType m_Object;
			private Hashtable m_Observers = new Hashtable();

			internal Variable(XPCustomManager manager, string name, CWGenericDataType obj)
			{
				m_Manager = manager;
				m_Name = name;
				m_Object = obj;
				if (obj != null)
				{
					// Only object-backed variables hear changes; each change goes to every
					// observer of this variable.
					obj.AttributeChanged += new ObjectChanged(OnObjectChanged);
				}
			}

			internal CWGenericDataType Object
			{
				get { return m_Object; }
			}

			/// <summary>
			/// Observers of value, validity, handling, write state, unit and valid enum items.
			/// </summary>
			public ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver enObserver)
			{
				// Only these six attributes are served; any other gives null.
				switch (enObserver)
				{
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT:
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALID_ENUM_ITEMS:
						break;
					default:
						return null;
				}
				// Without an object only validity and handling can be observed, and Read answers
				// them with fixed values.
				if (m_Object == null
					&& enObserver != enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY
					&& enObserver != enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING)
				{
					return null;
				}
				// One observer for each attribute, shared by every caller of Attach.
				AttributeObserver observer = m_Observers[enObserver] as AttributeObserver;
				if (observer == null)
				{
					observer = new AttributeObserver(this, enObserver);
					m_Observers.Add(enObserver, observer);
				}
				return observer;
			}

			/// <summary>
			/// The attribute now; a menu, display or button without an object is valid and can be executed.
			/// </summary>
			internal object Read(enumSDKStdAttributeObserver attribute)
			{
				if (m_Object == null)
				{
					// Example: a menu name gives validity true and handling (int)SDKReadWrite,
					// which is 0.
					return attribute == enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY
						? (object) true : (int) enumSDKVariableHandling.SDKReadWrite;
				}
				switch (attribute)
				{
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
						return m_Object.Validity;
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
						// Handling is sent as an int, not as the enum.
						return (int)(m_Object.Handling == HANDLING.READ_ONLY ? enumSDKVariableHandling.SDKReadOnly : enumSDKVariableHandling.SDKReadWrite);
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
						// VALUE_CHANGED gives WARNING (1); any other status gives NOSTATUS (0).
						return (int)(m_Object.Status == OBJECT_STATUS.VALUE_CHANGED ? enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING : enumSDKObserverStatusType.CWSDK_OBSSTAT_NOSTATUS);
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT:
						return m_Object.Unit;
					case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALID_ENUM_ITEMS:
						// Each read builds a new array. Equals compares arrays by reference, so
						// Notify always treats enum items as changed.
						return m_Manager.GetEnumIndices(m_Name);
					default:
						// Covers VALUE.
						return m_Object.Value;
				}
			}

			private void OnObjectChanged(CWGenericDataType Changed)
			{
				// Copied so a callback can ask for another observer without breaking the loop.
				foreach (AttributeObserver observer in new ArrayList(m_Observers.Values))
				{
					observer.Notify();
				}
			}
		}

		/// <summary>
		/// The observer of one attribute: each enabled handle hears the attribute now and on every change.
		/// </summary>
		private class AttributeObserver : ISDKObserver
		{
			private Variable m_Variable;
			private enumSDKStdAttributeObserver m_Attribute;
			private Hashtable m_Handles = new Hashtable();
			/// <summary>
			/// Incremented before use, so handles start at 1 and 0 is never returned.
			/// </summary>
			private int m_LastHandle = 0;
			/// <summary>
			/// One last value for all handles. Enable updates it, so a Notify with the same value
			/// that follows sends nothing to the other handles.
			/// </summary>
			private object m_LastValue = null;

			private class Handle
			{
				internal int Cookie;
				internal ISDKObserverCallback Callback;
				internal bool Enabled;
			}

			internal AttributeObserver(Variable variable, enumSDKStdAttributeObserver attribute)
			{
				m_Variable = variable;
				m_Attribute = attribute;
			}

			public int Attach(int hObserver, ISDKObserverCallback pCallback)
			{
				Handle handle = new Handle();
				handle.Cookie = hObserver;
				handle.Callback = pCallback;
				lock (m_Handles.SyncRoot)
				{
					m_LastHandle++;
					m_Handles.Add(m_LastHandle, handle);
					return m_LastHandle;
				}
			}

			public void Detach(int hHandle)
			{
				lock (m_Handles.SyncRoot)
				{
					m_Handles.Remove(hHandle);
				}
			}

			public void Enable(int hHandle)
			{
				Handle handle = m_Handles[hHandle] as Handle;
				if (handle != null)
				{
					handle.Enabled = true;
					m_LastValue = m_Variable.Read(m_Attribute);
					handle.Callback.Update(handle.Cookie, m_LastValue);
				}
			}

			public void Disable(int hHandle)
			{
				Handle handle = m_Handles[hHandle] as Handle;
				if (handle != null)
				{
					handle.Enabled = false;
				}
			}

			/// <summary>
			/// Sends the attribute to the enabled handles when it differs from the last one sent.
			/// </summary>
			internal void Notify()
			{
				object value = m_Variable.Read(m_Attribute);
				// object.Equals compares boxed numbers and strings by value, and arrays by
				// reference.
				if (Equals(value, m_LastValue))
				{
					return;
				}
				m_LastValue = value;
				ArrayList handles;
				lock (m_Handles.SyncRoot)
				{
					// A snapshot, so a callback may Detach or Attach while the loop runs.
					handles = new ArrayList(m_Handles.Values);
				}
				foreach (Handle handle in handles)
				{
					if (handle.Enabled)
					{
						handle.Callback.Update(handle.Cookie, value);
					}
				}
			}
		}
	}
}
