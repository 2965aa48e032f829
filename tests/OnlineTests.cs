/*
 * Drives the DTM through the frame's text commands against the sensor object held by the frame's
 * parent, whose properties the tests set directly. Each test starts from a fresh DTM made by
 * "new", and Online sets the communication and connects. Commands return the frame's printed
 * output, which the tests search for messages. Values that change on other threads are awaited
 * with Eventually or WaitFor. Dialogs are answered by queued "y" answers or by a GUI timer that
 * clicks the factory reset form.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CWBaseDefinitions;
using SELBERO.DTM.UDC;
using UCPROG1Device;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>The DTM online with the sensor stand-in, from the frame stand-in's typed commands.</summary>
	public class OnlineTests : IDisposable
	{
		private readonly FrameRun m_Frame = new FrameRun();

		public OnlineTests()
		{
			m_Frame.Exec("new");
		}

		public void Dispose()
		{
			m_Frame.Dispose();
		}

		private UCPROG1Sensor Sensor { get { return m_Frame.Frame.Parent.Sensor; } }

		private void Online()
		{
			// "comm" without a version sets a parent the DTM accepts, and connect succeeds only
			// after it.
			Assert.Contains("communication set: True", m_Frame.Exec("comm"));
			Assert.Contains("online: True", m_Frame.Exec("connect"));
		}

		[Fact]
		public void CommunicationIsSetUnderAParentOfVersion11AndRefusedUnderAnOlderOne()
		{
			// Version 1.0.5 is below the 1.1 required, so the parent is refused and connect then
			// has nothing to start.
			string refused = m_Frame.Exec("comm 1.0.5");
			Assert.Contains("message: The UC-PROG1 communication DTM is too old: version 1.1 or later is needed.", refused);
			Assert.Contains("communication set: False", refused);
			Assert.Contains("connect not started", m_Frame.Exec("connect"));

			Assert.Contains("communication set: True", m_Frame.Exec("comm"));
			// Once the parent is accepted, the factory reset becomes writable.
			Assert.Equal(HANDLING.READ_WRITE, HandlingOf(VAR.VarResetFactory));
		}

		private HANDLING HandlingOf(VAR var)
		{
			return m_Frame[var].Handling;
		}

		[Fact]
		public void ConnectValidatesTheDeviceIdAndDisconnectsAWrongDevice()
		{
			Online();
			// The part number arrives after connect returns, so it is polled.
			m_Frame.Eventually(delegate { return "ECP10SG13CI4IOL32".Equals(m_Frame[VAR.VarDevicePartNumber].Value); });
			Assert.Contains("disconnected: True", m_Frame.Exec("disconnect"));

			// With a device id the DTM rejects, connect is refused and the communication reference
			// is cleared.
			m_Frame.Exec("sensor id ECP99");
			string refused = m_Frame.Exec("connect");
			Assert.Contains("message: The connected device is not a RenvaTia UC-PROG1 Sensor: Device ID(ECP99) invalid", refused);
			Assert.Contains("online: False", refused);
			Assert.Equal("", m_Frame.Dtm.CommModule.CommunicationReference);
		}

		[Fact]
		public void UploadReadsProgramOutputFunctionThresholdsPartNumberAndVersion()
		{
			// Device program "3" uploads as DTM value 2, one lower. VarThresholdOffUI shows the on
			// point, 50, and VarThresholdOnPlusHysUI shows the sum 50 + 7 = 57.
			Sensor.Program = "3";
			Sensor.OperatingMode = 1;
			Sensor.TeachOnPoint = 50;
			Sensor.Hysteresis = 7;
			m_Frame.Exec("comm");

			Assert.Contains("upload finished: True", m_Frame.Exec("upload"));
			Assert.Equal(2, m_Frame[VAR.VarProgram].Value);
			Assert.Equal("1", m_Frame[VAR.VarOutputFunction].Value);
			Assert.Equal(50, m_Frame[VAR.VarThresholdOn].Value);
			Assert.Equal(7, m_Frame[VAR.VarThresholdHys].Value);
			Assert.Equal("50", m_Frame[VAR.VarThresholdOffUI].Value);
			Assert.Equal("57", m_Frame[VAR.VarThresholdOnPlusHysUI].Value);
			// The software version arrives later than the upload result and is polled.
			m_Frame.Eventually(delegate { return "1.2.0".Equals(m_Frame[VAR.VarDeviceSoftwareVersion].Value); });
			Assert.Equal("ECP10SG13CI4IOL32", m_Frame[VAR.VarDevicePartNumber].Value);

			// A second upload recomputes both texts: 60 and 60 + 7 = 67.
			Sensor.TeachOnPoint = 60;
			m_Frame.Exec("upload");
			Assert.Equal("60", m_Frame[VAR.VarThresholdOffUI].Value);
			Assert.Equal("67", m_Frame[VAR.VarThresholdOnPlusHysUI].Value);
		}

		[Fact]
		public void DownloadWritesAChangedProgramThatTheDeviceReadsBack()
		{
			Online();
			// The write marks the variable changed. The download sends DTM value 3 as device
			// program "4" and marks it accepted, and a new upload reads back 3.
			Assert.Contains("written: True", m_Frame.Exec("write VarProgram 3"));
			Assert.Equal(OBJECT_STATUS.VALUE_CHANGED, m_Frame[VAR.VarProgram].Status);

			Assert.Contains("download finished: True", m_Frame.Exec("download"));
			Assert.Equal("4", Sensor.Program);
			Assert.Equal(OBJECT_STATUS.VALUE_ACCEPTED, m_Frame[VAR.VarProgram].Status);
			m_Frame.Exec("upload");
			Assert.Equal(3, m_Frame[VAR.VarProgram].Value);
		}

		private bool Follows()
		{
			// The amplitude is recomputed for now, so a polled value within 10 of it counts as
			// following. Result 0 must show accepted as 1, result 2 must show double as 5, and
			// anything else needs 0.
			int amplitude = Sensor.Amplitude(DateTime.Now);
			int result = Sensor.Result(amplitude);
			return Math.Abs(m_Frame[VAR.VarMeasurementAmplitude].Int - amplitude) <= 10
				&& m_Frame[VAR.VarDeviceFunctionAccepted].Int == (result == 0 ? 1 : 0)
				&& m_Frame[VAR.VarDeviceFunctionDouble].Int == (result == 2 ? 5 : 0);
		}

		[Fact]
		public void WhileOnlineWithAScreenOpenTheMeasurementIsPolledUntilTheWindowClosesAndReleasesIt()
		{
			Online();
			// Connected but with no screen open, nothing is polled, so the amplitude stays 0.
			Thread.Sleep(900);
			Assert.Equal(0, m_Frame[VAR.VarMeasurementAmplitude].Int);

			m_Frame.Exec("open 120");
			// The window's inner container is kept so its release can be checked after closing.
			LanmeVik.Container.CWFDTSDKGuiConainer screen = m_Frame.Get(() => (LanmeVik.Container.CWFDTSDKGuiConainer)FrameRun.Window("RenvaTia.MeasurementControl").Controls[0]);
			Thread.Sleep(1500);
			m_Frame.Eventually(Follows);
			Assert.Equal(Sensor.Result(m_Frame[VAR.VarMeasurementAmplitude].Int), m_Frame[VAR.VarMeasurementResult].Int);

			// Closing must detach the container from its component manager and stop polling: after
			// settling, the amplitude no longer changes over 1.5 seconds.
			m_Frame.Frame.Invoke(delegate { FrameRun.Window("RenvaTia.MeasurementControl").Close(); });
			m_Frame.WaitFor("closed RenvaTia.MeasurementControl");
			Assert.Null(screen.ComponentManager);
			Thread.Sleep(500);
			object last = m_Frame[VAR.VarMeasurementAmplitude].Value;
			Thread.Sleep(1500);
			Assert.Equal(last, m_Frame[VAR.VarMeasurementAmplitude].Value);
		}

		private void FactoryDialog(bool upload, bool ok)
		{
			// A GUI timer checks the open forms until one holds chkUploadAfterReset as a direct
			// child, sets it and clicks OK or Cancel. Returning false keeps the timer checking.
			m_Frame.OnWindow(delegate(Form form)
			{
				CheckBox check = (CheckBox)form.Controls["chkUploadAfterReset"];
				if (check == null) return false;
				check.Checked = upload;
				return FrameRun.Click(form, ok ? "OK" : "Cancel");
			});
		}

		[Fact]
		public void FactoryResetAsksThenResetsTheDeviceAndUploadsAfterwards()
		{
			Online();
			Sensor.TeachOnPoint = 60;
			// Cancel leaves the device untouched, so its teach point stays 60.
			FactoryDialog(false, false);
			m_Frame.Exec("write VarResetFactory 1");
			Thread.Sleep(500);
			Assert.Equal(60, Sensor.TeachOnPoint);

			FactoryDialog(true, true);
			// The console question gets "y" and the dialog asks for an upload after the reset. The
			// device returns to 40, and the upload brings 40 into VarThresholdOn.
			string done = m_Frame.Answer("y").Exec("write VarResetFactory 1");
			Assert.Contains("Reset the device to its factory settings? (y/n)", done);
			m_Frame.WaitFor("message: The device is reset to its factory settings.");
			Assert.Equal(40, Sensor.TeachOnPoint);
			m_Frame.Eventually(delegate { return 40.Equals(m_Frame[VAR.VarThresholdOn].Value); });
		}

		[Fact]
		public void ProcessDataIsSwitchedOnAndReadAndSwitchedOff()
		{
			Online();
			// Output function 1 switches process data on. The text starts with a tab-separated
			// header, and Split minus one counts its 51 carriage returns.
			m_Frame.Exec("write VarOutputFunctionUI 1");
			m_Frame.Eventually(delegate { return m_Frame[VAR.VarProcessData].String.StartsWith("AMP1\tAMP2\tTEM\tAMP\r"); });
			Assert.Equal(51, m_Frame[VAR.VarProcessData].String.Split('\r').Length - 1);
			Assert.True(Sensor.ProcessDataOn);

			// VarOnOffProcData followed by output function 2 switches process data off on the
			// sensor and empties the text.
			m_Frame.Exec("write VarOnOffProcData 1");
			m_Frame.Exec("write VarOutputFunctionUI 2");
			m_Frame.Eventually(delegate { return !Sensor.ProcessDataOn; });
			m_Frame.Eventually(delegate { return m_Frame[VAR.VarProcessData].String == ""; });
		}

		[Fact]
		public void ResetToDefaultsAndTheUiValuesFollowTheThresholdsAndTheTag()
		{
			Online();
			m_Frame.Exec("write VarProgram 3");
			// The question appears in the output, and "y" resets VarProgram to 1.
			Assert.Contains("Reset all parameters of the DTM to their default values? (y/n)", m_Frame.Answer("y").Exec("write VarResetDtmToDefaults 1"));
			Assert.Equal(1, m_Frame[VAR.VarProgram].Value);

			// Both thresholds are set in one GUI-thread call, and the texts follow at once: 30 and
			// 30 + 4 = 34.
			m_Frame.Frame.Invoke(delegate { m_Frame[VAR.VarThresholdOn].Value = 30; m_Frame[VAR.VarThresholdHys].Value = 4; });
			Assert.Equal("30", m_Frame[VAR.VarThresholdOffUI].Value);
			Assert.Equal("34", m_Frame[VAR.VarThresholdOnPlusHysUI].Value);

			m_Frame.Exec("write VarTagUI TANK-9");
			Assert.Contains("fdt:tag=\"TANK-9\"", m_Frame.Exec("parameters"));
		}

		[Fact]
		public void TimedOutOrFailedTransactionsFailTheUploadAndAnUnpluggedSensorTheConnect()
		{
			m_Frame.Exec("comm");
			// With the sensor delayed by 300, the upload fails and reports false; a delay of 5 is
			// set before connecting again.
			m_Frame.Exec("sensor delay 300");
			string upload = m_Frame.Exec("upload");
			Assert.Contains("message: Upload error: Upload failed", upload);
			Assert.Contains("upload finished: False", upload);

			m_Frame.Exec("sensor delay 5");
			m_Frame.Exec("disconnect");
			// An unplugged sensor makes connect fail with noConnection and stay offline.
			m_Frame.Exec("sensor plugged false");
			string connect = m_Frame.Exec("connect");
			Assert.Contains("message: Connection failed: noConnection", connect);
			Assert.Contains("online: False", connect);
		}

		[Fact]
		public void DeviceErrorAnswerToTheFactoryResetShowsTheFailure()
		{
			Online();
			// A locked sensor answers the factory reset with an error, which the frame prints as
			// the failure message.
			m_Frame.Exec("sensor locked true");
			FactoryDialog(false, true);
			m_Frame.Answer("y").Exec("write VarResetFactory 1");
			m_Frame.WaitFor("message: The reset to factory settings failed.");
		}
	}
}
