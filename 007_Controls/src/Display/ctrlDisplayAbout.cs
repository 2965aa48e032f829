/*
 * Builds a fixed-layout about panel on ctrlBaseDisplayControl with the logo turned off. It shows a
 * headline, three caption/value label pairs, static text and a link label. Public properties bind
 * each headline or pair to one variable name, and clicking the link opens the link label's own
 * text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanmeVik;
using LanmeVik.GenericControl;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace SELBERO.DTM.UI.Display
{
  /// <summary>
  /// Summary description for ctrlDisplayAbout.
  /// </summary>
  [ComVisible(false)]
  public class ctrlDisplayAbout : ctrlBaseDisplayControl
  {
    private BaseLabel baseLabel1;
    private BaseLabel baseLabel2;
    private BaseLabel lblCDevice;
    private BaseLabel lblDevice;
    private BaseLabel lblCDtmVersion;
    private BaseLabel lblDtmVersion;
    private BaseLabel lblCBuildDate;
    private BaseLabel lblBuildDate;
    private BaseLabel lblMenuDtmInformation;
    private LinkLabel lblLinkPF;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public ctrlDisplayAbout() : this("") {}

    /// <summary>
    /// Passes false as showlogo, so OnPaint in the base never draws the logo, whatever the overlap
    /// check decides.
    /// </summary>
    public ctrlDisplayAbout(string displayname) 
      : base(displayname, false) 
    {
      // create controls
      InitializeComponent();

      // assign value label types
      lblDevice.LabelType = EnumBaseLabelType.Value;
      // This must run after InitializeComponent, which creates the labels and sets each one to
      // Label type; only the right-hand value labels are switched to Value here.
      lblDtmVersion.LabelType = EnumBaseLabelType.Value;
      lblBuildDate.LabelType = EnumBaseLabelType.Value;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      // The base Dispose runs after this class's components are released, and it also disposes the
      // logo bitmap.
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.baseLabel1 = new LanmeVik.GenericControl.BaseLabel();
      this.baseLabel2 = new LanmeVik.GenericControl.BaseLabel();
      this.lblMenuDtmInformation = new LanmeVik.GenericControl.BaseLabel();
      this.lblCDevice = new LanmeVik.GenericControl.BaseLabel();
      this.lblDevice = new LanmeVik.GenericControl.BaseLabel();
      this.lblCDtmVersion = new LanmeVik.GenericControl.BaseLabel();
      this.lblDtmVersion = new LanmeVik.GenericControl.BaseLabel();
      this.lblCBuildDate = new LanmeVik.GenericControl.BaseLabel();
      this.lblBuildDate = new LanmeVik.GenericControl.BaseLabel();
      this.lblLinkPF = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // baseLabel1
      // 
      this.baseLabel1.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.baseLabel1.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.baseLabel1.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.baseLabel1.Location = new System.Drawing.Point(156, 160);
      this.baseLabel1.Name = "baseLabel1";
      this.baseLabel1.Size = new System.Drawing.Size(268, 20);
      this.baseLabel1.Supplement = "";
      this.baseLabel1.TabIndex = 12;
      this.baseLabel1.Text = "© Example Devices GmbH";
      this.baseLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.baseLabel1.UseValidity = true;
      this.baseLabel1.VariableName = "";
      this.baseLabel1.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // baseLabel2
      // 
      this.baseLabel2.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.baseLabel2.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.baseLabel2.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.baseLabel2.Location = new System.Drawing.Point(156, 184);
      this.baseLabel2.Name = "baseLabel2";
      this.baseLabel2.Size = new System.Drawing.Size(268, 20);
      this.baseLabel2.Supplement = "";
      this.baseLabel2.TabIndex = 13;
      this.baseLabel2.Text = "Service: +00-000-000-0000";
      this.baseLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.baseLabel2.UseValidity = true;
      this.baseLabel2.VariableName = "";
      this.baseLabel2.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblMenuDtmInformation
      // 
      this.lblMenuDtmInformation.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblMenuDtmInformation.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblMenuDtmInformation.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblMenuDtmInformation.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblMenuDtmInformation.Location = new System.Drawing.Point(12, 8);
      this.lblMenuDtmInformation.Name = "lblMenuDtmInformation";
      this.lblMenuDtmInformation.Size = new System.Drawing.Size(252, 23);
      this.lblMenuDtmInformation.Supplement = "";
      this.lblMenuDtmInformation.TabIndex = 83;
      this.lblMenuDtmInformation.Text = "#DtmInformatio#";
      this.lblMenuDtmInformation.UseValidity = true;
      this.lblMenuDtmInformation.VariableName = "";
      this.lblMenuDtmInformation.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblCDevice
      // 
      this.lblCDevice.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblCDevice.BackColor = System.Drawing.Color.Transparent;
      this.lblCDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCDevice.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblCDevice.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblCDevice.Location = new System.Drawing.Point(28, 40);
      this.lblCDevice.Name = "lblCDevice";
      this.lblCDevice.Size = new System.Drawing.Size(120, 20);
      this.lblCDevice.Supplement = "";
      this.lblCDevice.TabIndex = 85;
      this.lblCDevice.Text = "#Device#";
      this.lblCDevice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblCDevice.UseValidity = true;
      this.lblCDevice.VariableName = "";
      this.lblCDevice.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblDevice
      // 
      this.lblDevice.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblDevice.BackColor = System.Drawing.Color.Transparent;
      this.lblDevice.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDevice.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblDevice.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblDevice.Location = new System.Drawing.Point(156, 40);
      this.lblDevice.Name = "lblDevice";
      this.lblDevice.Size = new System.Drawing.Size(192, 20);
      this.lblDevice.Supplement = "";
      this.lblDevice.TabIndex = 84;
      this.lblDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblDevice.UseValidity = true;
      this.lblDevice.VariableName = "";
      this.lblDevice.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblCDtmVersion
      // 
      this.lblCDtmVersion.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblCDtmVersion.BackColor = System.Drawing.Color.Transparent;
      this.lblCDtmVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCDtmVersion.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblCDtmVersion.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblCDtmVersion.Location = new System.Drawing.Point(28, 68);
      this.lblCDtmVersion.Name = "lblCDtmVersion";
      this.lblCDtmVersion.Size = new System.Drawing.Size(120, 20);
      this.lblCDtmVersion.Supplement = "";
      this.lblCDtmVersion.TabIndex = 87;
      this.lblCDtmVersion.Text = "#DtmVersion#";
      this.lblCDtmVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblCDtmVersion.UseValidity = true;
      this.lblCDtmVersion.VariableName = "";
      this.lblCDtmVersion.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblDtmVersion
      // 
      this.lblDtmVersion.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblDtmVersion.BackColor = System.Drawing.Color.Transparent;
      this.lblDtmVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblDtmVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDtmVersion.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblDtmVersion.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblDtmVersion.Location = new System.Drawing.Point(156, 68);
      this.lblDtmVersion.Name = "lblDtmVersion";
      this.lblDtmVersion.Size = new System.Drawing.Size(192, 20);
      this.lblDtmVersion.Supplement = "";
      this.lblDtmVersion.TabIndex = 86;
      this.lblDtmVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblDtmVersion.UseValidity = true;
      this.lblDtmVersion.VariableName = "";
      this.lblDtmVersion.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblCBuildDate
      // 
      this.lblCBuildDate.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblCBuildDate.BackColor = System.Drawing.Color.Transparent;
      this.lblCBuildDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCBuildDate.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblCBuildDate.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblCBuildDate.Location = new System.Drawing.Point(28, 96);
      this.lblCBuildDate.Name = "lblCBuildDate";
      this.lblCBuildDate.Size = new System.Drawing.Size(120, 20);
      this.lblCBuildDate.Supplement = "";
      this.lblCBuildDate.TabIndex = 89;
      this.lblCBuildDate.Text = "#BuildDate#";
      this.lblCBuildDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblCBuildDate.UseValidity = true;
      this.lblCBuildDate.VariableName = "";
      this.lblCBuildDate.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblBuildDate
      // 
      this.lblBuildDate.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
      this.lblBuildDate.BackColor = System.Drawing.Color.Transparent;
      this.lblBuildDate.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblBuildDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblBuildDate.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
      this.lblBuildDate.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
      this.lblBuildDate.Location = new System.Drawing.Point(156, 96);
      this.lblBuildDate.Name = "lblBuildDate";
      this.lblBuildDate.Size = new System.Drawing.Size(192, 20);
      this.lblBuildDate.Supplement = "";
      this.lblBuildDate.TabIndex = 88;
      this.lblBuildDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblBuildDate.UseValidity = true;
      this.lblBuildDate.VariableName = "";
      this.lblBuildDate.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
      // 
      // lblLinkPF
      // 
      this.lblLinkPF.BackColor = System.Drawing.Color.Transparent;
      this.lblLinkPF.Location = new System.Drawing.Point(156, 208);
      this.lblLinkPF.Name = "lblLinkPF";
      this.lblLinkPF.Size = new System.Drawing.Size(268, 23);
      this.lblLinkPF.TabIndex = 90;
      this.lblLinkPF.TabStop = true;
      this.lblLinkPF.Text = "http://www.vendor.example";
      this.lblLinkPF.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblLinkPF.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLinkPF_LinkClicked);
      // 
      // ctrlDisplayAbout
      // 
      this.Controls.Add(this.lblLinkPF);
      this.Controls.Add(this.lblCBuildDate);
      this.Controls.Add(this.lblBuildDate);
      this.Controls.Add(this.lblCDtmVersion);
      this.Controls.Add(this.lblDtmVersion);
      this.Controls.Add(this.lblCDevice);
      this.Controls.Add(this.lblDevice);
      this.Controls.Add(this.lblMenuDtmInformation);
      this.Controls.Add(this.baseLabel2);
      this.Controls.Add(this.baseLabel1);
      this.Name = "ctrlDisplayAbout";
      this.Size = new System.Drawing.Size(506, 306);
      this.ResumeLayout(false);

    }
    #endregion

    private void lblLinkPF_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // The link label's text goes straight to the shell; any failure to start it is swallowed,
        // so a click never throws out of the UI event.
        Process.Start(lblLinkPF.Text);
      }
      catch { }
    }

    #region Properties
    public string VariableHeadline
    {
      get { return lblMenuDtmInformation.VariableName; }
      set
      {
        lblMenuDtmInformation.VariableName = value;
      }
    }
    public string VariableDevice
    {
      // The setter always gives the caption and value labels the same name, so reading the caption
      // label is enough.
      get { return lblCDevice.VariableName; }
      set
      {
        lblCDevice.VariableName = value;
        lblDevice.VariableName = value;
      }
    }
    public string VariableVersion
    {
      get { return lblCDtmVersion.VariableName; }
      set
      {
        lblCDtmVersion.VariableName = value;
        lblDtmVersion.VariableName = value;
      }
    }
    public string VariableBuildDate
    {
      get { return lblCBuildDate.VariableName; }
      set
      {
        lblCBuildDate.VariableName = value;
        lblBuildDate.VariableName = value;
      }
    }
    #endregion
  }
}
