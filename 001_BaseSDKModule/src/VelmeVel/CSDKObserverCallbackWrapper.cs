/*
 * Forwards ISDKObserverCallback.Update to another ISDKObserverCallback supplied at construction
 * and catches any exception it throws; CWSingleObserver passes itself as that target and hands
 * this wrapper to ISDKObserver.Attach. Dispose runs Release once, and the finalizer clears the
 * same references.
 */
using System;
using SDKTYPELIBLib;

namespace VelmeVel
{
	/// <summary>
	/// Wrapper for callback to main SDK
	/// </summary>
	public class CSDKObserverCallbackWrapper :  ISDKObserverCallback
	{
		private delegate void delUpdate (int hObserver, object objNewValue);

		#region PrivateData
		private ISDKObserverCallback  _MainSDKObserverCallback;
		private object                _ControlToInvoke = null;

		//Prevent Multiple Disposals
		protected int                _iExecutedDispose = 0;
		#endregion

		#region PublicInterface
		public CSDKObserverCallbackWrapper ( object ControlToInvoke, ISDKObserverCallback pMainSDKObserverCallback )
		{
			_ControlToInvoke = ControlToInvoke;
			_MainSDKObserverCallback = pMainSDKObserverCallback;
		}
		
		public void Dispose()
		{
			// Only Run Once
			if( System.Threading.Interlocked.CompareExchange(ref _iExecutedDispose,1,0) == 0 )
				if( Release( true ) )
					GC.SuppressFinalize( this );
		}
		
		~CSDKObserverCallbackWrapper()
		{
			Release( false );
		}

		/// <summary>
		/// Clears both references and returns true, and Dispose calls GC.SuppressFinalize only on
		/// that true result.
		/// </summary>
		protected virtual bool Release( bool bCalledFromDispose )
		{
			bool bSuccess = false;

			try
			{
				_MainSDKObserverCallback = null;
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

		#region ISDKObserverCallback
		// These are implementations of ISDKObserverCallback
		void ISDKObserverCallback.Update (int hObserver, object objNewValue)
		{
			try
			{
				// Any exception is swallowed after Debug.Fail, which acts only in DEBUG builds, so
				// the caller never sees it.
				_MainSDKObserverCallback.Update( hObserver, objNewValue );
			}
			catch (Exception theException)
			{
				System.Diagnostics.Debug.Fail("Exception during ObserverUpdate", theException.StackTrace);
			}
		}
		#endregion
	}
}
