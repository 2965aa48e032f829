namespace VelmeVel
{
	/// <summary>
	/// Callback interface for async calls.
	/// </summary>
	public interface IXPAsyncStatusCallback
	{
		/// <summary>
		/// Receives the ID, the result value and the success flag for one asynchronous call.
		/// </summary>
		void OnAsyncResult (int AsyncObjectID, object Value, bool bSuccess);
	}
}
