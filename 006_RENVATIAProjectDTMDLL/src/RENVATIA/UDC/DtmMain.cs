using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

using CWBaseDefinitions;
using CWGenericBase;

using SELBERO.DTM.General;
using SELBERO.DTM.Printing;

using SELBERO.DTM.UCPROG1;
using SELBERO.DTM.BusinessObject;

using Jigfdt.Fdt100;

using XPComponent.CustomSDK1Manager;

namespace SELBERO.DTM.UDC
{
    /// <summary>
    /// Implements the business-logic for the DTM Dtm
    /// and inherits all it's characteristics from <see cref="CWGenericBase.CWDeviceDTM" />.
    /// </summary>
    [ProgId( "RenvaTia.DtmMain" ),
    Guid( DtmConsts.CCLASSID ),
    ComVisible( true )
    ]
    public class DtmMain : CWDeviceDTM
    {
        /// <summary>
        /// Hook for the µFDT - Registering facility.
        /// </summary>
        /// <param name="key">
        /// The progid of the executing dll.
        /// </param>
        [ComRegisterFunction]
        public static void RegisterClass( string key )
        {
            // register all this control's required Com-GUIDS in the registry
            // e.g.: FDT2.0Start
            CWBaseDTM.RegisterAll( key, DtmConsts.CCLASSID );
        }

        /// <summary>
        /// Hook for the µFDT - Unregistering facility.
        /// </summary>
        /// <param name="key">
        /// The progid of the executing dll.
        /// </param>
        [ComUnregisterFunction]
        static void UnregisterClass( string key )
        {
            // Must use the same class id as the Guid attribute on DtmMain and as RegisterClass.
            CWBaseDTM.UnregisterAll( key, DtmConsts.CCLASSID );
        }

        /// <summary>
        /// The DTM Constructor.
        /// </summary>
        public DtmMain()
            : base()
        {
            Tracer.TraceIn();

            // enable export mode direct
            Configuration.ExportMode = EXPORT.IMMEDIATE;

            // Construction goes on even if initialisation fails, so the SDK manager below is still
            // added.
            if( !InitializeComponents( new DtmComm( Tracer ), new DtmBo( DtmDataPath ) ) )
            {
                // can't throw exception, because this will lead to //
                // DCOM exception in FDT control while loading DTM   //
                MessageBox.Show("Environment could not be initialized!");
            }

            // The name "SDKManager" is the key used to read the component back on the next line.
            Components.AddComponent("SDKManager", new XPCustomManager());
            IComponent sdkManager = Components.GetComponent("SDKManager");
            // The label module is started only if the component implements ICompModuleProvider2;
            // otherwise this step is skipped without notice.
            if (sdkManager is CWGenericBase.ICompModuleProvider2)
            {
                CWGenericBase.ICompModuleProvider2 moduleProvider2 = sdkManager as CWGenericBase.ICompModuleProvider2;
                Type labelModuleType = typeof(ZenbeFen.SDKModule.LabelModule.LabelModuleBase);
                moduleProvider2.StartModule("LabelModule", labelModuleType, String.Empty, 0);
            }
            Tracer.TraceOut();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override bool CalculateParameters( ref ParameterInfo ParameterInfo )
        {
            bool ret = false;

            Tracer.TraceIn();
            // This uses CDEV_VERSION, while DtmConsts.GetDTMInfo uses CDEVDTM_VERSION.
            ParameterInfo.Initialize( DtmDeviceName, 
                                      DtmConsts.CDEV_COMPANY, 
                                      DTMACCESS.FULL,
                                      DtmConsts.CDEV_VERSION,
                                      DtmConsts.CDEV_DATE
                                    );
            // BOModule must be a BaseBo here; the "as" cast yields null otherwise and the call
            // throws.
            ParameterInfo.Description = ( BOModule as BaseBo ).GetLangString( VAR.LabelDeviceDescription.ToString(), "" );
            ParameterInfo.AddLanguage( LANGUAGE_ID.ENGLISH );
            ParameterInfo.AddLanguage( LANGUAGE_ID.DEUTSCH_DEUTSCHLAND );
            ParameterInfo.AddBusCategory( GeneralConsts.CPROTID_UCPROG1,
                                          GeneralConsts.CPROTNAME_UCPROG1,
                                          COMMTYPE.RS232 );
            // The tag comes from the VarTag object of the complete dataset, which
            // HandleIDtmParameter_SetParameters writes.
            ParameterInfo.Tag = BOModule.GetObject( DATASET.COMPLETE, (int) VAR.VarTag ).String; 
            ret = true;
            Tracer.TraceOut();

            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override bool CalculateFunctions( ref FunctionInfo FuncInfo )
        {
            bool ret = false;

            Tracer.TraceIn();
            // Configuration is the default function; its id must match CFUNCID_CONFIGURATION,
            // which GetDocumentation checks.
            FuncInfo.AddStandardFunction( APPLIDS.CONFIGURATION,
                                          "",
                                          "",
                                          DtmConsts.CFUNCID_CONFIGURATION,
                                          STATUS.IS_VISIBLE | STATUS.IS_ENABLED,
                                          FEATURE.IS_DEFAULT,
                                          "",
                                          "",
                                          DATASET.COMPLETE,
                                          DtmConsts.CGUI_PROGID_CONFIGURATION );
            FuncInfo.AddStandardFunction( APPLIDS.MAINTENANCE,
                                          "",
                                          "",
                                          DtmConsts.CFUNCID_MEASUREMENT,
                                          STATUS.IS_VISIBLE | STATUS.IS_ENABLED,
                                          FEATURE.DIRECTEX_CONN,
                                          "",
                                          "",
                                          DATASET.COMPLETE,
                                          DtmConsts.CGUI_PROGID_MEASUREMENT );
            // Help gets no GUI ProgID; its id is handled in HandleIDtm_InvokeFunctionRequest,
            // which opens the help file.
            FuncInfo.AddUserFunction( ( BOModule as BaseBo ).GetLangString( VAR.MenuHelp.ToString(), "#Help...#" ),
                                      "",
                                      "",
                                      DtmConsts.CFUNCID_HELP,
                                      STATUS.IS_VISIBLE | STATUS.IS_ENABLED,
                                      FEATURE.IS_NOT_AVAIL,
                                      "",
                                      "",
                                      DATASET.COMPLETE );
            // About opens CGUI_PROGID_ABOUT, so unlike Help it is not handled in
            // HandleIDtm_InvokeFunctionRequest.
            FuncInfo.AddUserFunction( ( BOModule as BaseBo ).GetLangString( VAR.LabelAbout.ToString(), "#About#" ),
                                      "",
                                      "",
                                      DtmConsts.CFUNCID_ABOUT,
                                      STATUS.IS_VISIBLE | STATUS.IS_ENABLED,
                                      FEATURE.DIRECTEX_CONN,
                                      "",
                                      "",
                                      DATASET.COMPLETE,
                                      DtmConsts.CGUI_PROGID_ABOUT );
            ret = true;
            Tracer.TraceOut();

            return ret;
        }

        /// <summary>
        /// Re-implemented from CWBaseDTM
        /// </summary>
        /// <param name="xmlres"></param>
        protected override void Handle_LoadPersistentData( System.Collections.Hashtable xmlres )
        {
            Tracer.TraceIn();
            // The base loads the data first; DtmBo is told only afterwards, so it sees the loaded
            // values.
            base.Handle_LoadPersistentData( xmlres );

            ( BOModule as DtmBo ).OnPersistentDataLoaded();
            Tracer.TraceOut();
        }

        /// <summary>
        /// Checks that the device name read from registry or xml is the same as the one of the dtm.
        /// </summary>
        /// <returns>
        /// A boolean value indicating the correctness of this dtm.
        /// </returns>
        protected override bool CheckLicense( string DtmDeviceName )
        {
            return true;
        }

        protected override void UncheckLicense()
        {
        }

        /// <summary>
        /// Handle set communication
        /// </summary>
        /// <param name="communication"></param>
        /// <returns></returns>
        protected override bool HandleIDtm_SetCommunication( IFdtCommunication communication )
        {
            bool success = false;

            Tracer.TraceIn();

            string parentTag = "";
            string[] nodePath = null;
            // Starts as accepted: no parent node, no parent DTM, a parent without IDtmParameter,
            // or no version attribute all leave the connection allowed. Only a parent version
            // below 1.1 rejects it.
            success = true;
            if ( Topology.GetParentNodes( SystemTag, ref parentTag, ref nodePath ) )
            {
                object tmpDtm = Topology.GetDtmForSystemTag( parentTag );
                if ( tmpDtm != null )
                {
                    IDtmParameter parentDtm = tmpDtm as IDtmParameter;
                    if ( parentDtm != null )
                    {
                        string returnXmlDoc = parentDtm.GetParameters( "FDT" );
                        XmlSeeker xml = new XmlSeeker( returnXmlDoc );
                        XmlNode node = xml.SelectSingleNode( "//x:FDT/fdt:DtmDeviceType/fdt:VersionInformation/@version" );
                        if ( node != null )
                        {
                            string veriString = node.Value;
                            long veriInt = 0;
                            // Only the first two parts count, as major * 1000 + minor. "1.0" gives
                            // 1000 and is rejected, "1.1" gives 1001 and "2.0" gives 2000. "1.0.5"
                            // still gives 1000, and a minor of 1000 or more spills into the major,
                            // e.g. "0.1500" gives 1500.
                            veriInt = 1000L * ToolFunctions.ToInt( ToolFunctions.NextString( ref veriString, "." ) );
                            veriInt += ToolFunctions.ToInt( ToolFunctions.NextString( ref veriString, "." ) );
                            if ( veriInt < 1001 )
                            {
                                success = false;
                                Events.OnErrorMessage( ( BOModule as BaseBo ).GetLangStringMsg( VAR.MsgUCPROG1NotCompatible.ToString(), "" ) );
                            }

                        }
                    }

                    // The release runs whenever GetDtmForSystemTag returned a DTM, including when
                    // the version check fails.
                    Topology.ReleaseDtmForSystemTag( parentTag );
                }
            }

            Tracer.TraceOut();

            return success;
        }

        /// <summary>
        /// ReCalculates the functions and returns the function information.
        /// </summary>
        /// <param name="operationState">
        /// A string that indicates the current operation state of the dtm.
        /// </param>
        /// <param name="FktInfo">
        /// The function information as a devXML string.
        /// </param>
        /// <returns>
        /// A boolean value indicating the setting-capabilities of the method.
        /// </returns>
        protected override bool HandleIDtm_GetFunctions( string operationState, ref string FktInfo )
        {
            bool ret = false;
            Tracer.TraceIn();
            // Functions are recalculated on every request; if that fails the base is skipped and
            // FktInfo stays unchanged.
            ret = RecalculateFunctions( false );
            if ( ret )
            {
                ret = base.HandleIDtm_GetFunctions( operationState, ref FktInfo );
            }
            Tracer.TraceOut();
            return ret;
        }

        /// <summary>
        /// Handles IDtm.InvokeFunction for the help and export functions of the device.
        /// </summary>
        /// <param name="invokeId">
        /// A string that contains the unique id.
        /// </param>
        /// <param name="functionId">
        /// An integer value that represents the called function.
        /// </param>
        /// <param name="functionCall">
        /// A string that contains all information about the called function.
        /// </param>
        /// <returns>
        /// A boolean value that indicates the success of the method.
        /// </returns>
        protected override bool HandleIDtm_InvokeFunctionRequest( string invokeId, long functionId, string functionCall )
        {
            bool ret = false;
            Tracer.TraceIn();
            bool finished = false;
            // Only Help and Export are handled here; any other id returns false and raises no
            // finished event.
            switch( functionId )
            {
                // Call device specific help
                case DtmConsts.CFUNCID_HELP:
                {
                    string helpFullName = "";
                    // "$(LCID)" becomes the language id in uppercase hex without padding, e.g.
                    // 1031 becomes "407". The default file name below is used without checking
                    // that it exists.
                    helpFullName = ( BOModule as BaseBo ).DeviceDesription.HelpFilename.Replace( "$(LCID)", LanguageId.ToString( "X" ) );
                    if( !File.Exists( helpFullName ) )
                    {
                        helpFullName = ( BOModule as BaseBo ).DeviceDesription.DefHelpFilename.Replace( "$(LCID)", LanguageId.ToString( "X" ) );
                    }
                    ret = ToolFunctions.RunShellExecute( helpFullName );
                    finished = true;
                    
                } break;
                // Export device data to file
                case DtmConsts.CFUNCID_EXPORT:
                {
                    ExportImportDeviceData ds = new ExportImportDeviceData( Tracer, BOModule as BaseBo );
                    ret = ds.ExportToFile();
                    ds = null;
                    finished = true;
                    
                } break;
            }

            if ( finished )
            {
                // The finished event is raised only for handled ids and reports the same result
                // that is returned.
                Events.OnInvokedFunctionFinished( invokeId, ret );
            }

            Tracer.TraceOut();

            return ret;
        }


        /// <summary>
        /// Handles IDtmInformation.GetInformation and calculates all the neccessary Device- and Infomation-Data for the DTM.
        /// </summary>
        /// <param name="DtmInfo">
        /// A reference to an InformationInfo-instance that receives the DeviceInformations.
        /// </param>
        protected override void HandleIDtmInformation_GetInformation( ref InformationInfo DtmInfo )
        {
            Tracer.TraceIn();
            string[] sDeviceDescriptions = null;

            DtmInfo.Initialize(DtmConsts.CDEV_MODULE,
                               DtmConsts.CDEV_COMPANY,
                               DTMACCESS.FULL,
                               DtmConsts.CDEV_VERSION,
                               DtmConsts.CDEV_DATE
                              );

            // use the device device description list to obtain all device types
            sDeviceDescriptions = ( BOModule as BaseBo ).DeviceDescriptionList.GetDeviceNameList();
            // A null name list leaves the information without any device types.
            if ( sDeviceDescriptions != null )
            {
                for ( int i = 0; i < sDeviceDescriptions.Length; i++ )
                {
                    // Each device name gets its own entry, all built with the same data path and
                    // icon.
                    DtmInfo.AddDeviceType( DtmConsts.GetDTMInfo( sDeviceDescriptions[i], DtmDataPath ) );
                }
            }

            Tracer.TraceOut();
        }

        /// <summary>
        /// Checks which document is needed.
        /// </summary>
        /// <param name="strXMLFDTFunctionCall">
        /// A string that contains the function-call from the FDT DCS.
        /// </param>
        /// <param name="functionId">
        /// An integer value that represents the actual function-id.
        /// </param>
        /// <param name="strXMLFDTDocumentation">
        /// A string that receives the requested RTF-formatted documentation.
        /// </param>
        /// <returns>
        /// A boolean value that indicates the success of the method.
        /// </returns>
        protected override bool HandleIDtmDocumentation_GetDocumentation( string strXMLFDTFunctionCall, int functionId, ref string strXMLFDTDocumentation )
        {
            bool ret = false;
            Tracer.TraceIn();

            string type = "";
            PrintRootMenu rootMenu;

            // Only the configuration function has documentation; other ids return false.
            switch( functionId )
            {
                case DtmConsts.CFUNCID_CONFIGURATION:
                    type = VAR.MenuParameter.ToString();
                    break;
                default:
                    break;
            }
            if( type != "" )
            {
                rootMenu = ( BOModule as BaseBo ).GetPrintMenu( type );
                if ( rootMenu != null )
                {
                    strXMLFDTDocumentation = rootMenu.GetPrintXml( this );
                    // An empty print XML counts as failure.
                    ret = strXMLFDTDocumentation != "";
                }
            }

            Tracer.TraceOut();

            return ret;
        }

        /// <summary>
        /// Sets the FDT Device tag read from the XML document
        /// </summary>
        /// <param name="parameterPath">
        /// The parameter path (not needed yet!).
        /// </param>
        /// <param name="FdtXmlDocument">
        /// A string that contains the XML-formatted data.
        /// </param>
        /// <returns>
        /// A boolean value that indicates the success of the method.
        /// </returns>
        protected override bool HandleIDtmParameter_SetParameters( string parameterPath, string FdtXmlDocument  )
        {
            bool ret = false;

            Tracer.TraceIn();

            XmlSeeker xml = new XmlSeeker( FdtXmlDocument );
            XmlNode node = null;
            // set new device tag
            node = xml.SelectSingleNode( "//x:FDT/x:DtmDevice/@fdt:tag" );
            if ( node != null )
            {
                CWGenericDataType tag = BOModule.GetObject( DATASET.COMPLETE, (int) VAR.VarTag );
                // The tag changes only when the document carries the tag attribute; otherwise it
                // is left as it was.
                tag.Value = node.InnerText;
                tag.Status = OBJECT_STATUS.SPOOL_UPLOADED;
            }


            // The base handler always runs after the tag update, and its result alone is returned.
            ret = base.HandleIDtmParameter_SetParameters( parameterPath, FdtXmlDocument );

            Tracer.TraceOut();

            return ret;
        }
    }
}
