/*
 * Holds a device's parameter set as GUI data objects and keeps their defaults, change marks and
 * read-only handling in step with the device's online state. A subclass registers objects through
 * the AddObjectInt overloads, which also record each object in side tables for parameters,
 * defaults, device variables and communication-dependent handling. InitializeDataSet picks the
 * device description, calls the OnInitializeDataset hook, and only then loads the description's
 * default file and range file for the objects registered so far. FDT state changes between
 * ONLINE_DATA_OK and ONLINE_DATA_CHANGED_OK toggle IsCommunicationSet and re-apply handling and
 * release values. WriteGUIValue runs range checks through the variable pair chosen with
 * SetValidationVariables.
 */
using System;
using CWBaseDefinitions;
using CWGenericBase;
using System.Windows.Forms;
using System.Collections;
using SELBERO.DTM.DeviceDescription;
using SELBERO.DTM.Validation;
using SELBERO.DTM.Printing;
using SELBERO.DTM.General;
using System.Runtime.InteropServices;

namespace SELBERO.DTM.BusinessObject
{
    [ComVisible(false)]
    public class BaseBo : CWCustomBusinessObject
    {
        /// <summary>
        /// Descriptions loaded from the data path at construction; InitializeDataSet looks the
        /// device up here by name, and OnRelease disposes the list.
        /// </summary>
        private DeviceDesriptionList m_DeviceDescriptionList = null;

        /// <summary>
        /// Set only by OnStateChange: true after a move from ONLINE_DATA_OK to
        /// ONLINE_DATA_CHANGED_OK, false after the reverse move.
        /// </summary>
        private bool m_IsCommunicationSet = false;

        /// <summary>
        /// Names of objects added with savedefvalue, in insertion order; reset, change detection,
        /// default import and export all walk this list.
        /// </summary>
        private ArrayList m_ParameterList = null;
        /// <summary>
        /// Maps object id to name for persistent objects added as device variables; a write or a
        /// reset of one of these marks it VALUE_CHANGED.
        /// </summary>
        private Hashtable m_DeviceVariableList = null;
        /// <summary>
        /// Default value per parameter name; AddObjectInt fills it, and InitializeDataSet replaces
        /// it with a fresh table when a default file is named.
        /// </summary>
        private Hashtable m_DefValueList = null;
        /// <summary>
        /// VariableDataItem entries for objects that have a release value or
        /// online/offline-dependent read-only handling.
        /// </summary>
        private ArrayList m_ResetReleaseCommunicationList = null;

        private string m_HelpFile = "";
        private string m_DefHelpFile = "";

        private string m_DeviceId = "";
        private DeviceDesription m_DeviceDesription = null;

        /// <summary>
        /// Built only when the device description names a range file; while it is null, every
        /// validation request is answered as failed.
        /// </summary>
        private ValidationParameterList m_Validator = null;

        /// <summary>
        /// Object ids set by SetValidationVariables; both start at 0.
        /// </summary>
        private int m_ValidationVariable = 0;
        private int m_LastValidationFailVariable = 0;

        /// <summary>
        /// PrintRootMenu per variable id; AddPrintMenu keeps the first menu registered for an id.
        /// </summary>
        private Hashtable m_PrintMenus = null;

        public BaseBo(string datapath)
            : base()
        {
            this.m_DeviceDescriptionList = new DeviceDesriptionList(this.Tracer, datapath);
            // An empty description list only shows a message; construction goes on, and
            // InitializeDataSet then falls back to a description built from the device name.
            if (this.m_DeviceDescriptionList.Count <= 0)
            {
                MessageBox.Show("Devicelist could not be initialized!");
            }

            this.SetDataSet(null, new CWBaseDataSet());
            this.m_ParameterList = new ArrayList();
            this.m_DefValueList = new Hashtable();
            this.m_DeviceVariableList = new Hashtable();
            this.m_ResetReleaseCommunicationList = new ArrayList();
            this.m_PrintMenus = new Hashtable();
        }

        protected override void OnInitialized()
        {
            try
            {
                this.Tracer.TraceIn();

                base.OnInitialized();
                // Subscribing lets FDT state changes drive OnCommunicationSet and
                // OnCommunicationReleased; exceptions here are traced, not thrown.
                this.DTMModule.Delegates.DelegateStateChanged += new DelegateStateChanged(this.OnStateChange);

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
            }
        }

        /// <summary>
        /// Reacts only to a direct move between ONLINE_DATA_OK and ONLINE_DATA_CHANGED_OK, in
        /// either direction; any other pair of states leaves the flag and the handling unchanged.
        /// </summary>
        private void OnStateChange(FDT_STATE oldState, FDT_STATE newState)
        {
            try
            {
                this.Tracer.TraceIn();

                switch (newState)
                {
                    case FDT_STATE.ONLINE_DATA_OK:
                        if (oldState == FDT_STATE.ONLINE_DATA_CHANGED_OK)
                        {
                            // The flag is cleared before the hook runs, so an override already
                            // sees IsCommunicationSet as false.
                            this.m_IsCommunicationSet = false;
                            this.OnCommunicationReleased();
                        }
                        break;
                    case FDT_STATE.ONLINE_DATA_CHANGED_OK:
                        if (oldState == FDT_STATE.ONLINE_DATA_OK)
                        {
                            this.m_IsCommunicationSet = true;
                            this.OnCommunicationSet();
                        }
                        break;
                }

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
            }
        }

        public DeviceDesription DeviceDesription
        {
            get
            {
                return this.m_DeviceDesription;
            }
        }

        public bool IsCommunicationSet
        {
            get
            {
                return this.m_IsCommunicationSet;
            }
        }

        internal ArrayList ParameterList
        {
            get
            {
                return this.m_ParameterList;
            }
        }

        internal int ValidationVariable
        {
            get
            {
                return this.m_ValidationVariable;
            }
        }
        internal int LastValidationFailVariable
        {
            get
            {
                return this.m_LastValidationFailVariable;
            }
        }

        /// <summary>
        /// Copies the changed object's string into the DTM parameter tag and reports the parameter
        /// as changed; failures are only traced.
        /// </summary>
        public void OnTagChanged(CWGenericDataType Changed)
        {
            try
            {
                this.Tracer.TraceIn();

                this.DTMModule.Parameter.Tag = Changed.String;
                this.DTMModule.OnParameterChanged(true);

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
            }
        }


        /// <summary>
        /// ReadOnlyOnline objects become read-only and ReadOnlyOffline objects writable; entries
        /// kept only for a release value are left as they are. There is no try block here, so an
        /// exception reaches OnStateChange's catch.
        /// </summary>
        protected virtual void OnCommunicationSet()
        {
            VariableDataItem obj = null;
            for (int i = 0; i < this.m_ResetReleaseCommunicationList.Count; i++)
            {
                obj = (VariableDataItem)this.m_ResetReleaseCommunicationList[i];
                if (obj.ReadonlyHandling == enumReadOnlyHandling.ReadOnlyOnline)
                {
                    this.GetObject(DATASET.GUI, obj.VariableId).Handling = HANDLING.READ_ONLY;
                }
                else if (obj.ReadonlyHandling == enumReadOnlyHandling.ReadOnlyOffline)
                {
                    this.GetObject(DATASET.GUI, obj.VariableId).Handling = HANDLING.READ_WRITE;
                }
            }
        }

        /// <summary>
        /// Reverses OnCommunicationSet, and for each entry first writes its non-null release value
        /// back, even when the object is then made read-only.
        /// </summary>
        protected virtual void OnCommunicationReleased()
        {
            try
            {
                this.Tracer.TraceIn();

                VariableDataItem obj = null;
                for (int i = 0; i < this.m_ResetReleaseCommunicationList.Count; i++)
                {
                    obj = (VariableDataItem)this.m_ResetReleaseCommunicationList[i];
                    if (obj.ReleaseCommunicationValue != null)
                    {
                        this.GetObject(DATASET.GUI, obj.VariableId).Value = obj.ReleaseCommunicationValue;
                    }

                    if (obj.ReadonlyHandling == enumReadOnlyHandling.ReadOnlyOffline)
                    {
                        this.GetObject(DATASET.GUI, obj.VariableId).Handling = HANDLING.READ_ONLY;
                    }
                    else if (obj.ReadonlyHandling == enumReadOnlyHandling.ReadOnlyOnline)
                    {
                        this.GetObject(DATASET.GUI, obj.VariableId).Handling = HANDLING.READ_WRITE;
                    }
                }

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
            }
        }

        /// <summary>
        /// Called by InitializeDataSet after the description is chosen and before the default file
        /// is read, so objects added with savedefvalue here take part in the default import.
        /// </summary>
        protected virtual void OnInitializeDataset(DeviceDesription devdesc)
        {
        }

        /// <summary>
        /// The name returned here becomes the object's name and its key in the parameter, default
        /// and device-variable tables.
        /// </summary>
        protected virtual string GetVariableName(int var)
        {
            return "";
        }

        public virtual bool PrepareDownload()
        {
            return true;
        }

        /// <summary>
        /// Stops at the first parameter whose GUI object is VALUE_CHANGED; an empty parameter list
        /// yields false. Only saved-default parameters are checked, not every device variable.
        /// </summary>
        public bool DeviceParameterChanged()
        {
            bool changed = false;
            CWGenericDataType obj = null;
            for (int i = 0; i < this.m_ParameterList.Count; i++)
            {
                obj = this.GetObject(DATASET.GUI, this.GetIdByName(DATASET.GUI, (string)this.m_ParameterList[i]));
                if (obj.Status == OBJECT_STATUS.VALUE_CHANGED)
                {
                    changed = true;
                    break;
                }
            }
            return changed;
        }

        /// <summary>
        /// Returns null when no menu was registered for the id.
        /// </summary>
        public PrintRootMenu GetPrintMenu(string variableid)
        {
            PrintRootMenu menu = null;

            if (this.m_PrintMenus.ContainsKey(variableid))
            {
                menu = this.m_PrintMenus[variableid] as PrintRootMenu;
            }

            return menu;
        }

        /// <summary>
        /// WriteGUIValue treats a write to validationvar as a validation request and puts the
        /// result into lastvaidationfailvar; with the initial ids of 0, a write to object id 0
        /// takes that path.
        /// </summary>
        public void SetValidationVariables(int validationvar, int lastvaidationfailvar)
        {
            this.m_ValidationVariable = validationvar;
            this.m_LastValidationFailVariable = lastvaidationfailvar;
        }

        /// <summary>
        /// With a message id, asks a yes/no question that defaults to No; with an empty id it
        /// resets without asking. Each parameter gets its stored default, and only device variables
        /// are then marked VALUE_CHANGED so DeviceParameterChanged reports them. Returns whether
        /// the reset ran.
        /// </summary>
        public bool ResetAllValuesToDefault(string msgid)
        {
            bool ok = false;

            if (msgid != "")
            {
                string msg = this.GetLangStringMsg(msgid, "");
                ok = (MSGBOXBTN.YES == this.DTMModule.Dialog.FdtMessageBox(msg,
                    MSGBOXTYPE.FDT_QUESTION,
                    MSGBOXBTNGROUP.FDT_YESNO,
                    MSGBOXBTN.NO));
            }
            else
            {
                ok = true;
            }

            if (ok)
            {
                CWGenericDataType obj = null;
                for (int i = 0; i < this.m_ParameterList.Count; i++)
                {
                    obj = this.GetObject(DATASET.GUI, this.GetIdByName(DATASET.GUI, (string)this.m_ParameterList[i]));
                    // A name missing from the default table gives null from the Hashtable indexer,
                    // and that null is assigned.
                    obj.Value = this.m_DefValueList[(string)this.m_ParameterList[i]];
                    if (this.m_DeviceVariableList.ContainsKey(obj.ID))
                    {
                        obj.Status = OBJECT_STATUS.VALUE_CHANGED;
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// The flag picks InitValue or Value; either way the object is marked VALUE_ACCEPTED, so a
        /// loaded value does not count as a change for DeviceParameterChanged.
        /// </summary>
        internal void FillBoValue(CWGenericDataType gobj, bool initialdataflag, object datavalue)
        {
            if (initialdataflag)
            {
                gobj.InitValue = datavalue;
            }
            else
            {
                gobj.Value = datavalue;
            }

            gobj.Status = OBJECT_STATUS.VALUE_ACCEPTED;
        }

        public void FillBoValue(int variable, bool initialdataflag, object datavalue)
        {
            CWGenericDataType gobj = this.GetObject(DATASET.GUI, variable);
            this.FillBoValue(gobj, initialdataflag, datavalue);
        }

        public void ResetBoValueToBeWrittenState(int variable)
        {
            CWGenericDataType gobj = this.GetObject(DATASET.GUI, variable);
            this.ResetBoValueToBeWrittenState(gobj);
        }
        /// <summary>
        /// Sets VALUE_ACCEPTED, dropping any VALUE_CHANGED mark left by a write or a reset.
        /// </summary>
        public void ResetBoValueToBeWrittenState(CWGenericDataType obj)
        {
            obj.Status = OBJECT_STATUS.VALUE_ACCEPTED;
        }

        /// <summary>
        /// The shorter overloads fill in defaults and end in the full overload: persistent always,
        /// valid, no callback, no saved default, read-write, and the device-variable flag set
        /// whenever persistence is not PERSISTENT_NEVER.
        /// </summary>
        public CWGenericDataType AddObjectInt(int var, object defvalue, string unit)
        {
            return this.AddObjectInt(var, defvalue, unit, PERSISTENT.PERSISTENT_ALWAYS, true);
        }

        public CWGenericDataType AddObjectInt(int var, object defvalue, string unit, PERSISTENT persistent, bool validity)
        {
            // The literal false cannot convert to enumReadOnlyHandling, so this call binds to the
            // savedefvalue overload.
            return this.AddObjectInt(var, defvalue, unit, persistent, validity, null, false);
        }

        public CWGenericDataType AddObjectInt(int var, object defvalue, string unit,
            PERSISTENT persistent, bool validity, ObjectChanged changedcallback, enumReadOnlyHandling readonlyhandling)
        {
            return this.AddObjectInt(var, defvalue, unit, persistent, validity, changedcallback, readonlyhandling, false);
        }

        public CWGenericDataType AddObjectInt(int var, object defvalue, string unit,
            PERSISTENT persistent, bool validity, ObjectChanged changedcallback, bool savedefvalue)
        {
            return this.AddObjectInt(var, defvalue, unit, persistent, validity, changedcallback,
                enumReadOnlyHandling.ReadWrite, savedefvalue, (persistent != PERSISTENT.PERSISTENT_NEVER), null);
        }

        public CWGenericDataType AddObjectInt(int var, object defvalue, string unit,
            PERSISTENT persistent, bool validity, ObjectChanged changedcallback,
            enumReadOnlyHandling readonlyhandling, bool savedefvalue)
        {
            return this.AddObjectInt(var, defvalue, unit, persistent, validity, changedcallback,
                readonlyhandling, savedefvalue, (persistent != PERSISTENT.PERSISTENT_NEVER), null);
        }

        /// <summary>
        /// Example: ReadOnlyOffline with PERSISTENT_ALWAYS and savedefvalue true starts read-only,
        /// joins the parameter and default lists, becomes a device variable, and gets a
        /// VariableDataItem so that it turns writable when communication is set.
        /// </summary>
        public CWGenericDataType AddObjectInt(int var, object defvalue, string unit,
            PERSISTENT persistent, bool validity, ObjectChanged changedcallback, enumReadOnlyHandling readonlyhandling,
            bool savedefvalue, bool devicevariableflag, object releasecommunicationvalue)
        {
            CWGenericDataType obj = null;
            string name;
            name = this.GetVariableName(var);
            obj = new CWGenericDataType(name, defvalue, unit, persistent);
            obj.Validity = validity;
            // ReadOnlyOffline starts read-only, like the released state; ReadOnlyOnline starts
            // writable.
            if (readonlyhandling == enumReadOnlyHandling.ReadOnly || readonlyhandling == enumReadOnlyHandling.ReadOnlyOffline)
            {
                obj.Handling = HANDLING.READ_ONLY;
            }

            this.AddObject(var, obj, changedcallback);
            if (savedefvalue)
            {
                this.m_ParameterList.Add(name);
                // The default is read back from the new object instead of being taken from
                // defvalue directly.
                this.m_DefValueList[name] = obj.Value;
            }
            if (persistent != PERSISTENT.PERSISTENT_NEVER)
            {
                if (devicevariableflag)
                {
                    // Hashtable.Add throws if the same var is registered twice as a device
                    // variable.
                    this.m_DeviceVariableList.Add(var, name);
                }
            }
            if (releasecommunicationvalue != null || readonlyhandling == enumReadOnlyHandling.ReadOnlyOffline ||
                readonlyhandling == enumReadOnlyHandling.ReadOnlyOnline)
            {
                this.m_ResetReleaseCommunicationList.Add(new VariableDataItem(var, releasecommunicationvalue, readonlyhandling));
            }

            return obj;
        }

        public void ErrorMessage(string resname, string filltext)
        {
            this.DTMModule.Events.OnErrorMessage(this.GetLangStringMsg(resname, filltext));
        }

        /// <summary>
        /// Looks up the resource text, turning a missing one into "#Unknown message: resname#",
        /// then replaces numbered placeholders with the '|'-separated pieces of filltext: with
        /// filltext "A|B", "%s1" becomes A and "%s2" becomes B. An empty filltext leaves the text
        /// as it is.
        /// </summary>
        public string GetLangStringMsg(string resname, string filltext)
        {
            string erg = "";
            string text;
            int i = 0;

            erg = this.DTMModule.Resource.GetResourceLabel(resname);
            if (erg == "")
            {
                erg = "Unknown message: " + resname;
                erg = "#" + erg + "#";
            }

            while (filltext != "")
            {
                i++;
                text = ToolFunctions.NextString(ref filltext, "|");
                erg = erg.Replace("%s" + i.ToString().Trim(), text);
            }

            return erg;
        }

        /// <summary>
        /// Unlike GetLangStringMsg, a missing resource yields the caller's default text wrapped in
        /// '#', and no placeholders are filled.
        /// </summary>
        public string GetLangString(string resname, string deftext)
        {
            string erg = "";

            erg = this.DTMModule.Resource.GetResourceLabel(resname);
            if (erg == "")
            {
                erg = "#" + deftext + "#";
            }

            return erg;
        }

        /// <summary>
        /// Keeps the first menu for each VariableId; for an id already present the new menu is not
        /// stored and false is returned.
        /// </summary>
        protected bool AddPrintMenu(PrintRootMenu menu)
        {
            bool appended = false;

            if (!this.m_PrintMenus.ContainsKey(menu.VariableId))
            {
                this.m_PrintMenus.Add(menu.VariableId, menu);
                appended = true;
            }

            return appended;
        }


        /// <summary>
        /// Exceptions are traced, and the remaining setup steps are skipped.
        /// </summary>
        public override void InitializeDataSet(string DeviceName)
        {
            try
            {
                this.Tracer.TraceIn();

                DeviceDesription devdesc = null;
                base.InitializeDataSet(DeviceName);

                devdesc = this.m_DeviceDescriptionList.GetDescriptionByName(DeviceName);
                if (devdesc == null)
                {
                    // An unknown device name still gets a description, built from the name.
                    devdesc = new DeviceDesription(this.Tracer, DeviceName);
                }
                this.m_DeviceDesription = devdesc;
                this.m_DeviceId = devdesc.DeviceId;
                this.m_HelpFile = devdesc.HelpFilename;
                this.m_DefHelpFile = devdesc.DefHelpFilename;

                this.OnInitializeDataset(devdesc);

                if (devdesc != null)
                {
                    if (devdesc.DefFilename != "")
                    {
                        CWGenericDataType obj = null;
                        ExportImportDeviceData datafile =
                            new ExportImportDeviceData(this.Tracer, this);

                        // The defaults recorded by AddObjectInt are discarded and rebuilt: from
                        // the file where it names the parameter, otherwise from the object's
                        // current value. Example: with parameters A and B and only "A=5" in the
                        // file, A's InitValue becomes the text "5", and B's current value becomes
                        // its default.
                        this.m_DefValueList = new Hashtable();
                        datafile.ImportFromFile(devdesc.DefFilename, this.m_DefValueList);
                        for (int i = 0; i < this.m_ParameterList.Count; i++)
                        {
                            obj = this.GetObject(DATASET.GUI, this.GetIdByName(DATASET.GUI, (string)this.m_ParameterList[i]));
                            if (this.m_DefValueList.ContainsKey((string)this.m_ParameterList[i]))
                            {
                                obj.InitValue = this.m_DefValueList[(string)this.m_ParameterList[i]];
                            }
                            else
                            {
                                this.m_DefValueList.Add((string)this.m_ParameterList[i], obj.Value);
                            }
                        }
                    }

                    if (devdesc.RangeFilename != "")
                    {
                        // Without a range file the validator stays null, and WriteGUIValue answers
                        // every validation request with ":-".
                        this.m_Validator = new ValidationParameterList(this.Tracer, this.DTMModule, devdesc.RangeFilename);
                    }
                }

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
            }
        }

        /// <summary>
        /// Disposes the description list and the validator after the base release, then sets every
        /// table to null.
        /// </summary>
        protected override void OnRelease()
        {
            base.OnRelease();

            if (this.m_DeviceDescriptionList != null)
            {
                this.m_DeviceDescriptionList.Dispose();
                this.m_DeviceDescriptionList = null;
            }

            if (this.m_Validator != null)
            {
                this.m_Validator.Dispose();
                this.m_Validator = null;
            }

            this.m_ParameterList = null;
            this.m_DefValueList = null;
            this.m_DeviceVariableList = null;
            this.m_ResetReleaseCommunicationList = null;

            this.m_PrintMenus = null;
        }


        /// <summary>
        /// A write to the validation variable is read as a request "prefix:name=value|key=val|...".
        /// The prefix is dropped, name and value are checked against the range list with the other
        /// pairs as context, and the last-fail variable receives "name:+" or "name:-". Example:
        /// "X:Speed=12|Max=20" checks Speed with "12" and valuelist {Max: "20"}.
        /// </summary>
        public override bool WriteGUIValue(DATASET enDataSet, int ObjectId, object Value)
        {
            bool erg = false;

            try
            {
                this.Tracer.TraceIn();

                if (ObjectId == this.m_ValidationVariable)
                {
                    CWGenericDataType lastObj =
                        this.GetObject(DATASET.GUI, this.m_LastValidationFailVariable);
                    if (lastObj != null)
                    {
                        string validatestring = "";
                        string datavalue = Value.ToString();

                        string dummy = "";
                        // After these three calls dummy holds the value, validatestring holds the
                        // name, and datavalue keeps the remaining key=value pairs.
                        dummy = ToolFunctions.NextString(ref datavalue, ":");
                        dummy = ToolFunctions.NextString(ref datavalue, "|");
                        validatestring = ToolFunctions.NextString(ref dummy, "=");
                        if (this.m_Validator != null)
                        {
                            int variableid = 0;
                            object checkvalue;
                            string val;
                            Hashtable valuelist = new Hashtable();
                            bool writebackvalue = false;

                            while (datavalue != "")
                            {
                                val = ToolFunctions.NextString(ref datavalue, "=");
                                // Hashtable.Add throws on a repeated key; the catch then returns
                                // false, and the base write does not run.
                                valuelist.Add(val, ToolFunctions.NextString(ref datavalue, "|"));
                            }
                            variableid = this.GetIdByName(DATASET.GUI, validatestring);
                            // A name that resolves to no object fails without calling the
                            // validator.
                            if (variableid > 0)
                            {
                                CWGenericDataType gobj = this.GetObject(DATASET.GUI,
                                    this.GetIdByName(DATASET.GUI, validatestring));
                                checkvalue = dummy;
                                if (!this.m_Validator.ValidateValue(variableid, ref checkvalue,
                                    ref writebackvalue, true, valuelist))
                                {
                                    // A corrected value from the validator is sent back through
                                    // the validation variable as "UPDATE:name=value", converted to
                                    // int for integer objects.
                                    if (writebackvalue)
                                    {
                                        if (gobj.DataType == DATATYPES.INTEGER)
                                        {
                                            checkvalue = Convert.ToInt32(checkvalue);
                                        }

                                        this.GetObject(DATASET.GUI, ObjectId).Value = "UPDATE:" + validatestring + "=" + checkvalue.ToString();
                                    }
                                    lastObj.Value = validatestring + ":-";
                                }
                                else
                                {
                                    lastObj.Value = validatestring + ":+";
                                    // An accepted empty value for an integer object is answered
                                    // with "UPDATE:name=0".
                                    if (gobj.DataType == DATATYPES.INTEGER && dummy == "")
                                    {
                                        this.GetObject(DATASET.GUI, ObjectId).Value = "UPDATE:" + validatestring + "=0";
                                    }
                                }
                            }
                            else
                            {
                                lastObj.Value = validatestring + ":-";
                            }
                        }
                        else
                        {
                            lastObj.Value = validatestring + ":-";
                        }
                    }
                }
                // Any write to a device variable marks it VALUE_CHANGED before the base write
                // runs.
                if (this.m_DeviceVariableList.ContainsKey(ObjectId))
                {
                    this.GetObject(enDataSet, ObjectId).Status = OBJECT_STATUS.VALUE_CHANGED;
                }
                // The base write gets the original Value, also after a validation request; an
                // exception anywhere makes the result false.
                erg = base.WriteGUIValue(enDataSet, ObjectId, Value);

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
                erg = false;
            }
            return erg;
        }


        public DeviceDesriptionList DeviceDescriptionList
        {
            get { return this.m_DeviceDescriptionList; }
        }


        public string DeviceId
        {
            get
            {
                return this.m_DeviceId;
            }
        }
    }
}
