/*
 * Declares callback signatures for observer updates: a variable number, the kind of change from an
 * SDK or label-module enum, and the new value.
 */
using System.Windows.Forms;
using SDKTYPELIBLib;


namespace LanmeVik.Classes
{
	#region delegate details

	public delegate void OnObserverUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);

	#endregion
	#region delegate details

	public delegate void OnLabelObserverUpdateDelegate(int iVariable, VelmeVel.enumLabelModuleObserverType enObserver, object newValue);

	#endregion
}
