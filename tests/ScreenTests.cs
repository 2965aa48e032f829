/*
 * Each test drives a FrameRun: the constructor sends "new", a test sends "open" with a function id
 * and then reads the opened screen's controls by the screen's name. The about test checks header
 * texts, label/value pairs and the picture. The measurement test sends "comm", waits for the frame
 * to report it is online, clicks Execute and compares the chart's three series with the process
 * data variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Win.C1Chart;
using LanmeVik.GenericControl;
using SELBERO.DTM.UDC;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>The DTM's screens, opened from the frame stand-in by their function ids.</summary>
	public class ScreenTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test and calls Dispose after it, so every test gets
		/// its own frame.
		/// </summary>
		private readonly FrameRun m_Frame = new FrameRun();

		public ScreenTests()
		{
			m_Frame.Exec("new");
		}

		public void Dispose()
		{
			m_Frame.Dispose();
		}

		/// <summary>The label and the value that the about page shows for a variable.</summary>
		private string LabelAndValue(VAR var)
		{
			Func<EnumBaseLabelType, string> text = type => m_Frame.Find<BaseLabel>("RenvaTia.AboutControl",
				l => l.VariableName == var.ToString() && l.LabelType == type && l.Parent is SELBERO.DTM.UI.Display.ctrlDisplayAbout).Text;
			return text(EnumBaseLabelType.Label) + ": " + text(EnumBaseLabelType.Value);
		}

		[Fact]
		public void AboutShowsTheHeaderAndTheDtmInformationWithTheirLabels()
		{
			Assert.Contains("opened RenvaTia.AboutControl", m_Frame.Exec("open 300"));
			// The texts are read only after this condition on "DTM version" has been handed to
			// Eventually, so the snapshot below is taken once that text is present.
			m_Frame.Eventually(() => m_Frame.Texts("RenvaTia.AboutControl").Contains("DTM version"));

			List<string> texts = m_Frame.Texts("RenvaTia.AboutControl");
			Assert.Contains("Ultrasonic double-sheet sensor", texts);
			Assert.Contains("DTM information", texts);
			Assert.Equal("Device: RenvaTia UC-PROG1 Sensor", LabelAndValue(VAR.VarDeviceName));
			Assert.Equal("DTM version: 1.0.0.1", LabelAndValue(VAR.VarDtmVersion));
			// The expected date uses the runner's current short date format, so the assertion
			// holds under any culture.
			Assert.Equal("Build date: " + new DateTime(2008, 8, 24).ToShortDateString(), LabelAndValue(VAR.VarDtmBuildDate));
			Assert.Equal(2, texts.Count(t => t == "RenvaTia UC-PROG1 Sensor"));
			// No shown text may contain a '#' followed later by another '#'.
			Assert.DoesNotContain(texts, t => Regex.IsMatch(t, "#.*#"));
			Assert.NotNull(m_Frame.Get(() => m_Frame.Find<BasePictureBox>("RenvaTia.AboutControl", p => true).Image));
		}

		[Fact]
		public void MeasurementConnectsAndExecuteDrawsTheProcessDataInThreeSeries()
		{
			m_Frame.Exec("comm");
			Assert.Contains("opened RenvaTia.MeasurementControl", m_Frame.Exec("open 120"));
			m_Frame.WaitFor("online: True");
			m_Frame.Eventually(() => m_Frame.Texts("RenvaTia.MeasurementControl").Contains("Execute"));
			Assert.Contains("Process data", m_Frame.Texts("RenvaTia.MeasurementControl"));
			Assert.Contains("RenvaTia UC-PROG1 Sensor", m_Frame.Texts("RenvaTia.MeasurementControl"));

			C1Chart chart = m_Frame.Find<C1Chart>("RenvaTia.MeasurementControl", c => true);
			// Control.Invoke runs the click on the frame's UI thread.
			m_Frame.Frame.Invoke(delegate { m_Frame.Find<Button>("RenvaTia.MeasurementControl", b => b.Text == "Execute").PerformClick(); });
			// Execute has finished drawing once the third series holds 50 Y values.
			m_Frame.Eventually(() => chart.ChartGroups[0].ChartData.SeriesList[2].Y.Count == 50);

			// Splits the process data at '\r', takes the second line and splits it at tabs;
			// columns 0, 1 and 3 must be the first Y values of the three series, and column 2 is
			// not charted.
			string[] first = m_Frame[VAR.VarProcessData].String.Split('\r')[1].Split('\t');
			IList<ChartDataSeries> series = chart.ChartGroups[0].ChartData.SeriesList;
			Assert.Equal(3, series.Count);
			Assert.Equal(new double[] { 1, 1, 1 }, series.Select(s => s.X[0]));
			Assert.Equal(new[] { first[0], first[1], first[3] }, series.Select(s => s.Y[0].ToString()));
			Assert.All(series, s => Assert.Equal(50, s.X.Count));
		}
	}
}
