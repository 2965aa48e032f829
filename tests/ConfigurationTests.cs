using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanmeVik.Container;
using LanmeVik.GenericControl;
using SELBERO.DTM.UDC;
using SELBERO.DTM.UI.Controls;
using SELBERO.DTM.UI.Display;
using UCPROG1Device;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>The configuration screen (function 100), opened from the frame stand-in with the sensor online.</summary>
	public class ConfigurationTests : IDisposable
	{
		private const string CWINDOW = "RenvaTia.ConfigurationControl";
		private readonly FrameRun m_Frame = new FrameRun();

		public ConfigurationTests()
		{
			m_Frame.Exec("new");
		}

		public void Dispose()
		{
			m_Frame.Dispose();
		}

		private UCPROG1Sensor Sensor { get { return m_Frame.Frame.Parent.Sensor; } }

		/// <summary>Goes online, uploads and opens the configuration once its texts are in.</summary>
		private void Open()
		{
			m_Frame.Exec("comm");
			Assert.Contains("online: True", m_Frame.Exec("connect"));
			Assert.Contains("upload finished: True", m_Frame.Exec("upload"));
			Assert.Contains("opened " + CWINDOW, m_Frame.Exec("open 100"));
			m_Frame.Eventually(() => m_Frame.Texts(CWINDOW).Contains("Close"));
		}

		private void Select(string item)
		{
			m_Frame.Frame.Invoke(delegate
			{
				TreeView tree = m_Frame.Find<TreeView>(CWINDOW, t => true);
				tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith(item));
			});
		}

		private void Click(string text)
		{
			m_Frame.Frame.Invoke(delegate
			{
				ButtonBase button = m_Frame.Find<ButtonBase>(CWINDOW, b => b.Text == text && b.Visible);
				if (button is RadioButton) ((RadioButton)button).PerformClick();
				else ((Button)button).PerformClick();
			});
		}

		private bool Shows<T>() where T : Control
		{
			return m_Frame.Get(() => m_Frame.Find<T>(CWINDOW, c => true).Visible);
		}

		private string[] TreeItems()
		{
			return m_Frame.Get(() => m_Frame.Find<TreeView>(CWINDOW, t => true).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
		}

		private bool Checked(string radio)
		{
			return m_Frame.Get(() => m_Frame.Find<RadioButton>(CWINDOW, r => r.Text == radio).Checked);
		}

		[Fact]
		public void ConfigurationShowsTheTreeAndTheOverviewWithTheDtmsValuesAndATreeItemShowsItsPage()
		{
			m_Frame.Exec("tag TANK-1");
			Open();
			Assert.Equal(new[] { "Overview", "Settings", "Process data", "About" }, TreeItems());
			Assert.True(Shows<ctrlDisplayDeviceInfo>());
			Assert.False(Shows<ctrlDisplaySettings>());
			string[] values = m_Frame.Get(() => FrameRun.Controls(m_Frame.Find<ctrlDisplayDeviceInfo>(CWINDOW, c => true))
				.OfType<BaseTextBox>().ToDictionary(t => t.VariableName, t => t.Text))
				.Where(v => v.Key != "").OrderBy(v => v.Key).Select(v => v.Key + "=" + v.Value).ToArray();
			Assert.Equal(new[] { "VarDeviceFunction=0", "VarDeviceManufacturer=OBNEREL GmbH", "VarDevicePartNumber=ECP10SG13CI4IOL32",
				"VarDeviceSoftwareVersion=1.2.0", "VarDeviceType=" + m_Frame[VAR.VarDeviceType].String, "VarTag=TANK-1" }, values);

			Select("About");
			Assert.True(Shows<ctrlDisplayAbout>());
			Assert.False(Shows<ctrlDisplayDeviceInfo>());
			Select("Settings");
			m_Frame.Eventually(() => Drawn(m_Frame.Find<ctrlDisplaySettings>(CWINDOW, c => true)));
			Select("Process data");
			m_Frame.Eventually(() => Drawn(m_Frame.Find<ctrlDisplayProcessData>(CWINDOW, c => true)));
		}

		/// <summary>Whether the screen where a page stands in its panel shows more than one colour, not the bare panel.</summary>
		private static bool Drawn(Control page)
		{
			Rectangle area = page.Parent.RectangleToScreen(page.Bounds);
			using (Bitmap shot = new Bitmap(area.Width, area.Height))
			{
				using (Graphics graphics = Graphics.FromImage(shot)) graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
				for (int x = 0; x < area.Width; x += 2)
				{
					for (int y = 0; y < area.Height; y += 2)
					{
						if (shot.GetPixel(x, y) != shot.GetPixel(0, 0)) return true;
					}
				}
			}
			return false;
		}

		[Fact]
		public void SettingsShowTheDevicesValuesAndTheSignalsFollowTheMeasurement()
		{
			Sensor.Program = "3";
			Sensor.OperatingMode = 1;
			Sensor.TeachOnPoint = 50;
			Sensor.Hysteresis = 7;
			Open();
			Select("Settings");
			Assert.True(Shows<ctrlDisplaySettings>());
			Assert.True(Checked("3"));
			Assert.True(Checked("Output function 2"));
			BaseTextBox on = m_Frame.Find<BaseTextBox>(CWINDOW, t => t.VariableName == "VarThresholdOnPlusHysUI");
			Assert.Equal("57", m_Frame.Get(() => on.Text));
			Assert.Equal("50", m_Frame.Get(() => m_Frame.Find<BaseTextBox>(CWINDOW, t => t.VariableName == "VarThresholdOffUI").Text));
			m_Frame.Frame.Invoke(delegate { on.Text = "5x7"; });
			Assert.Equal("57", m_Frame.Get(() => on.Text));

			Func<VAR, ctrlLED.TLedColor> led = var => m_Frame.Find<ctrlLED>(CWINDOW, l => l.VariableName == var.ToString()).LedColor;
			m_Frame.Eventually(delegate
			{
				int result = m_Frame[VAR.VarMeasurementResult].Int;
				return m_Frame[VAR.VarMeasurementAmplitude].Int > 0
					&& led(VAR.VarDeviceFunctionAccepted) == (result == 0 ? ctrlLED.TLedColor.ledGreen : ctrlLED.TLedColor.ledNone)
					&& led(VAR.VarDeviceFunctionDouble) == (result == 2 ? ctrlLED.TLedColor.ledRed : ctrlLED.TLedColor.ledNone)
					&& m_Frame.Find<BaseTextBox>(CWINDOW, t => t.VariableName == "VarMeasurementAmplitude").Text == m_Frame[VAR.VarMeasurementAmplitude].String;
			});
		}

		[Fact]
		public void AChangedProgramMarksThePageApplyWritesItForTheDownloadAndDiscardRestoresIt()
		{
			Open();
			Select("Settings");
			Click("3");
			Assert.Equal("Settings *", TreeItems()[1]);
			Assert.Equal(0, m_Frame[VAR.VarProgram].Int);
			Click("Discard");
			Assert.True(Checked("1"));
			Assert.False(Checked("3"));
			Assert.Equal("Settings", TreeItems()[1]);

			Click("2");
			Click("Apply");
			Assert.Equal(1, m_Frame[VAR.VarProgram].Int);
			Assert.Equal("Settings", TreeItems()[1]);
			Assert.Contains("download finished: True", m_Frame.Exec("download"));
			Assert.Equal("2", Sensor.Program);
			CWFDTGuiControlContainer screen = m_Frame.Find<CWFDTGuiControlContainer>(CWINDOW, c => true);
			Assert.False(m_Frame.Get(() => screen.WriteVariable(SDKTYPELIBLib.enumSDKAccessType.AT_UNKNOWN, "", "", 1)));
		}

		[Fact]
		public void AViewingUserLevelLocksTheScreenAndAnEditingOneUnlocksIt()
		{
			Open();
			Select("Settings");
			CWFDTGuiControlContainer screen = m_Frame.Find<CWFDTGuiControlContainer>(CWINDOW, c => true);
			System.Reflection.MethodInfo level = typeof(CWFDTSDKGuiConainer).GetMethod("Handle_UserLevelUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			Func<bool[]> enabled = () => m_Frame.Get(() => new[] { m_Frame.Find<Button>(CWINDOW, b => b.Text == "Close").Enabled, m_Frame.Find<RadioButton>(CWINDOW, r => r.Text == "3").Enabled });
			m_Frame.Frame.Invoke(delegate { level.Invoke(screen, new object[] { VelmeVel.CWBaseSDKControl.enUserLevel.OBSERVER }); });
			Assert.Equal(new[] { false, false }, enabled());
			m_Frame.Frame.Invoke(delegate { level.Invoke(screen, new object[] { VelmeVel.CWBaseSDKControl.enUserLevel.PLANNING_ENGINEER }); });
			Assert.Equal(new[] { true, true }, enabled());
		}

		[Fact]
		public void FactorySettingsAndDefaultButtonsRunTheirJobs()
		{
			Open();
			Sensor.TeachOnPoint = 60;
			m_Frame.OnWindow(form => FrameRun.Click(form, "OK"));
			m_Frame.Answer("y");
			Select("Settings");
			Click("Factory settings");
			m_Frame.WaitFor("message: The device is reset to its factory settings.");
			Assert.Equal(40, Sensor.TeachOnPoint);

			m_Frame.Exec("write VarProgram 3");
			m_Frame.Loop();
			m_Frame.OnWindow(form => FrameRun.Click(form, "Default"));
			m_Frame.WaitFor("(y/n)");
			m_Frame.Type("y");
			m_Frame.Type("value VarProgram");
			Assert.DoesNotContain("unknown command", m_Frame.WaitFor("VarProgram = 1"));
		}

		[Fact]
		public void ASignalLedShowsANegativeValueAsOn()
		{
			Assert.Contains("opened " + CWINDOW, m_Frame.Exec("open 100"));
			m_Frame.Eventually(() => m_Frame.Texts(CWINDOW).Contains("Close"));
			Assert.Contains("written: True", m_Frame.Exec("write VarDeviceFunctionAccepted -1"));
			m_Frame.Eventually(() => m_Frame.Find<ctrlLED>(CWINDOW, l => l.VariableName == "VarDeviceFunctionAccepted").LedColor == ctrlLED.TLedColor.ledGreen);
			Select("Settings");
			m_Frame.Eventually(() => Drawn(m_Frame.Find<ctrlDisplaySettings>(CWINDOW, c => true)));
		}

		[Fact]
		public void CloseWritesTheChangesAndClosesTheWindow()
		{
			Open();
			Select("Settings");
			Click("4");
			Click("Close");
			m_Frame.WaitFor("closed " + CWINDOW);
			Assert.Equal(3, m_Frame[VAR.VarProgram].Int);
			Assert.Null(m_Frame.Get(() => FrameRun.Window(CWINDOW)));
		}
	}
}
