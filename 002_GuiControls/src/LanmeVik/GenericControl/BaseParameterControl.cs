/*
 * Lays out a name label, a state indicator and a value label for one SDK variable in a single row.
 * The VariableName and AccessType setters forward to all three children, so each child registers
 * its own observers. Text reads and writes the name label, while GetValue and SetValue work on the
 * value label's Text. OnResize divides the width between the two labels around the state
 * indicator.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanmeVik.Classes;

namespace LanmeVik.GenericControl
{
	/// <summary>
	/// Zusammenfassung für BaseParameterControl.
	/// </summary>
	[ComVisible(false)]
	public class BaseParameterControl : BaseControl, IBaseVariable
	{
		private BaseLabel lblVarValue;
		private BaseLabel lblVarLabel;
		private BaseStateInfo stateInfo;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string m_SDKVariable = "";
		private SDKTYPELIBLib.enumSDKAccessType m_SDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private SDKTYPELIBLib.enumSDKAccessType	m_UsedSDKAccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
		private EnumBaseLabelType m_SDKLabelType = EnumBaseLabelType.Label;
		private bool m_UseValidity = true;

		public BaseParameterControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Runs after InitializeComponent, so the value label's designer LabelType of Label is
			// replaced by Value, and the name label's text gets a ":" suffix.
			lblVarLabel.LabelType = EnumBaseLabelType.Label;
			lblVarLabel.Supplement = ":";
			lblVarValue.LabelType = EnumBaseLabelType.Value;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblVarLabel = new BaseLabel();
			this.lblVarValue = new BaseLabel();
			this.stateInfo = new BaseStateInfo();
			this.SuspendLayout();
			// 
			// lblVarLabel
			// 
			this.lblVarLabel.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.lblVarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVarLabel.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblVarLabel.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblVarLabel.Location = new System.Drawing.Point(8, 0);
			this.lblVarLabel.Name = "lblVarLabel";
			this.lblVarLabel.Size = new System.Drawing.Size(192, 24);
			this.lblVarLabel.Supplement = "";
			this.lblVarLabel.TabIndex = 0;
			this.lblVarLabel.Text = "TEST";
			this.lblVarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblVarLabel.UseValidity = true;
			this.lblVarLabel.VariableName = "";
			// 
			// lblVarValue
			// 
			this.lblVarValue.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.lblVarValue.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblVarValue.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblVarValue.Location = new System.Drawing.Point(260, 0);
			this.lblVarValue.Name = "lblVarValue";
			this.lblVarValue.Size = new System.Drawing.Size(136, 24);
			this.lblVarValue.Supplement = "";
			this.lblVarValue.TabIndex = 1;
			this.lblVarValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblVarValue.UseValidity = true;
			this.lblVarValue.VariableName = "";
			// 
			// stateInfo
			// 
			this.stateInfo.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.stateInfo.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.stateInfo.Location = new System.Drawing.Point(216, 0);
			this.stateInfo.Name = "stateInfo";
			this.stateInfo.Size = new System.Drawing.Size(24, 24);
			this.stateInfo.TabIndex = 2;
			this.stateInfo.UseValidity = true;
			this.stateInfo.VariableName = "";
			// 
			// BaseParameterControl
			// 
			this.Controls.Add(this.stateInfo);
			this.Controls.Add(this.lblVarValue);
			this.Controls.Add(this.lblVarLabel);
			this.Name = "BaseParameterControl";
			this.Size = new System.Drawing.Size(400, 24);
			this.ResumeLayout(false);

		}
		#endregion

		#region IBaseVariable Member
		[DefaultValue(true)]
		bool IBaseVariable.UseHandling 
		{
			get 
			{
				return true;
			}
			set 
			{
			}
		}

		[DefaultValue(enumHandling.ReadWrite)]
		enumHandling IBaseVariable.Handling 
		{
			get 
			{
				return enumHandling.ReadWrite;
			}
			set 
			{
			}
		}

		event DelegateOnChanged IBaseVariable.OnChanged 
		{ 
			add 
			{
			}
			remove 
			{
			}
		}

		public bool ValidateVariable()
		{
			return false;
		}

		public string VariableName 
		{
			get { return m_SDKVariable; }
			set 
			{ 
				m_SDKVariable = value; 
				// Each child receives the same variable name so it can observe its own attribute.
				lblVarLabel.VariableName = value;
				lblVarValue.VariableName = value;
				stateInfo.VariableName = value;
			}
		}

		public SDKTYPELIBLib.enumSDKAccessType AccessType 
		{
			get { return m_SDKAccessType; }
			set
			{
				m_SDKAccessType = value;
				// Both access type fields and all children change together.
				m_UsedSDKAccessType = value;
				lblVarLabel.AccessType = value;
				lblVarValue.AccessType = value;
				stateInfo.AccessType = value;
			}
		}

		[DefaultValue(true)]
		public bool ShowToBeWrittenState 
		{
			get 
			{
				return true;
			}
			set 
			{
			}
		}

		public enumSDKLabelUsage LabelUsage
		{
			// LabelUsage belongs to the value label only.
			get { return lblVarValue.LabelUsage;}
			set { lblVarValue.LabelUsage = value;}
		}

		[DefaultValue(enumWriteValueMode.UseContainerSetting)]
		public enumWriteValueMode WriteValueMode 
		{
			get 
			{
				return enumWriteValueMode.AutoWrite;
			}
			set 
			{
			}
		}

		public bool WriteValue()
		{
			return true;
		}

		public bool UseValidity 
		{
			get 
			{
				return m_UseValidity;
			}
			set 
			{ 
				m_UseValidity = value;
			}
		}

		public bool DiscardUnsavedChanges()
		{
			return false;
		}

		public bool GetValue(ref object value)
		{
			// Returns the value label's displayed text, which includes any supplement and any enum
			// translation.
			value = lblVarValue.Text;
			return true;
		}

		public bool SetValue(object value)
		{
			// Writes Text directly and skips BaseLabel.SetValue, so no enum translation or
			// supplement applies; the next observer update of that label overwrites it.
			lblVarValue.Text = value.ToString();
			return true;
		}
		#endregion

		#region OnResize()
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			if (stateInfo != null)
			{
				// For example Width 400 and state width 24 give widthSub 37: name width 111, state
				// at 111, value at 135 with width 259, leaving 6 pixels lost to integer division.
				int widthSub =(this.Width-stateInfo.Width)/10;
				stateInfo.Height = this.Height;
				lblVarLabel.Height= this.Height;
				lblVarValue.Height= this.Height;
				lblVarLabel.Left = 0;
				lblVarLabel.Width = 3*widthSub;
				lblVarValue.Width= 7*widthSub;
				stateInfo.Left = lblVarLabel.Width;
				lblVarValue.Left = (stateInfo.Left+stateInfo.Width);
			}
		}
		#endregion

		#region NEW
		public override string Text 
		{
			get
			{
				// Text is the name label's text, so setting it replaces what the label observer
				// shows until that observer's next update.
				return lblVarLabel.Text;
			}
			set
			{
				lblVarLabel.Text = value;
			}
		}

		public EnumBaseLabelType LabelType
		{
			// Stored on this control only; the children's label types are fixed in the
			// constructor.
			get { return m_SDKLabelType;}
			set { m_SDKLabelType = value;}
		}
		#endregion

	}
}
