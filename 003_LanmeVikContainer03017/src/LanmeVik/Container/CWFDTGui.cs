/*
 * Hosts a COM-visible Windows Forms user control for a DTM: a fill panel holds child controls and
 * an eight-panel status bar sits underneath. Init gets a GUI connector from the DTM, runs the
 * connector's OnInit and then the virtual OnActiveXControlInit, and registers the control as the
 * connector's informer when the connector supports that. Status-part and connection-state calls
 * are queued with BeginInvoke and applied later on the control's thread through SetPanel, which
 * loads icons from embedded resources. Updates are dropped once the control is disposed or the
 * connector has been cleared by a failed Init or by PrepareToRelease.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Jigfdt.Fdt100;
using CWBASEINTERFACESLib;
using LanmeVik.General;


namespace LanmeVik.Container
{
	/// <summary>
	/// Summary description for CWFDT
	/// </summary>
	[Guid(GeneralConsts.CCONTAINER_CLASSID)]
    [ComVisible(true)]
    [ProgId(GeneralConsts.CCONTAINER_PROGID)]
	public class CWFDTGuiConainer : UserControl, IDtmActiveXControl, ICWGUIInformer, ICWGUILicense 
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        #region private data

        private System.ComponentModel.Container components = null;

		/// <summary>
		/// StatusBar
		/// </summary>
		private System.Windows.Forms.StatusBar		m_StatusBar			 = null;
        /// <summary>
        /// Receives every child control added through this class's Controls property, so derived
        /// content stays above the status bar.
        /// </summary>
        private System.Windows.Forms.Panel          m_PanelContainer;

		/// <summary>
		/// StatusBarPanels
		/// </summary>
		private System.Windows.Forms.StatusBarPanel		m_ConnectPanel	 = null;
		/// <summary>
		/// m_Panel1 to m_Panel7 follow m_ConnectPanel in the status bar; DoSetStatusPart addresses
		/// all eight by the indices 0 to 7 in that order.
		/// </summary>
		private System.Windows.Forms.StatusBarPanel		m_Panel1		 = null;
		private System.Windows.Forms.StatusBarPanel		m_Panel2		 = null;
		private System.Windows.Forms.StatusBarPanel		m_Panel3		 = null;
		private System.Windows.Forms.StatusBarPanel		m_Panel4		 = null;
		private System.Windows.Forms.StatusBarPanel		m_Panel5		 = null;
		private System.Windows.Forms.StatusBarPanel		m_Panel6		 = null;
		private System.Windows.Forms.StatusBarPanel		m_Panel7		 = null;

		/// <summary>
		/// Both are set by Init from its arguments; InvokeId is the key passed back to the
		/// connector in SetGuiInformer and OnPrepareToRelease.
		/// </summary>
		private string                                  m_InvokeId       = "";
		private string                                  m_FunctionCall   = "";

		/// <summary>
		/// Both stay null until Init succeeds and are cleared again on failure or release; the
		/// informer methods treat a null connector as not attached and ignore updates.
		/// </summary>
		private IDtm						            m_Dtm			 = null;
		private ICWGUIConnector							m_GuiConnector   = null;

		/// <summary>
		/// ResizeHandling
		/// </summary>
		private int						m_Panel6Left	= 0;

		/// <summary>
		/// The assembly SetPanel searches for icon resources; while it is null, panels get text but
		/// no icon.
		/// </summary>
		private Assembly				m_ResourceAssembly	= null;
		#endregion


        #region contructor

        /// <summary>
        /// c'tor
        /// </summary>
		public CWFDTGuiConainer()
		{
			// This call is required by the Windows.Forms Designer.
            m_StatusBar = new StatusBar();
            m_PanelContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
			//
			// StatusBar
			//
            this.m_StatusBar.Location = new System.Drawing.Point(0, 130);
            this.m_StatusBar.Name = "StatusBar";
            this.m_StatusBar.ShowPanels = true;
            this.m_StatusBar.Size = new System.Drawing.Size(456, 20);
            this.m_StatusBar.TabIndex = 0;
			//-------------------------------

			//
			// Panel 1
			//
			m_ConnectPanel			= new StatusBarPanel();
			m_ConnectPanel.Width	= 120;
			this.m_StatusBar.Panels.Add(m_ConnectPanel);
			// m_Panel6Left sums the width of every panel left of m_Panel6 plus 2 per panel: 122 +
			// 24 + 122 + 24 + 24 + 24 = 340, which OnResize uses to stretch m_Panel6.
			m_Panel6Left			= m_Panel6Left + m_ConnectPanel.Width + 2;
			//-------------------------------

			//
			// Panel 2
			//
			m_Panel1				= new StatusBarPanel();
			m_Panel1.Width			= 22;
			this.m_StatusBar.Panels.Add(m_Panel1);
			m_Panel6Left			= m_Panel6Left + m_Panel1.Width + 2;
			//-------------------------------

			//
			// Panel 3
			//
			m_Panel2				= new StatusBarPanel();
			m_Panel2.Width			= 120;
			this.m_StatusBar.Panels.Add(m_Panel2);
			m_Panel6Left			= m_Panel6Left + m_Panel2.Width + 2;
			//-------------------------------

			//
			// Panel 4
			//
			m_Panel3				= new StatusBarPanel();
			m_Panel3.Width			= 22;
			this.m_StatusBar.Panels.Add(m_Panel3);
			m_Panel6Left			= m_Panel6Left + m_Panel3.Width + 2;
			//-------------------------------

			//
			// Panel 5
			//
			m_Panel4				= new StatusBarPanel();
			m_Panel4.Width			= 22;
			this.m_StatusBar.Panels.Add(m_Panel4);
			m_Panel6Left			= m_Panel6Left + m_Panel4.Width + 2;
			//-------------------------------

			//
			// Panel 6
			//
			m_Panel5				= new StatusBarPanel();
			m_Panel5.Width			= 22;
			this.m_StatusBar.Panels.Add(m_Panel5);
			m_Panel6Left			= m_Panel6Left + m_Panel5.Width + 2;
			//-------------------------------

			//
			// Panel 7
			//
			m_Panel6				= new StatusBarPanel();
			// Initial width only; OnResize replaces it whenever the control changes size.
			m_Panel6.Width			= 22;
			this.m_StatusBar.Panels.Add(m_Panel6);
			//-------------------------------

			//
			// Panel 8
			//
			m_Panel7				= new StatusBarPanel();
			m_Panel7.Width			= 28;
			this.m_StatusBar.Panels.Add(m_Panel7);
			//-------------------------------

            m_PanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            m_PanelContainer.Location = new System.Drawing.Point(0, 0);
            m_PanelContainer.Name = "panelContainer";
            m_PanelContainer.Size = new System.Drawing.Size(456, 130);
            m_PanelContainer.TabIndex = 1;
            // The fill panel is added before the status bar, which is docked at the bottom by
            // default, so Windows Forms lays out the status bar first and the panel takes the
            // remaining area.
            base.Controls.Add(m_PanelContainer);
            base.Controls.Add(this.m_StatusBar);
            this.ResumeLayout(false);

			// Runs after the manual layout above and sets the control to 456 by 150, matching the
			// 130-pixel container over the 20-pixel status bar.
			InitializeComponent();

			// Type.GetType with a namespace-qualified name searches the calling assembly and
			// mscorlib; SetPanel reads manifest resources from the assembly found here.
			m_ResourceAssembly    = Assembly.GetAssembly( Type.GetType("LanmeVik.Container.CWFDTGuiConainer") );
		}

        #endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here; the base call disposes the child
			// controls.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CWFDTGUI
			// 
			this.Name = "CWFDTGuiConainer";
			this.Size = new System.Drawing.Size(456, 150);
			this.ResumeLayout(false);

		}
		#endregion
        #region DtmActiveX impl. methods

        #region Com registration overridables

		/// <summary>
		/// Adds the ActiveX entries under HKEY_CLASSES_ROOT\CLSID\{guid} for the given type: an
		/// empty Control key, a MiscStatus default value, the type library id and a major.minor
		/// version. The CLSID key is opened for writing and must already exist; the finally block
		/// closes it even if a write fails.
		/// </summary>
		protected static void ComRegisterGui( Type t )
		{
			string baseKey = "CLSID\\" + t.GUID.ToString("B");
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(baseKey, true);
			try
			{
				rk.CreateSubKey("Control").Close();
				using (RegistryKey sk = rk.CreateSubKey("MiscStatus"))
				{
					sk.SetValue("", "131457");
				}

				using (RegistryKey sk = rk.CreateSubKey("TypeLib"))
				{
					Guid libId = Environment.OSVersion.Platform == PlatformID.Unix	// no type library under Mono: the assembly's build id
						? t.Assembly.ManifestModule.ModuleVersionId : Marshal.GetTypeLibGuidForAssembly(t.Assembly);
					sk.SetValue("", libId.ToString("B"));
				}

				using (RegistryKey sk = rk.CreateSubKey("Version"))
				{
					Version version = t.Assembly.GetName().Version;
					string v = String.Format("{0}.{1}", version.Major, version.Minor);
					if (v == "0.0") v = "1.0";
					sk.SetValue("", v);
				}
			}
			finally
			{
				if (rk != null)
					rk.Close();
			}
		}

		/// <summary>
		/// Removes the whole CLSID key of the type, including any subkeys that ComRegisterGui did
		/// not create.
		/// </summary>
		protected static void ComUnregisterGui( Type t )
		{
			string baseKey = "CLSID\\" + t.GUID.ToString("B");
			Registry.ClassesRoot.DeleteSubKeyTree(baseKey);
		}
		
		#endregion

		#region Properties

		public string InvokeId
		{
			get { return m_InvokeId; }
		}


		public ICWGUIConnector GuiConnector
		{
			get { return m_GuiConnector; }
		}
		#endregion

		#region IDtmActiveXControl interface impl.

		/// <summary>
		/// Returns false without a message when the DTM does not implement ICWGUIConnProvider or
		/// returns no connector. The fields are stored before OnInit, so OnActiveXControlInit
		/// overrides can already read InvokeId and GuiConnector. The informer is registered only
		/// when OnInit succeeds and the connector also implements ICWGUIConnector2.
		/// </summary>
		bool IDtmActiveXControl.Init(string invokeId, string functionCall, IDtm dtm)
		{
			bool bSuccess = false;
			ICWGUIConnProvider guiConnProvider = dtm as ICWGUIConnProvider;
			if( guiConnProvider!=null )
			{
				try
				{
					m_GuiConnector = guiConnProvider.GetGuiConnector();
					if( m_GuiConnector!=null )
					{
						m_InvokeId     = invokeId;
						m_FunctionCall = functionCall;
						m_Dtm          = dtm;
						bSuccess       = m_GuiConnector.OnInit(invokeId, functionCall);
						if( bSuccess==true )
						{
							ICWGUIConnector2 guiConnector2 = m_GuiConnector as ICWGUIConnector2;
							if( guiConnector2!=null )
							{
								guiConnector2.SetGuiInformer(invokeId, this);
							}
						}
						else
						{
							MessageBox.Show("IDtmActiveXControl.Init failed: GuiConnector.OnInit failed");
							m_Dtm          = null;
							m_GuiConnector = null;
						}
					}
					
					// This point is also reached when no connector was returned; bSuccess is then
					// still false, so the override is skipped. A false result from the override
					// detaches the control again.
					if( bSuccess==true )
					{
						bSuccess = this.OnActiveXControlInit();
						if( bSuccess!=true )
						{
							m_Dtm          = null;
							m_GuiConnector = null;
						}
					}
				}
				catch(Exception ex)
				{
					// An exception from the connector or from the override leaves the control
					// detached, so later informer calls are ignored.
					m_Dtm          = null;
					m_GuiConnector = null;
					bSuccess       = false;
					MessageBox.Show("IDtmActiveXControl.Init failed: " + ex.Message);
				}
			}
			return bSuccess;
		}

		/// <summary>
		/// Returns false if Init never attached a connector. After the connector's
		/// OnPrepareToRelease, both references are dropped whatever it returned, so status updates
		/// stop reaching the status bar.
		/// </summary>
		bool IDtmActiveXControl.PrepareToRelease()
		{
			bool bSuccess = false;
			try
			{
				if( m_GuiConnector != null )
				{
					bSuccess       = m_GuiConnector.OnPrepareToRelease(m_InvokeId);
					m_GuiConnector = null;
					m_Dtm          = null;
				}
			}
			catch(Exception ex)
			{
				m_Dtm          = null;
				m_GuiConnector = null;
				bSuccess       = false;
				MessageBox.Show("IDtmActiveXControl.PrepareToRelease failed: " + ex.Message);
			}
			return bSuccess;
		}

		#endregion

		#region ICWGUIInformer interface impl.
		//----------------------------------------------------------
		void ICWGUIInformer.SetCustomLock(byte colBGRed, byte colBGGreen, byte colBGBlue, string bstrImagePath, bool bTransparent)
		{
		}

		
		//----------------------------------------------------------
		private delegate void DelegateSetStatusPart( int iPart, int idIcon, string bstrText);

		/// <summary>
		/// Runs on the control's thread through BeginInvoke. The disposed and connector checks are
		/// repeated because the state may have changed while the call was queued. Part 0 is the
		/// connection panel and parts 1 to 7 are m_Panel1 to m_Panel7; any other index does
		/// nothing. The icon name is built from the id, so idIcon 3 gives ICON_3.ico.
		/// </summary>
		private void DoSetStatusPart(int iPart, int idIcon, string bstrText)
		{
			if( !this.IsDisposed && m_GuiConnector!=null )
			{
				try
				{
                    StatusBarPanel panel = null;
					switch(iPart)
					{
						case 0:
							panel = m_ConnectPanel;
							break;
						case 1:
							panel = m_Panel1;
							break;
						case 2:
							panel = m_Panel2;
							break;
						case 3:
							panel = m_Panel3;
							break;
						case 4:
							panel = m_Panel4;
							break;
						case 5:
							panel = m_Panel5;
							break;
						case 6:
							panel = m_Panel6;
							break;
						case 7:
							panel = m_Panel7;
							break;
					}

					if( panel != null )
					this.SetPanel(panel, bstrText, "ICON_" + idIcon.ToString() + ".ico");

				}
				catch(Exception ex)
				{
					System.Diagnostics.Debug.WriteLine("ICWGUIInformer.OnStateChanged Error: " + ex.Message);
				}
			}
		}


		/// <summary>
		/// BeginInvoke queues DoSetStatusPart on the thread that owns the control's handle and
		/// returns without waiting for it to run.
		/// </summary>
		void ICWGUIInformer.SetStatusPart(int iPart, int idIcon, string bstrText)
		{
			if( !this.IsDisposed && m_GuiConnector!=null )
			{
				DelegateSetStatusPart dSetStatusPart = new DelegateSetStatusPart(this.DoSetStatusPart);
				this.BeginInvoke(dSetStatusPart, new object[] {iPart, idIcon, bstrText});
			}
		}

		
		//----------------------------------------------------------
		void ICWGUIInformer.SetCustomStatusPart(int iPart, string bstrIconPath, string bstrText, int nWidth)
		{
		}

		
		//----------------------------------------------------------
		private delegate void DelegateOnStateChanged( int iState );

		/// <summary>
		/// States 7, 8, 9 and 12 change only the connection panel; every other value shows "No
		/// connection" and also clears the text and icon of m_Panel1.
		/// </summary>
		private void DoOnStateChanged(int iState)
		{
			if( !this.IsDisposed && m_GuiConnector!=null )
			{
				try
				{
					switch(iState)
					{
						case 7:		// E_ConnectState_Connecting
							SetPanel(m_ConnectPanel, "Connecting...", "connect.ico");
							break;
						case 8:		// E_ConnectState_Connected
							SetPanel(m_ConnectPanel, "Connected", "connected.ico");
							break;
						case 9:		// E_ConnectState_Disconnecting
							SetPanel(m_ConnectPanel, "Disconnecting...", "end_connection.ico");
							break;
						case 12:	// Vor Connect - DevCheck
							SetPanel(m_ConnectPanel, "Checking device...", "connect.ico");
							break;
						default:
							SetPanel(m_ConnectPanel, "No connection", "no_connection.ico");
							SetPanel(m_Panel1, "", "");
							break;
					}
				}
				catch(Exception ex)
				{
					System.Diagnostics.Debug.WriteLine("ICWGUIInformer.OnStateChanged Error: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Queued the same way as SetStatusPart; DoOnStateChanged applies the state later.
		/// </summary>
		void ICWGUIInformer.OnStateChanged(int iState)
		{
			if( !this.IsDisposed && m_GuiConnector!=null )
			{
				DelegateOnStateChanged dOnStateChg = new DelegateOnStateChanged(this.DoOnStateChanged);
				this.BeginInvoke(dOnStateChg, new object[] {iState});
			}
		}

		
		//----------------------------------------------------------
		void ICWGUIInformer.SetLock(bool bLock)
		{
		}

		#endregion

		#region ICWGUILicense interface impl (not used)
		//----------------------------------------------------------
		void ICWGUILicense.SetLicenseStatus(bool bShowStatus, int iStatusHeight, bool bUseExternBitmap, string bstrImagePath, int iTextXPos, string bstrText, int colFGRed, int colFGGreen, int colFGBlue, int colBGRed, int colBGGreen, int colBGBlue, string strFontName, int iFontHeight, bool bBold, bool bItalic)
		{
		}
		#endregion

		#region overiden for resizing
		/// <summary>
		/// Resize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			
			// Skips resizing while m_Panel6 does not exist yet, as when a resize is raised before
			// the constructor has built the status bar.
			if( m_Panel6 != null )
			{
				try
				{
					// With the default width of 456, this gives 456 - 340 - 30 = 86 for m_Panel6;
					// the fixed panels and m_Panel7 keep their sizes.
					if( this.Width - m_Panel6Left > 0 )
						m_Panel6.Width	= this.Width - m_Panel6Left - 30;
				}
				catch(Exception ex)
				{
					System.Diagnostics.Debug.WriteLine("ICWGUIInformer.OnStateChanged Error: " + ex.Message);
				}
			}
		}
		#endregion
		#endregion

		#region Helper methods

		/// <summary>
		/// Sets the text and swaps the icon. An empty icon name, or a name with no resource under
		/// LanmeVik.Resources, leaves the panel without an icon. The old icon is disposed only
		/// after the panel refers to the new one, since the panel no longer uses it.
		/// </summary>
		private void SetPanel(StatusBarPanel panel, string text, string iconname)
		{
			Icon icon = null;
			panel.Text = text;
			if( m_ResourceAssembly!=null && iconname!="" )
			{
				using( Stream streamIcon = m_ResourceAssembly.GetManifestResourceStream("LanmeVik.Resources." + iconname) )
					if( streamIcon != null )
						icon = new System.Drawing.Icon(streamIcon);
			}

			Icon oldIcon = panel.Icon;
			panel.Icon = icon;
			if( oldIcon != null )
				oldIcon.Dispose();
		}
		
		#endregion

        /// <summary>
        /// don't call base class
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnActiveXControlInit()
        {
            // The base hook lets Init succeed; an override that returns false makes Init fail and
            // detaches the connector.
            return true;
        }

        /// <summary>
        /// Hides the base Controls, so code that adds controls through this type places them in
        /// m_PanelContainer. Access through a Control or UserControl reference still reaches the
        /// base collection that holds the status bar.
        /// </summary>
        public new ControlCollection Controls
        {
            get { return m_PanelContainer.Controls; }
        }
    }
}
