// Stand-in for the ComponentOne 2D chart (C1.Win.C1Chart), which no registry serves: a plain chart
// control. It takes its chart groups, series colours and axis ranges from the designer's PropBag, and
// draws each series of the first group as a line over the axes' ranges.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.C1Chart
{
	public enum TickMarksEnum
	{
		None,
		Outside,
		Inside,
		Cross
	}

	public class C1Chart : Control, ISupportInitialize
	{
		private Area m_ChartArea;
		private List<ChartGroup> m_ChartGroups = new List<ChartGroup>();
		private string m_PropBag = "";

		public C1Chart()
		{
			m_ChartArea = new Area(this);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		public Area ChartArea
		{
			get { return m_ChartArea; }
		}

		public IList<ChartGroup> ChartGroups
		{
			get { return m_ChartGroups; }
		}

		/// <summary>
		/// DataSource is only stored in this stub and is never read, whereas the ComponentOne chart
		/// binds its series to the data source.
		/// </summary>
		public object DataSource { get; set; }

		/// <summary>The designer's settings: the chart groups with their series, and the axes.</summary>
		public string PropBag
		{
			get { return m_PropBag; }
			set
			{
				m_PropBag = value ?? "";
				m_ChartGroups.Clear();
				if (m_PropBag == "") return;
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(m_PropBag);
				foreach (XmlElement group in doc.SelectNodes("/Chart2DPropBag/ChartGroupsCollection/ChartGroup"))
				{
					ChartGroup chartGroup = new ChartGroup();
					foreach (XmlElement series in group.SelectNodes("DataSerializer/DataSeriesCollection/DataSeriesSerializer"))
					{
						XmlElement line = series.SelectSingleNode("LineStyle") as XmlElement;
						chartGroup.ChartData.SeriesList.Add(new ChartDataSeries(this, ParseColor(line == null ? "" : line.GetAttribute("Color"))));
					}
					m_ChartGroups.Add(chartGroup);
				}
				XmlNodeList axes = doc.SelectNodes("/Chart2DPropBag/Axes/Axis");
				if (axes.Count > 0) m_ChartArea.AxisX.Load((XmlElement) axes[0]);
				if (axes.Count > 1) m_ChartArea.AxisY.Load((XmlElement) axes[1]);
				Invalidate();
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			Invalidate();
		}

		private static Color ParseColor(string text)
		{
			string[] rgb = text.Split(',');
			if (rgb.Length == 3)
			{
				return Color.FromArgb(int.Parse(rgb[0].Trim()), int.Parse(rgb[1].Trim()), int.Parse(rgb[2].Trim()));
			}
			return text == "" ? Color.White : Color.FromName(text);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle plot = new Rectangle(50, 10, Math.Max(1, Width - 60), Math.Max(1, Height - 50));
			g.FillRectangle(Brushes.Black, plot);
			using (Brush text = new SolidBrush(ForeColor))
			{
				g.DrawString(m_ChartArea.AxisX.Text, Font, text, plot.Left + plot.Width / 2 - 40, plot.Bottom + 20);
				g.DrawString(m_ChartArea.AxisY.Text, Font, text, 2, plot.Top + plot.Height / 2);
			}
			if (m_ChartGroups.Count == 0) return;
			// Only the first chart group is drawn, and always as lines, unlike the ComponentOne
			// chart, which draws every group in its own chart type.
			foreach (ChartDataSeries series in m_ChartGroups[0].ChartData.SeriesList)
			{
				int count = Math.Min(series.X.Count, series.Y.Count);
				if (count < 2) continue;
				PointF[] points = new PointF[count];
				for (int i = 0; i < count; i++)
				{
					points[i] = new PointF(m_ChartArea.AxisX.Scale(series.X[i], plot.Left, plot.Width),
						m_ChartArea.AxisY.Scale(series.Y[i], plot.Bottom, -plot.Height));
				}
				using (Pen pen = new Pen(series.Color))
				{
					g.DrawLines(pen, points);
				}
			}
		}
	}

	public class Area
	{
		private Axis m_AxisX;
		private Axis m_AxisY;

		internal Area(C1Chart chart)
		{
			m_AxisX = new Axis(chart);
			m_AxisY = new Axis(chart);
		}

		public Axis AxisX
		{
			get { return m_AxisX; }
		}

		public Axis AxisY
		{
			get { return m_AxisY; }
		}
	}

	public class Axis
	{
		private C1Chart m_Chart;
		private string m_Text = "";
		private double m_Min = 0;
		/// <summary>
		/// Without an axis in the PropBag, the range stays fixed at 0 to 100, while the
		/// ComponentOne axis scales itself to the data by default.
		/// </summary>
		private double m_Max = 100;

		internal Axis(C1Chart chart)
		{
			m_Chart = chart;
		}

		public string Text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; m_Chart.Invalidate(); }
		}

		/// <summary>
		/// TickMinor is stored but never drawn in this stub, whereas the ComponentOne axis draws
		/// the minor tick marks it names.
		/// </summary>
		public TickMarksEnum TickMinor { get; set; }

		internal void Load(XmlElement axis)
		{
			m_Min = double.Parse(axis.GetAttribute("Min"), CultureInfo.InvariantCulture);
			m_Max = double.Parse(axis.GetAttribute("Max"), CultureInfo.InvariantCulture);
			XmlNode text = axis.SelectSingleNode("Text");
			if (text != null) m_Text = text.InnerText;
		}

		/// <summary>Where a value lies on the axis that starts at start and spans length pixels.</summary>
		internal float Scale(double value, int start, int length)
		{
			double range = m_Max > m_Min ? m_Max - m_Min : 1;
			return (float) (start + (value - m_Min) / range * length);
		}
	}

	public class ChartGroup
	{
		private ChartData m_ChartData = new ChartData();

		public ChartData ChartData
		{
			get { return m_ChartData; }
		}
	}

	public class ChartData
	{
		private List<ChartDataSeries> m_SeriesList = new List<ChartDataSeries>();

		public IList<ChartDataSeries> SeriesList
		{
			get { return m_SeriesList; }
		}
	}

	public class ChartDataSeries
	{
		private ChartDataArray m_X;
		private ChartDataArray m_Y;

		internal ChartDataSeries(C1Chart chart, Color color)
		{
			m_X = new ChartDataArray(chart);
			m_Y = new ChartDataArray(chart);
			Color = color;
		}

		public ChartDataArray X
		{
			get { return m_X; }
		}

		public ChartDataArray Y
		{
			get { return m_Y; }
		}

		public Color Color { get; private set; }
	}

	/// <summary>The values of a series along one axis; a change redraws the chart.</summary>
	public class ChartDataArray
	{
		private C1Chart m_Chart;
		private List<double> m_Values = new List<double>();

		internal ChartDataArray(C1Chart chart)
		{
			m_Chart = chart;
		}

		public int Count
		{
			get { return m_Values.Count; }
		}

		public double this[int index]
		{
			get { return m_Values[index]; }
		}

		public void Add(object value)
		{
			m_Values.Add(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			m_Chart.Invalidate();
		}

		public void Clear()
		{
			m_Values.Clear();
			m_Chart.Invalidate();
		}
	}
}
