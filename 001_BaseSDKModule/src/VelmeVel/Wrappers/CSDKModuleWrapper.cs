/*
 * Forwards every ISDKModule call to another ISDKModule given at construction. Any exception is
 * caught, its message written to Trace, and a fixed fallback returned, so failures in the target
 * never reach the caller. Subclasses reach the target through MainSDKModule. Dispose clears the
 * held references once, and the finalizer clears them as well.
 */
using System;
using SDKTYPELIBLib;

namespace VelmeVel.Wrappers
{
	/// <summary>
	/// Wrapper for calls to main SDK module
	/// </summary>
	public class CSDKModuleWrapper :  ISDKModule
	{
		private delegate enumSDKQueryDisconnectResult delQueryDestroyModule (string moduleID);
		private delegate bool delOnPrint (ref object PrintData, int lType);
		private delegate void delSetPersistentData (object varData);
		private delegate void delOnConnectionStatusChange (string BusID, enumSDKConnectionState iStatus);
		private delegate object delGetModuleKey();
		private delegate void delDisconnect();
		private delegate void delInitialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager);
		private delegate enumSDKQueryDisconnectResult delQueryDisconnect();
		private delegate bool delOnIdle(int lCount);
		private delegate object delGetPersistentData();
		private delegate void delOnLanguageIDChange(string bstrNewLanguageID);
		private delegate bool delOnFdtPrint(ref string xmlDocument);
		private delegate void delLockGUI();
		private delegate void delUnlockGUI();

		private ISDKModule _MainSDKModule;
		private object     _ControlToInvoke = null;

		//Prevent Multiple Disposals
		protected int	_iExecutedDispose = 0;

		/// <summary>
		/// Returns null once Release has run.
		/// </summary>
		protected ISDKModule MainSDKModule	{ get { return _MainSDKModule; } }
	
		#region PublicInterface
		public CSDKModuleWrapper ( object ControlToInvoke, ISDKModule pMainSDKModule )
		{
			_ControlToInvoke = ControlToInvoke;
			_MainSDKModule   = pMainSDKModule;
		}

		/// <summary>
		/// The first call flips _iExecutedDispose from 0 to 1 atomically and runs Release(true);
		/// every later call sees 1 and does nothing.
		/// </summary>
		public void Dispose()
		{
			// Only Run Once
			if( System.Threading.Interlocked.CompareExchange(ref _iExecutedDispose,1,0) == 0 )
				if( Release( true ) )
					GC.SuppressFinalize( this );
		}

		//Finalize
		~CSDKModuleWrapper()
		{
			Release( false );
		}

		/// <summary>
		/// bCalledFromDispose does not change the outcome: both references are nulled and true is
		/// returned, which lets Dispose suppress finalization.
		/// </summary>
		protected virtual bool Release( bool bCalledFromDispose )
		{
			bool bSuccess = false;

			try
			{
				_MainSDKModule = null;
				// Allow GC to clean it up
				_ControlToInvoke = null;

				bSuccess = true;
			}
			catch
			{
				bSuccess = false;
			}

			return bSuccess;
		}
		#endregion


		#region ISDKModule
		/// <summary>
		/// Void methods such as this one report nothing to the caller when the target throws; the
		/// message goes to Trace, which writes only when TRACE is defined.
		/// </summary>
		void ISDKModule.OnConnectionStatusChange(string strBusID, enumSDKConnectionState enStatus)
		{
			try
			{
				_MainSDKModule.OnConnectionStatusChange(strBusID, enStatus);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		void ISDKModule.UnlockGUI()
		{
			try
			{
				_MainSDKModule.UnlockGUI();
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		enumSDKQueryDisconnectResult ISDKModule.QueryDestroyModule(string strModuleID)
		{
			// If the target throws, the result stays CONTINUE, whereas QueryDisconnect below falls
			// back to DENY.
			enumSDKQueryDisconnectResult result = enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_CONTINUE;
			try
			{
				result = _MainSDKModule.QueryDestroyModule(strModuleID);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return result;
		}
		void ISDKModule.Disconnect()
		{
			try
			{
				_MainSDKModule.Disconnect();
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		void ISDKModule.SetPersistentData(object objData)
		{
			try
			{
				_MainSDKModule.SetPersistentData(objData);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		enumSDKQueryDisconnectResult ISDKModule.QueryDisconnect()
		{
			// DENY is what the caller receives when the target throws.
			enumSDKQueryDisconnectResult result = enumSDKQueryDisconnectResult.enumSDKQueryDisconnectResult_DENY;
			try
			{
				result = _MainSDKModule.QueryDisconnect();
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return result;
		}
		bool ISDKModule.OnIdle(int lCount)
		{
			// false is returned if the target throws.
			bool bSuccess = false;
			try
			{
				bSuccess = _MainSDKModule.OnIdle(lCount);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return bSuccess;
		}
		bool ISDKModule.OnPrint(ref object objPrintData, int lType)
		{
			bool bSuccess = false;
			try
			{
				// Print data is passed by ref straight through to the target, so its changes reach
				// this caller; false comes back on an exception.
				bSuccess = _MainSDKModule.OnPrint(ref objPrintData, lType);
			}
			catch (Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return bSuccess;
		}
		object ISDKModule.GetModuleKey()
		{
			// null is the fallback key when the target throws.
			object objKey = null;
			try
			{
				objKey = _MainSDKModule.GetModuleKey();
			}
			catch (Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return objKey;
		}
		void ISDKModule.Initialize(string strModuleID, int lFunctionId, string strInitialization, ISDKManager pSDKManager)
		{
			try
			{
				// Initialization failures are only traced, so the caller cannot tell from this
				// call whether the target initialized.
				_MainSDKModule.Initialize (strModuleID, lFunctionId, strInitialization, pSDKManager);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		object ISDKModule.GetPersistentData()
		{
			// null is returned if reading the persistent data throws.
			object objData = null;
			try
			{
				objData = _MainSDKModule.GetPersistentData ();
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return objData;
		}
		void ISDKModule.OnLanguageIDChange(string strNewLanguageID)
		{
			try
			{
				_MainSDKModule.OnLanguageIDChange (strNewLanguageID);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		bool ISDKModule.OnFdtPrint(ref string strXmlDocument)
		{
			bool bSuccess = false;
			try
			{
				// The XML document string is passed by ref through to the target, and false is
				// returned on an exception.
				bSuccess = _MainSDKModule.OnFdtPrint(ref strXmlDocument);
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
			return bSuccess;
		}
		void ISDKModule.LockGUI()
		{
			try
			{
				_MainSDKModule.LockGUI();
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		#endregion
	}
}
