/*
 * Sends read requests to the device on a 400 ms thread-pool timer, working through a rotating list
 * of commands, but only while the DTM is connected and at least one GUI is open. OnStateChange
 * sets the online flag and, on the right state change, subscribes to GUI open/close events. Those
 * events keep a GUI counter. Both paths call UpdateCyclicTimer, which creates or disposes the
 * timer. Each tick sends at most one transaction, and m_CmdActive blocks further sends until a
 * read response arrives or the request is refused, so responses set the polling pace. Dispose
 * detaches every handler it attached.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;
using CWGenericBase;
using CWBaseDefinitions;
using SELBERO.DTM.Cmds;
using SELBERO.DTM.General;
using SELBERO.DTM.BusinessObject;

namespace SELBERO.DTM.UDC
{
    /// <summary>
    /// Class to ping the device in 400 ms interval when main dialog is opened.
    /// </summary>
    [ComVisible( false )]
    class DtmCyclicDataReader : BaseClass
    {
        /// <summary>
        /// Used both as the timer's first delay and as its repeat period, in milliseconds.
        /// </summary>
        private const int CTIMERINTERVALL = 400;

        private CWBaseDTM m_Dtm = null;
        private ArrayList m_CmdList = null;
        /// <summary>
        /// Index of the next command to send; with three commands, successive sends use 0, 1, 2, 0,
        /// and so on.
        /// </summary>
        private int m_CurrentCmdIndex = 0;
        private Timer m_Timer = null;
        private bool m_Online = false;
        /// <summary>
        /// Claimed under lock by a tick before sending, and cleared by a read response, a refused
        /// request or a disconnect; this keeps transactions from overlapping.
        /// </summary>
        private bool m_CmdActive = false;
        /// <summary>
        /// Count of open GUIs kept by OnActiveXChange; sends happen only while it is above zero.
        /// </summary>
        private int m_GuiCount = 0;

        /// <summary>
        /// Constructor that stores pointer to DTM and UC-PROG1-Cmd that should
        /// be polled.
        /// </summary>
        /// <param name="dtm"></param>
        /// <param name="cmd"></param>
        public DtmCyclicDataReader( CWBaseDTM dtm, UCPROG1BaseCmd cmd, params UCPROG1BaseCmd[] cmds )
            : base( dtm.Tracer )
        {
            Tracer.TraceIn();

            m_Dtm = dtm;
            m_CmdList = new ArrayList();
            m_CmdList.Add( cmd );
            // The first command is always polled, and the params array may add more; every
            // command's read response comes back to OnCmdReadResponse.
            cmd.OnCmdReadResponse += new DelegateOnCmdReadResponse( OnCmdReadResponse );
            if ( cmds != null )
            {
                for ( int i = 0; i < cmds.Length; i++ )
                {
                    m_CmdList.Add( cmds[i] );
                    cmds[i].OnCmdReadResponse += new DelegateOnCmdReadResponse( OnCmdReadResponse );
                }
            }

            // register for IDTM_STATE_CHANGED event
            dtm.Delegates.DelegateStateChanged = ( DelegateStateChanged )System.Delegate.Combine( dtm.Delegates.DelegateStateChanged, new DelegateStateChanged( OnStateChange ) );

            Tracer.TraceOut();
        }

        protected override bool Dispose( bool disposing )
        {
            bool ret = false;

            Tracer.TraceIn();

            if ( disposing )
            {
                if ( m_Timer != null )
                {
                    m_Timer.Dispose();
                }
                if ( m_CmdList != null )
                {
                    UCPROG1BaseCmd cmd = null;
                    for ( int i = 0; i < m_CmdList.Count; i++ )
                    {
                        cmd = ( m_CmdList[i] as UCPROG1BaseCmd );
                        // A fresh delegate instance removes the earlier one because delegates
                        // compare equal by target and method.
                        cmd.OnCmdReadResponse -= new DelegateOnCmdReadResponse( OnCmdReadResponse );
                    }
                }

                if ( m_Dtm != null )
                {
                    // remove handler
                    m_Dtm.Delegates.DelegateStateChanged = ( DelegateStateChanged )System.Delegate.Remove( m_Dtm.Delegates.DelegateStateChanged, new DelegateStateChanged( OnStateChange ) );

                    // Detaches the GUI open/close handler that OnStateChange may have attached on
                    // DATA_INITIALISED.
                    m_Dtm.ActiveX.RemoveDelegate( new DelegateActiveXChange( OnActiveXChange ) );
                }


                ret = true;
            }

            if ( ret )
            {
                // The references are dropped only on the disposing path, which is the only path
                // that sets ret.
                m_Timer = null;
                m_Dtm = null;
                m_CmdList = null;
            }

            Tracer.TraceOut();

            return ret;
        }

        private void UpdateCyclicTimer()
        {
            // The timer runs only when both conditions hold; calling this again while the timer
            // already exists leaves it running unchanged.
            if ( m_Online && ( m_GuiCount > 0 ) )
            {
                if ( m_Timer == null )
                {
                    // The callback runs on a thread-pool thread, so the flags it shares with the
                    // event handlers are read and written under lock(this).
                    m_Timer = new Timer( new TimerCallback( TimerEventProcessor ), null, CTIMERINTERVALL, CTIMERINTERVALL );
                }
            }
            else
            {
                if ( m_Timer != null )
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }
            }
        }

        /// <summary>
        /// reads the next command of the polling list every 400 ms
        /// </summary>
        private void TimerEventProcessor( object myObject )
        {
            bool send = false;

            // this is a little bit tricky because TimerEventProcessor is called every 400 ms, but
            // we should not overload the scan on a device, and at least we have to wait for the
            // response, so we have to check before, that we are online, there is at leat one gui open,
            // and currently no command is active (only for the time of sending)
            lock ( this )
            {
                // Claiming m_CmdActive inside the lock lets only one tick proceed; if a response
                // takes longer than 400 ms, the following ticks skip without sending.
                if ( !IsDisposed && m_Online && ( m_GuiCount > 0 ) && ( !m_CmdActive ) )
                {
                    send = true;
                    m_CmdActive = true;
                }
            }

            if ( send )
            {
                // switch off command active, when tranaction could not be requested
                CWBaseDTM dtm = m_Dtm;
                // m_Dtm is copied into a local once, so the null check and the later uses see the
                // same reference even if Dispose clears the field meanwhile.
                if ( dtm != null )
                {
                    CWBaseComm comm = dtm.CommModule;
                    if ( comm != null )
                    {
                        DtmBo dtmBo = dtm.BOModule as DtmBo;
                        if ( dtmBo != null )
                        {
                            // The post-increment takes the current command and advances the index,
                            // which wraps to 0 after the last entry; only the tick holding
                            // m_CmdActive reaches this line.
                            UCPROG1BaseCmd cmd = m_CmdList[m_CurrentCmdIndex++] as UCPROG1BaseCmd;
                            if ( m_CurrentCmdIndex >= m_CmdList.Count )
                            {
                                m_CurrentCmdIndex = 0;
                            }

                            // A refused request will bring no response, so send is cleared, and
                            // the block below then releases m_CmdActive.
                            if ( !comm.TransactionRequest( cmd.GetReadTransaction( comm.CommunicationReference ), dtmBo ) )
                            {
                                send = false;
                            }
                        }
                        else
                        {
                            send = false;
                        }
                    }
                    else
                    {
                        send = false;
                    }
                }
                else
                {
                    send = false;
                }

                // Each failure path ends here; without this release, m_CmdActive would stay set
                // and polling would stop for good.
                if ( !send )
                {
                    lock ( this )
                    {
                        m_CmdActive = false;
                    }
                }
            }
        }

       
        private void OnCmdReadResponse( object source, bool success )
        {
            lock ( this )
            {
                // Any response, successful or not, frees the next tick to send.
                m_CmdActive = false;
            }

        }

        /// <summary>
        /// IDTM_STATE_CHANGED event
        /// </summary>
        /// <param name="oldState"></param>
        /// <param name="newState"></param>
        private void OnStateChange( FDT_STATE oldState, FDT_STATE newState )
        {
            Tracer.TraceIn();

            switch ( newState )
            {
                case FDT_STATE.DATA_INITIALISED:
                    // GUI events are subscribed only when data initialisation follows a
                    // logged-off, logged-on or online state.
                    if ( oldState == FDT_STATE.LOGGED_OFF ||
                         oldState == FDT_STATE.LOGGED_ON ||
                         oldState == FDT_STATE.ONLINE )
                    {
                        m_Dtm.ActiveX.AddDelegate( new DelegateActiveXChange( OnActiveXChange ) );
                    }
                    break;
                case FDT_STATE.CONNECTED:
                    lock ( this )
                    {
                        m_Online = true;
                    }
                    UpdateCyclicTimer();
                    break;
                case FDT_STATE.DISCONNECTED:
                    lock ( this )
                    {
                        // Clearing m_CmdActive here means a response lost in the disconnect cannot
                        // block polling after a reconnect.
                        m_CmdActive = false;
                        m_Online = false;
                    }
                    UpdateCyclicTimer();
                    break;
            }
            Tracer.TraceOut();
        }

        /// <summary>
        /// ActiveX handler
        /// </summary>
        /// <param name="bOpened"></param>
        /// <param name="functionId"></param>
        /// <param name="instanceId"></param>
        public void OnActiveXChange( bool bOpened, int functionId, string instanceId, int nInstances )
        {
            Tracer.TraceIn();
            if ( !bOpened )
            {
                m_GuiCount--;
                if ( m_GuiCount < 0 )
                {
                    // The counter is clamped at zero, so an extra close event cannot drive it
                    // negative.
                    m_GuiCount = 0;
                    UpdateCyclicTimer();
                }
            }
            else
            {
                m_GuiCount++;
                // Only the step from zero to one open GUI calls UpdateCyclicTimer; additional GUIs
                // only raise the count.
                if ( m_GuiCount == 1 )
                {
                    UpdateCyclicTimer();
                }
            }
            Tracer.TraceOut();
        }
    }
}
