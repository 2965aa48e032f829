using CWBaseDefinitions;

namespace SELBERO.DTM.UDC
{
    /// <summary>
    /// Constant values used in the DLL.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible( false )]
    internal class DtmConsts
    {

        ///<summary>
        /// The GUID for the DTM.
        /// </summary>
        public const string CCLASSID = "7DC6FA4F-9F30-4F2D-824F-9AA428E5FF85";

        ///<summary>
        /// The Progid for the DTM.
        /// </summary>
        public const string CPROGID = "RenvaTia";

        ///<summary>
        /// The FuncID for Configuration GUI.
        /// </summary>
        public const int CFUNCID_CONFIGURATION = 100;

        ///<summary>
        /// The ProgID for the Configuration GUI.
        /// </summary>
        public const string CGUI_PROGID_CONFIGURATION = "RenvaTia.ConfigurationControl";

        ///<summary>
        /// The ClassID for the Configuration GUI .
        /// </summary>
        public const string CGUI_CLASSID_CONFIGURATION = "D0679BA9-7FE7-47E0-A20E-C3F065950DA8";

        ///<summary>
        /// The FuncID for Measurement GUI.
        /// </summary>
        public const int CFUNCID_MEASUREMENT = 120;

        ///<summary>
        /// The ProgID for the Measurement GUI.
        /// </summary>
        public const string CGUI_PROGID_MEASUREMENT = "RenvaTia.MeasurementControl";

        ///<summary>
        /// The ClassID for the Measurement GUI .
        /// </summary>
        public const string CGUI_CLASSID_MEASUREMENT = "D2EFCDBA-FDFE-4FAD-AEE5-BB774BFDF4DC";

        ///<summary>
        /// The FuncID for Help function.
        /// </summary>
        public const int CFUNCID_HELP = 190;

        ///<summary>
        /// The FuncID for Export function.
        /// </summary>
        public const int CFUNCID_EXPORT = 200;

        ///<summary>
        /// The FuncID for About function.
        /// </summary>
        public const int CFUNCID_ABOUT = 300;

        ///<summary>
        /// The ProgID for the About RemoteGUI.
        /// </summary>
        public const string CGUI_PROGID_ABOUT = "RenvaTia.AboutControl";

        ///<summary>
        /// The ClassID for the About GUI .
        /// </summary>
        public const string CGUI_CLASSID_ABOUT = "ECDAA8C9-7A5F-46E6-8D55-785925EDB806";

        /// <summary>
        /// The FDT Device type for the DTM
        /// </summary>
        public const string CDEV_MODULE = "UDC";

        ///<summary>
        /// The registry region for the DTM.
        /// </summary>
        public const string CREGBASE = @"SOFTWARE\SELBERO\OBNEREL\DTMS\RenvaTia";

        /// <summary>
        /// The DTM's version from The developer's point of view.
        /// </summary>
        public const string CDEVDTM_VERSION = @"1.0.0";

        /// <summary>
        /// The generic device version.
        /// </summary>
        public const string CDEV_VERSION = @"1.0.0.1";

        /// <summary>
        /// The device company name.
        /// </summary>
        public const string CDEV_COMPANY = @"OBNEREL GmbH";

        /// <summary>
        /// The device icon file (16x16  256 colors)
        /// </summary>
        public static readonly string CDEV_ICON = @"ECP10SG13CI4IOL32.ico";

        /// <summary>
        /// The device creation date. REL_DATE-constants are provided by the GenericFDTBase.
        /// </summary>        
        public static readonly System.DateTime CDEV_DATE = REL_DATE.AUGUST_24_2008;

        /// <summary>
        /// FromArgb with three arguments gives an opaque colour (alpha 255), here RGB 200, 230,
        /// 255.
        /// </summary>
        public static readonly System.Drawing.Color CCOLOR_DEFBACKCOLOR = System.Drawing.Color.FromArgb( 0xC8, 0xE6, 0xFF );

        /// <summary>
        /// Opaque white, RGB 255, 255, 255.
        /// </summary>
        public static readonly System.Drawing.Color CCOLOR_PFCOLOR = System.Drawing.Color.FromArgb( 0xFF, 0xFF, 0xFF );

        /// <summary>
        /// Retrieves all base information of this dtm
        /// </summary>
        /// <param name="devname">
        /// The name of the device as a string
        /// </param>
        /// <param name="datapath">
        /// The path of the DTM-data (icon etc.)
        /// </param>
        internal static DeviceTypeInfo GetDTMInfo( string devname, string datapath )
        {
            // This passes CDEVDTM_VERSION, while DtmMain.CalculateParameters and GetInformation
            // pass CDEV_VERSION, so the device-type entry and the DTM-level entries can report
            // different versions.
            DeviceTypeInfo di = new DeviceTypeInfo( devname,
                                                    CDEV_COMPANY,
                                                    "", "",
                                                    "",
                                                    DTMACCESS.FULL,
                                                    CDEVDTM_VERSION,
                                                    CDEV_DATE
                                                  );
            // Keep this bus category in step with the one added in DtmMain.CalculateParameters, or
            // the device type and the parameter info will describe different protocols.
            di.AddBusCategory( General.GeneralConsts.CPROTID_UCPROG1,
                               General.GeneralConsts.CPROTNAME_UCPROG1,
                               COMMTYPE.RS232 );
            // The same two languages are announced in DtmMain.CalculateParameters and should match
            // this list.
            di.AddLanguage( LANGUAGE_ID.ENGLISH );
            di.AddLanguage( LANGUAGE_ID.DEUTSCH_DEUTSCHLAND );
            // The icon is looked up in datapath; a null datapath makes Path.Combine throw.
            di.SetIcon( System.IO.Path.Combine( datapath, CDEV_ICON ) );

            return di;
        }
    }
}
