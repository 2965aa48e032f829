/*
 * A WinForms container control that hosts display and variable child controls. It walks its whole
 * control tree recursively to show one named display, to write, validate, discard or read values,
 * and to pass lock, unlock and connection-state changes to children. When initialized it registers
 * observers with the ComponentManager, all sharing one callback helper routed to OnObserverUpdate.
 * That callback keeps the Enter tooltip text, the active modal function id and the latest
 * validation result current, and ValidateValues pumps messages while waiting for it. Static
 * helpers add or remove COM registry entries for a control type's CLSID, and close and
 * start-method actions are queued through a lazily created job manager.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using VelmeVel;
using SDKTYPELIBLib;
using LanmeVik.Classes;
using ZenbeFen.WinForms.Controls;
using ZenbeFen.JobManager;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Base for controls that own displays and bound variables; the COM registry helpers take the
	/// concrete type as a parameter instead of using this class.
	/// </summary>
	[ComVisible(false)]
	public class BaseContainerControl : CWBaseSDKControl, IBaseDisplayManager, IBaseVariableWriter
	{
		/// <summary>
		/// Adds ActiveX-style subkeys under HKCR\CLSID\{guid} for the given type: a Control marker,
		/// MiscStatus, the assembly's type library id and a major.minor version. The CLSID key is
		/// opened, not created, so it must already exist.
		/// </summary>
		protected static void ComRegisterGui(Type t)
		{
			// The path is built from the type's GUID in braced "B" format; the array holds exactly
			// one entry.
			string[] CLSIDs = new string[1];
			CLSIDs[0]= "CLSID\\" + t.GUID.ToString("B");

			foreach (string CLSID in CLSIDs)
			{
				// Opened writable because the subkeys below are created under it.
				RegistryKey rk = Registry.ClassesRoot.OpenSubKey(CLSID, true);

				try
				{
					// Control category
					rk.CreateSubKey("Control").Close();

					// Misc status
					RegistryKey key = rk.CreateSubKey("MiscStatus");
					try
					{
						// An empty value name sets the key's default value.
						key.SetValue("", "131457");
					}
					finally
					{
						if (key != null) key.Dispose();
					}

					// Type library
					RegistryKey key2 = rk.CreateSubKey("TypeLib");
					try
					{
						// Marshal.GetTypeLibGuidForAssembly gives the type library id of the
						// assembly that declares the type, stored in braced form.
						Guid LibID = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
						key2.SetValue("",LibID.ToString("B"));
					}
					finally
					{
						if (key2 != null) key2.Dispose();
					}

					// Version
					RegistryKey key4 = rk.CreateSubKey("Version");
					try 
					{
						Version v = t.Assembly.GetName().Version;
						string sv = string.Format("{0}.{1}",v.Major,v.Minor);

						// An assembly with no version set reports 0.0, which is registered as
						// "1.0" instead.
						if (sv == "0.0")
							sv = "1.0";
						key4.SetValue("",sv);
					}
					finally
					{
						if (key4 != null) key4.Dispose();
					}
				}
				finally
				{
					if (rk != null) rk.Dispose();
				}
			}		
		}

		/// <summary>
		/// Deletes the whole CLSID subtree, including any keys not written by ComRegisterGui.
		/// </summary>
		protected static void ComUnregisterGui(Type t)
		{
			string[] CLSIDs = new string[1];
			CLSIDs[0]= "CLSID\\"+t.GUID.ToString("B");

			foreach (string CLSID in CLSIDs)
			{
				Registry.ClassesRoot.DeleteSubKeyTree(CLSID);
			}
		}

		private System.ComponentModel.Container components = null;
		private ToolTip BaseToolTip;

		/// <summary>
		/// Set by ShowDisplay; empty when no display is shown or the requested name matched
		/// nothing.
		/// </summary>
		private string m_ActiveDisplay="";
		private string m_WriteMenuName="";
		/// <summary>
		/// Separates "set to empty" from "not set", so WriteMenuName can fall back to ActiveDisplay
		/// only in the second case.
		/// </summary>
		private bool m_WriteMenuNameSet=false;
		/// <summary>
		/// When true, OnLoad hides the direct BaseDisplayControl children.
		/// </summary>
		private bool m_HandleDisplays = true;
		/// <summary>
		/// Used for name lookups in StartMethod and for the validation observer; the setter maps
		/// AT_UNKNOWN to monitoring.
		/// </summary>
		private enumSDKAccessType m_AccessType = enumSDKAccessType.AT_MONITORING;
		private clsJobManager m_JobManager = null;
		private ToolTipManager m_TooltipManager = null;

		/// <summary>
		/// Kept until the observed variable's label arrives in OnObserverUpdate.
		/// </summary>
		private string m_KeyEnterTooltipText = "Press [Enter] to accept the new value.";
		/// <summary>
		/// Observed only if it is non-empty when OnInitialized runs.
		/// </summary>
		private string m_KeyEnterTooltipVariable = "";
			// The ID of the system variable observer
		private int m_KeyEnterTooltipVariableId = 0;

		/// <summary>
		/// Last raw text received from the validation observer; a repeat of the same text is
		/// ignored.
		/// </summary>
		private string m_LastErrorValue = "";
		/// <summary>
		/// Written by OnObserverUpdate and polled by the ValidateValues wait loop.
		/// </summary>
		private string m_LastErrorVariable = "";
		private bool m_LastErrorFail = false;
		/// <summary>
		/// Non-zero only while ValidateValues(string) is running with an error variable.
		/// </summary>
		private int m_LastErrorSDKVariableId = 0;
		private enumWriteValueMode m_DefaultWriteValueMode = enumWriteValueMode.AutoWrite;

		// Lock/Unlock of the UI
		private int m_ActiveModalFunctionId = 0;
			// The variable to track the active modal function id.
		private int m_ActiveModalFunctionIdVariableId = 0;
		/// <summary>
		/// Set only when OnLock actually locked, so an arriving modal function id unlocks just in
		/// that case.
		/// </summary>
		private bool m_Locked = false;

		// The helper variable to observe UI states
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;

		/// <summary>
		/// The callback helper is created before any observer exists, because every observer
		/// registered later reports through it to OnObserverUpdate.
		/// </summary>
		public BaseContainerControl(bool bHandleDisplays, bool bUseLabelModule) : base(bUseLabelModule) 
		{
			m_HandleDisplays = bHandleDisplays;

			// Create the observer callback helper.
			m_ObserverCallbackHelper = new ObserverCallbackHelper(
				new OnObserverUpdateDelegate(OnObserverUpdate));

			InitializeComponent();
		}

		public BaseContainerControl(bool handledisplays) : this(handledisplays, true)
		{
		}

		public BaseContainerControl() : this(true, true)
		{
		}

		/// <summary>
		/// Removes the observers added in OnInitialized by their string ids before disposing the
		/// helper they call into. The ids are reset to 0 so a repeated Dispose does not remove them
		/// twice.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (ComponentManager != null)
				{
					if (m_KeyEnterTooltipVariableId != 0)
					{
						ComponentManager.RemoveComponent(
							m_KeyEnterTooltipVariableId.ToString());

						// Clear the system variable observer id.
						m_KeyEnterTooltipVariableId = 0;
					}

					if (m_ActiveModalFunctionIdVariableId != 0)
					{
						ComponentManager.RemoveComponent(
							m_ActiveModalFunctionIdVariableId.ToString());

						// Clear the system variable observer id.
						m_ActiveModalFunctionIdVariableId = 0;
					}
				}

				if (m_TooltipManager != null)
					m_TooltipManager.Dispose();

				if (m_ObserverCallbackHelper != null)
					m_ObserverCallbackHelper.Dispose();

				if(components != null)
					components.Dispose();
			}

			// Cleared even when disposing is false.
			m_JobManager = null;
			m_TooltipManager = null;
			m_ObserverCallbackHelper = null;

			base.Dispose( disposing );
		}

		/// <summary>
		/// BaseToolTip is owned by components, so it is disposed together with them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			BaseToolTip = new ToolTip(this.components);
			this.Name = "BaseContainerControl";
			this.Size = new System.Drawing.Size(524, 396);
		}

		override protected enumSDKQueryDisconnectResult OnQueryDisconnect()
		{
			// Disposes the control when a disconnect is queried, unless it is already being
			// disposed, then returns the base result.
			if (!this.IsDisposed && !this.Disposing) Dispose();
			return base.OnQueryDisconnect ();
		}

		#region Control/Container Communication

		/// <summary>
		/// Order matters: children first receive the ComponentManager through InitControls, then
		/// the observers are registered, then the current connection state is pushed to all
		/// children.
		/// </summary>
		override protected void OnInitialized()
		{
			InitControls(this);
			
			if (m_KeyEnterTooltipVariable != "")
			{		
				// The same id is the component key (as a string) and the iVariable passed back to
				// OnObserverUpdate, which is how the callback tells the observers apart.
				m_KeyEnterTooltipVariableId = SDKComponentObserverDesc.GetNextId();

				ComponentManager.AddComponent(m_KeyEnterTooltipVariableId.ToString(),
					new CWSingleObserver(enumSDKAccessType.AT_MONITORING,
						m_KeyEnterTooltipVariable,
						m_ObserverCallbackHelper, m_KeyEnterTooltipVariableId,
						enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL)
					);
			}

			// Add UI related system variables.
			m_ActiveModalFunctionIdVariableId = SDKComponentObserverDesc.GetNextId();

			// The modal function id observer watches VALUE, while the tooltip observer above
			// watches LABEL.
			ComponentManager.AddComponent(m_ActiveModalFunctionIdVariableId.ToString(),
				new CWSingleObserver(enumSDKAccessType.AT_MONITORING,
					"__DDC__ACTIVEMODALFUNCTIONID",
					m_ObserverCallbackHelper, m_ActiveModalFunctionIdVariableId,
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE)
				);

			OnConnectionStateChange(this.CurrentConnectionState);
		}

		/// <summary>
		/// Locks only when another function is the active modal one. For example, with active id 7
		/// and FunctionID 7 nothing happens and m_Locked stays false.
		/// </summary>
		protected override void OnLock() 
		{
			// If an other function is flashing then lock the UI else make
			// nothing.
			if (m_ActiveModalFunctionId != FunctionID)
			{
				m_Locked = true;
				OnLock(this);

				base.OnLock ();
			}
		}

		/// <summary>
		/// Always clears the flag and unlocks all children, whether or not OnLock had locked them.
		/// </summary>
		protected override void OnUnlock() 
		{
			m_Locked = false;
			OnUnlock(this);

			base.OnUnlock ();
		}

		// Checks the binding value of all visible controls.
		public bool ValidateValues(string errorvariable)
		{
			// For a non-empty error variable, a temporary observer is registered for the duration
			// of the walk so each variable's result can be reported, and it is removed afterwards.
			// Returns false if a reported result failed or a wait timed out. With an empty name no
			// waiting takes place.
			if (errorvariable != "")
			{
				m_LastErrorSDKVariableId = SDKComponentObserverDesc.GetNextId();

				ComponentManager.AddComponent(m_LastErrorSDKVariableId.ToString(),
					new CWSingleObserver(m_AccessType, errorvariable,
						m_ObserverCallbackHelper, m_LastErrorSDKVariableId,
						enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE)
					);
			}
			else
				m_LastErrorSDKVariableId = 0;

			// Reset before the walk so a previous call's result is not taken as the first answer.
			m_LastErrorVariable = "";
			m_LastErrorValue = "";
			m_LastErrorFail = false;

			ValidateValues(this);

			if (errorvariable != "")
			{
				ComponentManager.RemoveComponent(m_LastErrorSDKVariableId.ToString());
				m_LastErrorSDKVariableId = 0;
			}

			return !m_LastErrorFail;
		}

		/// <summary>
		/// Hides every BaseDisplayControl at any depth, then shows each one whose DisplayName
		/// matches. An empty name leaves all of them hidden and counts as success. OnShowDisplay
		/// runs only on success, after the layout resumes.
		/// </summary>
		public bool ShowDisplay(string displayname)
		{
			bool bFound=false;

			SuspendLayout();

			// Sich zuerst alle unsichtbar
			MakeInvisible(this);

			// Jetzt das gewünschte dieplay sichtbar machen
			m_ActiveDisplay="";
			if (displayname != "")
			{
				bFound=ShowDisplay(this,displayname);

				if (bFound)
					m_ActiveDisplay=displayname;
			}
			else
				bFound = true;

			ResumeLayout(true);

			if (bFound)
				OnShowDisplay(displayname);

			return bFound;
		}

		// Alle Variablen als DATA_OBJECT RAW zurückschreiben.
		public bool 	WriteValues() 
		{
			// Every control is written even after one fails; the result is false if any write
			// failed.
			return WriteValues (this);
		}

		#endregion // Control/Container Communication

		#region IBaseVariableHandler/IBaseVariableWriter implementation

		public string ActiveDisplay
		{
			get
			{
				return m_ActiveDisplay;
			}
		}


		public enumSDKAccessType AccessType
		{
			get
			{
				return m_AccessType;
			}
			set
			{
				m_AccessType = value;

				if (m_AccessType == enumSDKAccessType.AT_UNKNOWN)
					m_AccessType = enumSDKAccessType.AT_MONITORING;
			}
		}

		public string WriteMenuName
		{
			get
			{
				// SetWriteMenu("") makes this return "" instead of the active display, and
				// SetWriteMenu(null) makes it follow ActiveDisplay again.
				return (m_WriteMenuNameSet==true)?m_WriteMenuName:m_ActiveDisplay;
			}
		}

		public void SetWriteMenu(string menuname)
		{
			if (menuname != null)
			{
				m_WriteMenuName = menuname;
				m_WriteMenuNameSet=true;
			}
			else
				m_WriteMenuNameSet=false;
		}

		public clsJobManager JobManager
		{
			get
			{
				if (m_JobManager == null)
				{
					string module = this.GetType().Assembly.FullName;
					m_JobManager=new clsJobManager(false, -1, this.GetType(), module.Substring(0, module.IndexOf(',')));
				}

				return m_JobManager;
			}
		}

		public bool 	CloseUI()
		{
			// Queues a destroy job for this module instead of destroying it directly; the result
			// only tells whether queuing succeeded.
			return JobManager.QueueJob( 
				new Jobs.CJobDestroyModule(SDKManager, ModuleID, 
				new delAsyncJobExecute( Jobs.CJobDestroyModule.DestroyModuleJobExecuter)));
		}

		public bool 	StartMethod(string method)
		{
			bool bResult = false;
			ISDKDDObjectID objdisplay = null;
			ISDKDDObjectID objmethod = null;

			// An unknown method name returns false without queuing anything.
			objmethod = SDKManager.GetObjectID(m_AccessType, method);
			bResult = (objmethod == null)?false:true;

			if (bResult == true)
				objdisplay = SDKManager.GetObjectID(m_AccessType, this.ActiveDisplay);

			if (bResult == true)
				bResult = JobManager.QueueJob( 
					new Jobs.CJobStartMethod(SDKManager, objdisplay, objmethod, 
					new delAsyncJobExecute( Jobs.CJobStartMethod.StartMethodJobExecuter)));

			return bResult;
		}

		public bool DiscardUnsavedChanges()
		{
			// True if any control at any depth reported discarding; every control is visited.
			return DiscardUnsavedChanges(this);
		}

		public bool GetCurrentValue(string variablename, ref object value)
		{
			// Returns the value from the first control, in depth-first order, that supplies it.
			return GetCurrentValue(this,variablename,ref value);
		}

		public enumWriteValueMode DefaultWriteValueMode
		{
			get
			{
				return m_DefaultWriteValueMode;
			}
			set
			{
				// Assigning UseContainerSetting is ignored and keeps the previous mode.
				if (value != enumWriteValueMode.UseContainerSetting)
					m_DefaultWriteValueMode = value;
			}
		}
		#endregion // IBaseVariableHandler 

		#region IBaseDisplayManager implementation

		void IBaseDisplayManager.SetTooltip(Control control, string text)
		{
			BaseToolTip.SetToolTip(control, text);
		}

		string IBaseDisplayManager.KeyEnterTooltip
		{
			get
			{
				return m_KeyEnterTooltipText;
			}
		}

		ToolTipManager IBaseDisplayManager.ToolTipManager
		{
			get
			{
				if (m_TooltipManager == null)
				{
					// Created on first use and owned by components: a balloon that shows at once,
					// hides after 5000 ms and wraps at 400 px.
					m_TooltipManager = new ToolTipManager(components);
					m_TooltipManager.AutoPopDelay = 5000;
					m_TooltipManager.InitialDelay = 0;
					m_TooltipManager.IsBalloon = true;
					m_TooltipManager.MaxWidth = 400;
					m_TooltipManager.ReshowDelay = 0;
				}

				return m_TooltipManager;
			}
		}

		#endregion // IBaseDisplayManager implementation

		#region Access to the SDK

		public bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename,
			object newvalue)
		{
			return WriteVariable(accesstype, displayname, variablename, newvalue, null);
		}

		/// <summary>
		/// With a display name, the write runs inside a StartMenu/EnterMenuObject and
		/// ExitMenuObject/ExitMenu bracket. The finally leaves the menu even if ExecuteMenuObject
		/// throws. With an empty display name the write runs with a null display and no bracket.
		/// Any exception gives false.
		/// </summary>
		public bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename,
			object newvalue, ISDKAsyncStatus status)
		{
			bool bResult = false;

			try
			{
				ISDKDDObjectID objdisplay=null;

				bResult = true;

				if (displayname != "")
				{
					objdisplay = SDKManager.GetObjectID(accesstype, displayname);
					// An unresolved display name fails the write before the variable is looked up.
					bResult = (objdisplay == null)?false:true;
				}

				if (bResult == true)
				{
					ISDKDDObjectID objvariable = SDKManager.GetObjectID(accesstype, variablename);

					// Also fails when SDKProcessing is unavailable.
					bResult = (objvariable != null && SDKProcessing != null);
					if (bResult == true)
					{
						if (objdisplay != null)
						{
							SDKProcessing.StartMenu(objdisplay, null);
							SDKProcessing.EnterMenuObject(objdisplay, objvariable, null);
						}

						try
						{
							SDKProcessing.ExecuteMenuObject(objdisplay, objvariable, newvalue, status);
						}
						finally
						{
							if (objdisplay != null)
							{
								SDKProcessing.ExitMenuObject(objdisplay, objvariable, null);
								SDKProcessing.ExitMenu(objdisplay, null);
							}
						}
					}
				}
			}
			catch		// to ingnore errors!
			{
				bResult = false;
			}

			return bResult;
		}

		#endregion // Access to the SDK

		#region Overrideable Methods

		/// <summary>
		/// Empty public hook for subclasses.
		/// </summary>
		public virtual void OnChanged(object sender, bool changed)
		{
		}

		/// <summary>
		/// Called by ShowDisplay after a successful switch, with the requested name, which is empty
		/// when every display was hidden.
		/// </summary>
		protected virtual void OnShowDisplay(string displayname)
		{
		}

		#endregion // Overrideable Methods

		#region Overridden implementation

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Auf Wunsch (m_HandleDisplays == true) ist dieser Container für das sichtbar/unsichtbar von Displays 
			// verantwortlich. Dazu werden alle Container selbst unsichtbar gemacht, die Anwendung soll dann die
			// gewählte Anzeige einblenden (siehe OnShowDisplay() und IBaseDisplayManager). 
			if (m_HandleDisplays == true)
			{
				// Only direct children are hidden here; nested displays are hidden by
				// MakeInvisible when ShowDisplay runs.
				foreach(Control c in Controls)
				{
					if (c is BaseDisplayControl)
						c.Visible=false;
				}
			}
		}

		protected override void OnConnectionStateChange(enumSDKConnectionState newstate)
		{
			// Children are notified before the base class.
			OnConnectionStateChange(this, newstate);
			base.OnConnectionStateChange ( newstate);
		}

		#endregion // Overridden implementation
		
		#region Helpers
		/// <summary>
		/// Recurses into every control, not only displays, so nested displays are found as well.
		/// </summary>
		private bool ShowDisplay(Control ctrlcontainer,string displayname)
		{
			bool bFound=false;

			foreach(Control c in ctrlcontainer.Controls)
			{
				if (c is BaseDisplayControl)
				{
					if (((BaseDisplayControl)c).DisplayName == displayname)
					{
						c.Visible = true;
						bFound=true;
					}
				}

				// The recursive call sits left of || so it always runs; with bFound first, a match
				// would skip deeper displays.
				bFound = ShowDisplay(c,displayname) || bFound;
			}

			return bFound;
		}

		private void MakeInvisible(Control ctrlcontainer)
		{
			foreach(Control c in ctrlcontainer.Controls)
			{
				if (c is BaseDisplayControl)
					c.Visible=false;

				MakeInvisible(c);
			}
		}

		private void InitControls(Control ctrlcontainer)
		{
			foreach(Control c in ctrlcontainer.Controls)
			{
				// The container passes itself as both the display manager and the variable writer.
				if (c is IBaseVariableManager)
					((IBaseVariableManager)c).InitializeControl(ComponentManager, this, this);
					
				InitControls(c);
			}
		}

		private bool WriteValues(  Control pctrl) 
		{
			bool bResult=true;

			foreach(Control ctrl in pctrl.Controls)
			{
				// IBaseVariable is checked before BaseDisplayControl, so a control implementing
				// both is written only as a variable.
				if (ctrl is IBaseVariable)
				{
					if (((IBaseVariable)ctrl).WriteValue() == false)
						bResult = false;
				}
				else if (ctrl is BaseDisplayControl)
				{
					if (((BaseDisplayControl)ctrl).WriteValues () == false)
						bResult = false;
				}

				// Recurses into every child regardless of its type.
				if (WriteValues(ctrl) == false)
					bResult = false;
			}

			return bResult;
		}

		// Provides the QAR function.
		private void ValidateValues(Control pctrl)
		{
			// For each variable that passes ValidateVariable while an error observer is
			// registered, the loop waits until the observer reports that variable's name. A wait
			// longer than 3000 ms counts as failure. The walk stops at the first failure.
			foreach(Control ctrl in pctrl.Controls)
			{
				if (ctrl is IBaseVariable)
				{
					if (((IBaseVariable)ctrl).ValidateVariable())
					{
						if (m_LastErrorSDKVariableId != 0)
						{
							string variable = ((IBaseVariable)ctrl).VariableName;
							DateTime start = DateTime.Now;
						
							// Wait until the valid flag was set, but not more than 3
							// seconds to prevent a deadlock in the dialog.
							while (m_LastErrorVariable != variable)
							{
							    TimeSpan diff = DateTime.Now - start;

								if (diff.TotalMilliseconds >= 3000)
								{
									m_LastErrorFail = true;
									break;
								}

								// DoEvents lets the observer callback run on this thread while the
								// loop waits.
								Application.DoEvents();
							}
						}
					}

					// End now.
					if (m_LastErrorFail)
						break;
				}
					
				ValidateValues(ctrl);

				// End now.
				if (m_LastErrorFail)
					break;
			}
		}

		private bool DiscardUnsavedChanges(Control pctrl) 
		{
			// Starts false, so a tree with no controls reports that nothing was discarded.
			bool bResult=false;

			foreach(Control ctrl in pctrl.Controls)
			{
				if (ctrl is IBaseVariable)
				{
					if (((IBaseVariable)ctrl).DiscardUnsavedChanges() == true)
						bResult = true;
				}
				else if (ctrl is BaseDisplayControl)
				{
					if (((BaseDisplayControl)ctrl).DiscardUsavedChanges() == true)
						bResult = true;
				}

				if (DiscardUnsavedChanges(ctrl) == true)
					bResult = true;
			}

			return bResult;
		}

		private void OnConnectionStateChange(Control ctrlcontainer,enumSDKConnectionState newstate)
		{
			foreach(Control c in ctrlcontainer.Controls)
			{
				if (c is IBaseVariableManager)
					((IBaseVariableManager)c).OnConnectionStatusChange(newstate);
					
				OnConnectionStateChange(c,newstate);
			}
		}

		private bool GetCurrentValue(Control pctrl, string variablename, ref object value)
		{
			bool bFound=false;

			foreach(Control ctrl in pctrl.Controls)
			{
				if (ctrl is IBaseVariable)
				{
					// A matching variable whose GetValue returns false does not end the search;
					// its children and later siblings are still checked.
					if (((IBaseVariable)ctrl).VariableName == variablename)
					{
						if (((IBaseVariable)ctrl).GetValue(ref value) == true)
						{
							bFound=true;
							break;
						}
					}
				}
				else if (ctrl is BaseDisplayControl)
				{
					if (((BaseDisplayControl)ctrl).GetCurrentValue(variablename, ref value) == true)
					{
						bFound = true;
						break;
					}
				}

				if (GetCurrentValue(ctrl,variablename, ref value) == true)
				{
					bFound=true;
					break;
				}
			}

			return bFound;
		}

		// Locks the displays and all variables.
		private void OnLock(Control ctrlcontainer)
		{
			// Lock is sent to each manager before its children are visited.
			foreach(Control c in ctrlcontainer.Controls)
			{
				// Lock all controls which are implementing this interface.
				if (c is IBaseVariableManager)
					((IBaseVariableManager)c).Lock();
					
				// Also call the recoursion for all child containers.
				OnLock(c);
			}

		}

		// Unlocks the displays and all variables.
		private void OnUnlock(Control ctrlcontainer)
		{
			foreach(Control c in ctrlcontainer.Controls)
			{
				// Unlock all controls which are implementing this interface.
				if (c is IBaseVariableManager)
					((IBaseVariableManager)c).Unlock();
					
				// Also call the recoursion for all child containers.
				OnUnlock(c);
			}
		}

		// Handles all variable observer callbacks.
		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// Dispatches on the observer id, and each branch ignores attributes other than the one
			// it registered. A new active modal function id equal to this control's FunctionID
			// unlocks the control if OnLock had locked it.
			if (iVariable == m_LastErrorSDKVariableId)
			{
				if (enObserver != enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE)
					return;

				// Only changed text is processed, so repeated identical notifications do not
				// overwrite the result.
				string strVar = newValue.ToString();

				if (strVar != m_LastErrorValue)
				{
					m_LastErrorValue = strVar;

					// The part NextString takes with ":" must equal the variable name
					// ValidateValues is waiting for.
					m_LastErrorVariable = CToolFunctions.NextString(ref strVar, ":");
					// Anything other than "+" left in strVar marks failure.
					m_LastErrorFail = (strVar != "+");
				}
			}
			// Handle the system variable.
			else if (iVariable == m_KeyEnterTooltipVariableId)
			{
				// Check the event mask.
				if (enObserver != enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL)
					return;

				// A new tooltip arrived.
				m_KeyEnterTooltipText = newValue.ToString();
			}

			else if (iVariable == m_ActiveModalFunctionIdVariableId)
			{
				// Check the event mask.
				if (enObserver != enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE)
					return;
				
				// A new active modal function id arrived.
				m_ActiveModalFunctionId = Convert.ToInt32(newValue);
				
				// Unlock if this function became the active modal function.
				if (m_Locked && m_ActiveModalFunctionId == FunctionID)
					OnUnlock();
			}
		}

		#endregion // Helpers

		#region Properties

		/// <summary>
		/// Must be set before OnInitialized runs; later changes are not observed.
		/// </summary>
		[DefaultValue("")]
		public string VariableKeyEnterTooltip
		{
			get { return m_KeyEnterTooltipVariable; }
			set { m_KeyEnterTooltipVariable = value; }
		}

		#endregion // Properties
	}
}
