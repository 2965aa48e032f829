/*
 * Declares four read-only handling modes with fixed values 0 to 3, hidden from COM.
 */
using System.ComponentModel;
using System.Windows.Forms;

using CWGenericBase;

using CWBaseDefinitions;

using SELBERO.DTM.General;

namespace SELBERO.DTM.BusinessObject
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum enumReadOnlyHandling
	{
		ReadOnly=0,
		ReadWrite=1,
		ReadOnlyOffline=2,
		ReadOnlyOnline=3
	}

}
