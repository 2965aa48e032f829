/*
 * Checks that a newly connected device reports the expected ID. GetValidationTransactions returns
 * a queue holding one ID request. Through its ITransactionCallback methods, the class stores the
 * ID reply and then compares it once the block succeeds. On a mismatch it requests a disconnect
 * and raises an error message. ValidateFinished reports the outcome on success, cancellation or
 * failure.
 */
using System;
using System.Runtime.InteropServices;
using CWGenericBase;
using CWBaseDefinitions;
using SELBERO.DTM.General;
using SELBERO.DTM.BusinessObject;

namespace SELBERO.DTM.UCPROG1
{
  [ComVisible(false)]
  public class UCPROG1ConnectValidator : BaseClass, ITransactionCallback
  {
    private enum CONNECTSTATE 
    { 
      IDLE = 0,
      START,
      ACTIVE,
      FINISHED
    }

    public event DelegateUCPROG1ValidateFinished ValidateFinished;

    // ID
    private string m_DeviceId = "";

    /// <summary>
    /// When true, m_DeviceId is a "|"-separated list, and a read ID passes if it contains any
    /// entry. When false, the two IDs must match exactly.
    /// </summary>
    private bool m_DeviceIdSearchMode = false;

    /// <summary>
    /// Set by OnTransactionResponse from the ID reply and compared when the block succeeds.
    /// </summary>
    private string m_ReadDeviceId = "";

    private CWGenericBase.CWBaseDTM m_Dtm = null;

    /// <summary>
    /// Resource label name used to build the invalid-device error text.
    /// </summary>
    private string m_MsgDeviceInvalidVariableName = "";

    public UCPROG1ConnectValidator(CWGenericBase.CWBaseDTM dtm, string deviceid, string msgdeviceinvalidvariablename, bool deviceidsearchmode) : base(dtm.Tracer)
    {
      m_Dtm = dtm;
      m_DeviceId = deviceid;
      m_MsgDeviceInvalidVariableName = msgdeviceinvalidvariablename;
      m_DeviceIdSearchMode = deviceidsearchmode;
    }

    public UCPROG1ConnectValidator(CWGenericBase.CWBaseDTM dtm, string deviceid, string msgdeviceinvalidvariablename)
      : this(dtm, deviceid, msgdeviceinvalidvariablename, false)
    {
    }

    protected override bool Dispose(bool disposing)
    {
      bool ret = false;

      if( disposing ) {
        try {
          ret = true;
        } catch { }
      } else {
        ret = true;
      }

      if( ret ) {
        m_Dtm = null;
      }

      return ret;
    }

    /// <summary>
    /// Returns null once disposed. Otherwise the single ID request uses the current communication
    /// reference of m_Dtm.CommModule, which must be available.
    /// </summary>
    public CWGenericBase.TransactionQueue GetValidationTransactions()
    {
      CWGenericBase.TransactionQueue ret = null;

      if( !IsDisposed ) {
        string commref = m_Dtm.CommModule.CommunicationReference;

        ret = new CWGenericBase.TransactionQueue();

        ret.Enqueue(UCPROG1TransactionInfo.MakeTransaction(commref, UCPROG1CMD.ID));
      }

      return ret;
    }

    void CWGenericBase.ITransactionCallback.OnTransactionBlockStateChange(CWGenericBase.TransactionBlock TBlock, CWBaseDefinitions.TBLOCK_STATE blockState)
    {
      if( !IsDisposed ) {
        if( blockState == TBLOCK_STATE.SUCCESS ) {
          string errorstring = "";

          // In search mode, list "A1|B2" and read ID "XB2Y" pass on the second entry, because
          // containment is enough.
          if( m_DeviceIdSearchMode ) {
            string ids = m_DeviceId;
            errorstring = "Device ID(" + m_ReadDeviceId.ToString() + ") invalid";
            do {
              if( m_ReadDeviceId.IndexOf(UCPROG1ToolFunctions.NextString(ref ids, "|")) >= 0 ) {
                errorstring = "";
                break;
              }
            } while( ids != "" );
          } else {
            if( m_DeviceId != m_ReadDeviceId ) {
              errorstring = "Device ID(" + m_ReadDeviceId.ToString() + ") invalid";
            }
          }

          // Disconnects first, then shows the error. ValidateFinished(false) is still raised
          // below.
          if( errorstring != "" ) {
            string tempMsgLabel = SELBERO.DTM.General.ToolFunctions.GetLabel(m_Dtm.Resource, "", m_MsgDeviceInvalidVariableName, "", m_Dtm.DtmDeviceName + "|" + errorstring, false);

            m_Dtm.CommModule.DisconnectRequest();

            m_Dtm.Events.OnErrorMessage(tempMsgLabel);
          }

          if( ValidateFinished != null ) {
            ValidateFinished(errorstring == "");
          }
        } else if( blockState == TBLOCK_STATE.CANCELLED || blockState == TBLOCK_STATE.FAILED ) {
          // Cancelled or failed blocks report failure with no message, and other block states are
          // ignored.
          if( ValidateFinished != null ) {
            ValidateFinished(false);
          }
        }
      }
    }

    void CWGenericBase.ITransactionCallback.OnTransactionResponse(CWGenericBase.BaseTransactionInfo TInfo)
    {
      if( !IsDisposed && TInfo is UCPROG1TransactionInfo ) {
        UCPROG1TransactionInfo info = TInfo as UCPROG1TransactionInfo;

        UCPROG1CMD cmd = info.Cmd;

        switch( cmd ) {
          case UCPROG1CMD.ID:
            {
              // Only ID replies are kept.
              m_ReadDeviceId = info.CmdResponseData;
              break;
            }
        }

      }
    }
  }

}
