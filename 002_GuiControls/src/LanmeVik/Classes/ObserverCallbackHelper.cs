/*
 * Adapts the two observer callback interfaces to delegates supplied by a control. Each OnUpdate
 * forwards the variable id, observer kind and new value to the matching delegate, or does nothing
 * when that delegate is null. Disposing clears both delegates, so callbacks that arrive afterwards
 * are dropped instead of reaching the control.
 */
using System;
using SDKTYPELIBLib;
using VelmeVel;

namespace LanmeVik.Classes
{
	/// <summary>
	/// Helperclass for the observer callbacks of the controls.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class ObserverCallbackHelper : IDisposable, IXPObserverCallback, IXPLabelModuleObserverCallback
	{
		private OnObserverUpdateDelegate m_OnObserverUpdate = null;
		private OnLabelObserverUpdateDelegate m_OnLabelObserverUpdate = null;
		
		private bool m_Disposed = false;
		#region Construction
		/// <summary>
		/// With only this constructor the label delegate stays null, so label module updates are
		/// ignored.
		/// </summary>
		public ObserverCallbackHelper(OnObserverUpdateDelegate onobserverupdate)
		{
			m_OnObserverUpdate = onobserverupdate;
		}

		public ObserverCallbackHelper(OnObserverUpdateDelegate onobserverupdate, OnLabelObserverUpdateDelegate onlabelobserverupdate)
		{
			m_OnObserverUpdate = onobserverupdate;
			m_OnLabelObserverUpdate = onlabelobserverupdate;
		}
		#endregion
		#region IXPObserverCallback Members
		void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			if(m_OnObserverUpdate != null)
				m_OnObserverUpdate(iVariable,enObserver, newValue);
		}
		#endregion
        #region IXPLabelModuleObserverCallback Members

        void IXPLabelModuleObserverCallback.OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            if (m_OnLabelObserverUpdate != null )
                m_OnLabelObserverUpdate(iVariable, enObserver, newValue);
        }
        #endregion
		#region Destruction
	    ~ObserverCallbackHelper()
		{
			Dispose(false);
		}    
       
		/// <summary>
		/// Repeat calls do nothing because of m_Disposed. After the delegates are cleared the
		/// finalizer is suppressed, since it would only clear them again.
		/// </summary>
		public void Dispose()
		{
			if(!m_Disposed)
			{
				if(Dispose(true)) 
				   System.GC.SuppressFinalize(this);

				m_Disposed = true;
			}
		}
	
		private bool Dispose(bool disposing)
		{
			m_OnObserverUpdate = null;
			m_OnLabelObserverUpdate = null;

			return true;
		}
		#endregion
   }
}
