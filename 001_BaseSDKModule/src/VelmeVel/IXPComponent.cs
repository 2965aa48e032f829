using System.Runtime.InteropServices;
using SDKTYPELIBLib;

namespace VelmeVel
{
	/// <summary>
	/// Interface for any object which needs to listen for any change in a particular variable
	/// </summary>
	[ComVisible(false)]
	public interface IXPComponent
	{
		/// <summary>
		/// Returns the setup result. Observers that fail to attach are reported separately through
		/// RequiredObserversAttached.
		/// </summary>
		bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strCurrentLanguage);
		void OnLanguageIDChange(string strLanguageID);

		// Cleanup at your earliest convienience!
		void Release();
	}

	/// <summary>
	///	This interface is used to handle the Update event call from CWSingleObserver.
	/// </summary>
	[ComVisible(false)]
	public interface IXPObserverCallback
	{
		/// <summary>
		/// iVariable carries the index that was given to CWSingleObserver.
		/// </summary>
		void OnUpdate (int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
	}

	[ComVisible(false)]
	public enum enumLabelModuleObserverType
	{
		Label = 0,
		ValidEnumItemList = 1,
		EnumItemList      = 2,
		Tooltip = 3,
		HelpFile = 4,
		HelpTopic = 5,
		CurrentEnumItem = 6
	};

	/// <summary>
	///	This interface is used to handle the Update event call from CWLabelModuleObserver.
	/// </summary>
	[ComVisible(false)]
	public interface IXPLabelModuleObserverCallback
	{
		void OnUpdate (int iVariable, enumLabelModuleObserverType enObserver, object newValue);
	}

	/// <summary>
	/// The global manager class interface.
	/// This interface is used to initialize, hold and distribute generic components.
	/// </summary>
	[ComVisible(false)]
	public interface IXPComponentManager
	{
		bool Initialize (ISDKManager pManager, ISDKLabelModule pLabelModule, string strLanguageID);
		void Release ();

		void OnLanguageIDChange(string strLanguageID);
		
		/// <summary>
		/// Components are stored and looked up by strComponentName.
		/// </summary>
		bool AddComponent ( string strComponentName, IXPComponent pNewObserver );
		bool RemoveComponent ( string strComponentName );
		IXPComponent GetComponent ( string strComponentName );
	}
}
