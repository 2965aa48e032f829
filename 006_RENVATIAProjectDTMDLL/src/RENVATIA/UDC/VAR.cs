namespace SELBERO.DTM.UDC
{
	/// <summary>
	/// The DTM's ids of its variables, labels, menus, buttons and messages. The business object names
	/// each object by its id's name, and labels are looked up by these names. The tag is object 24.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum VAR
	{
		#region variables of the business object
		/// <summary>
		/// Members after this one count up from 1 without explicit values, so inserting or
		/// reordering a member shifts every later id. Renaming one also changes the name that
		/// ToString() gives for label lookups.
		/// </summary>
		VarDeviceManufacturer = 1,
		VarDeviceType,
		VarDeviceFunction,
		VarDevicePartNumber,
		VarMeasurementResult,
		VarMeasurementAmplitude,
		VarDeviceSoftwareVersion,
		VarDtmBuildDate,
		/// <summary>
		/// VarTag is pinned to 24, which leaves ids 9 to 23 unassigned. Members after it continue
		/// from 25 (VarDeviceManufacturerUI is 25).
		/// </summary>
		VarTag = 24,
		VarDeviceManufacturerUI,
		VarDeviceName,
		VarDeviceDescription,
		VarDeviceDescriptionUI,
		VarDeviceFunctionUI,
		VarTagUI,
		VarProgramShow,
		VarProgram,
		VarThresholdOffUI,
		VarThresholdOnPlusHysUI,
		VarThresholdOn,
		VarThresholdHys,
		VarThresholdOff,
		VarThresholdOnPlusHys,
		VarThresholdOnUI,
		VarThresholdHysUI,
		VarDeviceFunctionAccepted,
		VarDeviceFunctionSingle,
		VarDeviceFunctionDouble,
		VarResetFactory,
		VarOutputFunction,
		VarOnOffProcData,
		VarProcessData,
		VarOutputFunctionUI,
		VarResetDtmToDefaults,
		#endregion
		#region variables of the screens
		/// <summary>
		/// Screen variables, labels, menus, buttons and messages continue the same implicit count,
		/// so they move whenever a business-object member is added above.
		/// </summary>
		VarDtmVersion,
		VarDevicePicture,
		VarSignal,
		VarSignalAir,
		VarSignalSingleBow,
		VarSignalDoubleBow,
		VarThresholdOnText,
		VarThresholdOffText,
		VarAmplitude,
		#endregion
		#region labels
		LabelAbout,
		LabelDeviceDescription,
		LabelDisplayInformation,
		LabelSensorInfo,
		LabelThreshold,
		LabelUserSpecificInfo,
		LabelXAxis,
		LabelYAxis,
		#endregion
		#region menus
		MenuParameter,
		MenuOverview,
		MenuSettings,
		MenuProcessData,
		MenuAbout,
		MenuHelp,
		#endregion
		#region buttons
		ButtonApply,
		ButtonClose,
		ButtonDefault,
		ButtonDiscard,
		ButtonExecute,
		ButtonFactorySettings,
		#endregion
		#region messages
		MsgDeviceNotCompatible,
		MsgUCPROG1NotCompatible
		#endregion
	}
}
