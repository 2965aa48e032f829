using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using LanmeVik;
using LanmeVik.Container;

using SELBERO.DTM.UI.Controls;
using SELBERO.DTM.UI.Display;

using Jigfdt.Fdt100;

namespace SELBERO.DTM.UI.Container
{
	/// <summary>
	/// Control containing the measurement display.
	/// </summary>
	/// <remarks>
	/// see also: <b>OnInitialized()</b> <see cref="LanmeVik.GuiControlContainer"/>
	/// </remarks>
	[Guid(DTM.UDC.DtmConsts.CGUI_CLASSID_MEASUREMENT)]
	[ComVisible( true )]
	[ProgId(DTM.UDC.DtmConsts.CGUI_PROGID_MEASUREMENT)]
	public class ctrlMeasurement : CWFDTGuiControlContainer
	{
		#region COM Registration and Unregistration (that's odd, but needed!)
		/// <summary>
	    /// Register the assembly as a DCOM component.
		/// Ensure that the build option <b>Register for COM</b> is selected
		/// in the project's properties. 
		/// </summary>
	    /// <param name="t">Reflection implementation of the <b>Type</b> class.
		/// The type of the <b>Default</b> object that is implemented by the assembly being registered. </param>
        [ComRegisterFunction]
        static void ComRegister(Type t)
		{
			CWFDTGuiConainer.ComRegisterGui(t);
        }
		
        /// <summary>
        /// Unregister the assembly from the DCOM components.
        /// </summary>
        /// <param name="t">Reflection implementation of the <b>Type</b> class.
        /// The type of the <b>Default</b> object that is implemented by the assembly being registered.</param>
        [ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
			CWFDTGuiConainer.ComUnregisterGui(t);
        }
		#endregion

		#region Controls
		private SELBERO.DTM.UI.Controls.ctrlHeaderControl ctrlHeaderControl;
		private SELBERO.DTM.UI.Display.ctrlDisplayProcessData 	ctrlDisplayProcessData;
		#endregion

		#region Members
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor and Destructor
		public ctrlMeasurement() : base(false)
		{
			components = null;
			// This must run before the header bindings, because it creates the header and clears
			// its variable names.
			InitializeComponent();

			this.BackColor = DTM.UDC.DtmConsts.CCOLOR_DEFBACKCOLOR;

			// Link Header control
			ctrlHeaderControl.VariableDeviceDescription = DTM.UDC.VAR.LabelDeviceDescription.ToString();
			// Header fields are bound by enum member name, so the header reads the same ids as the
			// business object.
			ctrlHeaderControl.VariableDeviceName = DTM.UDC.VAR.VarDeviceName.ToString();
			// The logo is looked up through the device type variable.
			ctrlHeaderControl.VariableDeviceLogo = DTM.UDC.VAR.VarDeviceType.ToString();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, never from the finalizer
			// path.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region

		/// <summary>
		/// The process data display is added first, then both controls are moved to child index 0.
		/// This leaves the header docking to the top before the fill display takes the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctrlDisplayProcessData = new SELBERO.DTM.UI.Display.ctrlDisplayProcessData();
			this.SuspendLayout();
			// 
			// ctrlHeaderControl
			// 
			this.ctrlHeaderControl = new SELBERO.DTM.UI.Controls.ctrlHeaderControl();
			this.ctrlHeaderControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.ctrlHeaderControl.Location = new System.Drawing.Point(0, 0);
			this.ctrlHeaderControl.Name = "ctrlHeaderControl";
			this.ctrlHeaderControl.Size = new System.Drawing.Size(456, 100);
			this.ctrlHeaderControl.TabIndex = 0;
			this.ctrlHeaderControl.TabStop = false;
			this.ctrlHeaderControl.VariableDeviceDescription = "";
			this.ctrlHeaderControl.VariableDeviceName = "";
			// 
			// ctrlDisplayProcessData
			// 
			this.ctrlDisplayProcessData.ClipRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.ctrlDisplayProcessData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlDisplayProcessData.Location = new System.Drawing.Point(0, 100);
			this.ctrlDisplayProcessData.Name = "ctrlDisplayProcessData";
			this.ctrlDisplayProcessData.Size = new System.Drawing.Size(456, 268);
			this.ctrlDisplayProcessData.TabIndex = 3;
			this.ctrlDisplayProcessData.TabStop = false;

			// 
			// ctrlMeasurement
			// 
			this.Controls.Add(this.ctrlDisplayProcessData);
			this.Controls.Add(this.ctrlHeaderControl);
			this.Name = "ctrlAbout";
			this.Size = new System.Drawing.Size(456, 372);
			this.Controls.SetChildIndex(this.ctrlHeaderControl, 0);
			this.Controls.SetChildIndex(this.ctrlDisplayProcessData, 0);
			this.ResumeLayout(false);
		}
#endregion

		#region Overrides
		/// <summary>
		/// Fires at the loaded controls.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLoad( EventArgs e )
		{
			// Display loaded content.
			base.OnLoad( e );

			// Display basic controls
			ctrlHeaderControl.Visible = true;
			// Both children are made visible only after base.OnLoad has run.
			ctrlDisplayProcessData.Visible = true;
		}
		#endregion
	}
}
