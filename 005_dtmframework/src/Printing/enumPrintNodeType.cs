/*
 * Declares three print node kinds with implicit values 0, 1 and 2.
 */
using CWBaseDefinitions;

using SELBERO.DTM.General;

namespace SELBERO.DTM.Printing
{
	public enum enumPrintNodeType
	{
		RootMenu,
		Menu,
		Variable
	}
}
