using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

using LanmeVik;
using LanmeVik.Container;

using SDKTYPELIBLib;

using SELBERO.DTM.UI.Display;
using SELBERO.DTM.UI.Controls;


using Jigfdt.Fdt100;

namespace SELBERO.DTM.UI.Container
{
	/// <summary>
	/// Description of the ctrlConfiguration control.
	/// </summary>
	/// <remarks>
	/// see also: <b>OnInitialized()</b> <see cref="LanmeVik.GuiControlContainer"/>
	/// </remarks>
	[Guid(DTM.UDC.DtmConsts.CGUI_CLASSID_CONFIGURATION)]
	[ComVisible(true)]
	[ProgId(DTM.UDC.DtmConsts.CGUI_PROGID_CONFIGURATION)]
	public class ctrlConfiguration : SELBERO.DTM.UI.Controls.ctrlBaseContainerWithTree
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
		#endregion //COM Registration and Unregsitration
		
		#region DtmConfiguration

		private System.ComponentModel.Container components = null;
		
		private SELBERO.DTM.UI.Display.ctrlDisplayAbout ctrlDisplayAbout;
		private SELBERO.DTM.UI.Display.ctrlDisplayDeviceInfo ctrlDisplayDeviceInfo;
		private SELBERO.DTM.UI.Display.ctrlDisplaySettings ctrlDisplaySettiongs;
		private SELBERO.DTM.UI.Display.ctrlDisplayProcessData ctrlDisplayProcessData;

		/// <summary>
		/// Guards FillSelectionTree so the tree entries are added only once, even if OnInitialized
		/// is raised more than once.
		/// </summary>
		private bool m_TreeFilled;

		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Creates a new instance of the <b>ctrlConfiguration</b> class.
		/// </summary>
		public ctrlConfiguration()
		{
			components = null;
			m_TreeFilled = false;
			// This must run before the display bindings below, because it creates the four
			// displays.
			InitializeComponent();
			this.BackColor = DTM.UDC.DtmConsts.CCOLOR_DEFBACKCOLOR;

			//set default send options
			DefaultWriteValueMode = enumWriteValueMode.ExplicitTrigger;

			//display the overall description if no other is selected in the tree
			ctrlDisplayAbout.SetDisplayName( DTM.UDC.VAR.MenuAbout.ToString() );
			// The about display is the page shown when nothing else is selected in the tree.
			ctrlDisplayAbout.VariableHeadline = DTM.UDC.VAR.LabelDisplayInformation.ToString();
			ctrlDisplayAbout.VariableDevice = DTM.UDC.VAR.VarDeviceName.ToString();
			ctrlDisplayAbout.VariableVersion = DTM.UDC.VAR.VarDtmVersion.ToString();
			ctrlDisplayAbout.VariableBuildDate = DTM.UDC.VAR.VarDtmBuildDate.ToString();
			
			//link the header
			SetHeaderVariables( DTM.UDC.VAR.VarDeviceName.ToString(), DTM.UDC.VAR.LabelDeviceDescription.ToString(), DTM.UDC.VAR.VarDeviceType.ToString() );

			//link the buttons
			SetButttonVariables( DTM.UDC.VAR.ButtonClose.ToString(), DTM.UDC.VAR.ButtonApply.ToString(), DTM.UDC.VAR.ButtonDiscard.ToString(), DTM.UDC.VAR.VarResetDtmToDefaults.ToString() );

			// Only these three displays report changes to the container; the about display has no
			// OnChanged subscription.
			ctrlDisplayDeviceInfo.OnChanged += new DelegateOnChanged(OnDisplayChanged);
			ctrlDisplayProcessData.OnChanged += new DelegateOnChanged(OnDisplayChanged);
			ctrlDisplaySettiongs.OnChanged += new DelegateOnChanged(OnDisplayChanged);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
	
		#region Windows Form Designer generated code
		
		/// <summary>
		/// pnlMain is not created here, so the base class must have built it before this runs. All
		/// four displays fill the same panel. The settings and process data displays start hidden,
		/// while the about and device info displays keep the default visibility.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctrlDisplayAbout = new SELBERO.DTM.UI.Display.ctrlDisplayAbout();
			this.ctrlDisplayDeviceInfo = new SELBERO.DTM.UI.Display.ctrlDisplayDeviceInfo();
			this.ctrlDisplayProcessData = new SELBERO.DTM.UI.Display.ctrlDisplayProcessData();
			this.ctrlDisplaySettiongs = new SELBERO.DTM.UI.Display.ctrlDisplaySettings();
			this.pnlMain.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.ctrlDisplaySettiongs);
			this.pnlMain.Controls.Add(this.ctrlDisplayProcessData);
			this.pnlMain.Controls.Add(this.ctrlDisplayDeviceInfo);
			this.pnlMain.Controls.Add(this.ctrlDisplayAbout);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(664, 292);
			// 
			// ctrlDisplayAbout
			// 
			this.ctrlDisplayAbout.ClipRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.ctrlDisplayAbout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlDisplayAbout.Location = new System.Drawing.Point(0, 0);
			this.ctrlDisplayAbout.Name = "ctrlDisplayAbout";
			this.ctrlDisplayAbout.Size = new System.Drawing.Size(664, 292);
			this.ctrlDisplayAbout.TabIndex = 1;
			this.ctrlDisplayAbout.VariableBuildDate = "";
			this.ctrlDisplayAbout.VariableDevice = "";
			this.ctrlDisplayAbout.VariableHeadline = "";
			this.ctrlDisplayAbout.VariableVersion = "";
			// 
			// ctrlDisplayDeviceInfo
			// 
			this.ctrlDisplayDeviceInfo.AutoScroll = true;
			this.ctrlDisplayDeviceInfo.ClipRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.ctrlDisplayDeviceInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlDisplayDeviceInfo.Location = new System.Drawing.Point(0, 0);
			this.ctrlDisplayDeviceInfo.Name = "ctrlDisplayDeviceInfo";
			this.ctrlDisplayDeviceInfo.Size = new System.Drawing.Size(664, 292);
			this.ctrlDisplayDeviceInfo.TabIndex = 2;
			// 
			// ctrlDisplayProcessData
			// 
			this.ctrlDisplayProcessData.AutoScroll = true;
			this.ctrlDisplayProcessData.ClipRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.ctrlDisplayProcessData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlDisplayProcessData.Location = new System.Drawing.Point(0, 0);
			this.ctrlDisplayProcessData.Name = "ctrlDisplayProcessData";
			this.ctrlDisplayProcessData.Size = new System.Drawing.Size(664, 292);
			this.ctrlDisplayProcessData.TabIndex = 8;
			this.ctrlDisplayProcessData.Visible = false;
			// 
			// ctrlDisplaySettiongs
			// 
			this.ctrlDisplaySettiongs.AutoScroll = true;
			this.ctrlDisplaySettiongs.ClipRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.ctrlDisplaySettiongs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlDisplaySettiongs.Location = new System.Drawing.Point(0, 0);
			this.ctrlDisplaySettiongs.Name = "ctrlDisplaySettiongs";
			this.ctrlDisplaySettiongs.Size = new System.Drawing.Size(664, 292);
			this.ctrlDisplaySettiongs.TabIndex = 14;
			this.ctrlDisplaySettiongs.Visible = false;
			// 
			// ctrlConfiguration
			// 
			this.Name = "ctrlConfiguration";
			this.Size = new System.Drawing.Size(832, 448);
			this.pnlMain.ResumeLayout(false);
		}
		#endregion

		#region XXX_ HELPER METHODS
		/// <summary>
		/// Adds the four pages as top-level entries (level 0) in menu order, named by their enum
		/// ids. Then it shows the overview page.
		/// </summary>
		private void FillSelectionTree()
		{
			if( false == m_TreeFilled )
			{ 
				// The flag is set before the items are added, so a failure part-way through is not
				// retried on a later call.
				m_TreeFilled = true;

				//Add pages to menu ("database tree")
				AddTreeItem( DTM.UDC.VAR.MenuOverview.ToString(), 0 );
				AddTreeItem( DTM.UDC.VAR.MenuSettings.ToString(), 0 );
				AddTreeItem( DTM.UDC.VAR.MenuProcessData.ToString(), 0 );
				AddTreeItem( DTM.UDC.VAR.MenuAbout.ToString(), 0 );

				// initiate display the first selectable item
				ShowDisplay( DTM.UDC.VAR.MenuOverview.ToString() );
			}
		}
		#endregion
		#region Overrides

		/// <summary>
		/// The tree is built only after the base initialization has completed.
		/// </summary>
		protected override void OnInitialized()
		{
			// Display loaded content.
			base.OnInitialized();

			// Insert 'Device' branch into selection tree
			FillSelectionTree();
		}
		#endregion
		#region to be added to DerivingClass (unfortunately does not compile when placed into base class)
		private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
		#endregion
	}
}
