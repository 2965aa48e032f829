using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using LanmeVik.GenericControl;

namespace SELBERO.DTM.UI.Controls
{
	/// <summary>
	/// Summary description for UdcGroupBox.
	/// </summary>
	public class UdcGroupBox : BaseGroupBox
	{
		/// <summary>
		/// special import to hide XP theme 
		/// </summary>
		/// <param name="hwnd">handle of subwindow</param>
		/// <param name="pszSubAppName">application name</param>
		/// <param name="pszSubIdList">classlist(p.ex.: "Progress", but never learned the meaning!)</param>
		/// <returns>success</returns>
		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)] 
		public static extern int SetWindowTheme([In] IntPtr hwnd, [In] [MarshalAs(UnmanagedType.LPWStr)] string pszSubAppName, [In] [MarshalAs(UnmanagedType.LPWStr)] string pszSubIdList);
		/// <summary>
		/// constructor, sets default flatstyle for groupbox
		/// </summary>
		public UdcGroupBox() : base()
		{
			// This goes through base because this class's own FlatStyle setter ignores every
			// value.
			base.FlatStyle = FlatStyle.Flat;
		}
		/// <summary>
		/// removes the flatstyle property from inheritted LanmeVik.GenericControl.BaseGroupBox
		/// replaces the settings of base class with local implementation
		/// </summary>
		public new FlatStyle FlatStyle
		{
			get { return base.FlatStyle; }
			// Assignments are discarded, so FlatStyle keeps the Flat value from the constructor
			// whatever callers or the designer set.
			set {}
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
		/// <summary>
		/// overrides event, realizes painting of window gradients as in non-XP but themed bevels.
		/// </summary>
		/// <param name="e">event eventargs</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			try
			{
				// This runs on each handle creation, so recreating the handle applies the theme
				// call again; any exception from it is swallowed.
				SetWindowTheme(this.Handle, "", "");
			}
			catch
			{
			}
		}
	}
}
