/*
 * Delivers the result of an asynchronous label-module connection to subscribers of
 * _EventOnAsyncResult, on the container's UI thread when that container exists and has been
 * created.
 */
using VelmeVel;
using LanmeVik.Container;
using SDKTYPELIBLib;

namespace LanmeVik.Jobs
{
	/// <summary>
	/// Summary description for clsAsyncStatus.
	/// </summary>
	internal class CWAsyncConnectLabelModule:CWBaseAsyncStatus
    {
        internal delegate void delOnAsyncResult(object Value, bool bSuccess);
        internal event delOnAsyncResult _EventOnAsyncResult;
        private CWFDTSDKGuiConainer             _BaseControl    = null;

        internal CWAsyncConnectLabelModule(CWFDTSDKGuiConainer baseControl):base(0, null)
        {
            _BaseControl= baseControl;
        }

        /// <summary>
        /// After release, results go straight to subscribers on the calling thread.
        /// </summary>
        public override void Release()
        {
            _BaseControl    = null;
            base.Release();
        }

        protected override void OnAsyncResult(int AsyncObjectID, object oValue, bool bSuccess)
        {
            if (_EventOnAsyncResult != null)
            {
                bool bCallEvent = false;
                System.Windows.Forms.Control parent = _BaseControl;
                System.ComponentModel.ISynchronizeInvoke si = _BaseControl;
				// BeginInvoke needs a created window handle, so without one, or with no container,
				// the event is raised directly.
				if ((si != null) && (parent != null) && (parent.Created))
                {
					bCallEvent = true;
					object[] param = new object[] {oValue, bSuccess};
					// Asynchronous: OnAsyncResult returns before the handler runs on the control's
					// thread.
					si.BeginInvoke(_EventOnAsyncResult, param);
                }
                if (!bCallEvent)
                    _EventOnAsyncResult(oValue,bSuccess);
            }
        }
    }
}
