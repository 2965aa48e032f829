/*
 * Holds integer colour codes and shared Color values used across the UI, such as the header
 * gradient colour.
 */
using System.Drawing;

namespace SELBERO.DTM.General
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class UiConsts
	{
		public UiConsts()
		{
		}

		public const int CLECCOLOR_GRAY = 0;
		public const int CLECCOLOR_YELLOW = 1;
		public const int CLECCOLOR_GREEN = 2;
		public const int CLECCOLOR_BLUE = 3;
		public const int CLECCOLOR_WHITE = 4;
		public const int CLECCOLOR_RED = 5;
	
		/// <summary>
		/// The blink codes add flag bits to a base colour. 129 is CLECCOLOR_FLASH 128 plus yellow
		/// 1, and 193 also adds CLECCOLOR_FLASH_MODE1 64. Masking with CLECCOLOR_COLOR 15 recovers
		/// the base colour.
		/// </summary>
		public const int CLECCOLOR_YELLOW_BLINK = 129;
		public const int CLECCOLOR_GREEN_BLINK = 130;
	
		public const int CLECCOLOR_YELLOW_BLINK1 = 193;
		public const int CLECCOLOR_GREEN_BLINK1 = 194;
	
		public const int CLECCOLOR_FLASH = 128;
		public const int CLECCOLOR_FLASH_MODE1 = 64;
		public const int CLECCOLOR_COLOR = 15;
		
		/// <summary>
		/// ctrlHeaderControl uses this as the bottom colour of its header gradient.
		/// </summary>
		public static readonly Color CCOLOR_DEFBACKCOLOR = Color.FromArgb(203, 205, 227);
		public static readonly Color CCOLOR_PFCOLOR = Color.FromArgb(70, 167, 150);
	}
}
