using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using LanmeVik.GenericControl;
using LanmeVik;

namespace SELBERO.DTM.UI.Display
{
  /// <summary>
  /// Summary description for BaseDisplayControl.
  /// </summary>
  [ComVisible(false)]
  public class ctrlBaseDisplayControl : LanmeVik.GenericControl.BaseDisplayControl
  {
    #region members

    // border width
    private const int CBORDERWIDTH = 1;

    // container
    private System.ComponentModel.Container components = null;

    // logo
    private Bitmap m_Logo = null;
    private bool m_LogoVisible = false;
    private bool m_ShowLogo = true;

    // clipping rectangle
    private Rectangle m_ClipRectangle = Rectangle.Empty;

    // list with changed variables
    private ArrayList m_ChangedVars = null;

    #endregion

    #region methods and structs constants, and external functions

    #region properties

    /// <summary>
    /// Sequential layout matches the Win32 RECT of four ints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    private struct WinAPI_RECT     // rectangle used in WM_NCCALCSIZE
    {
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    private struct WinAPI_NCCALCSIZE_PARAMS    // parameters for WM_NCCALCSIZE
    {
      public WinAPI_RECT rgrc0;
      public WinAPI_RECT rgrc1;
      public WinAPI_RECT rgrc2;
      public IntPtr lppos;
    }

    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential)]
    private struct WinAPI_SWP
    {
      //
      // size and position
      //
      public const int SWP_NOSIZE = 0x0001;
      public const int SWP_NOMOVE = 0x0002;
      public const int SWP_NOZORDER = 0x0004;
      public const int SWP_NOREDRAW = 0x0008;
      public const int SWP_NOACTIVATE = 0x0010;
      public const int SWP_FRAMECHANGED = 0x0020;
      /// <summary>
      /// SWP_DRAWFRAME and SWP_FRAMECHANGED are Win32 aliases of one bit, as are SWP_NOREPOSITION
      /// and SWP_NOOWNERZORDER.
      /// </summary>
      public const int SWP_DRAWFRAME = 0x0020;
      public const int SWP_SHOWWINDOW = 0x0040;
      public const int SWP_HIDEWINDOW = 0x0080;
      public const int SWP_NOCOPYBITS = 0x0100;
      public const int SWP_NOOWNERZORDER = 0x0200;
      public const int SWP_NOREPOSITION = 0x0200;
      public const int SWP_NOSENDCHANGING = 0x0400;
    }

    #region External DLLs

    [System.Runtime.InteropServices.DllImport("User32.dll")] private static extern System.IntPtr GetWindowDC(System.IntPtr hWnd);

    [DllImport("User32.dll")]
    private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool SetWindowPos(
      IntPtr hWnd, 
      IntPtr hWndInsertAfter, 
      int X, 
      int Y, 
      int cx, 
      int cy, 
      uint uFlags);
    #endregion
    #endregion
    #endregion
    #region events, classes, and constants
    #region events

    //
    // Changed
    //
    public event DelegateOnChanged OnChanged = null;

    #endregion
    #endregion
    public ctrlBaseDisplayControl()
      : this("", true)
    { }

    public ctrlBaseDisplayControl(string displayname, bool showlogo)
      : base(displayname, true)
    {
      // create changed variables list
      m_ChangedVars = new ArrayList();

      // load the logo
      //
      Assembly _assembly = Assembly.GetAssembly(Type.GetType("SELBERO.DTM.UI.Controls.ctrlHeaderControl"));
      m_Logo = new Bitmap(_assembly.GetManifestResourceStream("SELBERO.DTM.UI.Resources.logo.gif"));
      // White logo pixels become transparent so the back colour shows through.
      m_Logo.MakeTransparent(Color.White);
      m_ShowLogo = showlogo;


      // create the UI
      //
      InitializeComponent();

      // redraw on resize, enable user painting,
      // paint everything in WM_PAINT, enable double buffering
      SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
      SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
      SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
      // Double buffering hides the flicker of clearing and then drawing the logo and children.
      SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);

      // calculate logo visible state
      UpdateLogoVisibleState();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
      // The logo is still used by paint code until the base class has disposed, so it is released
      // last.
      if (disposing)
        m_Logo.Dispose();
    }

    #region properties
    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      //
      // BaseDisplayControl
      //
      this.Name = "BaseDisplayControl";
      this.Size = new System.Drawing.Size(792, 468);
    }
    #endregion

    /// <summary>
    /// Gets the logo display state
    /// </summary>
    public bool ShowLogo
    {
      get { return m_ShowLogo; }
    }

    /// <summary>
    /// Gets and sets the clipping rectangle
    /// </summary>
    public Rectangle ClipRectangle
    {
      get { return m_ClipRectangle; }
      set
      {
        m_ClipRectangle = value;
        UpdateLogoVisibleState();
      }
    }
    #endregion

    private void invalidateNC()
    {
      // Reading Handle before the handle exists would create the window, so nothing is done until
      // it is created.
      if (!IsHandleCreated) return;
      // update the layout
      SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0,
        WinAPI_SWP.SWP_NOACTIVATE | WinAPI_SWP.SWP_NOMOVE |
        WinAPI_SWP.SWP_NOSIZE | WinAPI_SWP.SWP_NOZORDER |
        WinAPI_SWP.SWP_FRAMECHANGED);

    }
    #region overrides

    protected override void OnResize(EventArgs e)
    {

      // update client area
      invalidateNC();

      // call the inherited method
      base.OnResize(e);

      // calculate logo visible state
      UpdateLogoVisibleState();
    }

    protected override void OnPaint(PaintEventArgs e)
    {

      Graphics g = e.Graphics;
      g.Clear(BackColor);

      // draw logo
      if((Width > 1) && (Height > 1) && (m_LogoVisible))
      {
        if (m_ShowLogo)
          g.DrawImage(m_Logo, this.Width - m_Logo.Width - 4, this.Height - m_Logo.Height - 4);
      }


      // the base class paints the control and its child controls
      base.OnPaint(e);
    }
    #endregion

    /// <summary>
    /// Calculates the logo visible state. This method must be called after the controls on the 
    /// designer surface have been moved/resized!
    /// </summary>
    private void UpdateLogoVisibleState()
    {

      // calculat logo bounds
      Rectangle _rectLogo = new Rectangle(Width - m_Logo.Width - 4, Height - m_Logo.Height - 4, m_Logo.Width, m_Logo.Height);

      // ... any controls placed over it?
      m_LogoVisible = true;
      foreach (Control _control in Controls)
      {
        // Every child counts, hidden ones too, since Controls holds them all.
        if (_rectLogo.IntersectsWith(new Rectangle(_control.Location, _control.Size)))
        {
          // yes - dont display it
          m_LogoVisible = false;
          break;
        }
      }

      // ... any clip rectangle placed over the logo?
      if ((m_LogoVisible) &&
          (!m_ClipRectangle.IsEmpty) &&
          (_rectLogo.IntersectsWith(m_ClipRectangle)))
      {
        // don't display the logo when the two rectangles intersect
        m_LogoVisible = false;
      }
    }

    protected void OnVarChanged(object source, bool changeflag)
    {

      // get changed variable
      IBaseVariable _variable;
      _variable = source as IBaseVariable;
      // OnChanged fires only when the list actually grows or shrinks. A repeated flag for the same
      // variable raises nothing.
      int _changedCount = m_ChangedVars.Count;
      if (changeflag)
      {
        // Each variable name is kept once, so the count reflects distinct changed variables.
        if (!m_ChangedVars.Contains(_variable.VariableName))
          m_ChangedVars.Add(_variable.VariableName);
      }
      else if (m_ChangedVars.Contains(_variable.VariableName))
        m_ChangedVars.Remove(_variable.VariableName);

      if ((_changedCount != m_ChangedVars.Count) && (OnChanged != null))
        OnChanged(this, changeflag);
    }
  }
}
