using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CWBaseDefinitions;
using CWGenericBase;
using Microsoft.Win32;
using SDKTYPELIBLib;
using SELBERO.DTM.UDC;
using VelmeVel;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>The DTM's offline jobs, from the frame stand-in's typed commands.</summary>
	public class DtmTests : IDisposable
	{
		private readonly FrameRun m_Frame = new FrameRun();

		public void Dispose()
		{
			m_Frame.Dispose();
		}

		private static XmlNamespaceManager Namespaces(XmlDocument doc)
		{
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("x", doc.DocumentElement.NamespaceURI);
			ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
			return ns;
		}

		[Fact]
		public void InformationListsTheDeviceTypesOfTheDeviceList()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(m_Frame.Exec("info"));
			XmlNodeList types = doc.SelectNodes("//fdt:DtmDeviceType/fdt:VersionInformation", Namespaces(doc));
			Assert.Equal(1, types.Count);
			Assert.Equal("RenvaTia UC-PROG1 Sensor", types[0].Attributes["name"].Value);
			Assert.True(File.Exists(types[0].Attributes["icon"].Value));
		}

		[Fact]
		public void NewInstanceHoldsTheDefaultsOfTheDefaultValuesFile()
		{
			FrameRun frame = m_Frame;
			Assert.Equal("created RenvaTia UC-PROG1 Sensor" + Environment.NewLine, frame.Exec("new"));
			Assert.Equal(1, frame[VAR.VarProgram].Value);
			Assert.Equal(20, frame[VAR.VarThresholdOff].Value);
			Assert.Equal(25, frame[VAR.VarThresholdOnPlusHys].Value);
		}

		[Fact]
		public void FunctionListHasConfigurationMeasurementHelpAndAboutWithTheirLabels()
		{
			FrameRun frame = m_Frame;
			frame.Exec("new");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(frame.Exec("functions"));
			XmlNodeList functions = doc.SelectNodes("//x:Function", Namespaces(doc));
			string[] described = new string[functions.Count];
			for (int i = 0; i < functions.Count; i++) described[i] = Describe(functions[i]);
			Assert.Equal(new[] { "100 Configuration RenvaTia.ConfigurationControl", "120 Measurement RenvaTia.MeasurementControl",
				"190 Help... ", "300 About RenvaTia.AboutControl" }, described);
		}

		private static string Describe(XmlNode function)
		{
			return function.Attributes["functionId"].Value + " " + function.Attributes["label"].Value + " " + function.Attributes["progId"].Value;
		}

		[Fact]
		public void TagIsReadAndSetAndTagAndSettingsSurviveSaveAndLoad()
		{
			FrameRun frame = m_Frame;
			frame.Exec("new");
			Assert.Contains("fdt:tag=\"\"", frame.Exec("parameters"));
			Assert.Contains("fdt:tag=\"TANK &amp; 1\"", frame.Exec("tag TANK & 1"));
			frame.Dtm.BOModule.WriteGUIValue(DATASET.GUI, (int)VAR.VarProgram, 3);
			string file = Path.GetTempFileName();
			frame.Exec("save " + file);

			Assert.Equal("loaded RenvaTia UC-PROG1 Sensor" + Environment.NewLine, frame.Exec("load " + file));
			Assert.Contains("fdt:tag=\"TANK &amp; 1\"", frame.Exec("parameters"));
			Assert.Equal(3, frame[VAR.VarProgram].Value);
			Assert.Equal("TANK & 1", frame[VAR.VarTag].Value);
			Assert.Contains("error: ", frame.Exec("load " + file + ".missing"));
			Assert.Contains("fdt:tag=\"TANK &amp; 1\"", frame.Exec("parameters"));
		}

		[Fact]
		public void DocumentationOfConfigurationIsTheParameterMenuWithLabelsAndValues()
		{
			FrameRun frame = m_Frame;
			frame.Exec("new");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(frame.Exec("doc 100"));
			XmlNamespaceManager ns = Namespaces(doc);
			Assert.Equal("Parameters", doc.SelectSingleNode("/x:FDT/x:DocumentVariables/@fdt:name", ns).Value);
			Assert.Equal("1", doc.SelectSingleNode("//x:DocumentVariables[@fdt:name='Settings']/x:DocumentVariable[@fdt:name='Program']/@fdt:display", ns).Value);
			Assert.Equal("RenvaTia UC-PROG1 Sensor", doc.SelectSingleNode("//x:DocumentVariable[@fdt:name='Device']/@fdt:display", ns).Value);
			Assert.Equal(Environment.NewLine, frame.Exec("doc 120"));
		}

		[Fact]
		public void HelpOpensTheDevicesHelpFileOrTheDefaultOne()
		{
			string opened = FrameRun.FakeOpener();
			FrameRun frame = m_Frame;
			frame.Exec("new");
			Assert.Contains("function finished: True", frame.Exec("invoke 190"));
			System.Threading.Thread.Sleep(500);
			Assert.Equal(Path.Combine(frame.Dtm.DtmDataPath, "RenvaTia_409.htm"), File.ReadAllText(opened).Trim());

			((Jigfdt.Fdt100.IDtm)frame.Dtm).SetLanguage(0x407);
			File.Delete(opened);
			frame.Exec("invoke 190");
			System.Threading.Thread.Sleep(500);
			Assert.Equal(Path.Combine(frame.Dtm.DtmDataPath, "RenvaTia_409.htm"), File.ReadAllText(opened).Trim());
		}

		[Fact]
		public void ExportWritesTheParametersToTheFileChosenInTheDialog()
		{
			FrameRun frame = m_Frame;
			frame.Exec("new");
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
			frame.OnWindow(delegate(Form dialog)
			{
				foreach (Control control in FrameRun.Controls(dialog))
				{
					ComboBox name = control as ComboBox;
					if (name != null && name.DropDownStyle != ComboBoxStyle.DropDownList) name.Text = file;
				}
				return FrameRun.Click(dialog, "Save");
			});

			Assert.Contains("function finished: True", frame.Exec("invoke 200"));
			string[] lines = File.ReadAllLines(file);
			Assert.Equal("#DEVICE#=RenvaTia UC-PROG1 Sensor", lines[0]);
			Assert.Contains("VarProgram=1", lines);
			Assert.Contains("VarThresholdOff=20", lines);
		}

		[Fact]
		public void RegisteringWritesTheKeysOfTheDtmAndItsGuis()
		{
			FrameRun frame = m_Frame;
			string key = @"CLSID\{7DC6FA4F-9F30-4F2D-824F-9AA428E5FF85}";
			string gui = @"CLSID\{ECDAA8C9-7A5F-46E6-8D55-785925EDB806}";
			string registered = frame.Exec("register");
			Assert.Contains("SELBERO.DTM.UDC.DtmMain", registered);
			Assert.Contains("SELBERO.DTM.UI.Container.ctrlAbout", registered);
			using (RegistryKey dtm = Registry.ClassesRoot.OpenSubKey(key))
			{
				Assert.NotNull(dtm);
				Assert.Single(dtm.OpenSubKey("Implemented Categories").GetSubKeyNames());
			}
			using (RegistryKey about = Registry.ClassesRoot.OpenSubKey(gui))
			{
				Assert.NotNull(about.OpenSubKey("Control"));
				Assert.Equal("131457", about.OpenSubKey("MiscStatus").GetValue(""));
				Assert.NotNull(about.OpenSubKey("TypeLib").GetValue(""));
			}
			frame.Exec("unregister");
			Assert.Null(Registry.ClassesRoot.OpenSubKey(key));
			Assert.Null(Registry.ClassesRoot.OpenSubKey(gui));
		}

		private class Callback : ISDKObserverCallback
		{
			public object Last;

			public void Update(int hObserver, object varNewValue)
			{
				Last = varNewValue;
			}
		}

		[Fact]
		public void SdkObserverOfADtmVariableFollowsItsValueAndAWriteReachesTheBusinessObject()
		{
			FrameRun frame = m_Frame;
			frame.Exec("new");
			ISDKManager manager = (ISDKManager)frame.Dtm.Components.GetComponent("SDKManager");
			ISDKDDObjectID program = manager.GetObjectID(enumSDKAccessType.AT_MONITORING, "VarProgram");
			Callback value = new Callback();
			Callback state = new Callback();
			foreach (object[] observe in new[] { new object[] { enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE, value },
				new object[] { enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_TOBEWRITTENSTATE, state } })
			{
				ISDKObserver observer = manager.GetObjectObserver(program).GetStdAttributeObserver((enumSDKStdAttributeObserver)observe[0]);
				observer.Enable(observer.Attach(0, (Callback)observe[1]));
			}
			Assert.Equal(1, value.Last);
			Assert.Equal((int)enumSDKObserverStatusType.CWSDK_OBSSTAT_NOSTATUS, state.Last);

			frame[VAR.VarProgram].Value = 2;
			Assert.Equal(2, value.Last);

			CWBaseAsyncStatus status = new CWBaseAsyncStatus(0, null);
			manager.DDProcessing.ExecuteMenuObject(null, program, 3, status);
			Assert.Equal(enumSDKAsyncStatus.COMPLETED, status.Status);
			Assert.Equal(3, frame[VAR.VarProgram].Value);
			Assert.Equal(3, value.Last);
			Assert.Equal((int)enumSDKObserverStatusType.CWSDK_OBSSTAT_WARNING, state.Last);
		}
	}
}
