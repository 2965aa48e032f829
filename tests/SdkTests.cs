/*
 * A Client module, initialised against the SDK manager that a TestDtm starts, registers
 * label-module observers through its component manager and records each OnUpdate as "type
 * number:value". The tests check which texts arrive for each requested observer type, how a named
 * scope is matched before GLOBAL, that a language change sends the texts again, and what the
 * shipped data holds. Two further tests use the manager's RequestModule and DestroyModule
 * directly, and read conditional entries through DianavLocExposer.
 */
using System.Collections.Generic;
using SDKTYPELIBLib;
using VelmeVel;
using XPComponent.CustomSDK1Manager;
using Xunit;
using ZenbeFen.SDKModule.LabelModule;

namespace RenvaTia.Tests
{
	/// <summary>Parts 001 and 004 through the SDK manager: label module, observers and the DianavLoc texts.</summary>
	public class SdkTests
	{
		/// <summary>An SDK module that connects to the label module, as the screens do.</summary>
		private class Client : CWBaseSDKControl, IXPLabelModuleObserverCallback
		{
			/// <summary>
			/// Holds every update in arrival order, so tests can check both content and count.
			/// </summary>
			public readonly List<string> Texts = new List<string>();

			public Client() : base(true)
			{
			}

			public void Observe(string scope, string name, params enumLabelModuleObserverType[] types)
			{
				// The component key is scope plus name, e.g. "GLOBAL" and "Var1" give
				// "GLOBALVar1"; this client is passed as the callback that receives the updates.
				ComponentManager.AddComponent(scope + name, new CWLabelModuleObserver(enumSDKAccessType.AT_MONITORING, scope, name, this, 0, types));
			}

			public void OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
			{
				// The variable index is not recorded; only the observer type and the new value
				// are.
				Texts.Add(Text(enObserver, newValue));
			}
		}

		private static string Text(enumLabelModuleObserverType type, object text)
		{
			// Casting to int writes the type's numeric value, so expected and recorded strings are
			// built the same way.
			return (int)type + ":" + text;
		}

		private const enumLabelModuleObserverType Label = enumLabelModuleObserverType.Label;
		private const enumLabelModuleObserverType Tooltip = enumLabelModuleObserverType.Tooltip;
		private const enumLabelModuleObserverType EnumList = enumLabelModuleObserverType.EnumItemList;
		private const enumLabelModuleObserverType ValidList = enumLabelModuleObserverType.ValidEnumItemList;

		private static Client Connect(XPCustomManager manager)
		{
			Client client = new Client();
			((ISDKModule)client).Initialize("Client", 100, "", manager);
			// Observers are registered only after the module reports READY.
			Assert.Equal(CWBaseSDKControl.MODULE_STATE.READY, client.CurrentState);
			return client;
		}

		[Fact]
		public void LabelObserverGetsLabelTooltipEnumListAndValidEnumList()
		{
			TestDtm dtm = new TestDtm("TestDevice", 1);
			Client client = Connect(dtm.StartSdkManager());

			client.Observe("GLOBAL", "Var1", Label, Tooltip, EnumList, ValidList);

			Assert.Contains(Text(Label, "Level"), client.Texts);
			Assert.Contains(Text(Tooltip, "The level"), client.Texts);
			Assert.Contains(Text(EnumList, "0=Off|1=On|2=Auto"), client.Texts);
			Assert.Contains(Text(ValidList, "0=Off|1=On|2=Auto"), client.Texts);
			// Exactly one update per requested type, none repeated.
			Assert.Equal(4, client.Texts.Count);
		}

		[Fact]
		public void ScopeComesFirstThenGlobalAndAnUnknownNameGetsNothing()
		{
			TestDtm dtm = new TestDtm("TestDevice");
			Client client = Connect(dtm.StartSdkManager());

			client.Observe("Page", "Var2", Label);
			client.Observe("Other", "Var2", Label);
			client.Observe("GLOBAL", "Var9", Label, EnumList);

			// Var2 in "Page" gets the page's own label, while "Other" gets the GLOBAL label; the
			// unknown Var9 adds nothing, so exactly two texts arrive, in registration order.
			Assert.Equal(new[] { Text(Label, "Page label"), Text(Label, "Global label") }, client.Texts);
		}

		[Fact]
		public void LanguageChangeSendsTheTextsAgainWithEnglishAsFallback()
		{
			TestDtm dtm = new TestDtm("TestDevice");
			Client client = Connect(dtm.StartSdkManager());
			client.Observe("GLOBAL", "Var1", Label, Tooltip);
			client.Observe("GLOBAL", "Var3", Tooltip);
			// Clearing here leaves only the texts sent because of the language change.
			client.Texts.Clear();

			((ISDKModule)client).OnLanguageIDChange("de");

			Assert.Contains(Text(Label, "Stand"), client.Texts);
			// Var1's tooltip arrives in English after the switch to "de", while its label arrives
			// as "Stand".
			Assert.Contains(Text(Tooltip, "The level"), client.Texts);
			Assert.Contains(Text(Tooltip, "Tip 3"), client.Texts);
		}

		[Fact]
		public void ShippedDianavLocHoldsTheScreensTexts()
		{
			TestBo bo = new TestBo(Paths.ShippedData, 0);
			// The names are set before the TestDtm is built from this bo.
			bo.Names = new[] { "VarProgram" };
			TestDtm dtm = new TestDtm(bo, "RenvaTia UC-PROG1 Sensor", Paths.ShippedData);
			Client client = Connect(dtm.StartSdkManager());

			client.Observe("GLOBAL", "VarProgram", Label, EnumList);

			Assert.Contains(Text(Label, "Program"), client.Texts);
			Assert.Contains(Text(EnumList, "0=1|1=2|2=3|3=4"), client.Texts);
		}

		[Fact]
		public void RequestModuleHandsTheLabelModuleOnAndDestroyModuleDisconnectsIt()
		{
			TestDtm dtm = new TestDtm("TestDevice");
			XPCustomManager manager = dtm.StartSdkManager();
			// The same status object is reused for the second request.
			CWBaseAsyncStatus status = new CWBaseAsyncStatus(0, null);

			manager.RequestModule("LabelModule", status);
			Assert.Equal(enumSDKAsyncStatus.COMPLETED, status.Status);
			Assert.IsType<LabelModuleBase>(status.Result);
			Assert.Equal(dtm.DtmDataPath, manager.DDInformation.DataPath);

			manager.DestroyModule("LabelModule");
			// After DestroyModule, the same request ends in IN_ERROR instead of COMPLETED.
			manager.RequestModule("LabelModule", status);
			Assert.Equal(enumSDKAsyncStatus.IN_ERROR, status.Status);
		}

		[Fact]
		public void DianavLocReadsConditionalEntriesByTheirDdString()
		{
			DianavLocExposer dianavLoc = new DianavLocExposer(Paths.TestData, null);

			IParamData data = dianavLoc.GetParameterData("en", "GLOBAL", "Var3");
			Assert.True(data.IsLabelConditional());
			// For a conditional entry, the DD string picks the text: "B" gives "Label B" and "A"
			// gives "Label A".
			Assert.Equal("Label B", data.GetLabel("B"));
			Assert.Equal("Label A", data.GetLabel("A"));
			Assert.Equal("Off B", data.GetEnumItem(0, "B", false));
			Assert.False(dianavLoc.GetParameterData("en", "GLOBAL", "Var1").IsLabelConditional());
			// With an empty DD string and true as the last argument, item 2 comes back as "A:
			// Auto".
			Assert.Equal("A: Auto", dianavLoc.GetParameterData("en", "GLOBAL", "Var1").GetEnumItem(2, "", true));
			Assert.Equal("hilfe.htm", dianavLoc.GetParameterData("de", "__LABEL_MODULE_PARAMETERS", "__LABEL_MODULE_PARAM_HELPFILE_FREF").GetLabel(""));
		}
	}
}
