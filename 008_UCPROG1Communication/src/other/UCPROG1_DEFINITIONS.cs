namespace SELBERO.DTM.Cmds
{
    public delegate void DelegateOnCmdReadResponse(object source, bool success);
}

namespace SELBERO.DTM.UCPROG1
{
    public delegate void DelegateUCPROG1ValidateFinished(bool success);

    public enum UCPROG1CMD
    {
        NOP,
        STARTCOMM,
        DEF,
        ID,
        IDP,
        IDS,
        IDF,
        IDV,
        IDD,
        TAG,
        UC1,
        UC2,
        BW,
        CBT,
        SCT,
        RR,
        MM,
        TEM,
        DTC,
        EM,
        NED,
        FODE,
        OF1,
        ST1,
        SD11,
        SD12,
        SH11,
        SH12,
        BOF1,
        OD1,
        OF2,
        ST2,
        SD21,
        SD22,
        SH21,
        SH22,
        BOF2,
        OD2,
        OFA,
        NDE,
        FDE,
        SYNC,
        NSD,
        DTK,
        DTI,
        RD,
        FODH,
        FODS,
        FOM1H,
        FOM2H,
        FOM1S,
        FOM2S,
        FOMCH,
        FOMCS,
        FOMVH,
        FOMVS,
        LOC,
        DACL,
        DACH,
        DA,
        XPR,
        SCA,
        SCX,
        PD0,
        PDH,
        PT,
        PS,
        QA,
        QR,
        QF,
        READ_COMMAND_PART_NUMBER_CMD = IDP,
        READ_COMMAND_SOFTWARE_VERSION_CMD = DA,
        READ_COMMAND_RESET_FACTORY_SETTINGS_CMD = XPR,
        READ_COMMAND_PROZESS_DATA_OPENING_CMD = SCA,
        READ_COMMAND_PROZESS_DATA_CLOSING_CMD = SCX,
        READ_COMMAND_TEACH_ON_POINT_CMD = PD0,
        READ_COMMAND_TEACH_HYSTERESIS_POINT_CMD = PDH,
        READ_COMMAND_OUTPUT_FUNCTION_CMD = PT,
        READ_COMMAND_OPERATING_MODE_CMD = PS,
        READ_COMMAND_MEASURE_AMPLITUDE_CMD = QA,
        READ_COMMAND_MEASURE_RESULT_CMD = QR,
        READ_COMMAND_DEVICE_FUNCTION_CMD = QF,
        REMOTE_PROGRAMMING = PD0,
        PROGRAMMING_MODE = PDH,
        PROGRAMMING_MODE_STATUS = IDP,
        MODE_INDICATOR = DA
    }

    public static class UCPROG1CMDName
    {
        /// <summary>
        /// The UC-PROG1 command of a value: its first name, as the other names are aliases.
        /// </summary>
        public static string Get(UCPROG1CMD cmd)
        {
            foreach (System.Reflection.FieldInfo field in typeof(UCPROG1CMD).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if ((UCPROG1CMD)field.GetValue(null) == cmd)
                {
                    return field.Name;
                }
            }
            return cmd.ToString();
        }
    }
}
