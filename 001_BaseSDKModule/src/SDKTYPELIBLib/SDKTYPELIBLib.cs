using System;

namespace SDKTYPELIBLib
{
	/// <summary>
	/// How a module accesses an SDK variable. -1 means "use the container's setting".
	/// </summary>
	[Flags]
	public enum enumSDKAccessType
	{
		/// <summary>
		/// All bits are set in -1, so a bitwise flag test against AT_UNKNOWN always matches;
		/// compare with == instead.
		/// </summary>
		AT_UNKNOWN = -1,
		/// <summary>
		/// Zero is the value of a fresh field, and a bitwise test against it never matches any
		/// flag.
		/// </summary>
		AT_MONITORING = 0,
		NOT_CACHED = 1,

		/// <summary>
		/// From 2 upward each member is a single bit, so these can be combined with NOT_CACHED and
		/// with each other.
		/// </summary>
		LABEL_READONLY = 2,
		NOTIFY_ONLY = 4,
		COM_WRITE = 8,
		UI_WRITE = 16
	}

	/// <summary>
	/// The attribute of an SDK variable an observer reports.
	/// </summary>
	public enum enumSDKStdAttributeObserver
	{
		/// <summary>The current value.</summary>
		enumSDKStdAttributeObserver_VALUE = 0,
		/// <summary>Whether the value is valid (bool).</summary>
		enumSDKStdAttributeObserver_VALIDITY = 1,
		/// <summary>The handling: enumSDKVariableHandling as int.</summary>
		enumSDKStdAttributeObserver_HANDLING = 2,
		/// <summary>The write state: enumSDKObserverStatusType as int.</summary>
		enumSDKStdAttributeObserver_TOBEWRITTENSTATE = 3,
		/// <summary>The engineering unit.</summary>
		enumSDKStdAttributeObserver_UNIT = 4,
		/// <summary>The label text, or the condition (DD string) of a conditional label.</summary>
		enumSDKStdAttributeObserver_LABEL = 5,
		/// <summary>The valid enum items as "index:DDString" strings.</summary>
		enumSDKStdAttributeObserver_EXT_VALID_ENUM_ITEMS = 6,
		/// <summary>The valid enum items as int indexes.</summary>
		enumSDKStdAttributeObserver_VALID_ENUM_ITEMS = 7,
		enumSDKStdAttributeObserver_TXTCHANGED = 8,
		enumSDKStdAttributeObserver_PREALARM = 9,
		enumSDKStdAttributeObserver_SELECTIONSTATE = 10,
		/// <summary>The label text, given by the label module.</summary>
		enumSDKStdAttributeObserver_ADDED_TEXT_ITEM_LIST = 11
	}

	public enum enumSDKConnectionState
	{
		DISCONNECTED = 0
	}

	public enum enumSDKQueryDisconnectResult
	{
		enumSDKQueryDisconnectResult_CONTINUE = 0,
		enumSDKQueryDisconnectResult_DENY = 1
	}

	/// <summary>
	/// The manager shown sets Result or ErrorInformation before Status, so a changed Status means
	/// the other fields are already filled.
	/// </summary>
	public enum enumSDKAsyncStatus
	{
		ACCEPTED = 0,
		COMPLETED = 1,
		IN_ERROR = 2,
		enumSDKAsyncStatus_Running = 3
	}

	/// <summary>The write state of a variable: whether a value waits to be written.</summary>
	public enum enumSDKObserverStatusType
	{
		CWSDK_OBSSTAT_NOSTATUS = 0,
		CWSDK_OBSSTAT_WARNING = 1
	}

	public enum enumSDKVariableHandling
	{
		SDKReadWrite = 0,
		SDKReadOnly = 1
	}

	/// <summary>An SDK variable, menu or display, as the SDK manager names it.</summary>
	public interface ISDKDDObjectID
	{
	}

	/// <summary>The state and result of an asynchronous SDK call.</summary>
	public interface ISDKAsyncStatus
	{
		/// <summary>
		/// WorkerData and OwnerData are never set or read by the manager shown.
		/// </summary>
		object WorkerData { get; set; }
		object Result { get; set; }
		object OwnerData { get; set; }
		string ErrorInformation { get; set; }
		enumSDKAsyncStatus Status { get; set; }
	}

	public interface ISDKDDInformation
	{
		/// <summary>The folder of the data files.</summary>
		string DataPath { get; }
	}

	/// <summary>Runs menus and writes variables.</summary>
	public interface ISDKDDProcessing
	{
		void StartMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus);
		void EnterMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus);
		void ExecuteMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, object varValue, ISDKAsyncStatus pStatus);
		void ExitMenuObject(ISDKDDObjectID pMenu, ISDKDDObjectID pObject, ISDKAsyncStatus pStatus);
		void ExitMenu(ISDKDDObjectID pMenu, ISDKAsyncStatus pStatus);
	}

	public interface ISDKObserverCallback
	{
		/// <summary>
		/// hObserver is the cookie given to Attach, not the handle Attach returned;
		/// CWControlObserver reads it back as the attribute it observes.
		/// </summary>
		void Update(int hObserver, object varNewValue);
	}

	/// <summary>An observer of one attribute; Update gets the cookie given to Attach.</summary>
	public interface ISDKObserver
	{
		/// <summary>
		/// The returned handle is the key for Detach, Enable and Disable. In the manager shown a
		/// new handle hears nothing until Enable, which sends it the current value at once.
		/// </summary>
		int Attach(int hObserver, ISDKObserverCallback pCallback);
		void Detach(int hHandle);
		void Enable(int hHandle);
		void Disable(int hHandle);
	}

	public interface ISDKObjectObserver
	{
		ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver enObserver);
	}

	/// <summary>The SDK manager: modules, variables and their observers.</summary>
	public interface ISDKManager
	{
		ISDKDDProcessing DDProcessing { get; }
		ISDKDDInformation DDInformation { get; }
		void RequestModule(string bstrModuleName, ISDKAsyncStatus pStatus);
		void DestroyModule(string bstrModuleID);
		/// <summary>
		/// The manager shown returns null for a null or empty name. The same name always returns
		/// the same object, so its observers are shared.
		/// </summary>
		ISDKDDObjectID GetObjectID(enumSDKAccessType enAccessType, string bstrName);
		ISDKObjectObserver GetObjectObserver(ISDKDDObjectID pObjectID);
	}

	/// <summary>A module the SDK manager starts and informs.</summary>
	public interface ISDKModule
	{
		void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager);
		/// <summary>
		/// XPCustomManager asks QueryDestroyModule first and this second. The module goes only when
		/// both answer CONTINUE; one DENY keeps it registered and connected.
		/// </summary>
		enumSDKQueryDisconnectResult QueryDisconnect();
		void Disconnect();
		void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus);
		void OnLanguageIDChange(string bstrNewLanguageID);
		enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID);
		void LockGUI();
		void UnlockGUI();
		object GetPersistentData();
		void SetPersistentData(object varData);
		bool OnIdle(int lCount);
		bool OnPrint(ref object PrintData, int lType);
		object GetModuleKey();
		bool OnFdtPrint(ref string xmlDocument);
	}

	/// <summary>A screen hands out the SDK module behind it.</summary>
	public interface ISDKModuleProvider
	{
		object GetSDKModuleInterface();
	}

	public interface ISDKLabelModuleCB
	{
		/// <summary>
		/// hHandle is the lHandle passed to the Start call, not the observation handle the Start
		/// call gave out.
		/// </summary>
		void Update(int hHandle, string bstrCurrentLabel);
		void ReleaseLabelModule();
	}

	/// <summary>The label module: texts of the SDK variables; Update echoes the handle given to a Start call.</summary>
	public interface ISDKLabelModule
	{
		int Attach(ISDKLabelModuleCB pLabelModuleCB, string bstrModuleName);
		void Detach(int hModuleHandle);
		/// <summary>
		/// StopObservation takes the out handle. CWControlObserver treats only values above zero as
		/// a running observation.
		/// </summary>
		int StartLabelObservation(int hModuleHandle, enumSDKAccessType enAccessType, string bstrParameter, string bstrLanguageId, string bstrScope, int lHandle, out int lObservationHandle);
		void StopObservation(int lObservationHandle);
	}

	public interface ISDKLabelModule2 : ISDKLabelModule
	{
		int StartTooltipObservation(int hModuleHandle, enumSDKAccessType enAccessType, string bstrParameter, string bstrLanguageId, string bstrScope, int lHandle, out int lObservationHandle);
		int StartEnumListObservation(int hModuleHandle, enumSDKAccessType enAccessType, string bstrParameter, string bstrLanguageId, string bstrScope, int lHandle, out int lObservationHandle);
		int StartValidEnumListObservation(int hModuleHandle, enumSDKAccessType enAccessType, string bstrParameter, string bstrLanguageId, string bstrScope, bool bUseLegends, int lHandle, out int lObservationHandle);
		int StartHelpFileObservation(int hModuleHandle, string bstrLanguageId, int lHandle, out int lObservationHandle);
		int StartHelpTopicObservation(int hModuleHandle, enumSDKAccessType enAccessType, string bstrParameter, string bstrLanguageId, string bstrScope, int lHandle, out int lObservationHandle);
		int StartCurrentEnumItemObservation(int hModuleHandle, enumSDKAccessType enAccessType, string bstrParameter, string bstrLanguageId, string bstrScope, bool bUseLegends, int lHandle, out int lObservationHandle);
	}

	/// <summary>Synchronous access to the label module's texts.</summary>
	public interface ISDKResource
	{
		string GetLabelResource(int hModuleHandle, string bstrScope, string bstrParameter);
		string GetTooltipResource(int hModuleHandle, string bstrScope, string bstrParameter);
		string GetEnumItemResource(int hModuleHandle, string bstrScope, string bstrParameter, int iIndex);
		object GetMenuElements(int hModuleHandle, string bstrScope, string bstrMenuName);
		object GetRootMenus(int hModuleHandle, string bstrScope);
	}
}
