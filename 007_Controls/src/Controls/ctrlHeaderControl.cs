/*
 * Draws a 580 by 100 header strip with a device picture, a name label, a description label and a
 * logo loaded from an embedded resource, all over a vertical colour gradient. The constructor
 * loads the logo bitmap before InitializeComponent so that picLogo can show it. The width of that
 * same bitmap also decides whether the logo fits. Device values reach the child controls either as
 * variable names through the three properties or directly through the Set methods. Each resize
 * rechecks the logo's visibility and moves it back to the right edge.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;
using SELBERO.DTM.General;
using LanmeVik.GenericControl;

namespace SELBERO.DTM.UI.Controls
{
	/// <summary>
	/// ctrlHeaderControl zeigt das Header-Controle an und bindet die Sdk-Controls.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ctrlHeaderControl : LanmeVik.GenericControl.BaseControl
	{
		private LanmeVik.GenericControl.BaseLabel lblDeviceName;
		private LanmeVik.GenericControl.BasePictureBox picDevice;
		private LanmeVik.GenericControl.BaseLabel lblDeviceDescription;
		private System.Windows.Forms.PictureBox picLogo;
		private readonly Color CSTARTCOLOR = Color.FromArgb(153, 154, 171);
		private System.ComponentModel.IContainer components = null;
		private Bitmap m_Logo = null;

		public ctrlHeaderControl()
		{
			// The bitmap stays in m_Logo until Dispose. It must exist before
			// UpdateLogoVisibleState runs, because that method reads its width.
			m_Logo = new Bitmap(Assembly.GetAssembly(Type.GetType("SELBERO.DTM.UI.Controls.ctrlHeaderControl")).GetManifestResourceStream("SELBERO.DTM.UI.Resources.headlogo.png"));

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			picLogo.Image = m_Logo;

			// ResizeRedraw repaints the gradient on every size change. Double buffering with all
			// painting in WM_PAINT means the background is not erased in a separate step.
			SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
			SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			UpdateLogoVisibleState();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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
			base.Dispose( disposing );
			// m_Logo is released only on explicit disposal, after the base class has finished.
			if( disposing )
				m_Logo.Dispose();
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.picLogo = new System.Windows.Forms.PictureBox();
			this.lblDeviceName = new LanmeVik.GenericControl.BaseLabel();
			this.picDevice = new LanmeVik.GenericControl.BasePictureBox();
			this.lblDeviceDescription = new LanmeVik.GenericControl.BaseLabel();
			this.SuspendLayout();
			// 
			// picLogo
			// 
			this.picLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picLogo.BackColor = System.Drawing.Color.Transparent;
			this.picLogo.Location = new System.Drawing.Point(404, 0);
			this.picLogo.Name = "picLogo";
			this.picLogo.Size = new System.Drawing.Size(164, 28);
			this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picLogo.TabIndex = 2;
			this.picLogo.TabStop = false;
			// 
			// lblDeviceName
			// 
			this.lblDeviceName.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.lblDeviceName.AutoSize = true;
			this.lblDeviceName.BackColor = System.Drawing.Color.Transparent;
			this.lblDeviceName.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDeviceName.ForeColor = System.Drawing.Color.Black;
			this.lblDeviceName.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Value;
			this.lblDeviceName.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblDeviceName.Location = new System.Drawing.Point(176, 12);
			this.lblDeviceName.Name = "lblDeviceName";
			this.lblDeviceName.Size = new System.Drawing.Size(201, 31);
			this.lblDeviceName.TabIndex = 1;
			this.lblDeviceName.Text = "#DEVICENAME#";
			this.lblDeviceName.UseMnemonic = false;
			this.lblDeviceName.UseValidity = true;
			this.lblDeviceName.VariableName = "";
			// 
			// picDevice
			// 
			this.picDevice.BackColor = System.Drawing.Color.Transparent;
			this.picDevice.Location = new System.Drawing.Point(4, 4);
			this.picDevice.Name = "picDevice";
			this.picDevice.Size = new System.Drawing.Size(48, 84);
			this.picDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picDevice.TabIndex = 3;
			this.picDevice.TabStop = false;
			// 
			// lblDeviceDescription
			// 
			this.lblDeviceDescription.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.lblDeviceDescription.BackColor = System.Drawing.Color.Transparent;
			this.lblDeviceDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDeviceDescription.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblDeviceDescription.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblDeviceDescription.Location = new System.Drawing.Point(176, 64);
			this.lblDeviceDescription.Name = "lblDeviceDescription";
			this.lblDeviceDescription.Size = new System.Drawing.Size(292, 23);
			this.lblDeviceDescription.TabIndex = 0;
			this.lblDeviceDescription.UseValidity = true;
			this.lblDeviceDescription.VariableName = "";
			// 
			// ctrlHeaderControl
			// 
			this.Controls.Add(this.lblDeviceDescription);
			this.Controls.Add(this.picDevice);
			this.Controls.Add(this.lblDeviceName);
			this.Controls.Add(this.picLogo);
			this.Name = "ctrlHeaderControl";
			this.Size = new System.Drawing.Size(580, 100);
			this.ResumeLayout(false);

		}
		#endregion

		private void UpdateLogoVisibleState ()
		{
			// The logo shows only if it fits to the right of the name label. For example, a label
			// at Left 176 and Width 201 with a logo 164 wide gives 541, so the logo appears only
			// when Width exceeds 541.
			picLogo.Visible = ((lblDeviceName.Left + lblDeviceName.Width + m_Logo.Width) < Width);
		}

		public string VariableDeviceName
		{
			get
			{
				return lblDeviceName.VariableName;
			}
			set
			{
				this.lblDeviceName.VariableName = value;
			}
		}

		public string VariableDeviceDescription
		{
			get
			{
				return lblDeviceDescription.VariableName;
			}
			set
			{
				this.lblDeviceDescription.VariableName = value;
			}
		}
		public string VariableDeviceLogo
		{
			get
			{
				return picDevice.VariableName;
			}
			set
			{
				picDevice.VariableName = value;
			}
		}

		/// <summary>
		/// These methods hand values straight to SetValue on the child controls. They do not use
		/// the variable names set through the properties above.
		/// </summary>
		public void SetDeviceLogo (string filename)
		{
			this.picDevice.SetValue(filename);
		}

		public void SetDeviceName (string devicename)
		{
			this.lblDeviceName.SetValue(devicename);
		}

		public void SetDeviceDescription (string description)
		{
			this.lblDeviceDescription.SetValue(description);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateLogoVisibleState();
			// Keeps the logo flush with the right edge at the new width.
			picLogo.Left = Width - picLogo.Width;
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			Rectangle r = new Rectangle(0, 0, Width, Height);
			// Growing the rectangle by one pixel on each side lets the fill overlap the edges. The
			// 90 degree gradient runs from CSTARTCOLOR at the top to the shared default background
			// at the bottom.
			r.Inflate(1, 1);

			// A LinearGradientBrush cannot be built on an empty rectangle, so painting is skipped
			// for a degenerate size.
			if ((r.Width > 0) && (r.Height > 0))

			{
				Color StartColor = this.CSTARTCOLOR;
					
				Color EndColor = UiConsts.CCOLOR_DEFBACKCOLOR;

				float Angle = 90.0F;

				LinearGradientBrush brush = new LinearGradientBrush(r, StartColor,EndColor, Angle);

				pevent.Graphics.FillRectangle(brush, r);
				brush.Dispose();
			}
		}
	} 
}
