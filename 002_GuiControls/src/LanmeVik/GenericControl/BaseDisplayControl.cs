/*
 * Extends the bordered base control with a display name and operations that fan out to the direct
 * child controls that implement IBaseVariable: writing values, discarding unsaved changes and
 * reading a value by variable name. The constructors turn on double-buffered user painting before
 * any child controls are created.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using LanmeVik.Classes;

using VelmeVel;
using SDKTYPELIBLib;
using ZenbeFen.WinForms.Controls;


namespace LanmeVik.GenericControl
{
    [ComVisible(false)]
    public class BaseDisplayControl : BaseControl
    {
		#region public methods

		// change display name
		public void SetDisplayName(string displayname)
		{
			this.m_DisplayName = displayname;	
		}
		#endregion	// public methods

		#region readobly properties

		public string DisplayName
		{
			get
			{
				return this.m_DisplayName;
			}
		}

		/// <summary>
		/// Asks every child to write, even after one has failed, and returns true only if all of
		/// them succeed or no child implements IBaseVariable.
		/// </summary>
		public bool WriteValues()
		{
			bool retValue = true;

			foreach (Control Item in this.Controls)
			{
				IBaseVariable ctrl = Item as IBaseVariable;
				if (ctrl != null)
				{
					if (!ctrl.WriteValue())
						retValue = false;
				}
			}

			return retValue;
		}

		/// <summary>
		/// Returns true if at least one child discarded changes; every child is still asked.
		/// </summary>
		public bool DiscardUsavedChanges()
		{
			bool retValue = false;

			foreach (Control Item in this.Controls)
			{
				IBaseVariable ctrl = Item as IBaseVariable;
				if (ctrl != null)
				{
					if (ctrl.DiscardUnsavedChanges())
						retValue = true;
				}
			}

			return retValue;
		}

		/// <summary>
		/// Returns the value from the first child with a matching name whose GetValue succeeds. A
		/// matching child whose GetValue fails is skipped, and the search goes on.
		/// </summary>
		public bool GetCurrentValue(string variablename, ref object value)
		{
			bool retValue = false;

			foreach (Control Item in this.Controls)
			{
				IBaseVariable ctrl = Item as IBaseVariable;
				if (ctrl != null && ctrl.VariableName == variablename)
				{
					if (ctrl.GetValue(ref value))
					{
						retValue = true;
						break;
					}
				}
			}
			return retValue;
		}
		#endregion

        #region construction/destruction

		public BaseDisplayControl() : this("", false)
		{
		}

		public BaseDisplayControl(string displayname) : this(displayname, false)
		{
		}

        /// <summary>
        /// The border flag goes to BaseControl, which uses it to reserve and paint the non-client
        /// frame.
        /// </summary>
        public BaseDisplayControl(string displayname, bool showborder)
            : base(showborder)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

			// set control style, before any child control are created
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// With UserPaint and AllPaintingInWmPaint, all drawing happens in WM_PAINT, and
			// DoubleBuffer draws it off-screen to reduce flicker.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			this.m_DisplayName = displayname;
        }

		/// <summary> 
		/// Release any used resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion /////////// construction/destruction
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private string m_DisplayName = "";

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.Name = "BaseDisplayControl";
        }
		#endregion
    }
}
