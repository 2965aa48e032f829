// Stand-in for the FDT 1.x interface declarations (Jigfdt.Fdt100), as the DTM and its frame call them.
namespace Jigfdt.Fdt100
{
	/// <summary>The answers of a communication channel to the DTM that uses it.</summary>
	public interface IFdtCommunicationEvents
	{
		void OnConnectResponse(string invokeId, string response);
		void OnDisconnectResponse(string invokeId, string response);
		void OnTransactionResponse(string invokeId, string response);
		void OnAbort(string communicationReference);
	}

	/// <summary>The frame application, as a DTM knows it after IDtm.Environment.</summary>
	public interface IFdtContainer
	{
	}

	/// <summary>The frame's side of a DTM's events.</summary>
	public interface IDtmEvents
	{
		void OnErrorMessage(string systemTag, string errorMessage);
		void OnParameterChanged(string systemTag, string parameterPath);
	}

	/// <summary>The frame shows a question to the user and returns true for yes.</summary>
	public interface IFdtDialog
	{
		bool UserDialog(string systemTag, string question);
	}

	public interface IDtm
	{
		bool Environment(string systemTag, IFdtContainer container);
		bool InitNew(string deviceType);
	}
}
