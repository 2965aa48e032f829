// Stand-in for the FDT 1.x interface declarations (Jigfdt.Fdt100), as the DTM, its frame and its
// communication channel call them. The documents they pass are the FDT XML documents of the stand-ins.
namespace Jigfdt.Fdt100
{
	/// <summary>The answers of a communication channel to the DTM that uses it.</summary>
	public interface IFdtCommunicationEvents
	{
		void OnConnectResponse(string invokeId, string response);
		void OnDisconnectResponse(string invokeId, string response);
		void OnTransactionResponse(string invokeId, string response);
	}

	/// <summary>A communication channel of a parent DTM; it answers through IFdtCommunicationEvents.</summary>
	public interface IFdtCommunication
	{
		bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame);
		bool DisconnectRequest(string invokeId, string fieldbusFrame);
		bool TransactionRequest(string invokeId, string fieldbusFrame);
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
		void OnInvokedFunctionFinished(string invokeId, bool success);
		void OnUploadFinished(string invokeId, bool success);
		void OnDownloadFinished(string invokeId, bool success);
		/// <summary>The DTM went online (connected to a valid device) or offline.</summary>
		void OnOnlineStateChanged(string systemTag, bool online);
	}

	/// <summary>The frame shows a question to the user and returns true for yes.</summary>
	public interface IFdtDialog
	{
		bool UserDialog(string systemTag, string question);
	}

	/// <summary>The frame's project tree.</summary>
	public interface IFdtTopology
	{
		/// <summary>The system tags of the DTM's parents, the nearest first.</summary>
		string[] GetParentNodes(string systemTag);
		object GetDtmForSystemTag(string systemTag);
		void ReleaseDtmForSystemTag(string systemTag);
	}

	public interface IDtm
	{
		bool Environment(string systemTag, IFdtContainer container);
		bool InitNew(string deviceType);
		bool SetCommunication(IFdtCommunication communication);
		bool SetLanguage(int languageId);
		string GetFunctions(string operationState);
		bool InvokeFunctionRequest(string invokeId, string functionCall);
		bool ReleaseDtm();
	}

	/// <summary>The frame's side of the DTM's GUIs.</summary>
	public interface IFdtActiveX
	{
		bool CloseActiveXControlRequest(string invokeId);
	}

	/// <summary>A DTM's GUI as the frame shows it: the frame creates it by its ProgId and initialises it with the DTM.</summary>
	public interface IDtmActiveXControl
	{
		bool Init(string invokeId, string functionCall, IDtm dtm);
		bool PrepareToRelease();
	}

	public interface IDtmInformation
	{
		string GetInformation(string parameterPath);
	}

	public interface IDtmParameter
	{
		string GetParameters(string parameterPath);
		bool SetParameters(string parameterPath, string xmlDocument);
	}

	public interface IDtmDocumentation
	{
		string GetDocumentation(string functionCall);
	}

	/// <summary>Reading the device's values into the DTM and writing them to the device.</summary>
	public interface IDtmOnlineParameter
	{
		bool UploadRequest(string invokeId, string parameterPath);
		bool DownloadRequest(string invokeId, string parameterPath);
	}

	/// <summary>The DTM's instance data.</summary>
	public interface IPersistXML
	{
		string Save();
		bool Load(string xmlDocument);
	}
}
