/*
 * Shows a bitmap whose file path comes from an observed variable, and implements the
 * variable-manager and variable interfaces so a container can drive it like the other controls.
 * The container calls InitializeControl, which stores the managers and registers one observer for
 * the VALUE and VALIDITY attributes. Observer callbacks may arrive on any thread, so
 * OnObserverUpdate marshals them to the UI thread before DoOnUpdate loads the bitmap or toggles
 * visibility. The control never writes back: most IBaseVariable members return fixed values, and
 * SetValue only loads a bitmap locally. Dispose unregisters every observer key recorded in
 * m_SdkIdList.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using SDKTYPELIBLib;
using VelmeVel;
using LanmeVik.Classes;

namespace LanmeVik.GenericControl
{
	[ComVisibleAttribute(false)]
	public class BasePictureBox : System.Windows.Forms.PictureBox , IBaseVariableManager, IBaseVariable
	{
		#region Methods and Properties

		/// <summary>
		/// Konstruktor
		/// </summary>
		public BasePictureBox()
		{
			InitializeComponent();

			m_SdkIdList = new ArrayList();
			// Only the standard-attribute callback is passed, since this control registers no
			// label-module observer.
			m_ObserverCallbackHelper = new ObserverCallbackHelper( new OnObserverUpdateDelegate(OnObserverUpdate) );
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Each key in m_SdkIdList was registered by AddObserver, so removing them all
				// detaches this control from the component manager.
				if(m_ComponentManager != null && m_SdkIdList != null)
				{
					for(int i=0; i < m_SdkIdList.Count; i++)
						m_ComponentManager.RemoveComponent( (string)m_SdkIdList[i] );
				}

				if(m_ObserverCallbackHelper != null)
					m_ObserverCallbackHelper.Dispose();

				if(components != null)
				{
					components.Dispose();
				}
			}

			// These references are cleared whether or not disposing is true, so later calls see
			// null instead of a released manager.
			m_SdkIdList				= null;
			m_ObserverCallbackHelper= null;
			m_VariableWriter		= null;
			m_ComponentManager		= null;
			m_DisplayManager		= null;

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion

		#region Member functions

		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		/// <summary>
		/// The observer is registered only when VariableName is non-empty; with an empty name the
		/// control keeps its designer image and never receives updates.
		/// </summary>
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager,IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;

			// AT_UNKNOWN can only come from setting AccessType explicitly, because the field
			// defaults to AT_MONITORING; in that case the access type is taken from the parent
			// container.
			if(m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(this.Parent);

			if(m_SDKVariable != "")
			{
				int iAdd = 0;
				// The same id is used as the component-manager key and passed to the observer, so
				// callbacks carry it back as iVariable.
				iAdd = SDKComponentObserverDesc.GetNextId();
				AddObserver(iAdd, new CWSingleObserver( m_UsedSDKAccessType, m_SDKVariable,
					m_ObserverCallbackHelper, iAdd, new enumSDKStdAttributeObserver[2] 
					{
						enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, 
						enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY 
					}));


			}
		}


		void IBaseVariableManager.Lock()
		{
			m_bLocked = true;
			updateLockStatus();
		}


		void IBaseVariableManager.Unlock()
		{
			m_bLocked = false;
			updateLockStatus();
		}

		/// <summary>
		/// Implements Callback from XPComponents
		/// </summary>
		/// <param name="iVariable">ObserverId, equals to an id from SDKComponentObserverValue</param>
		/// <param name="enObserver">Observer ENUM-Type</param>
		/// <param name="newValue">new Value of Observed Variable</param>
		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue)
		{
			switch (enObserver)
			{
				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
					// The variable's value is used as a file path through ToString, so a numeric
					// value is treated as a path too.
					SetBitmap(newValue.ToString());

					break;

				case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
					// Visibility follows validity only while UseValidity is true; otherwise an
					// invalid variable leaves the control as it is.
					if(m_UseValidity)
						this.Visible = Convert.ToBoolean(newValue);
					break;
			}
		}


		private delegate void DoOnUpdateDelegate( int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue);

		/// <summary>
		/// Observer Callback
		/// </summary>
		/// <param name="iVariable"></param>
		/// <param name="enObserver"></param>
		/// <param name="newValue"></param>
		private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, Object newValue)
		{
			// BeginInvoke queues the update without blocking the caller's thread; updates that
			// arrive after disposal are dropped.
			if(!this.IsDisposed)
				if(this.InvokeRequired)
					this.BeginInvoke (new DoOnUpdateDelegate(DoOnUpdate), new object[] { iVariable, enObserver, newValue });
				else
					DoOnUpdate(iVariable, enObserver, newValue);
		}

		#region IBaseVariable

		/// <summary>
		/// These explicit members return fixed values and ignore assignments, so handling, write
		/// mode and change events have no effect on this control.
		/// </summary>
		[DefaultValue(true)]
		bool IBaseVariable.UseHandling 
		{
			get { return true; }
			set {}
		}

		[DefaultValue(enumHandling.ReadWrite)]
		enumHandling IBaseVariable.Handling
		{
			get { return enumHandling.ReadWrite; }
			set {}
		}

		event DelegateOnChanged IBaseVariable.OnChanged
		{
			add {}
			remove {}
		}


		public bool ValidateVariable()
		{
			return false;
		}


		private delegate void DoOnLabelUpdateDelegate( int iVariable, enumLabelModuleObserverType enObserver, Object newValue);

		public string VariableName
		{
			get	{ return m_SDKVariable;	}
			set	{ m_SDKVariable = value; }
		}

		public enumSDKAccessType AccessType
		{
			get	{ return m_SDKAccessType; }
			set	
			{ 	
				m_SDKAccessType = value; 
				m_UsedSDKAccessType = value;
			}
		}

		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode
		{
			get { return enumWriteValueMode.UseContainerSetting; }
			set {}
		}


		[DefaultValue(false)]
		public bool ShowToBeWrittenState
		{
			get { return false; }
			set {}
		}

		public enumSDKLabelUsage LabelUsage
		{
			get { return m_SDKLabelUsage;  }
			set	{ m_SDKLabelUsage = value; }
		}

		public bool WriteValue()
		{
			return true;
		}

		/// <summary>
		/// Sets if the Valitity state of the control is respected
		/// </summary>
		public bool UseValidity { get { return m_UseValidity; } set { m_UseValidity = value;} }

		public bool DiscardUnsavedChanges()
		{
			return false;
		}

		/// <summary>
		/// Gets value of the control (pointer to local object)
		/// </summary>
		/// <param name="value">returned data or Unsaved data</param>
		/// <returns> <c>true</c> if value is valid</returns>
		public bool GetValue(ref Object value)
		{
			// Returns the path of the last bitmap that loaded successfully, or the empty string
			// before any load.
			value = m_BitmapFilename;
			return true;
		}

		/// <summary>
		/// Sets value of the control (pointer to local object)
		/// </summary>
		/// <param name="value">new value</param>
		/// <returns> <c>true</c> if value is accepted</returns>
		public bool SetValue(Object value)
		{
			bool ret = false;
			// The assertion fires only in debug builds; in release a non-string value just returns
			// false.
			Debug.Assert(value is String, "BasePictureBox->SetValue: only string values allowed!");

			if(value is String)
				ret = SetBitmap((String)value);

			return ret;
		}


		#endregion


		private void AddObserver(int id, IXPComponent comp) 
		{
			string key = id.ToString();
			// The key is recorded before the component is added so Dispose can remove it later.
			m_SdkIdList.Add(key);
			m_ComponentManager.AddComponent(key, comp);
		}


		private void updateLockStatus()
		{
			// Either flag alone disables the control; it is enabled only when neither is set.
			if(m_bReadonly || m_bLocked)
				this.Enabled = false;
			else
				this.Enabled = true;
		}

		/// <summary>
		/// Sets the bitmap from a file
		/// </summary>
		/// <param name="filename">full path to the bitmap</param>
		/// <returns></returns>
		private bool SetBitmap(string filename)
		{
			bool ret = false;

			// The same path returns true without reloading, so repeated VALUE callbacks with an
			// unchanged path do no file access.
			if(filename != m_BitmapFilename)
			{
				if ( File.Exists(filename) )
				{	
					// load bitmap into picturebox
					try
					{
						// The old image is disposed only after the new one is assigned, so the box
						// never shows a disposed image.
						Image oldImage = this.Image;
						this.Image = new Bitmap(filename);
						m_BitmapFilename = filename;
						if (oldImage != null)
							oldImage.Dispose();
						ret = true;
					}
					catch(Exception e)
					{
						// On a load error the previous image and m_BitmapFilename stay in place
						// and the method returns false.
						Debug.WriteLine("BasePictureBox Bitmap Loaderror: " + filename + " ERROR: " + e.Message);
					}
				}
				else
					Debug.WriteLine("BasePictureBox Bitmap Loaderror: " + filename + " ERROR: File not found");
			}
			else
				ret = true; // No need to change

			return ret;
		}

		#endregion

		#region Member attributes
		private String m_SDKVariable = "";
		private enumSDKLabelUsage m_SDKLabelUsage = enumSDKLabelUsage.Text;
		private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
		/// <summary>
		/// m_UsedSDKAccessType is the access type actually used for the observer; it follows
		/// AccessType but may be replaced from the container during InitializeControl.
		/// </summary>
		private enumSDKAccessType m_UsedSDKAccessType = enumSDKAccessType.AT_MONITORING;
		private IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private IBaseVariableWriter m_VariableWriter = null;
		private bool m_bReadonly = false;
		private bool m_bLocked = false;
		private bool m_UseValidity = true;			// Flag if validity should be used

		private string m_BitmapFilename = "";

		/// <summary>
		/// Holds the string keys under which observers were added to the component manager.
		/// </summary>
		private ArrayList m_SdkIdList = null;
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;
		#endregion
	}
}
