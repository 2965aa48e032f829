/*
 * Checks three framework pieces without a running frame: the device description list read from the
 * shipped Data folder, the defaults a business object takes from that folder's defaults file or
 * from its constructor, and the print XML built from a menu tree for a test DTM.
 */
using System.IO;
using System.Xml;
using CWBaseDefinitions;
using CWGenericBase;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.DeviceDescription;
using SELBERO.DTM.Printing;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>Part 005: the device list, the default values and the print XML.</summary>
	public class FrameworkPartTests
	{
		[Fact]
		public void DeviceListReadsTheShippedDevicesWithTheirFilesUnderTheDataPath()
		{
			// The list is read from the Data folder beside the assembly that holds BaseBo, so the
			// shipped device files must be there.
			DeviceDesriptionList list = new DeviceDesriptionList(new CWTracer(), Paths.ShippedData);

			Assert.Equal(new[] { "RenvaTia UC-PROG1 Sensor" }, list.GetDeviceNameList());
			DeviceDesription device = list.GetDescriptionByName("RenvaTia UC-PROG1 Sensor");
			Assert.Equal("ECP10", device.DeviceId);
			Assert.Equal(Path.Combine(Paths.ShippedData, "DEFVALUES.CSV"), device.DefFilename);
			Assert.True(File.Exists(device.DefFilename));
			// An unknown device name gives null instead of throwing.
			Assert.Null(list.GetDescriptionByName("Other"));
		}

		[Fact]
		public void DefaultValuesComeFromTheDefaultsFileAndResetRestoresThem()
		{
			// Objects 1 to 3 get constructor defaults 0, 0 and 7. Under these names, VarProgram
			// and VarThresholdOff take 1 and 20 from the defaults file, while VarOther keeps its
			// constructor default 7, as the asserts show.
			TestBo bo = new TestBo(Paths.ShippedData, 0, 0, 7);
			bo.Names = new[] { "VarProgram", "VarThresholdOff", "VarOther" };
			// Constructing the DTM builds the business object's data set for the named device; the
			// DTM itself is not kept.
			new TestDtm(bo, "RenvaTia UC-PROG1 Sensor");
			CWGenericDataType program = bo.GetObject(DATASET.GUI, 1);
			Assert.Equal(1, program.Int);
			Assert.Equal(20, bo.GetObject(DATASET.GUI, 2).Int);
			Assert.Equal(7, bo.GetObject(DATASET.GUI, 3).Int);

			program.Value = 3;
			bo.GetObject(DATASET.GUI, 3).Value = 8;
			// The reset restores the file defaults, not the last written values, and leaves the
			// status VALUE_CHANGED, as a user edit would.
			Assert.True(bo.ResetAllValuesToDefault(""));
			Assert.Equal(1, program.Int);
			Assert.Equal(7, bo.GetObject(DATASET.GUI, 3).Int);
			Assert.Equal(OBJECT_STATUS.VALUE_CHANGED, program.Status);

			// Under the test data path, a device whose defaults come only from the constructor
			// resets to them, here 5.
			TestDtm plain = new TestDtm("TestDevice", 5);
			plain[1].Value = 3;
			Assert.True(plain.Bo.ResetAllValuesToDefault(""));
			Assert.Equal(5, plain[1].Int);
		}

		[Fact]
		public void PrintXmlOfAMenuTreeHoldsLabelsValuesAndEnumTexts()
		{
			TestDtm dtm = new TestDtm("TestDevice", 25, 0, 0, 0, 0, 0, (byte)2);
			dtm.Parameter.Vendor = "Vendor & Co";
			// Var1 holds 25 and Var7 the byte 2. With Var2 made invalid, the query below finds two
			// DocumentVariable entries: one shows Var1's value and one shows an enum text.
			dtm[2].Validity = false;
			PrintRootMenu root = new PrintRootMenu(dtm.Tracer, "Menu");
			PrintMenu sub = new PrintMenu(dtm.Tracer, "Sub");
			sub.AddSubNode(new PrintVariable(dtm.Tracer, "Var1"));
			sub.AddSubNode(new PrintVariable(dtm.Tracer, "Var2"));
			sub.AddSubNode(new PrintVariable(dtm.Tracer, "Var7"));
			root.AddSubNode(sub);

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(root.GetPrintXml(dtm));
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
			// These prefixes exist only for XPath and must map to the namespace URIs the print XML
			// uses; otherwise every query returns null.
			ns.AddNamespace("x", "x-schema:DTMDocumentationSchema.xml");
			ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

			// LoadXml succeeding and the ampersand reading back intact shows the vendor text was
			// escaped in the XML.
			Assert.Equal("Vendor & Co", doc.SelectSingleNode("/x:FDT/fdt:VersionInformation/@vendor", ns).Value);
			Assert.Equal("Parameters", doc.SelectSingleNode("/x:FDT/x:DocumentVariables/@fdt:name", ns).Value);
			XmlNodeList vars = doc.SelectNodes("//x:DocumentVariables[@fdt:name='Settings']/x:DocumentVariable", ns);
			Assert.Equal(2, vars.Count);
			Assert.Equal("Level", vars[0].Attributes["fdt:name"].Value);
			Assert.Equal("25", vars[0].Attributes["fdt:display"].Value);
			Assert.Equal("The level", vars[0].Attributes["fdt:descriptor"].Value);
			Assert.Equal("Double", vars[1].Attributes["fdt:display"].Value);
		}
	}
}
