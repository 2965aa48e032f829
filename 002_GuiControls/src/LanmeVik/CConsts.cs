/*
 * Holds shared constants: the colour for values waiting to be written, and the character codes for
 * the Enter and Escape keys.
 */
using System.Drawing;
using System.Runtime.InteropServices;

using ZenbeFen.JobManager;

namespace LanmeVik
{
	/// <summary>
	/// Summary description for CConsts.
	/// </summary>
	[ComVisible(false)]
	internal class CConsts
	{
		static public readonly Color CCOLOR_TOBEWRITTEN = Color.Blue;

		public const char CKEY_ENTER = (char)13;
		public const char CKEY_ESCAPE = (char)27;

		public CConsts()
		{
		}
	}
}
