/*
 * Shows a status icon for one observed SDK variable in a docked picture box whose image follows
 * the variable's to-be-written state. InitializeControl, called by the owning manager, stores the
 * managers and registers one observer for the to-be-written state and validity attributes. Updates
 * come back through the observer callback helper, are moved onto the UI thread, and drive
 * SetStatus. When attached to another IBaseVariable through AddChangeBaseObject, the icon also
 * follows that object's local change flag, combined with the last backend state kept in
 * m_BaseCodeValue. Dispose removes the registered observers and unsubscribes from the attached
 * object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Hidden from COM; it implements both the manager side (initialization, locking, connection
	/// status) and the variable side, but several IBaseVariable members return fixed values because
	/// the icon cannot be edited.
	/// </summary>
	[ComVisible(false)]
		public class BaseStateInfo : LanmeVik.GenericControl.BaseControl, IBaseVariableManager, IBaseVariable
	{
		/// <summary>
		/// The container owns the image list, so disposing it also releases the icons.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imglstStatusIcon;
		/// <summary>
		/// The only child control; it fills the whole control and centres the status image.
		/// </summary>
		private System.Windows.Forms.PictureBox picState;

		//---------------------------------------------------------------------
		// member functions and constructors 
		//---------------------------------------------------------------------
		public BaseStateInfo()
		{
			InitializeComponent();
			// Holds the string ids of every observer registered through AddObserver, so Dispose
			// can remove exactly those from the component manager.
			m_SdkIdList = new ArrayList();
			// The helper wraps OnObserverUpdate and is the callback object handed to each
			// observer; it is disposed together with the control.
			m_ObserverCallbackHelper = new Classes.ObserverCallbackHelper(this.OnObserverUpdate);
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed cleanup runs only when disposing, while the references below are cleared on
			// both paths.
			if( disposing )
			{
				// The component manager stays null if InitializeControl was never called, in which
				// case nothing was registered and nothing is removed.
				if (m_ComponentManager != null && m_SdkIdList != null)
				{
					for (int i = 0; i < m_SdkIdList.Count; i++)
						m_ComponentManager.RemoveComponent((string)m_SdkIdList[i]);
				}
				if (m_ObserverCallbackHelper != null)
					m_ObserverCallbackHelper.Dispose();
				if(components != null)
					components.Dispose();

				// unregister from base object
				if (m_BaseChangeObject != null)
					m_BaseChangeObject.OnChanged -= new DelegateOnChanged(this.OnBaseObjectChange);
			}
			// Cleared even when disposing is false, so the control stops holding the managers, the
			// helper and the attached object.
			m_SdkIdList = null;
			m_ObserverCallbackHelper = null;
			m_VariableWriter = null;
			m_ComponentManager = null;
			m_DisplayManager = null;
			m_BaseChangeObject = null;
			base.Dispose( disposing );
		}
		//---------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BaseStateInfo));
			this.imglstStatusIcon = new System.Windows.Forms.ImageList(components);
			this.picState = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// imglstStatusIcon
			// 
			this.imglstStatusIcon.ImageSize = new System.Drawing.Size(16, 16);
			this.imglstStatusIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstStatusIcon.ImageStream")));
			this.imglstStatusIcon.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// picState
			// 
			this.picState.BackColor = System.Drawing.Color.Transparent;
			this.picState.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picState.Location = new System.Drawing.Point(0, 0);
			this.picState.Name = "picState";
			this.picState.Size = new System.Drawing.Size(64, 56);
			this.picState.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picState.TabIndex = 0;
			this.picState.TabStop = false;
			// 
			// BaseStateInfo
			// 
			this.Controls.Add(this.picState);
			this.Name = "BaseStateInfo";
			this.Size = new System.Drawing.Size(64, 56);
			this.ResumeLayout(false);
		}

		//---------------------------------------------------------------------
		// IBaseVariableManager interface implementations
		//---------------------------------------------------------------------
		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		//---------------------------------------------------------------------
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;
			// AT_UNKNOWN means no access type has been resolved, so the parent container's type is
			// taken; setting AccessType assigns m_UsedSDKAccessType directly and skips this
			// lookup.
			if (m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(Parent);
			// With no variable name, no observer is registered and the picture stays empty.
			if (m_SDKVariable != "")
			{
				// The id comes from the counter shared with SDKComponentObserverDesc, so it
				// differs from the ids issued before it.
				int id = SDKComponentObserverDesc.GetNextId();
				// The two observed attributes match the two cases handled in DoOnUpdate; the same
				// id is given to the observer and used as its registration key.
				AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, id, 
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE,
					enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
			}
		}

		//---------------------------------------------------------------------
		void IBaseVariableManager.Lock()
		{
			// Lock and Unlock only toggle the flag, and updateLockStatus turns it into the Enabled
			// state.
			m_bLocked = true;
			updateLockStatus();
		}

		//---------------------------------------------------------------------
		void IBaseVariableManager.Unlock()
		{
			m_bLocked = false;
			updateLockStatus();
		}
		
		//---------------------------------------------------------------------
		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// iVariable is not checked here because this control registers a single observer.
			switch (enObserver)
			{
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
					// The state is stored both as the shown value and as m_BaseCodeValue, the
					// backend's last report, which OnBaseObjectChange falls back on when the
					// attached object's change flag is cleared.
					m_Value = (enumSDKObserverStatusType) newValue;
					m_BaseCodeValue = m_Value;
					SetStatus();
					break;
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
					// With UseValidity off, validity reports are ignored and visibility stays as
					// it was set.
					if (m_UseValidity)
						Visible = Convert.ToBoolean(newValue);
					break;
			}

		}

		//---------------------------------------------------------------------
		private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
		/// <summary>
		/// Observer callbacks may arrive on another thread. In that case the update is queued with
		/// BeginInvoke so the caller does not wait, and once the control is disposed, updates are
		/// dropped.
		/// </summary>
		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				DoOnUpdateDelegate dlgt = new DoOnUpdateDelegate(this.DoOnUpdate);
				BeginInvoke(dlgt, new object[] {iVariable, enObserver, newValue});
			}
			else
				DoOnUpdate(iVariable, enObserver, newValue);
		}

		//---------------------------------------------------------------------
		// IBaseVariable interface implementations
		//---------------------------------------------------------------------
		[DefaultValue(true)]
			bool IBaseVariable.UseHandling
		{
			// Always reports true, so callers always see handling enabled.
			get
			{
				return true;
			}
			set
			{
				// unsupported
			}
		}
		
		//---------------------------------------------------------------------
		[DefaultValue(enumHandling.ReadWrite)]
			enumHandling IBaseVariable.Handling
		{
			// Always reports ReadWrite, whatever the backend sends.
			get
			{
				return enumHandling.ReadWrite;
			}
			set
			{
				// unsupported
			}
		}

		//---------------------------------------------------------------------
		event DelegateOnChanged IBaseVariable.OnChanged
		{
			// Handlers are accepted but not stored, so subscribers to this event are never called.
			add
			{}
			remove
			{}
		}

		//---------------------------------------------------------------------
		public bool ValidateVariable()
		{
			// control does not support seperate versions for validation
			return false;
		}

		//---------------------------------------------------------------------
		public string VariableName
		{
			get
			{
				// Read once by InitializeControl to decide whether to register an observer; later
				// changes do not re-register.
				return m_SDKVariable;
			}
			set
			{
				m_SDKVariable = value;
			}
		}

		//---------------------------------------------------------------------
		public SDKTYPELIBLib.enumSDKAccessType AccessType
		{
			get
			{
				return m_SDKAccessType;
			}
			set
			{
				// Sets both the configured and the effective access type; any value other than
				// AT_UNKNOWN is kept by InitializeControl instead of asking the container.
				m_SDKAccessType = value;
				m_UsedSDKAccessType = value;
			}
		}
		//---------------------------------------------------------------------
		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
			public enumWriteValueMode WriteValueMode
		{
			get
			{
				// feature not supported
				return enumWriteValueMode.UseContainerSetting;
			}	
			set
			{
				// feature not supported
			}
		}
		//---------------------------------------------------------------------
		[DefaultValue(true)]
			public bool ShowToBeWrittenState
		{
			get
			{
				// feature not supported
				return true;
			}	
			set
			{
				// feature not supported
			}
		}
		//---------------------------------------------------------------------
		public enumSDKLabelUsage LabelUsage
		{
			get
			{
				return m_SDKLabelUsage;
			}
			set
			{
				m_SDKLabelUsage = value;
			}
		}

		//---------------------------------------------------------------------
		public bool WriteValue()
		{
			// feature not supported
			return true;
		}
		//---------------------------------------------------------------------
		public bool UseValidity
		{
			get
			{
				// Read on every validity update, so a change applies from the next report on.
				return m_UseValidity;
			}
			set
			{
				m_UseValidity = value;
			}
		}
		//---------------------------------------------------------------------
		public bool DiscardUnsavedChanges()
		{
			// feature not supported - pic state control cannot be local edited
			return false;
		}
		//---------------------------------------------------------------------
		public bool GetValue(ref object value)
		{
			// Returns the shown state, which may be the WARNING set by OnBaseObjectChange rather
			// than the backend's value.
			value = m_Value;
			return true;
		}
		//---------------------------------------------------------------------
		public bool SetValue(object value)
		{
			// Accepts only an enumSDKObserverStatusType, updates the icon and returns true; any
			// other type returns false. m_BaseCodeValue is not touched either way.
			bool bRes = false;
			// The assertion fires only in debug builds; release builds fall through to the false
			// result.
			System.Diagnostics.Debug.Assert(
				value is  SDKTYPELIBLib.enumSDKObserverStatusType,
				"BasePictureBox->SetValue: only string values allowed!");
			if (value is  SDKTYPELIBLib.enumSDKObserverStatusType)
			{
				m_Value = (SDKTYPELIBLib.enumSDKObserverStatusType)value;
				SetStatus();
				bRes = true;
			}
			return bRes;
		}

		//---------------------------------------------------------------------
		// private region
		//---------------------------------------------------------------------
		private string	m_SDKVariable = "";
		private enumSDKLabelUsage m_SDKLabelUsage = enumSDKLabelUsage.Text;
		private SDKTYPELIBLib.enumSDKAccessType m_SDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private SDKTYPELIBLib.enumSDKAccessType m_UsedSDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private VelmeVel.IXPComponentManager	m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		private bool m_bReadonly = false;
		private bool m_bLocked = false;
		private bool m_UseValidity = true;
		private SDKTYPELIBLib.enumSDKObserverStatusType m_Value = enumSDKObserverStatusType.CWSDK_OBSSTAT_NOSTATUS;
		// the value code has generated depending on the type and structure of boolean bits
		private SDKTYPELIBLib.enumSDKObserverStatusType m_BaseCodeValue = enumSDKObserverStatusType.CWSDK_OBSSTAT_NOSTATUS;
		// base control if pic control is displayed as a composite control
		private IBaseVariable						m_BaseChangeObject = null;
		private System.Collections.ArrayList		m_SdkIdList = null;
		private Classes.ObserverCallbackHelper		m_ObserverCallbackHelper = null;
		//---------------------------------------------------------------------
		private void AddObserver(int id, IXPComponent comp)
		{
			// The id is recorded as a string before registering, so Dispose removes the same key;
			// m_ComponentManager must already be set, which InitializeControl does first.
			string strId = id.ToString();
			m_SdkIdList.Add(strId);
			m_ComponentManager.AddComponent(strId, comp);
		}

		//---------------------------------------------------------------------
		private delegate void DoOnLabelUpdateDelegate(int iVariable, VelmeVel.enumLabelModuleObserverType enObserver, object newValue);
		//---------------------------------------------------------------------
		private void updateLockStatus()
		{
			// disable control if one lock flag is set
			if (m_bReadonly || m_bLocked)
			{
				Enabled = false;
			}
			else
			{
				Enabled = true;
			}
		}
		//---------------------------------------------------------------------
		private void SetStatus()
		{
			// Only WARNING maps to an image, the one at index 1 of the icon list; every other
			// state clears the picture, so NOSTATUS shows nothing.
			Image img = null;
			switch (m_Value)
			{
				case SDKTYPELIBLib.enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING:
					img = imglstStatusIcon.Images[1];
					break;
			}
			picState.Image = img;
		}
		//---------------------------------------------------------------------
		// the following functions deal with the connection of the pic state
		// if the state info is displayed as composite control, eg with combobox
		//---------------------------------------------------------------------
		public void AddChangeBaseObject(IBaseVariable obj)
		{
			// Unsubscribes from the previous object before switching, so only one object feeds
			// OnBaseObjectChange; passing null just detaches.
			if (m_BaseChangeObject != null)
				m_BaseChangeObject.OnChanged -= new DelegateOnChanged(this.OnBaseObjectChange);
			m_BaseChangeObject = obj;
			if (m_BaseChangeObject != null)
				m_BaseChangeObject.OnChanged += new DelegateOnChanged(this.OnBaseObjectChange);
		}
		/// <summary>
		/// Example: the backend reported NOSTATUS and the user edits the attached control, so the
		/// flag is true and the warning icon shows. When the flag returns to false, m_BaseCodeValue
		/// is still NOSTATUS and the icon clears; had the backend reported WARNING, the icon would
		/// keep it.
		/// </summary>
		private void OnBaseObjectChange(object source, bool changeflag)
		{
			// if local change is set than always throw changed flag
			if (changeflag)
				m_Value = enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING;
			else
			{
				// if backend variable has issued validity than throw out the changed flag form the 
				// main object (e.g. the attached picture) if no validity was issued
				if (m_BaseCodeValue ==  enumSDKObserverStatusType.CWSDK_OBSSTAT_NOSTATUS)
					m_Value = enumSDKObserverStatusType.CWSDK_OBSSTAT_NOSTATUS;
			}
			SetStatus();
		}
	}
}
