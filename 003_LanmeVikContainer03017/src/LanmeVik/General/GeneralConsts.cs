/*
 * Class ID and ProgID string pairs for the two container variants, kept out of COM visibility.
 */
using System.Runtime.InteropServices;

namespace LanmeVik.General
{
	/// <summary>
	/// Summary description for GeneralConsts.
	/// </summary>
	[ComVisible(false)]
    class GeneralConsts
    {
        public const string     CCONTAINER_CLASSID      = "E75C57F7-1219-4026-8EFB-DFDCAED76F03";
        public const string     CCONTAINER_PROGID       = "LANMEVIK.FDTUICONTAINER"; 

        public const string     CSDKCONTAINER_CLASSID   = "AE377D47-7CFA-43FB-B12C-D8F184B1785C";
        public const string     CSDKCONTAINER_PROGID    = "LANMEVIK.FDTSDKUICONTAINER"; 
    }
}
