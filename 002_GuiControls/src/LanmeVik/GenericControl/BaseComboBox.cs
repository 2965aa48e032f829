/*
 * A combo box bound to a variable: it shows that variable's value as a selected entry and writes
 * back the user's choice. InitializeControl registers observers with the component manager; their
 * updates come in through OnObserverUpdate or OnLabelObserverUpdate, move to the UI thread, and
 * either refill the items or set the selection, handling, validity and colour. A user selection
 * marks the control changed (bold font) and, depending on the resolved write mode, is written at
 * once or held until WriteValue or DiscardUnsavedChanges. Read-only and lock states share one flag
 * pair that blocks both selection and key input.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDKTYPELIBLib;
using VelmeVel;
using LanmeVik.Classes;
using LanmeVik;

namespace LanmeVik.GenericControl
{
    [ComVisible(false)]
	public class BaseComboBox : System.Windows.Forms.ComboBox, IBaseVariableManager, IBaseVariable
	{
        /// <summary>
        /// Signatures used with BeginInvoke to move observer callbacks onto the control's thread.
        /// </summary>
        private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
        private delegate void DoOnUpdateLabelModuleDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);

        /// <summary>
        /// Colours and tab stop captured in the constructor so updateLockStatus and the
        /// to-be-written colouring can restore them.
        /// </summary>
        private Color m_DefBackColor;
        private bool m_DefTabStop;
        private Color m_DefForeColor;

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The first three fields name the value variable and the variable that supplies the items;
        /// m_SDKItemVariableId keeps the observer id of the item source so DoOnUpdate can tell item
        /// updates from value updates.
        /// </summary>
        private string m_SDKVariable = "";
        private int m_SDKItemVariableId = 0;
        private string m_SDKItemVariable = "";
        private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.AT_MONITORING;
        /// <summary>
        /// Access type actually passed to observers and the writer; InitializeControl can replace
        /// it with the container's access type when it is AT_UNKNOWN.
        /// </summary>
        private enumSDKAccessType m_UsedSDKAccessType = enumSDKAccessType.AT_MONITORING;
        private string m_Scope = "GLOBAL";
        private enumSDKShowEnumItems m_SDKShowEnumItems = enumSDKShowEnumItems.None;
        private enumWriteValueMode m_WriteValueMode = enumWriteValueMode.UseContainerSetting;

        private VelmeVel.IXPComponentManager m_ComponentManager = null;
        private IBaseDisplayManager m_DisplayManager = null;
        private IBaseVariableWriter m_VariableWriter = null;
        /// <summary>
        /// Numeric data for each entry, parallel to Items; while null, an entry's index is its
        /// value.
        /// </summary>
        private long[] m_ItemDataList = null;

        /// <summary>
        /// Last accepted selection, used to undo a selection while read-only or locked and to skip
        /// redundant selection changes in SetItem.
        /// </summary>
        private int m_SelectedIndex = -1;
        private long m_SelectedValue = -1;

        /// <summary>
        /// m_Changed means the shown selection differs from the last written value; m_ChangeBlocked
        /// is set while the code changes the selection itself, so OnSelectedIndexChanged does not
        /// treat that as a user edit.
        /// </summary>
        private bool m_Changed = false;
        private bool m_ChangeBlocked = false;

		private bool m_bReadOnly = false;
        private bool m_bLocked = false;
        private Color m_ReadonlyBackColor = Color.Empty;

        private bool m_UseValidity = true;
        /// <summary>
        /// Last value received from the variable or from SetValue; DiscardUnsavedChanges returns
        /// the selection to it.
        /// </summary>
        private long m_Value = -1;
        private bool m_UseHandling  = true;
        private bool m_ShowToBeWrittenState = true;

        /// <summary>
        /// String ids of every component added through AddObserver, kept so Dispose can remove them
        /// again.
        /// </summary>
        private ArrayList m_SdkIdList = null;
        private ObserverCallbackHelper m_ObserverCallbackHelper = null;

		public BaseComboBox()
		{
			// Erforderlich für die Windows Form-Designerunterstützung
			InitializeComponent();

            // Standardfarbe speichern
            m_DefForeColor = this.ForeColor;
			// Read after InitializeComponent so the values are the control's real defaults.
			m_DefBackColor = this.BackColor;
            m_DefTabStop   = base.TabStop;

            m_SdkIdList = new ArrayList();
            // The helper is handed both update methods, so observer callbacks for this control
            // arrive through OnObserverUpdate and OnLabelObserverUpdate.
            m_ObserverCallbackHelper = new ObserverCallbackHelper(new OnObserverUpdateDelegate(this.OnObserverUpdate),
                                                                  new OnLabelObserverUpdateDelegate(this.OnLabelObserverUpdate));
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		
		protected override void Dispose( bool disposing )
		{
			// Managed clean-up only runs when disposing; the references below are cleared in both
			// cases.
			if( disposing )
			{
                // In AutoWrite mode a pending change is written before the writer reference is
                // dropped.
                if (m_VariableWriter != null)
                    if (this.ControlWriteValueMode == enumWriteValueMode.AutoWrite)
                        this.WriteValue();
                    
                // Each observer registered by AddObserver is removed from the component manager
                // under its stored name.
                if (m_ComponentManager != null && m_SdkIdList != null)
                {
                    for (int i = 0; i < m_SdkIdList.Count; i++)
                    {
                        m_ComponentManager.RemoveComponent((string)m_SdkIdList[i]);
                    }
                }

                if (m_ObserverCallbackHelper != null)
                    m_ObserverCallbackHelper.Dispose();

                if (components != null)
				{
					components.Dispose();
				}
			}
            
            // Cleared so later calls, such as WriteValue, find no writer or manager and do
            // nothing.
            m_SdkIdList = null;
            m_ObserverCallbackHelper = null;
            m_VariableWriter=null;
            m_ComponentManager=null;
            m_DisplayManager=null;
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

        #region IBaseVariableManager Member
        /// <summary>
        /// Connection state changes do not affect this control.
        /// </summary>
        void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
        {
            return;
        }

        void IBaseVariableManager.InitializeControl(VelmeVel.IXPComponentManager componentmanager,
                                                    IBaseDisplayManager displaymanager,
                                                    IBaseVariableWriter variablewriter)
        {
            // Runs only on the first call; later calls keep the first managers and add no further
            // observers.
            if (m_ComponentManager == null)
            {
                this.m_ComponentManager = componentmanager;
                this.m_DisplayManager = displaymanager;
                this.m_VariableWriter = variablewriter;

                // AccessType's setter writes both fields, so this only applies when AT_UNKNOWN was
                // set explicitly.
                if (m_UsedSDKAccessType == enumSDKAccessType.AT_UNKNOWN)
                    m_UsedSDKAccessType = CToolFunctions.GetContainerAccessType(Parent);

                // Without a variable name no observers are created and the control stays unbound.
                if (m_SDKVariable != "")
                {
                    int id = 0;

                    // At most one item source is registered: enum labels of the value variable
                    // (valid or all items) or the value of a separate item variable; None
                    // registers nothing and the items stay as set in the designer.
                    switch (m_SDKShowEnumItems)
                    {
                        case enumSDKShowEnumItems.ValidItems:
                            id = SDKComponentObserverDesc.GetNextId();
                            m_SDKItemVariableId = id;
                            AddObserver(id, new CWLabelModuleObserver(m_UsedSDKAccessType, m_Scope, m_SDKVariable, m_ObserverCallbackHelper, id, enumLabelModuleObserverType.ValidEnumItemList));
                            break;
                        case enumSDKShowEnumItems.AllItems:
                            id = SDKComponentObserverDesc.GetNextId();
                            m_SDKItemVariableId = id;
                            AddObserver(id, new CWLabelModuleObserver(m_UsedSDKAccessType, m_Scope, m_SDKVariable, m_ObserverCallbackHelper, id, enumLabelModuleObserverType.EnumItemList));
                            break;
                        case enumSDKShowEnumItems.UseItemVariable:
                            id = SDKComponentObserverDesc.GetNextId();
                            m_SDKItemVariableId = id;
                            AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKItemVariable, m_ObserverCallbackHelper, id, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE));
                            break;
                    }

                    // zum Anzeigen eines Variablenwertes
                    id = SDKComponentObserverDesc.GetNextId();
                    // The value observer follows four attributes, each handled by one case in
                    // DoOnUpdateValue.
                    AddObserver(id, new CWSingleObserver(m_UsedSDKAccessType, m_SDKVariable, m_ObserverCallbackHelper, id, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY, enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE));
                }
            }
        }

        /// <summary>
        /// Lock and Unlock share updateLockStatus with the read-only state; either flag alone
        /// blocks input.
        /// </summary>
        void IBaseVariableManager.Lock()
        {
            m_bLocked = true;
            updateLockStatus();
            return;
        }

        void IBaseVariableManager.Unlock()
        {
            m_bLocked = false;
            updateLockStatus();
            return;
        }
        #endregion

        [DefaultValue(true)]
        public bool UseHandling
        {
            get
            {
                return m_UseHandling;
            }
            set
            {
                m_UseHandling = value;
            }
        }

		[DefaultValue(enumHandling.ReadWrite)]
        public enumHandling Handling
		{
			get
			{
				// Only the local read-only flag is shown here; a lock from the manager does not
				// change this value.
				return m_bReadOnly  ?  enumHandling.ReadOnly : enumHandling.ReadWrite;
			}

			set
			{
                if (value == enumHandling.ReadOnly)
                    m_bReadOnly = true;
                else
                    m_bReadOnly = false;
                // Applied at once so colour and tab stop follow the new handling.
                updateLockStatus();
            }
		}

		public event DelegateOnChanged OnChanged;

        /// <summary>
        /// Returns false on every call.
        /// </summary>
        public bool ValidateVariable()
        {
            return false;
        }

		[DefaultValue("")]
        public string VariableName
		{
			get
			{
				return m_SDKVariable;
			}

			set
			{
				m_SDKVariable = value;
			}
		}

        [DefaultValue(enumSDKAccessType.AT_MONITORING)]
        public enumSDKAccessType AccessType
		{
			get
			{
				return m_SDKAccessType;
			}

			set
			{
				m_SDKAccessType = value;
                m_UsedSDKAccessType = value;
			}
		}

        [DefaultValue(true)]
        public bool ShowToBeWrittenState
        {
            get
            {
                return m_ShowToBeWrittenState;
            }

            set
            {
                m_ShowToBeWrittenState = value;
            }
        }
		
		[DefaultValue(enumSDKLabelUsage.Text)]
        public enumSDKLabelUsage LabelUsage
        {
            get
            {
                // The getter always reports Text and the setter ignores its value.
                return enumSDKLabelUsage.Text;
            }

            set
            {
                return;
            }
        }

        [DefaultValue(enumWriteValueMode.UseContainerSetting)]
        public enumWriteValueMode WriteValueMode
        {
            get
            {
                return m_WriteValueMode;
            }

            set
            {
                m_WriteValueMode = value;
            }
        }

        /// <summary>
        /// Returns true when nothing is pending or there is no writer; otherwise it returns the
        /// writer's result, and font and changed state are reset even if that write fails.
        /// </summary>
        public bool WriteValue()
        {
            bool retValue = false;
            if (m_Changed && m_VariableWriter != null)
            {
                // GetItemData maps the selected index to its entry data, so the variable receives
                // the item's value, not its position.
                retValue = m_VariableWriter.WriteVariable(m_UsedSDKAccessType, (m_DisplayManager != null ? m_DisplayManager.WriteMenuName : ""),
                    m_SDKVariable, this.GetItemData());

                this.Font = new Font(Font, FontStyle.Regular);
                SetChanged(false);
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        [DefaultValue(true)]
        public bool UseValidity
        {
            get
            {
                return m_UseValidity;
            }

            set
            {
                m_UseValidity = value;
            }
        }

        /// <summary>
        /// Does nothing in AutoWrite mode or when nothing is pending; otherwise it re-selects
        /// m_Value, drops the bold font and returns true.
        /// </summary>
        public bool DiscardUnsavedChanges()
        {
            bool retValue = false;
            if (ControlWriteValueMode != enumWriteValueMode.AutoWrite)
            {
                if (m_Changed)
                {
                    SetItem(m_Value, false);
                    this.Font = new Font(Font, FontStyle.Regular);
                    SetChanged(false);
                    retValue = true;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Fills value only when a boxed long is passed in; any other type leaves it unchanged and
        /// returns false.
        /// </summary>
        public bool GetValue(ref object value)
        {
            bool retValue = false;

            if (value is long)
            {
                value = GetItemData(base.SelectedIndex);
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Throws for values Convert.ToInt64 cannot convert; otherwise it stores the value as the
        /// discard baseline and selects the matching entry.
        /// </summary>
        public bool SetValue(object value)
        {
            m_Value = Convert.ToInt64(value);
            SetItem(m_Value, false);

             return true;
        }

		/// <summary>
		/// Updates from the item variable observer go to the item list, all others to the value
		/// display.
		/// </summary>
		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
            if (iVariable == m_SDKItemVariableId)
                DoOnUpdateItems(enObserver, newValue);
            else
                DoOnUpdateValue(enObserver, newValue);
		}

        private void DoOnUpdateItems(enumSDKStdAttributeObserver enObserver, object newValue)
        {
            switch (enObserver)
            {
                // The item variable's value is the same pipe-separated list that setComboItems
                // parses.
                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
                    setComboItems((string)newValue);
                    break;
            }
        }

        private void DoOnUpdateValue(enumSDKStdAttributeObserver enObserver, object newValue)
        {
            long newVal = -1;
            switch (enObserver)
            {
                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE:
                    try
                    {
                        // A value that cannot be converted becomes -1, which SetItem turns into no
                        // selection.
                        newVal = Convert.ToInt64(newValue);
                    }
                    catch
                    {
                        newVal = -1;
                    }

                    // Pending user edits are dropped in favour of the new value, and the selection
                    // is changed under m_ChangeBlocked so it is not counted as a user edit.
                    DiscardUnsavedChanges();
                    m_ChangeBlocked = true;
                    SetItem(newVal, false);
                    m_ChangeBlocked = false;
                    m_Value = newVal;
                    break;

                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_HANDLING:
                    if (m_UseHandling)
                    {
                        // Any handling other than SDKReadOnly makes the control editable again.
                        if ((int)newValue == (int)enumSDKVariableHandling.SDKReadOnly)
                            m_bReadOnly = true;
                        else
                            m_bReadOnly = false;
                        updateLockStatus();
                    }
                    break;

                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALIDITY:
                    if (m_UseValidity)
                        this.Visible = Convert.ToBoolean(newValue);
                    break;

                case enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE:
                    // Only the warning status switches to the to-be-written colour; every other
                    // status restores the default foreground.
                    if (m_ShowToBeWrittenState && (enumSDKObserverStatusType)newValue == enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING)
                        this.ForeColor = CConsts.CCOLOR_TOBEWRITTEN;
                    else
                        this.ForeColor = m_DefForeColor;
                    break;
            }
        }

        private void OnObserverUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            // Callbacks after disposal are ignored; a call from another thread is queued with
            // BeginInvoke so the control is only touched on its own thread.
            if (!IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    DoOnUpdateDelegate doOnUpdateDelegate;

                    doOnUpdateDelegate = new DoOnUpdateDelegate(this.DoOnUpdate);
                    this.BeginInvoke(doOnUpdateDelegate, new object[] { iVariable, enObserver, newValue });
                }
                else
                {
                    this.DoOnUpdate(iVariable, enObserver, newValue);
                }
            }
        }

        private void DoOnUpdateLabelModule(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            // Both list types are handled the same way; the observer type only decides which
            // entries are delivered.
            switch (enObserver)
            {
                case enumLabelModuleObserverType.EnumItemList:
                    break;
                case enumLabelModuleObserverType.ValidEnumItemList:
                    break;
            }
            setComboItems((string)newValue);
        }

        private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
        {
            if (!IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    DoOnUpdateLabelModuleDelegate doOnUpdateLabelModuleDelegate;

                    doOnUpdateLabelModuleDelegate = new DoOnUpdateLabelModuleDelegate(this.DoOnUpdateLabelModule);
                    this.BeginInvoke(doOnUpdateLabelModuleDelegate, new object[] { iVariable, enObserver, newValue });
                }
                else
                {
                    this.DoOnUpdateLabelModule(iVariable, enObserver, newValue);
                }
            }
        }

        public 	enumSDKShowEnumItems ShowEnumItems
        {
            get
            {
                return m_SDKShowEnumItems;
            }
            set
            {
                m_SDKShowEnumItems = value;
            }
        }

        public string ItemVariable
        {
            get
            {
                return m_SDKItemVariable;
            }
            set
            {
                m_SDKItemVariable = value;
            }
        }

        public string Scope
        {
			get
			{
				return m_Scope;
			}
			set
			{
				m_Scope = value;
			}
        }

        public Color ReadOnlyBackColor
        {
            get
            {
                return m_ReadonlyBackColor;
            }
            set
            {
                m_ReadonlyBackColor = value;
            }
        }

        /// <summary>
        /// While read-only or locked, the previous index is put back and the base event is not
        /// raised.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (m_bReadOnly || m_bLocked)
                base.SelectedIndex = m_SelectedIndex;
            else if (!m_ChangeBlocked)
            {
                // Bold font marks an unsaved change.
                this.Font = new Font(Font, FontStyle.Bold);
                SetChanged(true);

                m_SelectedIndex = base.SelectedIndex;
                m_SelectedValue = GetItemData(m_SelectedIndex);

                // In AutoWrite mode the choice is written at once, and WriteValue resets the
                // marking; in other modes, selecting the stored value again cancels the pending
                // change. For example, with m_Value 2 and a switch from 2 to 3 and back to 2, the
                // second change clears the bold font.
                if (ControlWriteValueMode == enumWriteValueMode.AutoWrite)
                    this.WriteValue();
                else
                    if (m_Value == GetItemData(m_SelectedIndex))
                        this.DiscardUnsavedChanges();

                base.OnSelectedIndexChanged(e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Marking keys handled keeps keyboard input from changing the selection of a blocked
            // control.
            if (m_bReadOnly || m_bLocked)
                e.Handled = true;

            base.OnKeyDown(e); 
        }

        /// <summary>
        /// The decimal form of the id serves as the component name and as the key for later
        /// removal.
        /// </summary>
        private void AddObserver(int id, IXPComponent comp)
        {
            string name = id.ToString();

            m_SdkIdList.Add(name);
            m_ComponentManager.AddComponent(name, comp);
        }

        /// <summary>
        /// Listeners are only told about real transitions, so repeated calls with the same state
        /// raise nothing.
        /// </summary>
        private void SetChanged(bool changed)
        {
            if (m_Changed != changed)
            {
                m_Changed = changed;
                if (OnChanged != null)
                    OnChanged(this, m_Changed);
                if (m_VariableWriter != null)
                    m_VariableWriter.OnChanged(this, m_Changed);
            }
        }
        
        /// <summary>
        /// Resolves UseContainerSetting to the display manager's default, or to AutoWrite when
        /// there is no display manager; any explicit mode is returned unchanged.
        /// </summary>
        private enumWriteValueMode ControlWriteValueMode
        {
            get
            {
                enumWriteValueMode wvMode = m_WriteValueMode;

                if (m_WriteValueMode == enumWriteValueMode.UseContainerSetting)
                {
                    if (m_DisplayManager != null)
                        wvMode = m_DisplayManager.DefaultWriteValueMode;
                    else
                        wvMode = enumWriteValueMode.AutoWrite;
                }

                return wvMode;
            }
        }

        /// <summary>
        /// Finds the index for a value: without a data list the value is the index; otherwise it is
        /// the first entry with equal data. With data {10, 20, 30}, 20 gives index 1 and 99 gives
        /// -1. Out-of-range results clear the selection.
        /// </summary>
        private void SetItem(long itemdata, bool force)
        {
            int itemIndex = -1;
            if (m_ItemDataList == null)
                itemIndex = (int)itemdata;
            else
            {
                for (int i = 0; i < m_ItemDataList.Length; i++)
                {
                    if (m_ItemDataList[i] == itemdata)
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }

            // The requested value is kept even when no entry matches, so setComboItems can select
            // it once a matching entry arrives.
            m_SelectedValue = itemdata;
            if (itemIndex < 0 || itemIndex >= Items.Count)
                itemIndex = -1;
            // force re-applies the index after Items was cleared, even though m_SelectedIndex
            // still holds the old number.
            if (m_SelectedIndex != itemIndex || force)
            {
                m_SelectedIndex = itemIndex;
                base.SelectedIndex = itemIndex;
            }
        }

        private long GetItemData()
        {
            return GetItemData(SelectedIndex);
        }

        /// <summary>
        /// Inverse of SetItem's lookup: without a data list the index is returned as is; with a
        /// list an out-of-range index gives -1. So index 1 gives 20 for the list above, and -1
        /// gives -1.
        /// </summary>
        private long GetItemData(int selectedindex)
        {
            long retValue = selectedindex;

            if (m_ItemDataList != null)
                if (retValue >= 0 && retValue < m_ItemDataList.Length)
                    retValue = m_ItemDataList[retValue];
                else
                    retValue = -1;

            return retValue;
        }

        private void updateLockStatus()
        {
            if (m_bReadOnly || m_bLocked)
            {
                // With no read-only colour set, the parent's background is used, or the default
                // colour when there is no parent.
                if (m_ReadonlyBackColor == Color.Empty)
                    this.BackColor = this.Parent != null ? this.Parent.BackColor : m_DefBackColor;
                else
                    this.BackColor = m_ReadonlyBackColor;

                // Blocked controls leave the tab order; unblocking restores the tab stop captured
                // at construction.
                base.TabStop = false;
            }
            else
            {
                this.BackColor = m_DefBackColor;
                base.TabStop = m_DefTabStop;
            }
        }

        private void setComboItems(string newItems)
        {
            // The first pass only counts the pipe-separated entries, so the data array can be
            // sized before any item is added.
            int i = 0;
            string theItems = newItems;

            while (theItems != "")
            {
                i++;
                CToolFunctions.NextString(ref theItems, "|");
            }

            // Blocked so that clearing and refilling Items, and the re-selection below, are not
            // counted as user edits.
            m_ChangeBlocked = true;
            Items.Clear();
            m_ItemDataList = new long[i];

            i = 0;
            theItems = newItems;

            while (theItems != "")
            {
                // As the calls are used here, the part of an entry before '=' becomes its numeric
                // data and the rest becomes the shown text.
                string label = CToolFunctions.NextString(ref theItems, "|");
                m_ItemDataList[i] = Convert.ToInt32(CToolFunctions.NextString(ref label, "="));
                Items.Add(label);
                i++;
            }

            // The last known value is selected again among the new entries, so a value that
            // arrived before its item list is shown once the list arrives.
            SetItem(m_SelectedValue, true);
            m_ChangeBlocked = false;
        }
	}
}
