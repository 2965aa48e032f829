/*
 * Business object for a UC-PROG1 device. OnInitializeDataset creates the RTC variables and the
 * print menu tree, registers every protocol command in a table keyed by command code, and builds
 * the cyclic reader from the QR, QA and QF commands. WriteGUIValue turns some GUI writes into
 * transaction requests with this object as callback. Their replies come back through
 * OnTransactionResponse, which hands each reply to the command with the same code. The
 * factory-reset flow shares m_UploadAfterResetFactorySettings between the dialog in WriteGUIValue
 * and the follow-up upload in OnTransactionResponse.
 */
using System.Collections;

using CWBaseDefinitions;
using CWGenericBase;

using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.General;
using SELBERO.DTM.Printing;
using SELBERO.DTM.UCPROG1;
using SELBERO.DTM.Cmds;
using SELBERO.DTM.UI.Forms;

namespace SELBERO.DTM.UDC
{
	/// <summary>
	/// Summary description for DtmBo.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DtmBo : BaseBo, ITransactionCallback
	{
		#region members
		/// <summary>
		/// Maps a UCPROG1CMD code to its command object. It is filled only in OnInitializeDataset
		/// and read by GetCmd.
		/// </summary>
		private Hashtable								m_CmdList = null;
		/// <summary>
		/// Commands read back in the upload after a factory reset, in registration order.
		/// </summary>
		private ArrayList								m_UpDownloadCmdList = null;
		/// <summary>
		/// Created last in OnInitializeDataset, with QR as its first command and QA and QF as the
		/// further ones.
		/// </summary>
		private	DtmCyclicDataReader						m_CyclicDataReader = null;
		/// <summary>
		/// Set as the out value of frmFactorySettings.ShowDialog. When true, a successful XPR reply
		/// triggers the upload of device values.
		/// </summary>
		bool											m_UploadAfterResetFactorySettings = false;
		#endregion

		#region construction
		public DtmBo(string datapath) : base(datapath) 
		{
			m_CmdList = new Hashtable();
			m_UpDownloadCmdList = new ArrayList();
		}
		#endregion

		#region commands
		/// <summary>
		/// Hashtable.Add throws ArgumentException on a duplicate code, so each command code may be
		/// registered once. In that case the command is not added to the up/download list either.
		/// </summary>
		private void AddCmd(UCPROG1BaseCmd cmd, bool updownloadflag)
		{
			m_CmdList.Add(cmd.Cmd, cmd);
			if (updownloadflag)
				m_UpDownloadCmdList.Add(cmd);
		}

		/// <summary>
		/// Returns the command so callers can set timeouts or ResetOnError after registration.
		/// </summary>
		private UCPROG1BaseCmd AddStringCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag)
		{
			UCPROG1BaseCmd retVal;
			retVal = new UCPROG1StringCmd(this, cmd, (int) var);
			AddCmd(retVal, updownloadflag);
			return retVal;
		}

		private UCPROG1BaseCmd AddStringCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag, int writetimeout)
		{
			UCPROG1BaseCmd retVal;
			retVal = AddStringCmd(cmd, var, updownloadflag);
			retVal.WriteTimeout = writetimeout;
			return retVal;
		}

		/// <summary>
		/// The SCA and SCX commands use this overload with write timeout 0 and read timeout -1.
		/// </summary>
		private UCPROG1BaseCmd AddStringCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag, int writetimeout, int readtimeout)
		{
			UCPROG1BaseCmd retVal;
			retVal = AddStringCmd(cmd, var, updownloadflag);
			retVal.WriteTimeout = writetimeout;
			retVal.ReadTimeout = readtimeout;
			return retVal;
		}

		private void AddFixedStringCmd(UCPROG1CMD cmd, VAR var, string template, bool leftpad, bool updownloadflag)
		{
			AddCmd(new UCPROG1FixedStringCmd(this, cmd, (int) var, template, leftpad), updownloadflag);
		}

		private void AddFloatCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag)
		{
			AddCmd(new UCPROG1FloatCmd(this, cmd, (int) var), updownloadflag);
		}

		private void AddFloatNECmd(UCPROG1CMD cmd, VAR var, bool updownloadflag)
		{
			AddCmd(new UCPROG1FloatNECmd(this, cmd, (int) var), updownloadflag);
		}

		private void AddFODCmd(UCPROG1CMD cmd, VAR var, VAR varon, VAR varoff, bool updownloadflag)
		{
			AddCmd(new UCPROG1FODCmd(this, cmd, (int) var, (int) varon, (int) varoff), updownloadflag);
		}

		private void AddIntCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag)
		{
			AddCmd(new UCPROG1IntCmd(this, cmd, (int) var), updownloadflag);
		}

		private void AddIntListCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag, params int[] vars)
		{
			AddCmd(new UCPROG1IntListCmd(this, cmd, (int) var, vars), updownloadflag);
		}

		private void AddEnumItemCmd(UCPROG1CMD cmd, VAR var, bool updownloadflag, string cmditem, params string[] cmditems)
		{
			AddCmd(new UCPROG1EnumItemCmd(this, cmd, (int) var, cmditem, cmditems), updownloadflag);
		}

		/// <summary>
		/// Action commands are always registered with the up/download flag false, so they are never
		/// read back in the upload.
		/// </summary>
		private void AddActionCmd(UCPROG1CMD cmd, string successmsg, string failmsg)
		{
			AddCmd(new UCPROG1ActionCmd(this, cmd, successmsg, failmsg), false);
		}
		#endregion

		#region events
		/// <summary>
		/// Registered as the change callback of both VarThresholdOn and VarThresholdHys, so either
		/// change rebuilds both UI strings. Example: On 100 and Hys 20 give VarThresholdOffUI "100"
		/// and VarThresholdOnPlusHysUI "120".
		/// </summary>
		public void OnThresholdChanged(CWGenericDataType Changed)
		{
			Tracer.TraceIn();
			int ThresholdOn = GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VAR.VarThresholdOn).Int;
			int ThresholdHys = GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VAR.VarThresholdHys).Int;
			GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VAR.VarThresholdOffUI).Value = ThresholdOn.ToString();
			GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VAR.VarThresholdOnPlusHysUI).Value = (ThresholdOn + ThresholdHys).ToString();
			Tracer.TraceOut();
		}
		#endregion

		#region objects
		/// <summary>
		/// Order matters here: variables first, then the print tree, then the commands. The cyclic
		/// reader comes last because it needs cmdmresult, cmdmampl and cmdqf already set.
		/// </summary>
		protected override void OnInitializeDataset(DeviceDescription.DeviceDesription devdesc)
		{
			Tracer.TraceIn();
			AddObjectInt((int) VAR.VarDeviceManufacturer, DtmConsts.CDEV_COMPANY, "");
			AddObjectInt((int) VAR.VarDeviceType, devdesc.DevicePicture, "");
			AddObjectInt((int) VAR.VarDeviceFunction, 0, "");
			AddObjectInt((int) VAR.VarDevicePartNumber, 0, "");
			AddObjectInt((int) VAR.VarMeasurementResult, 0, "");
			AddObjectInt((int) VAR.VarMeasurementAmplitude, 0, "");
			AddObjectInt((int) VAR.VarDeviceSoftwareVersion, "1.0.0.1", "");
			AddObjectInt((int) VAR.VarDtmBuildDate, DtmConsts.CDEV_DATE.ToShortDateString(), "");
			// Fixed values from constants or the device description; they are read-only and never
			// persisted.
			AddObjectInt((int) VAR.VarDtmVersion, DtmConsts.CDEV_VERSION, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly);
			AddObjectInt((int) VAR.VarTag, "", "");
			AddObjectInt((int) VAR.VarDeviceManufacturerUI, "Example Sensors GmbH", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly);
			AddObjectInt((int) VAR.VarDeviceName, devdesc.DeviceName, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly);
			AddObjectInt((int) VAR.VarDeviceDescription, GetLangString(VAR.LabelDeviceDescription.ToString(), ""), "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly);
			AddObjectInt((int) VAR.VarDeviceDescriptionUI, "-/-", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly, false, false, "-/-");
			AddObjectInt((int) VAR.VarDeviceFunctionUI, "-/-", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly, false, false, "-/-");
			AddObjectInt((int) VAR.VarTagUI, "", "", PERSISTENT.PERSISTENT_ALWAYS, true, new ObjectChanged(OnTagChanged), false);
			AddObjectInt((int) VAR.VarProgramShow, "", "", PERSISTENT.PERSISTENT_NEVER, true);
			AddObjectInt((int) VAR.VarProgram, 0, "", PERSISTENT.PERSISTENT_ALWAYS, true, null, true);
			AddObjectInt((int) VAR.VarThresholdOffUI, "-/-", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly, false, false, "-/-");
			AddObjectInt((int) VAR.VarThresholdOnPlusHysUI, "-/-", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly, false, false, "-/-");
			// Read-only and not persisted; their change callback keeps the derived threshold UI
			// strings in step.
			AddObjectInt((int) VAR.VarThresholdOn, 0, "", PERSISTENT.PERSISTENT_NEVER, true, new ObjectChanged(this.OnThresholdChanged), enumReadOnlyHandling.ReadOnly);
			AddObjectInt((int) VAR.VarThresholdHys, 0, "", PERSISTENT.PERSISTENT_NEVER, true, new ObjectChanged(this.OnThresholdChanged), enumReadOnlyHandling.ReadOnly);
			AddObjectInt((int) VAR.VarThresholdOff, 0, "", PERSISTENT.PERSISTENT_ALWAYS, true, null, true);
			AddObjectInt((int) VAR.VarThresholdOnPlusHys, 0, "", PERSISTENT.PERSISTENT_ALWAYS, true, null, true);
			AddObjectInt((int) VAR.VarThresholdOnUI, "-/-", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly, false, false, "-/-");
			AddObjectInt((int) VAR.VarThresholdHysUI, "-/-", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnly, false, false, "-/-");
			// These three variables are the targets of the QF command, which sets them to 1, 2 or
			// 5, or to 0.
			AddObjectInt((int) VAR.VarDeviceFunctionAccepted, 0, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnlyOffline, false, false, 0);
			AddObjectInt((int) VAR.VarDeviceFunctionSingle, 0, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnlyOffline, false, false, 0);
			AddObjectInt((int) VAR.VarDeviceFunctionDouble, 0, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnlyOffline, false, false, 0);
			AddObjectInt((int) VAR.VarResetFactory, 0, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadWrite);
			AddObjectInt((int) VAR.VarOutputFunction, "", "");
			AddObjectInt((int) VAR.VarOnOffProcData, 0, "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnlyOffline, false, false, null);
			AddObjectInt((int) VAR.VarProcessData, "", "", PERSISTENT.PERSISTENT_NEVER, true, null, enumReadOnlyHandling.ReadOnlyOffline, false, false, "");
			AddObjectInt((int) VAR.VarOutputFunctionUI, 0, "", PERSISTENT.PERSISTENT_ALWAYS, true, null, enumReadOnlyHandling.ReadWrite);
			AddObjectInt((int) VAR.VarResetDtmToDefaults, 0, "", PERSISTENT.PERSISTENT_NEVER, true);

			PrintRootMenu PRM;
			PrintMenu PM1, PM2, PM3;
			UCPROG1BaseCmd cmd;
			UCPROG1BaseCmd cmdmresult;
			UCPROG1BaseCmd cmdmampl;
			UCPROG1BaseCmd cmdqf;
			// Builds Overview under the root, with sensor info, user info, Parameter > Settings
			// and About > display information. PM2 and PM3 are reused for each submenu after it is
			// attached.
			PRM = new PrintRootMenu(Tracer, VAR.MenuParameter.ToString());
			PM1 = null;
			PM2 = null;
			PM3 = null;
			AddPrintMenu(PRM);

			{
				PM1 = new PrintMenu(Tracer, VAR.MenuOverview.ToString());
				PRM.AddSubNode(PM1);
				{
					PM3 = new PrintMenu(Tracer, VAR.LabelSensorInfo.ToString());
					PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceManufacturer.ToString()));
					PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceType.ToString()));
					PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceFunction.ToString()));
					PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDevicePartNumber.ToString()));
					PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceSoftwareVersion.ToString()));
					PM1.AddSubNode(PM3);
				}
				{
					PM3 = new PrintMenu(Tracer, VAR.LabelUserSpecificInfo.ToString());
					PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarTag.ToString()));
					PM1.AddSubNode(PM3);
				}
				{
					PM2 = new PrintMenu(Tracer, VAR.MenuParameter.ToString());
					PM1.AddSubNode(PM2);
					{
						PM3 = new PrintMenu(Tracer, VAR.MenuSettings.ToString());
						PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarProgram.ToString()));
						PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarOutputFunction.ToString()));
						PM2.AddSubNode(PM3);
					}
				}
				{
					PM2 = new PrintMenu(Tracer, VAR.MenuAbout.ToString());
					PM1.AddSubNode(PM2);
					{
						PM3 = new PrintMenu(Tracer, VAR.LabelDisplayInformation.ToString());
						PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceName.ToString()));
						PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDtmVersion.ToString()));
						PM3.AddSubNode(new PrintVariable(Tracer, VAR.VarDtmBuildDate.ToString()));
						PM2.AddSubNode(PM3);
					}
				}
			}

			// Only PT and PS are registered with the up/download flag. SCA and SCX both write
			// VarProcessData and are marked ResetOnError.
			cmd = null;
			cmdmresult = null;
			cmdmampl = null;
			cmdqf = null;
//(READ_COMMAND_RESET_FACTORY_SETTINGS_CMD:60,write)
			AddActionCmd(UCPROG1.UCPROG1CMD.XPR, GeneralConsts.CMSG_RESETTODEFAULTSSUCCESS, GeneralConsts.CMSG_RESETTODEFAULTSFAIL);
//(READ_COMMAND_SOFTWARE_VERSION_CMD:59,read)
			AddStringCmd(UCPROG1.UCPROG1CMD.DA, VAR.VarDeviceSoftwareVersion, false);
//(READ_COMMAND_PART_NUMBER_CMD:4,read)
			AddStringCmd(UCPROG1.UCPROG1CMD.IDP, VAR.VarDevicePartNumber, false);
//(READ_COMMAND_TEACH_ON_POINT_CMD:63,read/write)
			AddIntCmd(UCPROG1.UCPROG1CMD.PD0, VAR.VarThresholdOn, false);
//(READ_COMMAND_TEACH_HYSTERESIS_POINT_CMD:64,read/write)
			AddIntCmd(UCPROG1.UCPROG1CMD.PDH, VAR.VarThresholdHys, false);
//(READ_COMMAND_OUTPUT_FUNCTION_CMD:65,read/write)
			AddEnumItemCmd(UCPROG1.UCPROG1CMD.PT, VAR.VarProgram, true, "1", new string[] { "2", "3", "4" });
//(READ_COMMAND_OPERATING_MODE_CMD:66,read)
			AddIntCmd(UCPROG1.UCPROG1CMD.PS, VAR.VarOutputFunction, true);
//(COMMAND_PROZESS_DATA_OPENING_CMD:61,write),error->reset
			cmd = AddStringCmd(UCPROG1.UCPROG1CMD.SCA, VAR.VarProcessData, false, 0, -1);
			((UCPROG1StringCmd) cmd).ResetOnError = true;
//(COMMAND_PROZESS_DATA_CLOSING_CMD:62,write),error->reset
			cmd = AddStringCmd(UCPROG1.UCPROG1CMD.SCX, VAR.VarProcessData, false, 0, -1);
			((UCPROG1StringCmd) cmd).ResetOnError = true;
//(COMMAND_MEASURE_RESULT_CMD:68,read)
			cmdmresult = AddStringCmd(UCPROG1.UCPROG1CMD.QR, VAR.VarMeasurementResult, false);
//(COMMAND_MEASURE_AMPLITUDE_CMD:67,read)
			cmdmampl = AddStringCmd(UCPROG1.UCPROG1CMD.QA, VAR.VarMeasurementAmplitude, false);
//(READ_COMMAND_DEVICE_FUNCTION_CMD:69,read)
			cmdqf = new UCPROG1QFCmd(this, UCPROG1.UCPROG1CMD.QF, (int) VAR.VarDeviceFunctionAccepted, (int) VAR.VarDeviceFunctionSingle, (int) VAR.VarDeviceFunctionDouble);
			// QF has no Add helper, so it is built directly. Its command object is kept so that it
			// can be passed to the cyclic reader.
			AddCmd(cmdqf, false);

//ENDLESSCYCLIC COMMANDS
			this.m_CyclicDataReader = new DtmCyclicDataReader(this.DTMModule, cmdmresult, new UCPROG1BaseCmd[] { cmdmampl, cmdqf });
			Tracer.TraceOut();
		}
		#endregion

		#region overrides
		/// <summary>
		/// Enum.ToString gives the VAR member name, or the plain number when no member has that
		/// value.
		/// </summary>
		protected override string GetVariableName(int var)
		{
			return ((VAR) var).ToString();
		}

		/// <summary>
		/// After release the command tables are null, so GetCmd and the Add methods must not be
		/// called again.
		/// </summary>
		protected override void OnRelease()
		{
			base.OnRelease ();
			m_CmdList = null;
			m_UpDownloadCmdList = null;			
		}

		/// <summary>
		/// Side effects run only when the base write succeeded. In each case retVal then becomes
		/// the result of the transaction request, or stays true when a dialog is cancelled.
		/// </summary>
		public override bool WriteGUIValue(DATASET enDataSet, int ObjectId, object Value)
		{
			bool retVal = false;
			retVal = base.WriteGUIValue (enDataSet, ObjectId, Value);
			if (retVal)
			{
				string strMsg;
				switch (ObjectId)
				{
						//(VarResetFactory)
					case (int) VAR.VarResetFactory:
						// Cancelling the dialog or answering anything but Yes ends the case
						// without sending XPR.
						if (frmFactorySettings.ShowDialog(out m_UploadAfterResetFactorySettings , (DtmMain) DTMModule) == false)
							break;
						strMsg = GetLangStringMsg(GeneralConsts.CMSG_RESETTODEFAULTS,"");
						if (DTMModule.Dialog.FdtMessageBox(strMsg, MSGBOXTYPE.FDT_QUESTION, MSGBOXBTNGROUP.FDT_YESNO, MSGBOXBTN.NO) != MSGBOXBTN.YES)
							break;
						// The reply arrives in OnTransactionResponse, because this object is the
						// callback.
						retVal = this.CommModule.TransactionRequest(GetCmd(UCPROG1CMD.XPR).GetReadTransaction(CommModule.CommunicationReference), this);
						break;
						//(VarOutputFunctionUI)
					case (int) VAR.VarOutputFunctionUI:
						// The process data display is reset to "-". VarOnOffProcData 0 selects
						// SCA; any other value selects SCX.
						GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VAR.VarProcessData).Value = "-";
						if (GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VAR.VarOnOffProcData).Int == 0)
							retVal = this.CommModule.TransactionRequest(GetCmd(UCPROG1CMD.SCA).GetReadTransaction(CommModule.CommunicationReference), this);
						else 
							retVal = this.CommModule.TransactionRequest(GetCmd(UCPROG1CMD.SCX).GetReadTransaction(CommModule.CommunicationReference), this);
						break;
						//VarResetFactoryDtm 
					case (int) VAR.VarResetDtmToDefaults:
						ResetAllValuesToDefault(GeneralConsts.CMSG_RESETDTMTODEFAULTS);
						break;
				}
			}
			return retVal;
		}
		#endregion

		#region internals
		/// <summary>
		/// Returns the live table, so changes made through it affect GetCmd.
		/// </summary>
		internal Hashtable CmdList
		{
			get { return m_CmdList; }
		}

		internal ArrayList UpDownloadCmdList
		{
			get { return m_UpDownloadCmdList; }
		}

		internal void OnPersistentDataLoaded()
		{
		}

		/// <summary>
		/// Returns null for an unregistered code. WriteGUIValue and the upload call
		/// GetReadTransaction on the result without a check, so XPR, SCA, SCX, PD0 and PDH must be
		/// registered first.
		/// </summary>
		internal UCPROG1BaseCmd GetCmd(UCPROG1CMD cmd)
		{
			UCPROG1BaseCmd retVal = null;
			if (m_CmdList.ContainsKey(cmd))
				retVal = m_CmdList[cmd] as UCPROG1BaseCmd;
			return retVal;
		}
		#endregion

		#region ITransactionCallback Members

		void ITransactionCallback.OnTransactionBlockStateChange(TransactionBlock TBlock, TBLOCK_STATE blockState)
		{
		}

		/// <summary>
		/// Replies that are not UCPROG1TransactionInfo, that carry a communication error, or whose
		/// code has no registered command are dropped silently.
		/// </summary>
		void ITransactionCallback.OnTransactionResponse(BaseTransactionInfo TInfo)
		{
			UCPROG1TransactionInfo ts;
			ts = TInfo as UCPROG1TransactionInfo;
			if (ts == null)
				return;
			if (ts.CommError != enCommError.COMM_ERR_NO_ERROR)
				return;
			UCPROG1BaseCmd cmd = GetCmd(ts.Cmd);
			if (cmd == null)
				return;
			bool res = cmd.OnTransactionResponse(ts);
			// The upload runs only after a successful XPR reply and only when the factory-settings
			// dialog set the flag.
			if (res && cmd.Cmd == UCPROG1CMD.XPR && m_UploadAfterResetFactorySettings)
			{
				TransactionQueue tranqueue = new TransactionQueue();
				// The queue holds the up/download commands in registration order, then PD0 and
				// PDH, which are not in that list. All go as one acyclic service block named
				// "Upload" with a new GUID id.
				for (int i = 0; i < m_UpDownloadCmdList.Count; i++)
				{
					tranqueue.Enqueue((m_UpDownloadCmdList[i] as UCPROG1BaseCmd).GetReadTransaction(CommModule.CommunicationReference));
				}
				tranqueue.Enqueue(GetCmd(UCPROG1CMD.PD0).GetReadTransaction(CommModule.CommunicationReference));
				tranqueue.Enqueue(GetCmd(UCPROG1CMD.PDH).GetReadTransaction(CommModule.CommunicationReference));
				CommModule.TransactionRequest(new TransactionBlock(tranqueue, this, TRANSACTION_TYPE.TRANSACTIONTYPE_SERVICE, TRANSACTION_PRIORITY.TRANSPRIO_ACYCLIC, TBLOCK_ATTRIBUTES.TBA_DEFAULT, System.Guid.NewGuid().ToString(), "Upload"));
			}
		}
		#endregion
	}
}
