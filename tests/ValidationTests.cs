/*
 * ValidationTests registers two variable ids of a TestBo as its validation variables, then writes
 * "CHECK:" requests of '|'-separated name=value pairs to the first through WriteGUIValue. Check
 * returns the second variable's string, "name:+" or "name:-", and the Changed hook collects every
 * "UPDATE:" string written back to the first.
 */
using System.Collections.Generic;
using CWBaseDefinitions;
using CWGenericBase;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>Part 005: the range file's rules, asked through BaseBo.WriteGUIValue's validation variable.</summary>
	public class ValidationTests
	{
		private const int CVALIDATE = 7;
		private const int CLASTFAIL = 8;

		private readonly List<string> m_Updates = new List<string>();
		private readonly TestDtm m_Dtm;

		public ValidationTests()
		{
			TestBo bo = new TestBo(Paths.TestData, 0, 0, 10, 0, 0, 0, "", "");
			bo.Changed = delegate(CWGenericDataType changed)
			{
				// CHECK strings also pass through this variable, so only strings starting with
				// "UPDATE:" are kept.
				if (changed.ID == CVALIDATE && changed.String.StartsWith("UPDATE:")) m_Updates.Add(changed.String);
			};
			m_Dtm = new TestDtm(bo, "TestDevice");
			// The ids are set only after the TestDtm is built around this bo.
			bo.SetValidationVariables(CVALIDATE, CLASTFAIL);
		}

		private string Check(string request)
		{
			Assert.True(m_Dtm.Bo.WriteGUIValue(DATASET.GUI, CVALIDATE, "CHECK:" + request));
			return m_Dtm[CLASTFAIL].String;
		}

		[Fact]
		public void RangeAcceptsAValueInAnEntryAndCorrectsOthersToTheNearestLimit()
		{
			Assert.Equal("Var1:+", Check("Var1=25"));
			Assert.Equal("Var1:-", Check("Var1=15"));
			// 15 is corrected to 0 and 35 to 30, while the accepted 25 sends no update, giving
			// exactly the two updates below.
			Assert.Equal("Var1:-", Check("Var1=35"));
			Assert.Equal(new[] { "UPDATE:Var1=0", "UPDATE:Var1=30" }, m_Updates);
			Assert.Equal("Level: 15 is out of 0 to 10", m_Dtm.Messages[0]);
			Assert.Equal("VarX:-", Check("VarX=1"));
		}

		[Fact]
		public void LesserAndGreaterCompareWithTheOtherValueSentOrKept()
		{
			Assert.Equal("Var2:+", Check("Var2=8"));
			// Var2=9 fails next to Var3=10 but passes next to Var3=12, so the value sent in the
			// same request is the one compared.
			Assert.Equal("Var2:-", Check("Var2=9|Var3=10"));
			Assert.Equal("Var2:+", Check("Var2=9|Var3=12"));
			Assert.Equal("Var4:-", Check("Var4=15"));
			Assert.Equal("Var4:+", Check("Var4=21"));
			Assert.Equal(new[] { "UPDATE:Var2=8", "UPDATE:Var4=20" }, m_Updates);
		}

		[Fact]
		public void SwitchRulesApplyOnlyWhileTheSwitchHasTheirValue()
		{
			Assert.Equal("Var5:+", Check("Var5=5|Var2=2"));
			// The same Var5=5 passes until Var6=1 is added to the request.
			Assert.Equal("Var5:-", Check("Var5=5|Var2=2|Var6=1"));
			Assert.Equal("Var5:+", Check("Var5=12|Var2=2|Var6=1"));
			Assert.Equal("Var5:+", Check("Var5=8|Var2=2|Var6=2"));
			Assert.Equal("Var5:-", Check("Var5=9|Var2=2|Var6=2"));
			// None of these checks writes back an update.
			Assert.Empty(m_Updates);
		}
	}
}
