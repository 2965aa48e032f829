/*
 * A WinForms panel that lists device identity values: vendor, device type, device functions, order
 * number and software version, each as a caption label beside a read-only text box. The designer
 * code builds and places the controls with empty variable names, and the constructor then binds
 * each control to a VAR entry by name. The user-specific section (its heading, the tag label and
 * the tag box) and groupBox1 are created but start hidden.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SELBERO.DTM.UDC;
using LanmeVik;
using LanmeVik.GenericControl;
using System.Runtime.InteropServices;

namespace SELBERO.DTM.UI.Display
{
	/// <summary>
	/// Summary description for DisplayDeviceInfo.
	/// </summary>
	[ComVisible(false)]
	public class ctrlDisplayDeviceInfo : ctrlBaseDisplayControl
	{
        #region Designer-Generated Code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private BaseLabel lblCVendor;
        private BaseTextBox txtVendor;
        private BaseTextBox txtDeviceType;
        private BaseLabel lblCDeviceType;
        private BaseTextBox txtDeviceFunctions;
        private BaseLabel lblCDeviceFunctions;
        private BaseTextBox txtOrderNumber;
        private BaseLabel lblCOrderNumber;
        /// <summary>
        /// groupBox1, the user-specific heading and both tag controls are set Visible = false in
        /// the designer, so only the identity rows show.
        /// </summary>
        private GroupBox groupBox1;
        private BaseLabel lblMenuUserSpecificInfo;        
        private BaseTextBox txtTag;        
        private BaseLabel lblCTag;

        private BaseTextBox txtSoftwareVersion;
        private BaseLabel lblCSoftwareVersion;
        private BaseLabel lblMenuSensorInformation;   
        #endregion

        public ctrlDisplayDeviceInfo()
            // for Frames or Screens with Links to other Instances of this Screen objName should be changed by something unique
            : base(SELBERO.DTM.UDC.VAR.MenuOverview.ToString(), false)
        {
            // This must run first: it creates every control and sets each VariableName to "", so
            // assigning names earlier would hit null fields or be overwritten.
            InitializeComponent();
            lblMenuSensorInformation.VariableName = SELBERO.DTM.UDC.VAR.LabelSensorInfo.ToString();
            // Each caption label and its text box get the same variable name, so the caption and
            // the value refer to one variable.
            lblCVendor.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceManufacturer.ToString();
            txtVendor.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceManufacturer.ToString();
            lblCDeviceType.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceType.ToString();
            txtDeviceType.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceType.ToString();
            lblCDeviceFunctions.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceFunction.ToString();
            txtDeviceFunctions.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceFunction.ToString();
            lblCOrderNumber.VariableName = SELBERO.DTM.UDC.VAR.VarDevicePartNumber.ToString();
            txtOrderNumber.VariableName = SELBERO.DTM.UDC.VAR.VarDevicePartNumber.ToString();

            lblCSoftwareVersion.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceSoftwareVersion.ToString();
            txtSoftwareVersion.VariableName = SELBERO.DTM.UDC.VAR.VarDeviceSoftwareVersion.ToString();

            lblMenuUserSpecificInfo.VariableName = SELBERO.DTM.UDC.VAR.LabelUserSpecificInfo.ToString();
            lblCTag.VariableName = SELBERO.DTM.UDC.VAR.VarTag.ToString();
            txtTag.VariableName = SELBERO.DTM.UDC.VAR.VarTag.ToString();
            // Only the tag box is hooked to OnVarChanged, and it is the only text box the designer
            // leaves editable.
            txtTag.OnChanged += new DelegateOnChanged(this.OnVarChanged);
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose; base.Dispose runs in both
			// cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Vom Designer generierter Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMenuSensorInformation = new LanmeVik.GenericControl.BaseLabel();
            this.lblCVendor = new LanmeVik.GenericControl.BaseLabel();
            this.txtVendor = new LanmeVik.GenericControl.BaseTextBox();
            this.txtDeviceType = new LanmeVik.GenericControl.BaseTextBox();
            this.lblCDeviceType = new LanmeVik.GenericControl.BaseLabel();
            this.txtDeviceFunctions = new LanmeVik.GenericControl.BaseTextBox();
            this.lblCDeviceFunctions = new LanmeVik.GenericControl.BaseLabel();
            this.txtOrderNumber = new LanmeVik.GenericControl.BaseTextBox();
            this.lblCOrderNumber = new LanmeVik.GenericControl.BaseLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblMenuUserSpecificInfo = new LanmeVik.GenericControl.BaseLabel();
            this.txtTag = new LanmeVik.GenericControl.BaseTextBox();
            this.lblCTag = new LanmeVik.GenericControl.BaseLabel();
            this.txtSoftwareVersion = new LanmeVik.GenericControl.BaseTextBox();
            this.lblCSoftwareVersion = new LanmeVik.GenericControl.BaseLabel();
            this.SuspendLayout();
            // 
            // lblMenuSensorInformation
            // 
            this.lblMenuSensorInformation.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblMenuSensorInformation.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMenuSensorInformation.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblMenuSensorInformation.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblMenuSensorInformation.Location = new System.Drawing.Point(12, 12);
            this.lblMenuSensorInformation.Name = "lblMenuSensorInformation";
            this.lblMenuSensorInformation.Size = new System.Drawing.Size(344, 23);
            this.lblMenuSensorInformation.Supplement = "";
            this.lblMenuSensorInformation.TabIndex = 6;
            this.lblMenuSensorInformation.Text = "#MenuSensorInformation#";
            this.lblMenuSensorInformation.UseValidity = true;
            this.lblMenuSensorInformation.VariableName = "";
            this.lblMenuSensorInformation.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // lblCVendor
            // 
            this.lblCVendor.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblCVendor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCVendor.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblCVendor.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblCVendor.Location = new System.Drawing.Point(36, 44);
            this.lblCVendor.Name = "lblCVendor";
            this.lblCVendor.Size = new System.Drawing.Size(136, 20);
            this.lblCVendor.Supplement = "";
            this.lblCVendor.TabIndex = 1;
            this.lblCVendor.Text = "#Vendor#";
            this.lblCVendor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCVendor.UseValidity = true;
            this.lblCVendor.VariableName = "";
            this.lblCVendor.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // txtVendor
            // 
            this.txtVendor.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.txtVendor.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.txtVendor.Location = new System.Drawing.Point(176, 44);
            this.txtVendor.MaxLength = 32;
            this.txtVendor.Name = "txtVendor";
            this.txtVendor.ReadOnly = true;
            this.txtVendor.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.txtVendor.Size = new System.Drawing.Size(176, 20);
            this.txtVendor.TabIndex = 5;
            this.txtVendor.TabStop = false;
            this.txtVendor.Text = "";
            this.txtVendor.UseValidity = true;
            this.txtVendor.ValidationVariableName = "";
            this.txtVendor.ValidCharacters = "";
            this.txtVendor.VariableName = "";
            // 
            // txtDeviceType
            // 
            this.txtDeviceType.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.txtDeviceType.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.txtDeviceType.Location = new System.Drawing.Point(176, 68);
            this.txtDeviceType.MaxLength = 32;
            this.txtDeviceType.Name = "txtDeviceType";
            this.txtDeviceType.ReadOnly = true;
            this.txtDeviceType.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.txtDeviceType.Size = new System.Drawing.Size(176, 20);
            this.txtDeviceType.TabIndex = 9;
            this.txtDeviceType.TabStop = false;
            this.txtDeviceType.Text = "";
            this.txtDeviceType.UseValidity = true;
            this.txtDeviceType.ValidationVariableName = "";
            this.txtDeviceType.ValidCharacters = "";
            this.txtDeviceType.VariableName = "";
            // 
            // lblCDeviceType
            // 
            this.lblCDeviceType.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblCDeviceType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCDeviceType.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblCDeviceType.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblCDeviceType.Location = new System.Drawing.Point(36, 68);
            this.lblCDeviceType.Name = "lblCDeviceType";
            this.lblCDeviceType.Size = new System.Drawing.Size(136, 20);
            this.lblCDeviceType.Supplement = "";
            this.lblCDeviceType.TabIndex = 8;
            this.lblCDeviceType.Text = "#DeviceType#";
            this.lblCDeviceType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCDeviceType.UseValidity = true;
            this.lblCDeviceType.VariableName = "";
            this.lblCDeviceType.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // txtDeviceFunctions
            // 
            this.txtDeviceFunctions.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.txtDeviceFunctions.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.txtDeviceFunctions.Location = new System.Drawing.Point(176, 92);
            this.txtDeviceFunctions.MaxLength = 32;
            this.txtDeviceFunctions.Name = "txtDeviceFunctions";
            this.txtDeviceFunctions.ReadOnly = true;
            this.txtDeviceFunctions.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.txtDeviceFunctions.Size = new System.Drawing.Size(176, 20);
            this.txtDeviceFunctions.TabIndex = 11;
            this.txtDeviceFunctions.TabStop = false;
            this.txtDeviceFunctions.Text = "";
            this.txtDeviceFunctions.UseValidity = true;
            this.txtDeviceFunctions.ValidationVariableName = "";
            this.txtDeviceFunctions.ValidCharacters = "";
            this.txtDeviceFunctions.VariableName = "";
            // 
            // lblCDeviceFunctions
            // 
            this.lblCDeviceFunctions.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblCDeviceFunctions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCDeviceFunctions.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblCDeviceFunctions.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblCDeviceFunctions.Location = new System.Drawing.Point(36, 92);
            this.lblCDeviceFunctions.Name = "lblCDeviceFunctions";
            this.lblCDeviceFunctions.Size = new System.Drawing.Size(136, 20);
            this.lblCDeviceFunctions.Supplement = "";
            this.lblCDeviceFunctions.TabIndex = 10;
            this.lblCDeviceFunctions.Text = "#DeviceFunctions#";
            this.lblCDeviceFunctions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCDeviceFunctions.UseValidity = true;
            this.lblCDeviceFunctions.VariableName = "";
            this.lblCDeviceFunctions.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // txtOrderNumber
            // 
            this.txtOrderNumber.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.txtOrderNumber.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.txtOrderNumber.Location = new System.Drawing.Point(176, 116);
            this.txtOrderNumber.MaxLength = 32;
            this.txtOrderNumber.Name = "txtOrderNumber";
            this.txtOrderNumber.ReadOnly = true;
            this.txtOrderNumber.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.txtOrderNumber.Size = new System.Drawing.Size(176, 20);
            this.txtOrderNumber.TabIndex = 13;
            this.txtOrderNumber.TabStop = false;
            this.txtOrderNumber.Text = "";
            this.txtOrderNumber.UseValidity = true;
            this.txtOrderNumber.ValidationVariableName = "";
            this.txtOrderNumber.ValidCharacters = "";
            this.txtOrderNumber.VariableName = "";
            // 
            // lblCOrderNumber
            // 
            this.lblCOrderNumber.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblCOrderNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCOrderNumber.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblCOrderNumber.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblCOrderNumber.Location = new System.Drawing.Point(36, 116);
            this.lblCOrderNumber.Name = "lblCOrderNumber";
            this.lblCOrderNumber.Size = new System.Drawing.Size(136, 20);
            this.lblCOrderNumber.Supplement = "";
            this.lblCOrderNumber.TabIndex = 12;
            this.lblCOrderNumber.Text = "#OrderNumber#";
            this.lblCOrderNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCOrderNumber.UseValidity = true;
            this.lblCOrderNumber.VariableName = "";
            this.lblCOrderNumber.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Location = new System.Drawing.Point(8, 168);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(340, 4);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            this.groupBox1.Visible = false;
            // 
            // lblMenuUserSpecificInfo
            // 
            this.lblMenuUserSpecificInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblMenuUserSpecificInfo.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMenuUserSpecificInfo.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblMenuUserSpecificInfo.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblMenuUserSpecificInfo.Location = new System.Drawing.Point(12, 188);
            this.lblMenuUserSpecificInfo.Name = "lblMenuUserSpecificInfo";
            this.lblMenuUserSpecificInfo.Size = new System.Drawing.Size(344, 23);
            this.lblMenuUserSpecificInfo.Supplement = "";
            this.lblMenuUserSpecificInfo.TabIndex = 27;
            this.lblMenuUserSpecificInfo.Text = "#MenuUserSpecificInfo#";
            this.lblMenuUserSpecificInfo.UseValidity = false;
            this.lblMenuUserSpecificInfo.VariableName = "";
            this.lblMenuUserSpecificInfo.Visible = false;
            this.lblMenuUserSpecificInfo.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // txtTag
            // 
            this.txtTag.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.txtTag.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.txtTag.Location = new System.Drawing.Point(176, 220);
            this.txtTag.MaxLength = 32;
            this.txtTag.Name = "txtTag";
            this.txtTag.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.txtTag.Size = new System.Drawing.Size(176, 20);
            this.txtTag.TabIndex = 2;
            this.txtTag.TabStop = false;
            this.txtTag.Text = "";
            this.txtTag.UseValidity = false;
            this.txtTag.ValidationVariableName = "";
            this.txtTag.ValidCharacters = "";
            this.txtTag.VariableName = "";
            this.txtTag.Visible = false;
            // 
            // lblCTag
            // 
            this.lblCTag.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblCTag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCTag.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblCTag.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblCTag.Location = new System.Drawing.Point(32, 220);
            this.lblCTag.Name = "lblCTag";
            this.lblCTag.Size = new System.Drawing.Size(136, 20);
            this.lblCTag.Supplement = "";
            this.lblCTag.TabIndex = 28;
            this.lblCTag.Text = "#Tag#";
            this.lblCTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCTag.UseValidity = false;
            this.lblCTag.VariableName = "";
            this.lblCTag.Visible = false;
            this.lblCTag.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // txtSoftwareVersion
            // 
            this.txtSoftwareVersion.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.txtSoftwareVersion.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.txtSoftwareVersion.Location = new System.Drawing.Point(176, 140);
            this.txtSoftwareVersion.MaxLength = 32;
            this.txtSoftwareVersion.Name = "txtSoftwareVersion";
            this.txtSoftwareVersion.ReadOnly = true;
            this.txtSoftwareVersion.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.txtSoftwareVersion.Size = new System.Drawing.Size(176, 20);
            this.txtSoftwareVersion.TabIndex = 39;
            this.txtSoftwareVersion.TabStop = false;
            this.txtSoftwareVersion.Text = "";
            this.txtSoftwareVersion.UseValidity = true;
            this.txtSoftwareVersion.ValidationVariableName = "";
            this.txtSoftwareVersion.ValidCharacters = "";
            this.txtSoftwareVersion.VariableName = "";
            // 
            // lblCSoftwareVersion
            // 
            this.lblCSoftwareVersion.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
            this.lblCSoftwareVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCSoftwareVersion.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
            this.lblCSoftwareVersion.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
            this.lblCSoftwareVersion.Location = new System.Drawing.Point(36, 140);
            this.lblCSoftwareVersion.Name = "lblCSoftwareVersion";
            this.lblCSoftwareVersion.Size = new System.Drawing.Size(136, 20);
            this.lblCSoftwareVersion.Supplement = "";
            this.lblCSoftwareVersion.TabIndex = 38;
            this.lblCSoftwareVersion.Text = "#SoftwareVersion#";
            this.lblCSoftwareVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCSoftwareVersion.UseValidity = true;
            this.lblCSoftwareVersion.VariableName = "";
            this.lblCSoftwareVersion.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
            // 
            // ctrlDisplayDeviceInfo
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.txtSoftwareVersion);
            this.Controls.Add(this.txtTag);
            this.Controls.Add(this.txtOrderNumber);
            this.Controls.Add(this.txtDeviceFunctions);
            this.Controls.Add(this.txtDeviceType);
            this.Controls.Add(this.txtVendor);
            this.Controls.Add(this.lblCSoftwareVersion);
            this.Controls.Add(this.lblCTag);
            this.Controls.Add(this.lblMenuUserSpecificInfo);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblCOrderNumber);
            this.Controls.Add(this.lblCDeviceFunctions);
            this.Controls.Add(this.lblCDeviceType);
            this.Controls.Add(this.lblCVendor);
            this.Controls.Add(this.lblMenuSensorInformation);
            this.Name = "ctrlDisplayDeviceInfo";
            this.Size = new System.Drawing.Size(360, 250);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
