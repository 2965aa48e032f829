/*
 * Sends VALUE updates from two observers to the parent container: id 0 goes to the user-level
 * handler and id 1 to the data-set-lock handler, each value converted with Convert.ToInt32.
 */
using System;
using VelmeVel;

namespace LanmeVik.Container
{
	/// <summary>
	/// Summary description for clsmuxobserver.
	/// </summary>
	internal class CWXPObserverCallback:IXPObserverCallback
    {
        #region private vars
        /// <summary>
        /// OnUpdate casts the observer id to this enum, so ids 0 and 1 choose the handler.
        /// </summary>
        internal enum enHandles
        {
            USER_LEVEL    = 0
            , DATA_SET_LOCK = 1
        }
        internal const string _cstrUserLevel   = "__DDC__FDTUserLevel";
        internal const string _cstrDataSetLock = "__DDC__DATASETLOCKSTATE"; 
		private CWFDTSDKGuiConainer             m_Parent  = null;
        #endregion
        #region ctor & dtor
        internal CWXPObserverCallback(CWFDTSDKGuiConainer parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// Drops the reference to the parent container.
        /// </summary>
        internal void Release()
        {
            m_Parent = null;
        }
        #endregion
        #region IXPObserverCallback Members

        /// <summary>
        /// Only the VALUE attribute is dispatched; any other attribute is logged. VALUE updates
        /// with ids other than 0 or 1 are ignored without a log entry.
        /// </summary>
        public void OnUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue)
        {
            switch (enObserver)
            {
                case SDKTYPELIBLib.enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
                    switch ((CWXPObserverCallback.enHandles)iVariable)
                    {
                        case CWXPObserverCallback.enHandles.USER_LEVEL:
                            m_Parent.Handle_UserLevelUpdate(
                                (CWBaseSDKControl.enUserLevel)System.Convert.ToInt32(newValue));
                            break;
                        case CWXPObserverCallback.enHandles.DATA_SET_LOCK:
                            m_Parent.Handle_DataSetLock(
                                System.Convert.ToInt32(newValue));
                            break;
                    }
                break;
                default:
                    CWLog.LogDebugInfo("Unhandled case in OnUpdate");
                break;
            }
        }

        #endregion
    }
}
