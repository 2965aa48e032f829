/*
 * Defines the contracts linking controls to their hosting containers. A display manager shows
 * displays, writes and validates values, and owns the job manager. Variables read, write and
 * validate themselves, a writer sends values out, and a variable manager is initialized with all
 * three. The enums fix label usage, write mode and read/write handling. CToolFunctions finds the
 * writer and the display manager by walking a control's Parent chain.
 */
using System;
using System.Runtime.InteropServices;
using SDKTYPELIBLib;
using System.Windows.Forms;
using VelmeVel;

namespace LanmeVik
{
	#region delegate details

	/// <summary>
	/// Same shape as IBaseVariableWriter.OnChanged, so that method can be attached to
	/// IBaseVariable.OnChanged.
	/// </summary>
	public delegate void DelegateOnChanged(Object source, bool changeflag);

	#endregion

	#region Display details

	[ComVisibleAttribute(false)]	
	public interface IBaseDisplayManager
	{
		bool ShowDisplay(string displayname);

		string ActiveDisplay
		{
			get;
		}
		bool WriteValues();

		bool ValidateValues(string errorvariable);

		enumSDKAccessType AccessType
		{
			get;
			set;
		}

		string WriteMenuName
		{
			get;
		}

		void SetWriteMenu(string menuname);

		ZenbeFen.JobManager.clsJobManager JobManager
		{
			get;
		}

		bool CloseUI();

		bool StartMethod(string method);

		bool DiscardUnsavedChanges();

		/// <summary>
		/// Reports success as the return value and delivers the value through the ref parameter.
		/// </summary>
		bool GetCurrentValue(string variablename, ref object value);

		enumWriteValueMode DefaultWriteValueMode
		{
			get;
			set;
		}

		void SetTooltip(Control control, string text);

		string KeyEnterTooltip
		{
			get;
		}

		ZenbeFen.WinForms.Controls.ToolTipManager ToolTipManager
		{
			get;
		}

	}

	#endregion

	#region Variable details

	public enum enumHandling
	{
		ReadWrite,
		ReadOnly 
		
	}

	[ComVisible(false)]
	public interface IBaseVariable
	{
		string VariableName
		{
			get;
			set;
		}

		enumSDKAccessType AccessType
		{
			get;
			set;
		}

		bool ShowToBeWrittenState
		{
			get;
			set;
		}

		enumSDKLabelUsage LabelUsage
		{
			get;
			set;
		}

		enumWriteValueMode WriteValueMode
		{
			get;
			set;
		}

		bool WriteValue();

		bool UseValidity
		{
			get;
			set;
		}

		bool UseHandling
		{
			get;
			set;
		}

		enumHandling Handling
		{
			get;
			set;
		}
		
		bool DiscardUnsavedChanges();

		bool GetValue(ref object value);

		bool SetValue(object value);

		bool ValidateVariable();

		event DelegateOnChanged OnChanged;

	}

	#endregion


	#region base classes

/// <summary>
/// interface of BaseVariableWriter
/// </summary>
	[ComVisibleAttribute(false)]	
	public interface IBaseVariableWriter
	{
		bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename, object newvalue);


		/// <summary>
		/// Takes an ISDKAsyncStatus object, the interface CJobStartMethod also implements.
		/// </summary>
		bool WriteVariable(enumSDKAccessType accesstype, string displayname, string variablename, object newvalue, ISDKAsyncStatus status);
		void OnChanged(Object sender, bool changed);
	}


	[ComVisibleAttribute(false)]	
	public interface IBaseVariableManager
	{
		void InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter);

		void Lock();
		void Unlock();
		void OnConnectionStatusChange(SDKTYPELIBLib.enumSDKConnectionState iStatus);
	}

	#endregion

	#region base classes details

	/// <summary>
	/// Text, Tooltip and TextAndTooltip take 0 to 2; None is set apart as -1.
	/// </summary>
	public enum enumSDKLabelUsage
		{Text,Tooltip,TextAndTooltip,None=-1}

	#endregion
	#region Write and Hold details

	public enum enumWriteValueMode
	{
		/// <summary>
		/// The -1 value sits apart from the real modes 0 to 2; IBaseDisplayManager exposes
		/// DefaultWriteValueMode of this same enum.
		/// </summary>
		UseContainerSetting=-1,
		AutoWrite=0,
		ExplicitTrigger,
		EnterKeyTrigger
	}
	#endregion

}
namespace LanmeVik.GenericControl
{
	#region GenericBaseLabel details

	public enum EnumBaseLabelType {Label,Value,Unit,ValueEnum}
	#endregion
	#region GenericEnumerationControl details


		public enum enumSDKShowEnumItems
		{
			None,
			ValidItems,
			AllItems,
			UseItemVariable
		}
	#endregion
}
