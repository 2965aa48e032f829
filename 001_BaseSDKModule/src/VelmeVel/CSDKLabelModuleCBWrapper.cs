/*
 * Forwards ISDKLabelModuleCB calls (Update and ReleaseLabelModule) to another ISDKLabelModuleCB
 * supplied at construction, catching any exception so that none travels back to the caller.
 * Dispose and the finalizer both drop the held references through Release.
 */
using System;
using SDKTYPELIBLib;

namespace VelmeVel
{
	/// <summary>
	/// Wrapper for callback to main SDK
	/// </summary>
	public class CSDKLabelModuleCBWrapper :  ISDKLabelModuleCB
	{   
		private delegate void delReleaseLabelModule();
		private delegate void delUpdate(int hHandle, string strCurrentLabel);

		#region PrivateData
		private ISDKLabelModuleCB  _MainLabelModuleCB   = null;
		private object             _ControlToInvoke     = null;

		//Prevent Multiple Disposals
		private int                _iExecutedDispose = 0;
		#endregion

		#region PublicInterface
		public CSDKLabelModuleCBWrapper ( object ControlToInvoke, ISDKLabelModuleCB pLabelModuleCB )
		{
			_ControlToInvoke    = ControlToInvoke;
			_MainLabelModuleCB  = pLabelModuleCB;
		}

		/// <summary>
		/// Interlocked.CompareExchange swaps the flag from 0 to 1 atomically, so only the first
		/// caller, even across threads, sees 0 and runs Release(true); finalization is suppressed
		/// only when Release reports success.
		/// </summary>
		public void Dispose()
		{
			// Only Run Once
			if( System.Threading.Interlocked.CompareExchange(ref _iExecutedDispose,1,0) == 0 )
				if( Release( true ) )
					GC.SuppressFinalize( this ); 
		}

		~CSDKLabelModuleCBWrapper()
		{
			Release( false );
		}

		protected virtual bool Release( bool bCalledFromDispose )
		{
			bool bSuccess = false;

			try
			{
				_MainLabelModuleCB = null;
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

		#region ISDKLabelModuleCB
		void ISDKLabelModuleCB.Update (int hHandle, String strCurrentLabel)
		{
			try
			{
				_MainLabelModuleCB.Update( hHandle, strCurrentLabel );
			}
			catch (Exception theException)
			{
				// Exceptions are reported through Debug.Fail, which acts only in builds with DEBUG
				// defined, while ReleaseLabelModule below only writes the message to Trace.
				System.Diagnostics.Debug.Fail("Exception during LabelModuleUpdate", theException.StackTrace);
			}
		}
		void ISDKLabelModuleCB.ReleaseLabelModule ()
		{
			try
			{
				_MainLabelModuleCB.ReleaseLabelModule();
			}
			catch(Exception theException)
			{
				System.Diagnostics.Trace.WriteLine(theException.Message);
			}
		}
		#endregion
	}
}
