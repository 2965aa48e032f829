using System.Collections.Generic;
using CWBaseDefinitions;
using CWGenericBase;
using SELBERO.DTM.UCPROG1;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>Part 008: the UC-PROG1 XML documents and the device id check on connect.</summary>
	public class CommunicationPartTests
	{
		[Fact]
		public void ConverterWritesConnectAndDisconnectDocumentsAndReadsTheirAnswers()
		{
			TestDtm dtm = new TestDtm("TestDevice");
			UCPROG1XMLConverter converter = ((TestComm)dtm.CommModule).Converter;
			List<string> failures = new List<string>();
			converter.OnConnectRequestFailed += failures.Add;

			UCPROG1ConnectInfo info = (UCPROG1ConnectInfo)converter.ConvertConnectRequest(null, "1", converter.ProtocolId(), converter.ConnectRequest());
			Assert.Equal("UDC", info.DeviceType);
			Assert.Equal("", new UCPROG1ConnectInfo(null, "1", new UCPROG1XMLConverter().ConnectRequest()).DeviceType);

			info.CommRef = "R7";
			string commRef = "";
			Assert.True(converter.ConvertIFdtCommunicationEvent_OnConnectResponse(converter.ConvertConnectResponse(true, info), ref commRef));
			Assert.Equal("R7", commRef);
			Assert.Contains("<DisconnectResponse communicationReference=\"R7\"/>", converter.ConvertDisconnectResponse(true, info));
			Assert.Contains("<DisconnectRequest communicationReference=\"\"/>", converter.DisconnectRequest());

			Assert.False(converter.ConvertIFdtCommunicationEvent_OnConnectResponse(converter.ConvertConnectResponse(false, info), ref commRef));
			Assert.False(converter.ConvertIFdtCommunicationEvent_OnConnectResponse("no xml", ref commRef));
			Assert.Equal(2, failures.Count);
			Assert.Equal("noConnection", failures[0]);
		}

		[Fact]
		public void ConverterCarriesATransactionToTheDeviceAndItsAnswerBack()
		{
			UCPROG1XMLConverter converter = new UCPROG1XMLConverter("UDC");
			UCPROG1TransactionInfo request = UCPROG1TransactionInfo.MakeTransaction("R7", UCPROG1CMD.TAG, "A B", 500);
			Assert.True(converter.ConvertTransactionRequest(request));
			Assert.Equal("R7", converter.GetCommRefInTransaction(request.FieldbusFrameRequest));

			UCPROG1TransactionInfo atDevice = (UCPROG1TransactionInfo)converter.ConvertTransactionRequest(null, "inv", request.FieldbusFrameRequest);
			Assert.Equal(UCPROG1CMD.TAG, atDevice.Cmd);
			Assert.Equal("A B", atDevice.CmdRequestData);
			Assert.Equal(500, atDevice.Timeout);
			Assert.Equal("inv", atDevice.InvokeID);

			UCPROG1TransactionInfo read = UCPROG1TransactionInfo.MakeTransaction("R7", UCPROG1CMD.QR);
			converter.ConvertTransactionRequest(read);
			atDevice = (UCPROG1TransactionInfo)converter.ConvertTransactionRequest(null, "inv", read.FieldbusFrameRequest);
			Assert.Null(atDevice.CmdRequestData);
			Assert.Equal(200, atDevice.Timeout);
			atDevice.SetCmdResponseData("12<3>");
			Assert.True(converter.ConvertTransactionResponse(atDevice));

			read.FieldbusFrameResponse = atDevice.FieldbusFrameResponse;
			Assert.True(converter.ConvertIFdtCommunicationEvent_OnTransactionResponse(read));
			Assert.Equal("12<3>", read.CmdResponseData);
		}

		[Fact]
		public void ConverterWritesAFailedTransactionThatDoesNotReadAsAnAnswer()
		{
			UCPROG1XMLConverter converter = new UCPROG1XMLConverter();
			UCPROG1TransactionInfo read = UCPROG1TransactionInfo.MakeTransaction("R7", UCPROG1CMD.QR);
			Assert.True(converter.ConvertFailedTransactionResponse(read, COMMUNICATION_ERROR.TIMEOUT));
			Assert.Contains("communicationError=\"timeout\"", read.FieldbusFrameResponse);
			Assert.False(converter.ConvertIFdtCommunicationEvent_OnTransactionResponse(read));
			Assert.False(converter.ConvertFailedTransactionResponse(null, COMMUNICATION_ERROR.ABORT));
			Assert.False(converter.ConvertTransactionRequest(new BaseTransactionInfo()));
		}

		private static bool? Validate(UCPROG1ConnectValidator validator, string answer, TBLOCK_STATE state)
		{
			bool? result = null;
			validator.ValidateFinished += delegate(bool success) { result = success; };
			ITransactionCallback callback = validator;
			foreach (UCPROG1TransactionInfo transaction in validator.GetValidationTransactions())
			{
				Assert.Equal(UCPROG1CMD.ID, transaction.Cmd);
				transaction.SetCmdResponseData(answer);
				callback.OnTransactionResponse(transaction);
			}
			callback.OnTransactionBlockStateChange(null, state);
			return result;
		}

		[Fact]
		public void ConnectValidatorAcceptsTheDeviceIdAndRefusesAnother()
		{
			TestDtm dtm = new TestDtm("TestDevice");
			Assert.True(Validate(new UCPROG1ConnectValidator(dtm, "ECP10", "MsgDeviceNotCompatible"), "ECP10", TBLOCK_STATE.SUCCESS));
			Assert.True(Validate(new UCPROG1ConnectValidator(dtm, "ECP10|ECP20", "MsgDeviceNotCompatible", true), "ECP20-V2", TBLOCK_STATE.SUCCESS));
			Assert.Empty(dtm.Messages);

			Assert.False(Validate(new UCPROG1ConnectValidator(dtm, "ECP10", "MsgDeviceNotCompatible"), "ECP10-V2", TBLOCK_STATE.SUCCESS));
			Assert.False(Validate(new UCPROG1ConnectValidator(dtm, "ECP10|ECP20", "MsgDeviceNotCompatible", true), "XYZ", TBLOCK_STATE.SUCCESS));
			Assert.Equal(new[] { "Device ID(ECP10-V2) invalid", "Device ID(XYZ) invalid" }, dtm.Messages);
			Assert.False(Validate(new UCPROG1ConnectValidator(dtm, "ECP10", "MsgDeviceNotCompatible"), "ECP10", TBLOCK_STATE.FAILED));
		}
	}
}
