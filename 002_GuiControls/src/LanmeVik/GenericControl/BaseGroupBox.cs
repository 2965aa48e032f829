/*
 * Provides a group box whose caption and visibility follow an SDK variable, and which can register
 * observers for it with a component manager. InitializeControl picks observers based on LabelType
 * and OnlyLabelObserver and registers each one under its numeric id; the ids are kept so Dispose
 * can remove them. Observer callbacks arrive through an ObserverCallbackHelper and are posted to
 * the UI thread. Label values then become the caption, validity sets Visible, and an enum item
 * list builds the table that maps raw values to display labels. Most IBaseVariable members are
 * fixed values or do nothing, because the box holds no editable value.
 */
using VelmeVel;
using SDKTYPELIBLib;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using LanmeVik.Classes;

namespace LanmeVik.GenericControl
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class BaseGroupBox : GroupBox, LanmeVik.IBaseVariableManager, IBaseVariable
	{
		#region IBaseVariable Members

		[DefaultValueAttribute(true)]
		bool IBaseVariable.UseHandling 
		{
			get 
			{
				return this.m_UseHandling;
			}
			set 
			{
				this.m_UseHandling = value;
			}
		}

		/// <summary>
		/// Always reports ReadWrite, and the setter ignores its value.
		/// </summary>
		[DefaultValueAttribute(enumHandling.ReadWrite)]
		enumHandling IBaseVariable.Handling 
		{
			get 
			{
				// this variable is allways inside the hmi application
				return enumHandling.ReadWrite;
			}
			set 
			{
			}
		}

		/// <summary>
		/// Handlers are neither stored nor raised.
		/// </summary>
		event DelegateOnChanged IBaseVariable.OnChanged 
		{
			add 
			{
			}
			remove 
			{
			}
		}

		public bool ValidateVariable()
		{
			return false;
		}

		public string VariableName 
		{
			get 
			{
				return this.m_SDKVariable;
			}
			set 
			{
				this.m_SDKVariable = value;
			}
		}
		public enumSDKAccessType AccessType
		{
			get 
			{
				return this.m_SDKAccessType;
			}
			set 
			{
				// Setting AccessType also resets the effective access type that InitializeControl
				// uses.
				this.m_SDKAccessType = value;
				this.m_UsedSDKAccessType = value;
			}
		}

		[DefaultValueAttribute(true)]
		public bool ShowToBeWrittenState 
		{
			get 
			{
				// we do not need to do with this, because container allways display the variable direct with in SDK
				return true;
			}
			set 
			{
			}
		}

		public enumSDKLabelUsage LabelUsage 
		{
			get 
			{
				// contianer allways use their text
				return enumSDKLabelUsage.Text;
			}
			set 
			{
			}
		}

		[DefaultValueAttribute(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode 
		{
			get 
			{
				return enumWriteValueMode.AutoWrite;
			}
			set 
			{
			}
		}


		public bool WriteValue()
		{
			return true;
		}

		public bool UseValidity 
		{ 
			get 
			{
				return this.m_UseValidity;
			}

			set 
			{
				this.m_UseValidity = value;
			}
		}
		public bool DiscardUnsavedChanges()
		{
			return false;
		}

		/// <summary>
		/// No value is kept, so GetValue and SetValue always return false.
		/// </summary>
		public bool GetValue(ref object value)
		{
			return false;
		}

		public bool SetValue(object value)
		{
			return false;
		}
		#endregion

		#region Public Properties

		public EnumBaseLabelType LabelType
		{
			get 
			{
				return this.m_SDKLabelType;
			}
			set 
			{
				this.m_SDKLabelType = value;
			}
		}

		[DefaultValueAttribute("GLOBAL")]
		public string Scope
		{
			get 
			{
				return this.m_Scope;
			}
			set 
			{
				this.m_Scope = value;
			}
		}

		[DefaultValueAttribute(false)]
		public bool OnlyLabelObserver
		{
			get 
			{
				return this.m_OnlyLabelObserver;
			}
			set 
			{
				this.m_OnlyLabelObserver = value;
			}
		}

		#endregion

        #region construction/destruction

        /// <summary>
        /// construction/destruction
        /// </summary>
        public BaseGroupBox() : base()
        {
            this.InitializeComponent();
			this.m_SdkIdList = new ArrayList();
			// Both delegates are supplied, because this control receives standard attribute
			// updates and label-module updates.
			this.m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(this.OnObserverUpdate), new OnLabelObserverUpdateDelegate(this.OnLabelObserverUpdate));
        }
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Each observer registered by AddObserver is removed from the manager by its id
				// string.
				if (this.m_ComponentManager != null && this.m_SdkIdList != null)
				{
					for(int x = 0; x < this.m_SdkIdList.Count; x++)
						this.m_ComponentManager.RemoveComponent((string)this.m_SdkIdList[x]);
				}

				if (this.m_ObserverCallbackHelper != null)
					this.m_ObserverCallbackHelper.Dispose();
				if (components != null)
					components.Dispose();
			}

			this.m_SdkIdList = null;
			this.m_ObserverCallbackHelper = null;
			this.m_ItemDataList = null;
			this.m_ItemLabelList = null;
			this.m_ComponentManager = null;
			this.m_DisplayManager = null;
			base.Dispose( disposing );
		}
        #endregion construction/destruction

        #region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
        }

        #endregion


        #region IBaseVariableManager Members

        /// <summary>
        /// The id's string form is both the manager key and the entry kept for removal in Dispose.
        /// </summary>
        private void AddObserver(int id, IXPComponent comp)
        {
            string str = id.ToString();
            this.m_SdkIdList.Add(str);
            this.m_ComponentManager.AddComponent(str, comp);
        }


        void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
        {
        }

		/// <summary>
		/// Chooses observers by label type. For Unit or Value, one single observer watches that
		/// attribute and validity. For ValueEnum, a single observer watches value and validity, and
		/// a label-module observer watches the label and the enum item list. For any other type, a
		/// single observer watches validity only, and a label-module observer supplies the caption.
		/// When OnlyLabelObserver is set, only that last label-module observer is registered.
		/// </summary>
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{		
			bool found = true;

			this.m_ComponentManager = componentmanager;
			this.m_DisplayManager = displaymanager;


			if (!this.m_OnlyLabelObserver)
				CToolFunctions.DebugOut("BaseGroupBox " + this.m_SDKVariable + " with Valueobserver!");


			// handle for parent container undefined, try to obtain manually.
			if (this.m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
				this.m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(this.Parent);

			// ---------- create all observer for this object, btw. if we have one ------------
			if (this.m_SDKVariable != "")
			{
				// An empty variable name means no observers are registered.
				int observerId = 0;
				enumSDKStdAttributeObserver labelType;

				switch (this.m_SDKLabelType)
				{
					case EnumBaseLabelType.Unit:
						labelType = enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT;
						break;
					case EnumBaseLabelType.Value:
					case EnumBaseLabelType.ValueEnum: 
						labelType = enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE;
						break;
					// found = false marks that the single observer should watch validity only.
					default: 
						found = false;
						labelType = enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL;
						break;
				}

				// A new id is taken for each observer, so the two observers of one variable have
				// different keys.
				observerId = SDKComponentObserverDesc.GetNextId();
				if (!this.m_OnlyLabelObserver)
				{
					if (found)
					{
						// register launch observer in sdk
						this.AddObserver(observerId, new CWSingleObserver(this.m_UsedSDKAccessType, this.m_SDKVariable, this.m_ObserverCallbackHelper, observerId, labelType, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
					}
					else
					{
						// register launch observer in sdk
						this.AddObserver(observerId, new CWSingleObserver(this.m_UsedSDKAccessType, this.m_SDKVariable, this.m_ObserverCallbackHelper, observerId, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY));
					}
				}			

				// second, if we need to use a labelmodule observer
				if (this.m_SDKLabelType != EnumBaseLabelType.Value && this.m_SDKLabelType != EnumBaseLabelType.Unit)
				{	
					observerId = SDKComponentObserverDesc.GetNextId();

					if (this.m_SDKLabelType == EnumBaseLabelType.ValueEnum)
					{	
						if (!this.m_OnlyLabelObserver)
						{
							// generate labelmodule key from variable name
							this.AddObserver(observerId, new CWLabelModuleObserver(this.m_UsedSDKAccessType, m_Scope, this.m_SDKVariable, this.m_ObserverCallbackHelper, observerId, enumLabelModuleObserverType.Label, enumLabelModuleObserverType.EnumItemList));
						}
					}
					else
					{
						// generate labelmodule key from variable name
						this.AddObserver(observerId, new CWLabelModuleObserver(this.m_UsedSDKAccessType, m_Scope, this.m_SDKVariable, this.m_ObserverCallbackHelper, observerId, enumLabelModuleObserverType.Label));
					}
				}
			}
		}

        void IBaseVariableManager.Lock()
        { 
        }

        void IBaseVariableManager.Unlock()
        {
        }
        #endregion

        private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);

        /// <summary>
        /// Runs on the UI thread. Label, unit and value updates set the caption, and validity
        /// updates set visibility when UseValidity is on.
        /// </summary>
        private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        { 

            switch (enObserver)
            {
                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL:
                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_UNIT:
                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:

                    string label = newValue.ToString();

					// For ValueEnum, the raw value is replaced by its label from the parallel
					// arrays. If no entry matches, the raw text is shown.
					if (this.m_SDKLabelType == EnumBaseLabelType.ValueEnum && this.m_ItemDataList != null)
					{
						for (int x = 0; x < this.m_ItemDataList.Length; x++)
						{
							if (this.m_ItemDataList[x] == label)
							{
								label = this.m_ItemLabelList[x];
								break;
							}
						}
					}

					// update label
					this.Text = label;
					break;

                // Convert.ToBoolean turns the validity value into the Visible flag.
                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
                    if (this.m_UseValidity)
                        this.Visible = Convert.ToBoolean(newValue);
                    break;

                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE: // curretnly not used
                    break;

                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_SELECTIONSTATE: // curretnly not used
                    break;
            }
        }

        /// <summary>
        /// Callbacks can come from another thread, so they are posted with BeginInvoke. Disposed
        /// controls ignore them.
        /// </summary>
        private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            if (this.IsDisposed == false)
            {
                if (InvokeRequired)
                {
                    DoOnUpdateDelegate dlgt1 = new DoOnUpdateDelegate(this.DoOnUpdate);
                    this.BeginInvoke(dlgt1, new object[] { iVariable, enObserver, newValue });
                }
                else
                {
                    this.DoOnUpdate(iVariable, enObserver, newValue);
                }
            }
        }

		private delegate void DoOnUpdateLabelModuleDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);

		/// <summary>
		/// A label update is sent on as a standard LABEL update so it sets the caption. An
		/// item-list update rebuilds the two mapping arrays.
		/// </summary>
		private void DoOnUpdateLabelModule(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{ 
			switch (enObserver)
			{
				case enumLabelModuleObserverType.Label:
					this.DoOnUpdate(iVariable, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_LABEL, newValue);
					break;
				case enumLabelModuleObserverType.EnumItemList:
				
				// The first pass only counts the "|"-separated pieces so both arrays can be sized.
				// Both loops rely on NextString shortening item until it is empty.
				int count = 0;
				string item = (string)newValue; 
				while (item != "")
				{
					CToolFunctions.NextString(ref item, "|");
					count++;
				}
				this.m_ItemLabelList = new string[count];
				this.m_ItemDataList = new string[count];

				count = 0;
				item = (string)newValue; 
				while (item != "")
				{
					string label = CToolFunctions.NextString(ref item, "|");
					// Each piece is split again at "=": the part NextString returns is stored as
					// the raw value, and what remains in label is stored as its display text.
					this.m_ItemDataList[count] = CToolFunctions.NextString(ref label, "="); 
					this.m_ItemLabelList[count] = label;
					count++;
				}
					break;
			}
		}

		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{ 
			if (this.IsDisposed == false)
			{
				if (this.InvokeRequired) 
				{
					DoOnUpdateLabelModuleDelegate dlgt1 = new DoOnUpdateLabelModuleDelegate(this.DoOnUpdateLabelModule);
					this.BeginInvoke(dlgt1, new object[] {iVariable, enObserver, newValue});
				} 
				else 
				{
					this.DoOnUpdateLabelModule(iVariable, enObserver, newValue);
				}
			}
		}

		#region Protected Fields

		private string m_SDKVariable = "";
		private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
		/// <summary>
		/// The access type actually given to observers. InitializeControl replaces it with the
		/// parent container's type if it is AT_UNKNOWN.
		/// </summary>
		private enumSDKAccessType m_UsedSDKAccessType = enumSDKAccessType.AT_MONITORING;
		private EnumBaseLabelType m_SDKLabelType = EnumBaseLabelType.Label;
		private IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		/// <summary>
		/// Parallel arrays: m_ItemDataList[i] is a raw enum value and m_ItemLabelList[i] is the
		/// text shown for it.
		/// </summary>
		private string[] m_ItemDataList = null;
		private string[] m_ItemLabelList = null;
		private string m_Scope = "GLOBAL";
		private bool m_UseValidity = true;
		private bool m_UseHandling = true;
		private bool m_OnlyLabelObserver = false;
		/// <summary>
		/// Keys of every observer registered with the manager, so Dispose can remove them.
		/// </summary>
		private ArrayList m_SdkIdList = null;
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;
		private System.ComponentModel.Container components = null;

		#endregion
	}
}
