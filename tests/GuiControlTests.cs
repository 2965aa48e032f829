/*
 * Exercises each data-bound control kind against the DTM that GuiRun creates with the frame's
 * "new" command. Each test passes Host a factory that builds controls on the GUI thread. Host
 * places them in a BaseContainerControl, shows the window and initialises the container with the
 * DTM's SDK manager. The test then reads controls through Get, changes DTM values through Set or
 * On, and checks that controls follow the DTM and that user edits reach it. Every access to
 * controls and variables is marshalled to the frame's GUI thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CWBaseDefinitions;
using LanmeVik;
using LanmeVik.GenericControl;
using SELBERO.DTM.UDC;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>Part 002: each control kind bound to a DtmMain variable in a BaseContainerControl.</summary>
	public class GuiControlTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own frame, DTM and
		/// window, and Dispose closes them afterwards.
		/// </summary>
		private readonly GuiRun m_Gui = new GuiRun();

		public void Dispose()
		{
			m_Gui.Dispose();
		}

		[Fact]
		public void LabelShowsItsLabelOrValueAndFollowsTheValueAndValidity()
		{
			// The first label shows the variable's label text, the second its value followed by
			// the supplement, and the third the enum text of its value.
			BaseLabel label = null, value = null, item = null;
			m_Gui.Host(delegate
			{
				label = new BaseLabel();
				label.VariableName = "VarProgram";
				value = new BaseLabel();
				value.VariableName = "VarTag";
				value.LabelType = EnumBaseLabelType.Value;
				value.Supplement = " !";
				item = new BaseLabel();
				item.VariableName = "VarProgram";
				item.LabelType = EnumBaseLabelType.ValueEnum;
				return new Control[] { label, value, item };
			});
			Assert.Equal("Program", m_Gui.Get(() => label.Text));
			Assert.Equal(" !", m_Gui.Get(() => value.Text));
			// The tag starts empty, so only the supplement shows. The enum text is one above the
			// value: 1 shows "2", and 3 shows "4" below.
			Assert.Equal("2", m_Gui.Get(() => item.Text));

			m_Gui.Set(VAR.VarTag, "TANK-3");
			m_Gui.Set(VAR.VarProgram, 3);
			Assert.Equal("TANK-3 !", m_Gui.Get(() => value.Text));
			Assert.Equal("4", m_Gui.Get(() => item.Text));

			// Validity must change on the GUI thread; an invalid variable hides the control bound
			// to it.
			m_Gui.On(delegate { m_Gui[VAR.VarProgram].Validity = false; });
			Assert.False(m_Gui.Get(() => label.Visible));
		}

		/// <summary>What WinForms calls when the user presses a key or leaves a control.</summary>
		private static void User(Control control, string handler, EventArgs e)
		{
			// OnKeyPress and OnLeave are protected, so they are reached by reflection. Invoke
			// dispatches virtually, which makes the control's own overrides run.
			typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		[Fact]
		public void TextBoxShowsTheValueFollowsHandlingAndWritesWhatIsTypedOnEnterOrLeaving()
		{
			BaseTextBox tag = null, vendor = null, digits = null;
			m_Gui.Host(delegate
			{
				tag = new BaseTextBox();
				tag.VariableName = "VarTagUI";
				vendor = new BaseTextBox();
				vendor.VariableName = "VarDeviceManufacturerUI";
				vendor.Top = 30;
				digits = new BaseTextBox();
				digits.VariableName = "VarThresholdOff";
				digits.ValidCharacters = "0123456789";
				digits.Top = 60;
				return new Control[] { tag, vendor, digits };
			});
			// The handling of VarDeviceManufacturerUI makes its box read-only, while the tag box
			// stays editable.
			Assert.Equal("Example Sensors GmbH", m_Gui.Get(() => vendor.Text));
			Assert.True(m_Gui.Get(() => vendor.ReadOnly));
			Assert.False(m_Gui.Get(() => tag.ReadOnly));

			m_Gui.On(delegate
			{
				tag.Text = "TANK-7";
				// Setting Text alone writes nothing; the Enter key press writes it, and the
				// frame's parameters output then carries the new tag.
				User(tag, "OnKeyPress", new KeyPressEventArgs('\r'));
			});
			Assert.Equal("TANK-7", m_Gui[VAR.VarTagUI].Value);
			Assert.Contains("fdt:tag=\"TANK-7\"", m_Gui.Frame.Exec("parameters"));

			m_Gui.On(delegate
			{
				digits.Text = "";
				// 'a' is not among ValidCharacters. After leaving, the box holds "35" and the
				// variable the integer 35.
				foreach (char key in "3a5") digits.Text += key;
				User(digits, "OnLeave", EventArgs.Empty);
			});
			Assert.Equal("35", m_Gui.Get(() => digits.Text));
			Assert.Equal(35, m_Gui[VAR.VarThresholdOff].Value);
		}

		[Fact]
		public void CheckBoxShowsTheValueAndWritesTheCheck()
		{
			BaseCheckBox check = null;
			m_Gui.Host(delegate
			{
				check = new BaseCheckBox();
				check.VariableName = "VarProgram";
				return new Control[] { check };
			});
			// A value of 1 shows as checked. Unchecking writes 0, and a nonzero value such as 2
			// checks the box again.
			Assert.True(m_Gui.Get(() => check.Checked));
			Assert.Equal("Program", m_Gui.Get(() => check.Text));

			m_Gui.On(delegate { check.Checked = false; });
			Assert.Equal(0, m_Gui[VAR.VarProgram].Value);
			m_Gui.Set(VAR.VarProgram, 2);
			Assert.True(m_Gui.Get(() => check.Checked));

			m_Gui.On(delegate
			{
				// A box added after Host is initialised by hand through IBaseVariableManager with
				// the container's component manager, and it writes as well.
				BaseCheckBox alone = new BaseCheckBox();
				alone.VariableName = "VarProgram";
				m_Gui.Window.Controls.Add(alone);
				((IBaseVariableManager)alone).InitializeControl(m_Gui.Container.ComponentManager, null, m_Gui.Container);
				alone.Checked = false;
			});
			Assert.Equal(0, m_Gui[VAR.VarProgram].Value);
		}

		[Fact]
		public void RadioButtonShowsItsItemAndWhetherItIsTheValueAndWritesItsValueWhenClicked()
		{
			BaseRadioButton one = null, three = null;
			m_Gui.Host(delegate
			{
				one = new BaseRadioButton();
				one.VariableName = "VarProgram";
				one.LabelType = EnumBaseLabelType.ValueEnum;
				three = new BaseRadioButton();
				three.VariableName = "VarProgram";
				// CheckValue 2 makes this button stand for value 2, whose item text is "3". The
				// other button keeps the default check value and is checked once the value is 0.
				three.CheckValue = 2;
				three.LabelType = EnumBaseLabelType.ValueEnum;
				three.Top = 30;
				return new Control[] { one, three };
			});
			Assert.Equal("3", m_Gui.Get(() => three.Text));
			Assert.False(m_Gui.Get(() => one.Checked));

			m_Gui.On(delegate { three.PerformClick(); });
			Assert.Equal(2, m_Gui[VAR.VarProgram].Value);
			m_Gui.Set(VAR.VarProgram, 0);
			Assert.True(m_Gui.Get(() => one.Checked));
			Assert.False(m_Gui.Get(() => three.Checked));

			// Read-only handling disables the radio buttons bound to the variable.
			m_Gui.On(delegate { m_Gui[VAR.VarProgram].Handling = HANDLING.READ_ONLY; });
			Assert.False(m_Gui.Get(() => three.Enabled));
		}

		[Fact]
		public void ComboBoxListsTheItemsShowsTheValueAndWritesTheSelection()
		{
			BaseComboBox combo = null;
			m_Gui.Host(delegate
			{
				combo = new BaseComboBox();
				combo.VariableName = "VarProgram";
				// ValidItems gives four entries. SelectedIndex 3 then writes value 3, so index and
				// value line up here.
				combo.ShowEnumItems = enumSDKShowEnumItems.ValidItems;
				return new Control[] { combo };
			});
			Assert.Equal(4, m_Gui.Get(() => combo.Items.Count));
			Assert.Equal("2", m_Gui.Get(() => combo.Text));

			m_Gui.On(delegate { combo.SelectedIndex = 3; });
			Assert.Equal(3, m_Gui[VAR.VarProgram].Value);

			// Once writes wait for an explicit trigger, a value set from the DTM side still
			// updates the combo (1 shows "2"). It leaves no pending edit: the font is not bold and
			// nothing is discarded.
			m_Gui.On(delegate { m_Gui.Container.DefaultWriteValueMode = enumWriteValueMode.ExplicitTrigger; });
			m_Gui.Set(VAR.VarProgram, 1);
			Assert.Equal("2", m_Gui.Get(() => combo.Text));
			Assert.False(m_Gui.Get(() => combo.Font.Bold || m_Gui.Container.DiscardUnsavedChanges()));
		}

		[Fact]
		public void ButtonShowsItsLabelAndWritesWhenClicked()
		{
			BaseButton button = null;
			m_Gui.Host(delegate
			{
				button = new BaseButton();
				button.VariableName = "VarResetDtmToDefaults";
				return new Control[] { button };
			});
			// The reset button asks its question on the frame's input. The queued "y" answers it,
			// and VarProgram returns to its default 1.
			Assert.Equal("Default", m_Gui.Get(() => button.Text));

			m_Gui.Set(VAR.VarProgram, 3);
			// The answer is queued before the click: without Loop, an empty queue makes the
			// question read null instead of waiting.
			m_Gui.Frame.Answer("y");
			m_Gui.On(delegate { button.PerformClick(); });
			Assert.Equal(1, m_Gui[VAR.VarProgram].Value);

			m_Gui.Set(VAR.VarProgram, 3);
			m_Gui.Frame.Answer("y");
			m_Gui.On(delegate
			{
				// A button added after Host and initialised by hand resets the same way.
				BaseButton alone = new BaseButton();
				alone.VariableName = "VarResetDtmToDefaults";
				m_Gui.Window.Controls.Add(alone);
				((IBaseVariableManager)alone).InitializeControl(m_Gui.Container.ComponentManager, null, m_Gui.Container);
				alone.PerformClick();
			});
			Assert.Equal(1, m_Gui[VAR.VarProgram].Value);
		}

		[Fact]
		public void GroupBoxShowsTheLabelAsCaptionAndFollowsValidity()
		{
			BaseGroupBox group = null;
			m_Gui.Host(delegate
			{
				group = new BaseGroupBox();
				group.VariableName = "VarProgram";
				return new Control[] { group };
			});
			Assert.Equal("Program", m_Gui.Get(() => group.Text));
			m_Gui.On(delegate { m_Gui[VAR.VarProgram].Validity = false; });
			Assert.False(m_Gui.Get(() => group.Visible));
		}

		[Fact]
		public void PictureBoxShowsThePictureTheValueNames()
		{
			// A new 8 by 6 PNG in the temp folder; setting its path as the value swaps the
			// picture, which the width 8 confirms.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
			using (Bitmap bitmap = new Bitmap(8, 6)) bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
			BasePictureBox picture = null;
			m_Gui.Host(delegate
			{
				picture = new BasePictureBox();
				picture.VariableName = "VarDeviceType";
				return new Control[] { picture };
			});
			Assert.Equal(84, m_Gui.Get(() => picture.Image.Height));
			m_Gui.Set(VAR.VarDeviceType, file);
			Assert.Equal(8, m_Gui.Get(() => picture.Image.Width));
		}

		[Fact]
		public void LogListBoxAddsEachNewTextTheValueToggles()
		{
			BaseLogListBox log = null;
			m_Gui.Host(delegate
			{
				log = new BaseLogListBox();
				log.VariableName = "VarProcessData";
				return new Control[] { log };
			});
			// An entry is added only when the first character changes, and the rest of the value
			// is its text. "0third" keeps the leading 0 and is not added, and a carriage return is
			// listed as "<CR>".
			m_Gui.Set(VAR.VarProcessData, "1first");
			m_Gui.Set(VAR.VarProcessData, "0second\rline");
			m_Gui.Set(VAR.VarProcessData, "0third");
			Assert.Equal(new object[] { "first", "second<CR>line" }, m_Gui.Get(() => new object[] { log.Items[0], log.Items[1] }));
			Assert.Equal(2, m_Gui.Get(() => log.Items.Count));
		}

		[Fact]
		public void StateInfoAndParameterControlShowTheWriteStateLabelAndValue()
		{
			BaseStateInfo state = null;
			BaseParameterControl parameter = null;
			m_Gui.Host(delegate
			{
				state = new BaseStateInfo();
				state.VariableName = "VarProgram";
				parameter = new BaseParameterControl();
				parameter.VariableName = "VarProgram";
				parameter.Top = 60;
				return new Control[] { state, parameter };
			});
			// The parameter control shows the label with a colon and gives its value as the text
			// "1"; the state picture stays empty until a GUI write.
			Assert.Equal("Program:", m_Gui.Get(() => parameter.Text));
			object value = null;
			m_Gui.On(delegate { ((IBaseVariable)parameter).GetValue(ref value); });
			Assert.Equal("1", value);
			Assert.Null(m_Gui.Get(() => state.Controls[0] is PictureBox ? ((PictureBox)state.Controls[0]).Image : null));

			// A write through WriteGUIValue puts an image into the state info's first child.
			m_Gui.On(delegate { m_Gui.Frame.Dtm.BOModule.WriteGUIValue(DATASET.GUI, (int)VAR.VarProgram, 2); });
			Assert.NotNull(m_Gui.Get(() => ((PictureBox)state.Controls[0]).Image));
		}

		[Fact]
		public void ContainerShowsOneDisplayAndWritesOrDiscardsTheCachedEdits()
		{
			BaseDisplayControl first = null, second = null;
			BaseTextBox tag = null;
			System.Threading.Thread labelThread = null;
			m_Gui.Host(delegate
			{
				first = new BaseDisplayControl("First");
				second = new BaseDisplayControl("Second");
				tag = new BaseTextBox();
				tag.VariableName = "VarTagUI";
				first.Controls.Add(tag);
				// The observer records the thread that delivered the label, which must be the GUI
				// thread.
				first.AddSDKLabelObserver("VarProgram", delegate { labelThread = System.Threading.Thread.CurrentThread; });
				return new Control[] { first, second };
			});
			m_Gui.Frame.Eventually(() => labelThread != null);
			Assert.Same(m_Gui.Get(() => System.Threading.Thread.CurrentThread), labelThread);
			m_Gui.On(delegate { m_Gui.Container.DefaultWriteValueMode = enumWriteValueMode.ExplicitTrigger; });
			// ShowDisplay makes only the named display visible.
			Assert.True(m_Gui.Get(() => m_Gui.Container.ShowDisplay("Second")));
			Assert.Equal(new[] { false, true }, m_Gui.Get(() => new[] { first.Visible, second.Visible }));
			m_Gui.On(delegate { m_Gui.Container.ShowDisplay("First"); });
			// WriteVariable with an unknown access type and empty names returns false.
			Assert.False(m_Gui.Get(() => m_Gui.Container.WriteVariable(SDKTYPELIBLib.enumSDKAccessType.AT_UNKNOWN, "", "", 1)));

			// With explicit writes, typed text stays cached: the variable stays empty, and
			// discarding restores the box from the DTM.
			m_Gui.On(delegate { tag.Text = "CACHED"; });
			Assert.Equal("", m_Gui[VAR.VarTagUI].Value);
			Assert.True(m_Gui.Get(() => m_Gui.Container.DiscardUnsavedChanges()));
			Assert.Equal("", m_Gui.Get(() => tag.Text));

			m_Gui.On(delegate { tag.Text = "EDITED"; });
			// A value set from the DTM side replaces the cached edit and leaves nothing to
			// discard.
			m_Gui.Set(VAR.VarTagUI, "SENT");
			Assert.Equal("SENT", m_Gui.Get(() => tag.Text));
			Assert.False(m_Gui.Get(() => m_Gui.Container.DiscardUnsavedChanges()));

			m_Gui.On(delegate { tag.Text = "WRITTEN"; });
			// WriteValues sends the cached text to the variable.
			Assert.True(m_Gui.Get(() => m_Gui.Container.WriteValues()));
			Assert.Equal("WRITTEN", m_Gui[VAR.VarTagUI].Value);
		}
	}
}
