/*
 * Hosts device-variable controls and named display panels in one WinForms user control, and sends
 * their work to the device layer held by the base class. Most operations walk the whole child
 * control tree depth-first: initialize, lock, unlock, write, validate, discard and read. Displays
 * are shown by hiding every display control and then making the ones whose DisplayName matches
 * visible again. Writes and method starts go through SDKManager and SDKProcessing, either directly
 * or as jobs on a job manager created on first use. Observers registered with ComponentManager
 * report back through IXPObserverCallback.OnUpdate, which supplies the key-enter tooltip text and
 * the per-variable validation results that ValidateValues waits for.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using LanmeVik.GenericControl;
using LanmeVik.Jobs;
using LanmeVik.General;
using VelmeVel;
using SDKTYPELIBLib;
using ZenbeFen.JobManager;

namespace LanmeVik.Container
{
	/// <summary>
	/// Summary description for CWFDTGuiControlContainer.
	/// </summary>
    [ComVisible(true)]
	public class CWFDTGuiControlContainer : CWFDTSDKGuiConainer, IBaseDisplayManager, IBaseVariableWriter, IXPObserverCallback
	{
        /// <summary>
        /// Owned by components, so disposing components also disposes it; SetTooltip uses it for
        /// plain tooltips.
        /// </summary>
        private System.Windows.Forms.ToolTip BaseToolTip;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Holds the name of the display last shown by ShowDisplay, and only if that call matched a
        /// control; empty otherwise, and then ActiveDisplay falls back to m_DefaultDisplay.
        /// </summary>
        private string					m_ActiveDisplay					= "";
        private string					m_DefaultDisplay				= "";
        /// <summary>
        /// Only read while m_WriteMenuNameSet is true; otherwise WriteMenuName follows
        /// m_ActiveDisplay.
        /// </summary>
        private string					m_WriteMenuName					= "";
        private bool					m_WriteMenuNameSet				= false;
        /// <summary>
        /// When true, OnLoad hides the top-level display controls; the parameterless constructor
        /// leaves it true.
        /// </summary>
        private bool					m_HandleDisplays				= true;
        /// <summary>
        /// Used for every object-ID lookup and observer registration; the setter turns AT_UNKNOWN
        /// into AT_MONITORING.
        /// </summary>
        private enumSDKAccessType       m_AccessType					= enumSDKAccessType.AT_MONITORING;
        private clsJobManager           m_JobManager					= null;
        private ZenbeFen.WinForms.Controls.ToolTipManager m_TooltipManager = null;
        /// <summary>
        /// Default text that a LABEL update for m_KeyEnterTooltipVariable replaces in OnUpdate.
        /// </summary>
        private string                  m_KeyEnterTooltipText			= "Press [Enter] to accept the new value.";
        private string                  m_KeyEnterTooltipVariable		= "";
        /// <summary>
        /// Zero until OnInitialized registers the label observer; OnUpdate routes by comparing
        /// against this id.
        /// </summary>
        private int                     m_KeyEnterTooltipVariableId		= 0;
        /// <summary>
        /// Raw status text last received; OnUpdate ignores an update that repeats it.
        /// </summary>
        private string                  m_LastErrorValue				= "";
        /// <summary>
        /// Variable name parsed from the status text; ValidateValues(Control) waits until this
        /// equals the variable it just validated.
        /// </summary>
        private string                  m_LastErrorVariable				= "";   
        private bool                    m_LastErrorFail					= false;
        /// <summary>
        /// Non-zero only while ValidateValues(string) has its status observer registered; it
        /// enables the per-control wait.
        /// </summary>
        private int                     m_LastErrorSDKVariableId		= 0;
        /// <summary>
        /// The setter rejects UseContainerSetting, so this always holds a concrete mode.
        /// </summary>
        private enumWriteValueMode		m_DefaultWriteValueMode			= enumWriteValueMode.AutoWrite;

        /// <summary>
        /// bUseLabelModule goes to the base; the other two constructors always pass true.
        /// </summary>
        public CWFDTGuiControlContainer(bool bHandleDisplays, bool bUseLabelModule):base(bUseLabelModule)
        {
            m_HandleDisplays		= bHandleDisplays;
            InitializeComponent();
        }

        public CWFDTGuiControlContainer(bool handledisplays):base(true)
        {
            m_HandleDisplays		= handledisplays;
            InitializeComponent();
        }

        public CWFDTGuiControlContainer():base(true)
        {
            InitializeComponent();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed members are released only when disposing is true; components also owns
			// BaseToolTip.
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
                if (m_TooltipManager != null)
                    m_TooltipManager.Dispose();
            }
            // References are cleared on both dispose paths, so a later JobManager get builds a
            // fresh manager.
            m_JobManager = null;
            m_TooltipManager = null;
            base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.BaseToolTip = new System.Windows.Forms.ToolTip(this.components);
			// 
			// GuiControlContainer
			// 
			this.Name = "CWFDTGuiControlContainer";
			this.Size = new System.Drawing.Size(524, 396);

		}
		#endregion

        /// <summary>
        /// Children are initialized before the label observer is registered, so
        /// VariableKeyEnterTooltip must be set before this runs to have any effect; the observer's
        /// id string is its ComponentManager key.
        /// </summary>
        protected override void OnInitialized()
        {
            this.InitControls(this);
            if (m_KeyEnterTooltipVariable != "")
            {
                m_KeyEnterTooltipVariableId = SDKComponentObserverDesc.GetNextId();
                ComponentManager.AddComponent(
                    m_KeyEnterTooltipVariableId.ToString(), 
                    new CWSingleObserver(m_AccessType, m_KeyEnterTooltipVariable, this, 
                    m_KeyEnterTooltipVariableId, 
                    new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL }));
            }
        }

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
        /// <summary>
        /// Created once on first read with 5000 ms auto-pop, no initial or reshow delay, balloon
        /// style and 400 px width; it is added to components.
        /// </summary>
        ZenbeFen.WinForms.Controls.ToolTipManager IBaseDisplayManager.ToolTipManager
        {
            get
            {
                if (m_TooltipManager == null)
                {
                    m_TooltipManager = new ZenbeFen.WinForms.Controls.ToolTipManager(components);
                    m_TooltipManager.AutoPopDelay = 5000;
                    m_TooltipManager.InitialDelay = 0;
                    m_TooltipManager.IsBalloon = true;
                    m_TooltipManager.MaxWidth = 400;
                    m_TooltipManager.ReshowDelay = 0;
                }
                return m_TooltipManager;
            }
        }

        /// <summary>
        /// Recurses into every child, including the children of a control that was just locked, so
        /// nested variable managers are also locked.
        /// </summary>
        private void OnLock(Control ctrlcontainer)
        {
            foreach (Control ctrl in ctrlcontainer.Controls)
            {
                if (ctrl is IBaseVariableManager)
                    ((IBaseVariableManager)ctrl).Lock();
                OnLock(ctrl);
            }
        }

        /// <summary>
        /// The whole child tree is locked before base.OnLock runs; OnUnlock keeps the same order.
        /// </summary>
        protected override void OnLock()
        {
            OnLock(this);
            base.OnLock();
        }

        private void OnUnlock(Control ctrlcontainer)
        {
            foreach (Control ctrl in ctrlcontainer.Controls)
            {
                if (ctrl is IBaseVariableManager)
                    ((IBaseVariableManager)ctrl).Unlock();
                OnUnlock(ctrl);
            }
        }

        protected override void OnUnlock()
        {
            OnUnlock(this);
            base.OnUnlock();
        }

        /// <summary>
        /// With a status variable name, this registers a VALUE observer so each control's
        /// validation result can arrive through OnUpdate, walks the tree, then removes the
        /// observer. The result is false if any failure or timeout was recorded. With an empty name
        /// the id stays 0, so no control waits for a result.
        /// </summary>
        public bool ValidateValues(string errorvariable)
        {
            if (errorvariable != "")
            {
                m_LastErrorSDKVariableId = SDKComponentObserverDesc.GetNextId();
                ComponentManager.AddComponent(
                    m_LastErrorSDKVariableId.ToString(), 
                    new CWSingleObserver(
                    m_AccessType, errorvariable, this ,
                    m_LastErrorSDKVariableId, new enumSDKStdAttributeObserver[] { enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE}));
            }
            else
                m_LastErrorSDKVariableId = 0;
            // Error state is reset before the walk, because the walk stops at the first failure
            // and a failure left from an earlier run would end it at once.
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
        /// Makes every display control in the subtree with a matching DisplayName visible and
        /// returns true if at least one matched. OnShowDisplay fires once, at the top-level call,
        /// and only if something matched.
        /// </summary>
        private bool ShowDisplay(Control ctrlcontainer, string displayname)
        {
            bool bRetVal = false;
            foreach (Control ctrl in ctrlcontainer.Controls)
            {
                if (ctrl is BaseDisplayControl)
                    if (((BaseDisplayControl)ctrl).DisplayName == displayname)
                    {
                        ctrl.Visible = true;
                        bRetVal = true;
                    }
                // The recursive call sits left of || so that it still runs after an earlier match;
                // the other order would skip the rest of the tree.
                bRetVal = ShowDisplay(ctrl, displayname) || bRetVal;
            }
            if (bRetVal && ctrlcontainer == this)
                OnShowDisplay(displayname);
            return bRetVal;
        }

        /// <summary>
        /// Unlike OnLoad, this reaches nested display controls at any depth.
        /// </summary>
        private void MakeInvisible(Control ctrlcontainer)
        {
            foreach (Control ctrl in ctrlcontainer.Controls)
            {
                if (ctrl is BaseDisplayControl)
                    ctrl.Visible = false;
                MakeInvisible(ctrl);
            }
        }

        /// <summary>
        /// Everything is hidden first, so a failed lookup leaves no display visible. Example:
        /// ShowDisplay("X") with no control named X hides all displays, clears m_ActiveDisplay so
        /// ActiveDisplay returns DefaultDisplay, and returns false. An empty name just hides all
        /// and returns true.
        /// </summary>
        public bool ShowDisplay(string displayname)
        {
            bool bRetVal = false;
            this.SuspendLayout();
            MakeInvisible(this);
            m_ActiveDisplay = "";
            if (displayname != "")
            {
                bRetVal = ShowDisplay(this, displayname);
                if (bRetVal)
                    m_ActiveDisplay = displayname;
            }
            else
                bRetVal = true;
            // Layout was suspended so that many visibility changes cause one layout pass here.
            this.ResumeLayout(true);
            return bRetVal;
        }

        public bool WriteValues()
        {
            return WriteValues(this);
        }

        /// <summary>
        /// Read only in OnInitialized, so later changes register no observer.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        public string VariableKeyEnterTooltip
        {
            get
            {
                return m_KeyEnterTooltipVariable;
            }
            set
            {
                m_KeyEnterTooltipVariable = value;
            }
        }
        public string ActiveDisplay
        {
            get
            {
                return (m_ActiveDisplay != "") ? m_ActiveDisplay : m_DefaultDisplay;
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

		public string DefaultDisplay
        {
            get
            {
                return m_DefaultDisplay;
            }
            set
            {
                m_DefaultDisplay = value;
            }
		}

		/// <summary>
		/// The last argument is the assembly's simple name: FullName text before the first comma,
		/// e.g. "Name, Version=..." gives "Name".
		/// </summary>
		public clsJobManager JobManager
		{
			get
			{
				if (m_JobManager == null)
				{
					string assemblyname = this.GetType().Assembly.FullName;
					m_JobManager = new clsJobManager(false, -1, this.GetType(), assemblyname.Substring(0, assemblyname.IndexOf(',')));
				}
				return m_JobManager;
			}
		}

		/// <summary>
		/// True means the destroy job was queued, not that the module has been destroyed.
		/// </summary>
		public bool CloseUI()
		{
			return JobManager.QueueJob(new CJobDestroyModule(SDKManager, ModuleID, new delAsyncJobExecute(CJobDestroyModule.DestroyModuleJobExecuter)));
		}

        /// <summary>
        /// Returns false if the method name does not resolve or queueing fails. The display ID
        /// comes from ActiveDisplay and is not checked, so the job may get a null display.
        /// </summary>
        public bool StartMethod(string method)
        {
            bool bRetVal				= false;
            ISDKDDObjectID BaseDisplay  = null;
            ISDKDDObjectID MenuToStart  = null;

            MenuToStart = SDKManager.GetObjectID(m_AccessType, method);
            bRetVal = (MenuToStart != null);
            if (bRetVal)
                BaseDisplay = SDKManager.GetObjectID(m_AccessType, this.ActiveDisplay);
            if (bRetVal)
                bRetVal = JobManager.QueueJob(new CJobStartMethod(SDKManager, BaseDisplay, 
                    MenuToStart, new delAsyncJobExecute(CJobStartMethod.StartMethodJobExecuter)));
            return bRetVal;
        }

        public bool DiscardUnsavedChanges()
        {
            return DiscardUnsavedChanges(this);
        }

        public bool GetCurrentValue(string variablename, ref object value)
        {
            return GetCurrentValue(this, variablename, ref value);
        }
        public enumWriteValueMode DefaultWriteValueMode
        {
            get
            {
                return m_DefaultWriteValueMode;
            }
            set
            {
                if (value != enumWriteValueMode.UseContainerSetting)
                    m_DefaultWriteValueMode = value;
            }
        }
        /// <summary>
        /// Falls back to m_ActiveDisplay itself, not to ActiveDisplay, so DefaultDisplay is never
        /// used here.
        /// </summary>
        public string WriteMenuName
        {
            get
            {
                return (m_WriteMenuNameSet) ? m_WriteMenuName : m_ActiveDisplay;
            }
        }

        /// <summary>
        /// Passing null goes back to following the active display; an empty string still counts as
        /// an explicit name.
        /// </summary>
        public void SetWriteMenu(string menuname)
        {
            if (menuname != null)
            {
                m_WriteMenuName		= menuname;
                m_WriteMenuNameSet	= true;
            }
            else
                m_WriteMenuNameSet	= false;
        }

        public bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename, object newvalue)
        {
            return WriteVariable(accesstype, displayname, variablename, newvalue, null);
        }
        
        /// <summary>
        /// Resolves the display (when named) and the variable, then runs ExecuteMenuObject. With a
        /// display, execution sits between StartMenu/EnterMenuObject and ExitMenuObject/ExitMenu,
        /// and the finally block makes the exit calls even if execution throws. An empty
        /// displayname executes with a null display. Unknown names, a null SDKProcessing or any
        /// exception give false.
        /// </summary>
        public bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename, 
            object newvalue, ISDKAsyncStatus status)
        {
            bool bRetVal = false;
            try
            {
                ISDKDDObjectID BaseDisplay = null;

                bRetVal = true;
                if (displayname != "")
                {
                    BaseDisplay = SDKManager.GetObjectID(accesstype, displayname);
                    bRetVal = (BaseDisplay != null);
                }
                if (bRetVal)
                {
                    ISDKDDObjectID variableID = SDKManager.GetObjectID(accesstype, variablename);
                    bRetVal = (variableID != null) && (SDKProcessing != null);
                    if (bRetVal)
                    {
                        if (BaseDisplay != null)
                        {
                            SDKProcessing.StartMenu(BaseDisplay, null);
                            SDKProcessing.EnterMenuObject(BaseDisplay, variableID, null);
                        }
                        try
                        {
                            SDKProcessing.ExecuteMenuObject(BaseDisplay, variableID, newvalue, status);
                        }
                        finally
                        {
                            if (BaseDisplay != null)
                            {
                                SDKProcessing.ExitMenuObject(BaseDisplay, variableID, null);
                                SDKProcessing.ExitMenu(BaseDisplay, null);
                            }
                        }
                    }
                }
            }
            catch
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnChanged(Object sender,bool changed)
        {
        }

        /// <summary>
        /// Called by ShowDisplay after a successful match.
        /// </summary>
        protected virtual void OnShowDisplay(string displayname)
        {
        }

        /// <summary>
        /// Only direct children are hidden here; nested display controls keep their visibility.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_HandleDisplays)
                foreach(Control c in this.Controls)
                    if (c is BaseDisplayControl)
                        c.Visible = false;
        }

        /// <summary>
        /// A variable control writes itself, otherwise a display control writes its values, and the
        /// walk then always descends. It does not stop at a failure, so every control tries to
        /// write; the result is false if any write failed.
        /// </summary>
        private bool WriteValues(Control pctrl)
        {
            bool bRetVal = true;
            foreach(Control c in pctrl.Controls)
            {
                if (c is IBaseVariable)
                {
                    if (!((IBaseVariable)c).WriteValue())
                        bRetVal = false;
                }
                else if (c is BaseDisplayControl)
                    if (!((BaseDisplayControl)c).WriteValues())
                        bRetVal = false;
                if (!WriteValues(c))
                    bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// After each variable control that ValidateVariable passes, and only while a status
        /// observer is registered, this waits up to 3000 ms for OnUpdate to report that variable's
        /// name. A timeout counts as failure. The walk stops at the first failure, whether reported
        /// or timed out.
        /// </summary>
        private void ValidateValues(Control pctrl)
        {
            foreach(Control c in pctrl. Controls)
            {
                if (c is IBaseVariable)
                {
                    if (((IBaseVariable)c).ValidateVariable())
                    {
                        if (m_LastErrorSDKVariableId != 0)
                        {
                            string variablename = ((IBaseVariable)c).VariableName;
                            System.DateTime dt = System.DateTime.Now;
                            while (m_LastErrorVariable != variablename)
                            {
                                System.TimeSpan ts = System.DateTime.Now - dt;
                                if (ts.TotalMilliseconds >= 3000)
                                {
                                    m_LastErrorFail = true;
                                    break;
                                }
                                // Keeps the thread processing messages during the wait; the loop
                                // ends only when OnUpdate changes m_LastErrorVariable or the time
                                // runs out.
                                Application.DoEvents();
                            }
                        }
                    }
                    if (m_LastErrorFail)
                        break;
                }
                ValidateValues(c);
                if (m_LastErrorFail)
                    break;
            }
        }

        /// <summary>
        /// Visits every control and returns true if any of them reported discarding changes.
        /// </summary>
        private bool DiscardUnsavedChanges(Control pctrl)
        {
            bool bRetVal = false;
            foreach(Control c in pctrl.Controls)
            {
                if (c is IBaseVariable)
                {
                    if (((IBaseVariable)c).DiscardUnsavedChanges())
                        bRetVal = true;
                }
                else if (c is BaseDisplayControl)
                    if (((BaseDisplayControl)c).DiscardUsavedChanges())
                        bRetVal = true;

                if (DiscardUnsavedChanges(c))
                    bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Depth-first search that stops at the first hit. A variable control with the right name
        /// whose GetValue fails does not end the search. value only has meaning when the result is
        /// true.
        /// </summary>
        private bool GetCurrentValue(Control pctrl, string variablename, ref object value)
        {
            bool bRetVal = false;
            foreach(Control c in pctrl.Controls)
            {
                if (c is IBaseVariable)
                {
                    if ((((IBaseVariable)c).VariableName == variablename) && (((IBaseVariable)c).GetValue(ref value)))
                    {
                        bRetVal = true;
                        break;
                    }
                }
                else if (c is BaseDisplayControl)
                    if (((BaseDisplayControl)c).GetCurrentValue(variablename, ref value))
                    {
                        bRetVal = true;
                        break;
                    }

                if (GetCurrentValue(c, variablename, ref value))
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Gives each variable manager in the tree the component manager and this container, passed
        /// twice.
        /// </summary>
        private void InitControls(Control ctrlcontainer)
        {
            foreach (Control ctrl in ctrlcontainer.Controls)
            {
                if (ctrl is IBaseVariableManager)
                    ((IBaseVariableManager)ctrl).InitializeControl(ComponentManager, this, this);
                InitControls(ctrl);
            }
        }

        /// <summary>
        /// Routes by observer id. For the status observer, "Speed:+" sets m_LastErrorVariable to
        /// "Speed" and clears the failure flag; "Speed:-" or any remainder other than "+" sets it.
        /// </summary>
        void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
            if (iVariable == m_LastErrorSDKVariableId)
            {
                switch (enObserver)
                {
                    case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
                        {
                            string s = newValue.ToString();
                            // Identical repeated status text is ignored, so only a changed status
                            // is parsed again.
                            if (s != m_LastErrorValue)
                            {
                                m_LastErrorValue = s;
                                m_LastErrorVariable = CToolFunctions.NextString(ref s, ":");
                                m_LastErrorFail = (s != "+");
                            }
                        }
                        break;
                }
            }
            else if (iVariable == m_KeyEnterTooltipVariableId)
            {
                switch (enObserver)
                {
                    case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL:
                        m_KeyEnterTooltipText = newValue.ToString();
                        break;
                }
            }
		}
	}
}
