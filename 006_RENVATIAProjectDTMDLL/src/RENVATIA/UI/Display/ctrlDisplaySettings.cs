/*
 * Builds a settings panel from grouped labels, radio buttons, text boxes, LEDs and a button, and
 * binds each control to a device variable through its VariableName, the text of a DTM.UDC.VAR enum
 * member. The constructor passes the headline variable name to the base class and calls
 * InitializeComponent, which lays out the controls but leaves every VariableName empty and every
 * CheckValue at 0. The constructor then overwrites those defaults. Only the six radio buttons and
 * the two threshold text boxes subscribe to OnVarChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanmeVik;
using SDKTYPELIBLib;
using LanmeVik.GenericControl;
using SELBERO.DTM.UI.Controls;
using SELBERO.DTM.General;

namespace SELBERO.DTM.UI.Display
{
	/// <summary>
	/// Display control to view and modify the device settings: program,
	/// thresholds, output function and the current signal state.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class ctrlDisplaySettings : ctrlBaseDisplayControl
	{
		#region Private Members
		private BaseLabel lblHeadline;
		/// <summary>
		/// Holds the four program radio buttons, which all share one variable.
		/// </summary>
		private UdcGroupBox frameProgram;
		private BaseRadioButton rdProgram1;
		private BaseRadioButton rdProgram2;
		private BaseRadioButton rdProgram3;
		private BaseRadioButton rdProgram4;
		private UdcGroupBox frameThreshold;
		/// <summary>
		/// Editable threshold box. It accepts at most 4 characters, and the constructor limits it
		/// to integer characters.
		/// </summary>
		private BaseTextBox txtThresholdOn;
		private BaseLabel lblCThresholdOn;
		private BaseTextBox txtThresholdOff;
		private BaseLabel lblCThresholdOff;
		private UdcGroupBox frameOutputFunction;
		private BaseRadioButton rdOutputFunction2;
		private BaseRadioButton rdOutputFunction1;
		private UdcGroupBox frameSignal;
		private ctrlLED ledSignalAir;
		private BaseLabel lblCSignalAir;
		private ctrlLED ledSignalSingleBow;
		private ctrlLED ledSignalDoubleBow;
		private BaseLabel lblCSignalSingleBow;
		private BaseLabel lblCSignalDoubleBow;
		/// <summary>
		/// Read-only measurement output. It is not subscribed to OnVarChanged, so it only displays
		/// its bound variable.
		/// </summary>
		private BaseTextBox txtResult;
		private BaseLabel lblResult;
		private BaseLabel lblAmplitude;
		private BaseTextBox txtAmplitude;
		private BaseButton btFactorySettings;
		#endregion

		//Konstruktor
		#region Public Methods
		/// <summary>
		/// Interface function for the Designer to set the necessary User Control
		/// variables
		/// </summary>
		public ctrlDisplaySettings() :
			base(DTM.UDC.VAR.MenuSettings.ToString(), false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			#region Init Controls
			// These assignments must follow InitializeComponent, because the designer code resets
			// each VariableName to "" and each CheckValue to 0.
			lblHeadline.VariableName =
				DTM.UDC.VAR.MenuSettings.ToString();

			frameProgram.VariableName = DTM.UDC.VAR.VarProgram.ToString();
			// The four buttons bind to the same VarProgram name and get CheckValues 0 to 3, so
			// each one is distinct. For example, rdProgram3 is 2. Without these assignments, all
			// four would keep the designer value 0.
			rdProgram1.VariableName = DTM.UDC.VAR.VarProgram.ToString();
			rdProgram1.CheckValue = 0;
			rdProgram1.OnChanged += new DelegateOnChanged(OnVarChanged);
			rdProgram2.VariableName = DTM.UDC.VAR.VarProgram.ToString();
			rdProgram2.CheckValue = 1;
			rdProgram2.OnChanged += new DelegateOnChanged(OnVarChanged);
			rdProgram3.VariableName = DTM.UDC.VAR.VarProgram.ToString();
			rdProgram3.CheckValue = 2;
			rdProgram3.OnChanged += new DelegateOnChanged(OnVarChanged);
			rdProgram4.VariableName = DTM.UDC.VAR.VarProgram.ToString();
			rdProgram4.CheckValue = 3;
			rdProgram4.OnChanged += new DelegateOnChanged(OnVarChanged);

			frameThreshold.VariableName = DTM.UDC.VAR.LabelThreshold.ToString();

			lblCThresholdOn.VariableName = DTM.UDC.VAR.VarThresholdOnPlusHysUI.ToString();
			txtThresholdOn.VariableName = DTM.UDC.VAR.VarThresholdOnPlusHysUI.ToString();
			// Replaces the designer's empty ValidCharacters with the shared integer-character set.
			txtThresholdOn.ValidCharacters = GeneralConsts.CVALIDINTCHARS;
			txtThresholdOn.OnChanged += new DelegateOnChanged(OnVarChanged);

			lblCThresholdOff.VariableName = DTM.UDC.VAR.VarThresholdOffUI.ToString();
			txtThresholdOff.VariableName = DTM.UDC.VAR.VarThresholdOffUI.ToString();
			txtThresholdOff.ValidCharacters = GeneralConsts.CVALIDINTCHARS;
			txtThresholdOff.OnChanged += new DelegateOnChanged(OnVarChanged);

			frameOutputFunction.VariableName = DTM.UDC.VAR.VarOutputFunction.ToString();
			// The two output-function buttons share VarOutputFunction and are told apart by
			// CheckValue 0 and 1.
			rdOutputFunction1.VariableName = DTM.UDC.VAR.VarOutputFunction.ToString();
			rdOutputFunction1.CheckValue = 0;
			rdOutputFunction1.OnChanged += new DelegateOnChanged(OnVarChanged);
			rdOutputFunction2.VariableName = DTM.UDC.VAR.VarOutputFunction.ToString();
			rdOutputFunction2.CheckValue = 1;
			rdOutputFunction2.OnChanged += new DelegateOnChanged(OnVarChanged);

			frameSignal.VariableName = DTM.UDC.VAR.VarSignal.ToString();
			// The amplitude and result boxes and their labels get only a variable name. No change
			// handler is attached, since they are read-only.
			lblAmplitude.VariableName =
				DTM.UDC.VAR.VarMeasurementAmplitude.ToString();
			txtAmplitude.VariableName =
				DTM.UDC.VAR.VarMeasurementAmplitude.ToString();
			lblResult.VariableName =
				DTM.UDC.VAR.VarMeasurementResult.ToString();
			txtResult.VariableName =
				DTM.UDC.VAR.VarMeasurementResult.ToString();
			// Each LED and its caption label bind to the same variable, so both follow the same
			// value.
			ledSignalAir.VariableName = DTM.UDC.VAR.VarDeviceFunctionAccepted.ToString();
			lblCSignalAir.VariableName = DTM.UDC.VAR.VarDeviceFunctionAccepted.ToString();
			ledSignalSingleBow.VariableName =
				DTM.UDC.VAR.VarDeviceFunctionSingle.ToString();
			lblCSignalSingleBow.VariableName =
				DTM.UDC.VAR.VarDeviceFunctionSingle.ToString();
			ledSignalDoubleBow.VariableName =
				DTM.UDC.VAR.VarDeviceFunctionDouble.ToString();
			lblCSignalDoubleBow.VariableName =
				DTM.UDC.VAR.VarDeviceFunctionDouble.ToString();
			// The factory-settings button gets only a variable name here. Its click handling is
			// not wired in this class.
			btFactorySettings.VariableName = DTM.UDC.VAR.VarResetFactory.ToString();

			#endregion // Init Controls

		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it stays null and this branch
			// disposes nothing. The base Dispose still runs in both cases.
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}


		#endregion

		#region Private Methods
		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHeadline = new LanmeVik.GenericControl.BaseLabel();
			this.lblCSignalAir = new LanmeVik.GenericControl.BaseLabel();
			this.frameProgram = new SELBERO.DTM.UI.Controls.UdcGroupBox();
			this.rdProgram4 = new LanmeVik.GenericControl.BaseRadioButton();
			this.rdProgram3 = new LanmeVik.GenericControl.BaseRadioButton();
			this.rdProgram2 = new LanmeVik.GenericControl.BaseRadioButton();
			this.rdProgram1 = new LanmeVik.GenericControl.BaseRadioButton();
			this.frameThreshold = new SELBERO.DTM.UI.Controls.UdcGroupBox();
			this.txtThresholdOff = new LanmeVik.GenericControl.BaseTextBox();
			this.lblCThresholdOff = new LanmeVik.GenericControl.BaseLabel();
			this.txtThresholdOn = new LanmeVik.GenericControl.BaseTextBox();
			this.lblCThresholdOn = new LanmeVik.GenericControl.BaseLabel();
			this.frameOutputFunction = new SELBERO.DTM.UI.Controls.UdcGroupBox();
			this.rdOutputFunction2 = new LanmeVik.GenericControl.BaseRadioButton();
			this.rdOutputFunction1 = new LanmeVik.GenericControl.BaseRadioButton();
			this.frameSignal = new SELBERO.DTM.UI.Controls.UdcGroupBox();
			this.lblAmplitude = new LanmeVik.GenericControl.BaseLabel();
			this.txtAmplitude = new LanmeVik.GenericControl.BaseTextBox();
			this.lblResult = new LanmeVik.GenericControl.BaseLabel();
			this.txtResult = new LanmeVik.GenericControl.BaseTextBox();
			this.ledSignalAir = new SELBERO.DTM.UI.Controls.ctrlLED();
			this.ledSignalSingleBow = new SELBERO.DTM.UI.Controls.ctrlLED();
			this.ledSignalDoubleBow = new SELBERO.DTM.UI.Controls.ctrlLED();
			this.lblCSignalSingleBow = new LanmeVik.GenericControl.BaseLabel();
			this.lblCSignalDoubleBow = new LanmeVik.GenericControl.BaseLabel();
			this.btFactorySettings = new LanmeVik.GenericControl.BaseButton();
			this.frameProgram.SuspendLayout();
			this.frameThreshold.SuspendLayout();
			this.frameOutputFunction.SuspendLayout();
			this.frameSignal.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeadline
			// 
			this.lblHeadline.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblHeadline.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeadline.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblHeadline.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblHeadline.Location = new System.Drawing.Point(12, 12);
			this.lblHeadline.Name = "lblHeadline";
			this.lblHeadline.Size = new System.Drawing.Size(524, 24);
			this.lblHeadline.Supplement = "";
			this.lblHeadline.TabIndex = 10;
			this.lblHeadline.Text = "#Settings#";
			this.lblHeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHeadline.UseValidity = true;
			this.lblHeadline.VariableName = "";
			this.lblHeadline.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// lblCSignalAir
			// 
			this.lblCSignalAir.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblCSignalAir.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblCSignalAir.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblCSignalAir.Location = new System.Drawing.Point(428, 228);
			this.lblCSignalAir.Name = "lblCSignalAir";
			this.lblCSignalAir.Size = new System.Drawing.Size(108, 16);
			this.lblCSignalAir.Supplement = "";
			this.lblCSignalAir.TabIndex = 81;
			this.lblCSignalAir.Text = "#SignalAir#";
			this.lblCSignalAir.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCSignalAir.UseValidity = true;
			this.lblCSignalAir.VariableName = "";
			this.lblCSignalAir.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// frameProgram
			// 
			this.frameProgram.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.frameProgram.Controls.Add(this.rdProgram4);
			this.frameProgram.Controls.Add(this.rdProgram3);
			this.frameProgram.Controls.Add(this.rdProgram2);
			this.frameProgram.Controls.Add(this.rdProgram1);
			this.frameProgram.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.frameProgram.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.frameProgram.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.frameProgram.Location = new System.Drawing.Point(12, 52);
			this.frameProgram.Name = "frameProgram";
			this.frameProgram.Size = new System.Drawing.Size(514, 52);
			this.frameProgram.TabIndex = 105;
			this.frameProgram.TabStop = false;
			this.frameProgram.Text = "#Programm#";
			this.frameProgram.UseValidity = true;
			this.frameProgram.VariableName = "";
			this.frameProgram.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// rdProgram4
			// 
			this.rdProgram4.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.rdProgram4.CheckValue = 0;
			this.rdProgram4.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.ValueEnum;
			this.rdProgram4.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdProgram4.Location = new System.Drawing.Point(420, 24);
			this.rdProgram4.Name = "rdProgram4";
			this.rdProgram4.Size = new System.Drawing.Size(48, 16);
			this.rdProgram4.TabIndex = 3;
			this.rdProgram4.Text = "#4#";
			this.rdProgram4.UseValidity = true;
			this.rdProgram4.VariableName = "";
			// 
			// rdProgram3
			// 
			this.rdProgram3.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.rdProgram3.CheckValue = 0;
			this.rdProgram3.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.ValueEnum;
			this.rdProgram3.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdProgram3.Location = new System.Drawing.Point(292, 24);
			this.rdProgram3.Name = "rdProgram3";
			this.rdProgram3.Size = new System.Drawing.Size(48, 16);
			this.rdProgram3.TabIndex = 2;
			this.rdProgram3.Text = "#3#";
			this.rdProgram3.UseValidity = true;
			this.rdProgram3.VariableName = "";
			// 
			// rdProgram2
			// 
			this.rdProgram2.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.rdProgram2.CheckValue = 0;
			this.rdProgram2.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.ValueEnum;
			this.rdProgram2.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdProgram2.Location = new System.Drawing.Point(156, 24);
			this.rdProgram2.Name = "rdProgram2";
			this.rdProgram2.Size = new System.Drawing.Size(48, 16);
			this.rdProgram2.TabIndex = 1;
			this.rdProgram2.Text = "#2#";
			this.rdProgram2.UseValidity = true;
			this.rdProgram2.VariableName = "";
			// 
			// rdProgram1
			// 
			this.rdProgram1.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.rdProgram1.CheckValue = 0;
			this.rdProgram1.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.ValueEnum;
			this.rdProgram1.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdProgram1.Location = new System.Drawing.Point(16, 24);
			this.rdProgram1.Name = "rdProgram1";
			this.rdProgram1.Size = new System.Drawing.Size(48, 16);
			this.rdProgram1.TabIndex = 0;
			this.rdProgram1.Text = "#1#";
			this.rdProgram1.UseValidity = true;
			this.rdProgram1.VariableName = "";
			// 
			// frameThreshold
			// 
			this.frameThreshold.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.frameThreshold.Controls.Add(this.txtThresholdOff);
			this.frameThreshold.Controls.Add(this.lblCThresholdOff);
			this.frameThreshold.Controls.Add(this.txtThresholdOn);
			this.frameThreshold.Controls.Add(this.lblCThresholdOn);
			this.frameThreshold.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.frameThreshold.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.frameThreshold.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.frameThreshold.Location = new System.Drawing.Point(12, 112);
			this.frameThreshold.Name = "frameThreshold";
			this.frameThreshold.Size = new System.Drawing.Size(514, 52);
			this.frameThreshold.TabIndex = 106;
			this.frameThreshold.TabStop = false;
			this.frameThreshold.Text = "#Threshold#";
			this.frameThreshold.UseValidity = true;
			this.frameThreshold.VariableName = "";
			this.frameThreshold.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// txtThresholdOff
			// 
			this.txtThresholdOff.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.txtThresholdOff.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.txtThresholdOff.Location = new System.Drawing.Point(420, 20);
			this.txtThresholdOff.MaxLength = 4;
			this.txtThresholdOff.Name = "txtThresholdOff";
			this.txtThresholdOff.ReadOnlyBackColor = System.Drawing.Color.Empty;
			this.txtThresholdOff.Size = new System.Drawing.Size(61, 20);
			this.txtThresholdOff.TabIndex = 103;
			this.txtThresholdOff.Text = "";
			this.txtThresholdOff.UseValidity = true;
			this.txtThresholdOff.ValidationVariableName = "";
			this.txtThresholdOff.ValidCharacters = "";
			this.txtThresholdOff.VariableName = "";
			// 
			// lblCThresholdOff
			// 
			this.lblCThresholdOff.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblCThresholdOff.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblCThresholdOff.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblCThresholdOff.Location = new System.Drawing.Point(252, 16);
			this.lblCThresholdOff.Name = "lblCThresholdOff";
			this.lblCThresholdOff.Size = new System.Drawing.Size(164, 28);
			this.lblCThresholdOff.Supplement = "";
			this.lblCThresholdOff.TabIndex = 104;
			this.lblCThresholdOff.Text = "#ThresholdOff#";
			this.lblCThresholdOff.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblCThresholdOff.UseValidity = true;
			this.lblCThresholdOff.VariableName = "";
			this.lblCThresholdOff.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// txtThresholdOn
			// 
			this.txtThresholdOn.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.txtThresholdOn.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.txtThresholdOn.Location = new System.Drawing.Point(156, 20);
			this.txtThresholdOn.MaxLength = 4;
			this.txtThresholdOn.Name = "txtThresholdOn";
			this.txtThresholdOn.ReadOnlyBackColor = System.Drawing.Color.Empty;
			this.txtThresholdOn.Size = new System.Drawing.Size(60, 20);
			this.txtThresholdOn.TabIndex = 101;
			this.txtThresholdOn.Text = "";
			this.txtThresholdOn.UseValidity = true;
			this.txtThresholdOn.ValidationVariableName = "";
			this.txtThresholdOn.ValidCharacters = "";
			this.txtThresholdOn.VariableName = "";
			// 
			// lblCThresholdOn
			// 
			this.lblCThresholdOn.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblCThresholdOn.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblCThresholdOn.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblCThresholdOn.Location = new System.Drawing.Point(8, 16);
			this.lblCThresholdOn.Name = "lblCThresholdOn";
			this.lblCThresholdOn.Size = new System.Drawing.Size(144, 28);
			this.lblCThresholdOn.Supplement = "";
			this.lblCThresholdOn.TabIndex = 102;
			this.lblCThresholdOn.Text = "#ThresholdOn#";
			this.lblCThresholdOn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblCThresholdOn.UseValidity = true;
			this.lblCThresholdOn.VariableName = "";
			this.lblCThresholdOn.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// frameOutputFunction
			// 
			this.frameOutputFunction.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.frameOutputFunction.Controls.Add(this.rdOutputFunction2);
			this.frameOutputFunction.Controls.Add(this.rdOutputFunction1);
			this.frameOutputFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.frameOutputFunction.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.frameOutputFunction.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.frameOutputFunction.Location = new System.Drawing.Point(12, 172);
			this.frameOutputFunction.Name = "frameOutputFunction";
			this.frameOutputFunction.Size = new System.Drawing.Size(514, 52);
			this.frameOutputFunction.TabIndex = 107;
			this.frameOutputFunction.TabStop = false;
			this.frameOutputFunction.Text = "#OutputFunction#";
			this.frameOutputFunction.UseValidity = true;
			this.frameOutputFunction.VariableName = "";
			this.frameOutputFunction.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// rdOutputFunction2
			// 
			this.rdOutputFunction2.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.rdOutputFunction2.CheckValue = 0;
			this.rdOutputFunction2.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.ValueEnum;
			this.rdOutputFunction2.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdOutputFunction2.Location = new System.Drawing.Point(156, 24);
			this.rdOutputFunction2.Name = "rdOutputFunction2";
			this.rdOutputFunction2.Size = new System.Drawing.Size(124, 20);
			this.rdOutputFunction2.TabIndex = 1;
			this.rdOutputFunction2.Text = "#OutputFunction2#";
			this.rdOutputFunction2.UseValidity = true;
			this.rdOutputFunction2.VariableName = "";
			// 
			// rdOutputFunction1
			// 
			this.rdOutputFunction1.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.rdOutputFunction1.CheckValue = 0;
			this.rdOutputFunction1.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.ValueEnum;
			this.rdOutputFunction1.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdOutputFunction1.Location = new System.Drawing.Point(16, 24);
			this.rdOutputFunction1.Name = "rdOutputFunction1";
			this.rdOutputFunction1.Size = new System.Drawing.Size(124, 20);
			this.rdOutputFunction1.TabIndex = 0;
			this.rdOutputFunction1.Text = "#OutputFunction1#";
			this.rdOutputFunction1.UseValidity = true;
			this.rdOutputFunction1.VariableName = "";
			// 
			// frameSignal
			// 
			this.frameSignal.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.frameSignal.Controls.Add(this.lblAmplitude);
			this.frameSignal.Controls.Add(this.txtAmplitude);
			this.frameSignal.Controls.Add(this.lblResult);
			this.frameSignal.Controls.Add(this.txtResult);
			this.frameSignal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.frameSignal.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.frameSignal.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.frameSignal.Location = new System.Drawing.Point(12, 232);
			this.frameSignal.Name = "frameSignal";
			this.frameSignal.Size = new System.Drawing.Size(388, 52);
			this.frameSignal.TabIndex = 108;
			this.frameSignal.TabStop = false;
			this.frameSignal.Text = "#Signal#";
			this.frameSignal.UseValidity = true;
			this.frameSignal.VariableName = "";
			this.frameSignal.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// lblAmplitude
			// 
			this.lblAmplitude.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblAmplitude.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblAmplitude.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblAmplitude.Location = new System.Drawing.Point(12, 16);
			this.lblAmplitude.Name = "lblAmplitude";
			this.lblAmplitude.Size = new System.Drawing.Size(96, 28);
			this.lblAmplitude.Supplement = "";
			this.lblAmplitude.TabIndex = 112;
			this.lblAmplitude.Text = "#ThresholdOff#";
			this.lblAmplitude.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblAmplitude.UseValidity = true;
			this.lblAmplitude.VariableName = "";
			this.lblAmplitude.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// txtAmplitude
			// 
			this.txtAmplitude.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.txtAmplitude.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.txtAmplitude.Location = new System.Drawing.Point(112, 20);
			this.txtAmplitude.MaxLength = 32;
			this.txtAmplitude.Name = "txtAmplitude";
			this.txtAmplitude.ReadOnly = true;
			this.txtAmplitude.ReadOnlyBackColor = System.Drawing.Color.Empty;
			this.txtAmplitude.Size = new System.Drawing.Size(80, 20);
			this.txtAmplitude.TabIndex = 111;
			this.txtAmplitude.TabStop = false;
			this.txtAmplitude.Text = "";
			this.txtAmplitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtAmplitude.UseValidity = true;
			this.txtAmplitude.ValidationVariableName = "";
			this.txtAmplitude.ValidCharacters = "";
			this.txtAmplitude.VariableName = "";
			// 
			// lblResult
			// 
			this.lblResult.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblResult.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblResult.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblResult.Location = new System.Drawing.Point(204, 16);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(96, 28);
			this.lblResult.Supplement = "";
			this.lblResult.TabIndex = 110;
			this.lblResult.Text = "#ThresholdOff#";
			this.lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblResult.UseValidity = true;
			this.lblResult.VariableName = "";
			this.lblResult.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// txtResult
			// 
			this.txtResult.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.txtResult.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.txtResult.Location = new System.Drawing.Point(304, 20);
			this.txtResult.MaxLength = 32;
			this.txtResult.Name = "txtResult";
			this.txtResult.ReadOnly = true;
			this.txtResult.ReadOnlyBackColor = System.Drawing.Color.Empty;
			this.txtResult.Size = new System.Drawing.Size(80, 20);
			this.txtResult.TabIndex = 109;
			this.txtResult.TabStop = false;
			this.txtResult.Text = "";
			this.txtResult.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtResult.UseValidity = true;
			this.txtResult.ValidationVariableName = "";
			this.txtResult.ValidCharacters = "";
			this.txtResult.VariableName = "";
			// 
			// ledSignalAir
			// 
			this.ledSignalAir.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.ledSignalAir.BackColor = System.Drawing.Color.Transparent;
			this.ledSignalAir.DrawBorder = true;
			this.ledSignalAir.FixColor = SELBERO.DTM.UI.Controls.ctrlLED.TLedColor.ledNone;
			this.ledSignalAir.GradientFill = true;
			this.ledSignalAir.GrayTransparent = false;
			this.ledSignalAir.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.ledSignalAir.Location = new System.Drawing.Point(404, 228);
			this.ledSignalAir.Name = "ledSignalAir";
			this.ledSignalAir.Rectangular = false;
			this.ledSignalAir.Size = new System.Drawing.Size(16, 16);
			this.ledSignalAir.TabIndex = 109;
			this.ledSignalAir.UseValidity = true;
			this.ledSignalAir.VariableName = "";
			// 
			// ledSignalSingleBow
			// 
			this.ledSignalSingleBow.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.ledSignalSingleBow.BackColor = System.Drawing.Color.Transparent;
			this.ledSignalSingleBow.DrawBorder = true;
			this.ledSignalSingleBow.FixColor = SELBERO.DTM.UI.Controls.ctrlLED.TLedColor.ledNone;
			this.ledSignalSingleBow.GradientFill = true;
			this.ledSignalSingleBow.GrayTransparent = false;
			this.ledSignalSingleBow.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.ledSignalSingleBow.Location = new System.Drawing.Point(404, 248);
			this.ledSignalSingleBow.Name = "ledSignalSingleBow";
			this.ledSignalSingleBow.Rectangular = false;
			this.ledSignalSingleBow.Size = new System.Drawing.Size(16, 16);
			this.ledSignalSingleBow.TabIndex = 110;
			this.ledSignalSingleBow.UseValidity = true;
			this.ledSignalSingleBow.VariableName = "";
			// 
			// ledSignalDoubleBow
			// 
			this.ledSignalDoubleBow.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.ledSignalDoubleBow.BackColor = System.Drawing.Color.Transparent;
			this.ledSignalDoubleBow.DrawBorder = true;
			this.ledSignalDoubleBow.FixColor = SELBERO.DTM.UI.Controls.ctrlLED.TLedColor.ledNone;
			this.ledSignalDoubleBow.GradientFill = true;
			this.ledSignalDoubleBow.GrayTransparent = false;
			this.ledSignalDoubleBow.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.ledSignalDoubleBow.Location = new System.Drawing.Point(404, 268);
			this.ledSignalDoubleBow.Name = "ledSignalDoubleBow";
			this.ledSignalDoubleBow.Rectangular = false;
			this.ledSignalDoubleBow.Size = new System.Drawing.Size(16, 16);
			this.ledSignalDoubleBow.TabIndex = 111;
			this.ledSignalDoubleBow.UseValidity = true;
			this.ledSignalDoubleBow.VariableName = "";
			// 
			// lblCSignalSingleBow
			// 
			this.lblCSignalSingleBow.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblCSignalSingleBow.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblCSignalSingleBow.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblCSignalSingleBow.Location = new System.Drawing.Point(428, 248);
			this.lblCSignalSingleBow.Name = "lblCSignalSingleBow";
			this.lblCSignalSingleBow.Size = new System.Drawing.Size(108, 16);
			this.lblCSignalSingleBow.Supplement = "";
			this.lblCSignalSingleBow.TabIndex = 112;
			this.lblCSignalSingleBow.Text = "#SignalSingleBow#";
			this.lblCSignalSingleBow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCSignalSingleBow.UseValidity = true;
			this.lblCSignalSingleBow.VariableName = "";
			this.lblCSignalSingleBow.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// lblCSignalDoubleBow
			// 
			this.lblCSignalDoubleBow.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.lblCSignalDoubleBow.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblCSignalDoubleBow.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblCSignalDoubleBow.Location = new System.Drawing.Point(428, 268);
			this.lblCSignalDoubleBow.Name = "lblCSignalDoubleBow";
			this.lblCSignalDoubleBow.Size = new System.Drawing.Size(108, 16);
			this.lblCSignalDoubleBow.Supplement = "";
			this.lblCSignalDoubleBow.TabIndex = 113;
			this.lblCSignalDoubleBow.Text = "#SignalDoubleBow#";
			this.lblCSignalDoubleBow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCSignalDoubleBow.UseValidity = true;
			this.lblCSignalDoubleBow.VariableName = "";
			this.lblCSignalDoubleBow.WriteValueMode = LanmeVik.enumWriteValueMode.UseContainerSetting;
			// 
			// btFactorySettings
			// 
			this.btFactorySettings.AccessType = ((SDKTYPELIBLib.enumSDKAccessType)(SDKTYPELIBLib.enumSDKAccessType.LABEL_READONLY|SDKTYPELIBLib.enumSDKAccessType.NOTIFY_ONLY|SDKTYPELIBLib.enumSDKAccessType.COM_WRITE|SDKTYPELIBLib.enumSDKAccessType.UI_WRITE));
			this.btFactorySettings.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.btFactorySettings.Location = new System.Drawing.Point(400, 296);
			this.btFactorySettings.Name = "btFactorySettings";
			this.btFactorySettings.Size = new System.Drawing.Size(132, 24);
			this.btFactorySettings.TabIndex = 114;
			this.btFactorySettings.Text = "#FactorySettings#";
			this.btFactorySettings.UseValidity = true;
			this.btFactorySettings.UseValueColor = false;
			this.btFactorySettings.ValueColor = System.Drawing.Color.Empty;
			this.btFactorySettings.VariableName = "";
			// 
			// ctrlDisplaySettings
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.btFactorySettings);
			this.Controls.Add(this.lblCSignalDoubleBow);
			this.Controls.Add(this.lblCSignalSingleBow);
			this.Controls.Add(this.ledSignalDoubleBow);
			this.Controls.Add(this.ledSignalSingleBow);
			this.Controls.Add(this.ledSignalAir);
			this.Controls.Add(this.frameSignal);
			this.Controls.Add(this.frameOutputFunction);
			this.Controls.Add(this.frameThreshold);
			this.Controls.Add(this.frameProgram);
			this.Controls.Add(this.lblCSignalAir);
			this.Controls.Add(this.lblHeadline);
			this.Name = "ctrlDisplaySettings";
			this.Size = new System.Drawing.Size(536, 414);
			this.frameProgram.ResumeLayout(false);
			this.frameThreshold.ResumeLayout(false);
			this.frameOutputFunction.ResumeLayout(false);
			this.frameSignal.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		#endregion
	}
}
