/*
 * Support shared by the test classes: locations of the shipped and test data folders, a business
 * object whose integer objects take defaults from its constructor, a device communication object
 * that installs the UC-PROG1 XML converter, and a DTM that wires these together in its constructor
 * and records error messages. Tests run one at a time, since the DTM constructor and the frame set
 * the static CWBaseDTM.DataPath and share the open forms.
 */
using System.Collections.Generic;
using System.IO;
using CWBaseDefinitions;
using CWGenericBase;
using Jigfdt.Fdt100;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.DeviceDescription;
using SELBERO.DTM.UCPROG1;
using XPComponent.CustomSDK1Manager;
using Xunit;
using ZenbeFen.SDKModule.LabelModule;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenvaTia.Tests
{
	public static class Paths
	{
		/// <summary>
		/// Data sits beside the assembly holding BaseBo; TestData sits beside the test assembly.
		/// </summary>
		public static string ShippedData { get { return Path.Combine(Path.GetDirectoryName(typeof(BaseBo).Assembly.Location), "Data"); } }
		public static string TestData { get { return Path.Combine(Path.GetDirectoryName(typeof(Paths).Assembly.Location), "TestData"); } }
	}

	/// <summary>A business object with the objects Var1.. of the given defaults, each a device parameter.</summary>
	public class TestBo : BaseBo
	{
		private object[] m_Defaults;

		public TestBo(string datapath, params object[] defaults) : base(datapath)
		{
			m_Defaults = defaults;
		}

		protected override void OnInitializeDataset(DeviceDesription devdesc)
		{
			// Entry i of the defaults becomes object id i + 1.
			for (int i = 0; i < m_Defaults.Length; i++)
			{
				// Changed is read here, while the data set is built, so it must be assigned before
				// the DTM is constructed.
				AddObjectInt(i + 1, m_Defaults[i], "", PERSISTENT.PERSISTENT_ALWAYS, true, Changed, true);
			}
		}

		public string[] Names;
		public ObjectChanged Changed;

		protected override string GetVariableName(int var)
		{
			// Names is indexed from 0 while ids start at 1. Without names, id 3 becomes "Var3".
			return Names != null ? Names[var - 1] : "Var" + var;
		}
	}

	public class TestComm : CWBaseDeviceComm
	{
		public readonly UCPROG1XMLConverter Converter = new UCPROG1XMLConverter("UDC");

		public TestComm() : base(false)
		{
		}

		protected override void OnInitialized()
		{
			// The converter is set once the base reports that it is initialised.
			SetXMLConverter = Converter;
		}
	}

	/// <summary>A DTM with a test business object in a frame that records the DTM's messages.</summary>
	public class TestDtm : CWDeviceDTM, IFdtContainer, IDtmEvents
	{
		public readonly List<string> Messages = new List<string>();
		public readonly TestBo Bo;

		public TestDtm(string device, params object[] defaults) : this(new TestBo(Paths.TestData, defaults), device)
		{
		}

		public TestDtm(TestBo bo, string device) : this(bo, device, Paths.TestData)
		{
		}

		public TestDtm(TestBo bo, string device, string dataPath)
		{
			// The static data path is set before the components and data set are built, and it
			// stays in force for later DTMs until changed.
			CWBaseDTM.DataPath = dataPath;
			Bo = bo;
			InitializeComponents(new TestComm(), Bo);
			((IDtm)this).Environment("TEST", this);
			// The data set is built last, once the components and the frame are in place.
			Bo.InitializeDataSet(device);
		}

		/// <summary>Adds and starts the SDK manager and its label module the way DtmMain does.</summary>
		public XPCustomManager StartSdkManager()
		{
			Components.AddComponent("SDKManager", new XPCustomManager());
			((ICompModuleProvider2)Components.GetComponent("SDKManager")).StartModule("LabelModule", typeof(LabelModuleBase), "", 0);
			return (XPCustomManager)Components.GetComponent("SDKManager");
		}

		public CWGenericDataType this[int id] { get { return Bo.GetObject(DATASET.COMPLETE, id); } }

		void IDtmEvents.OnErrorMessage(string systemTag, string errorMessage)
		{
			// Only error messages are kept; the other events are ignored.
			Messages.Add(errorMessage);
		}

		void IDtmEvents.OnParameterChanged(string systemTag, string parameterPath)
		{
		}

		void IDtmEvents.OnInvokedFunctionFinished(string invokeId, bool success)
		{
		}

		void IDtmEvents.OnUploadFinished(string invokeId, bool success)
		{
		}

		void IDtmEvents.OnDownloadFinished(string invokeId, bool success)
		{
		}

		void IDtmEvents.OnOnlineStateChanged(string systemTag, bool online)
		{
		}
	}
}
