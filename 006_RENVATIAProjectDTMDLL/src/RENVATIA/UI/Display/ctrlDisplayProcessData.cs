/*
 * Plots process data as three line series on a chart and keeps the axis captions in step with two
 * label variables. InitializeControl registers three observers, whose callbacks may arrive on any
 * thread and are queued onto the UI thread before DoOnUpdate or DoOnUpdateLabelModule runs. A
 * click on the execute button sets m_ReadActive and disables the button. The next process-data
 * value other than "-" is then parsed into the chart, the flag is cleared and the button is
 * enabled again, so each click draws at most one data set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart;
using LanmeVik;
using LanmeVik.GenericControl;
using VelmeVel;
using SDKTYPELIBLib;
using SELBERO.DTM;
using SELBERO.DTM.General;
using SELBERO.DTM.UDC;
using SELBERO.DTM.UI.Controls;

namespace SELBERO.DTM.UI.Display
{
	/// <summary>
	/// Zusammenfassung für ctrlDisplayProcessData.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class ctrlDisplayProcessData : ctrlBaseDisplayControl,
		IBaseVariableManager,
		IXPLabelModuleObserverCallback,
		IXPObserverCallback
	{

		#region Felder

		// Designer
		private System.ComponentModel.Container components;
		
		private string m_Scope;
		private IXPComponentManager	m_ComponentManager;
		private IBaseDisplayManager	m_DisplayManager;
		private IBaseVariableWriter	m_VariableWriter;
		
		private BaseLabel	 lblHeadline;
		/// <summary>
		/// The observer ids stored in these three fields are the only way the shared callbacks tell
		/// the X caption, the Y caption and the process data apart.
		/// </summary>
		private int m_XAxisLabelId;
		private int m_YAxisLabelId;
		private int m_ProcessDataId;

		/// <summary>
		/// Set by btExecute_Click and cleared in DoOnUpdate after one value has been drawn, so
		/// values arriving while it is false are ignored.
		/// </summary>
		private bool m_ReadActive = false;
		private UdcGroupBox frameAmplitude;
		private BaseRadioButton rdAmplitude2;
		private BaseRadioButton rdAmplitude1;
		private C1.Win.C1Chart.C1Chart chartSignal;
		private BaseButton btExecute;

		#endregion


		#region Konstruktor
		
		public ctrlDisplayProcessData() : base(VAR.MenuProcessData.ToString(), false)
		{
			InitializeComponent();

			chartSignal.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
			chartSignal.ChartArea.AxisY.TickMinor = TickMarksEnum.None;
			
			lblHeadline.VariableName = VAR.MenuProcessData.ToString();

			// Both radio buttons write the same variable, and CheckValue picks 0 or 1; the
			// designer gave both 0, so these lines are what make them differ.
			frameAmplitude.VariableName = VAR.VarOnOffProcData.ToString();
			rdAmplitude1.VariableName = VAR.VarOnOffProcData.ToString();
			rdAmplitude1.CheckValue = 0;
			rdAmplitude2.VariableName = VAR.VarOnOffProcData.ToString();
			rdAmplitude2.CheckValue = 1;
			btExecute.VariableName = VAR.VarOutputFunctionUI.ToString();
		}
		
		#endregion


		#region Interface IXPLabelModuleObserverCallback

		void IXPLabelModuleObserverCallback.OnUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue) 
		{
			if (IsDisposed == false) 
			{
				if (InvokeRequired == true) 
				{
					// BeginInvoke returns at once, so the observer thread is not held up by chart
					// work; IsDisposed is tested only when the call is queued.
					BeginInvoke(new DoOnUpdateLabelModuleDelegate(DoOnUpdateLabelModule), new object[]{iVariable, enObserver, newValue});
				}
				else 
				{
					DoOnUpdateLabelModule(iVariable, enObserver, newValue);
				}
			}
		}

		#endregion


		#region Implementierung IXPObserverCallback

		void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue) 
		{
			if (IsDisposed == false) 
			{
				if (InvokeRequired == true) 
				{
					BeginInvoke(new DoOnUpdateDelegate(DoOnUpdate), new object[]{iVariable, enObserver, newValue});
				}
				else 
				{
					DoOnUpdate(iVariable,enObserver,newValue);
				}
			}
		}

		private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
		private delegate void DoOnUpdateLabelModuleDelegate(int iVariable, enumLabelModuleObserverType enObserver, object newValue);

		#endregion
		

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The manager references are dropped whether or not disposing is true.
			m_ComponentManager = null;
			m_DisplayManager = null;
			m_VariableWriter = null;

			base.Dispose(disposing);
		}

		#endregion

	
		#region Designer

		private void InitializeComponent()
		{
			this.lblHeadline = new BaseLabel();
			this.frameAmplitude = new UdcGroupBox();
			this.rdAmplitude2 = new BaseRadioButton();
			this.rdAmplitude1 = new BaseRadioButton();
			this.btExecute = new BaseButton();
			this.chartSignal = new C1.Win.C1Chart.C1Chart();
			this.frameAmplitude.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chartSignal)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHeadline
			// 
			this.lblHeadline.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.lblHeadline.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeadline.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.lblHeadline.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.lblHeadline.Location = new System.Drawing.Point(12, 12);
			this.lblHeadline.Name = "lblHeadline";
			this.lblHeadline.Size = new System.Drawing.Size(296, 24);
			this.lblHeadline.Supplement = "";
			this.lblHeadline.TabIndex = 10;
			this.lblHeadline.Text = "#ProcessData#";
			this.lblHeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHeadline.UseValidity = true;
			this.lblHeadline.VariableName = "";
			this.lblHeadline.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
			// 
			// frameAmplitude
			// 
			this.frameAmplitude.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.frameAmplitude.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.rdAmplitude2,
																						 this.rdAmplitude1});
			this.frameAmplitude.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.frameAmplitude.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.frameAmplitude.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.frameAmplitude.Location = new System.Drawing.Point(12, 44);
			this.frameAmplitude.Name = "frameAmplitude";
			this.frameAmplitude.Size = new System.Drawing.Size(360, 52);
			this.frameAmplitude.TabIndex = 108;
			this.frameAmplitude.TabStop = false;
			this.frameAmplitude.Text = "#AmplitudeTimeline#";
			this.frameAmplitude.UseValidity = true;
			this.frameAmplitude.VariableName = "";
			this.frameAmplitude.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
			// 
			// rdAmplitude2
			// 
			this.rdAmplitude2.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.rdAmplitude2.CheckValue = 0;
			this.rdAmplitude2.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.rdAmplitude2.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdAmplitude2.Location = new System.Drawing.Point(156, 20);
			this.rdAmplitude2.Name = "rdAmplitude2";
			this.rdAmplitude2.Size = new System.Drawing.Size(196, 24);
			this.rdAmplitude2.TabIndex = 1;
			this.rdAmplitude2.Text = "#Amlitude2#";
			this.rdAmplitude2.UseValidity = true;
			this.rdAmplitude2.VariableName = "";
			this.rdAmplitude2.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
			// 
			// rdAmplitude1
			// 
			this.rdAmplitude1.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.rdAmplitude1.CheckValue = 0;
			this.rdAmplitude1.LabelType = LanmeVik.GenericControl.EnumBaseLabelType.Label;
			this.rdAmplitude1.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.rdAmplitude1.Location = new System.Drawing.Point(16, 20);
			this.rdAmplitude1.Name = "rdAmplitude1";
			this.rdAmplitude1.Size = new System.Drawing.Size(124, 24);
			this.rdAmplitude1.TabIndex = 0;
			this.rdAmplitude1.Text = "#Amplitude1#";
			this.rdAmplitude1.UseValidity = true;
			this.rdAmplitude1.VariableName = "";
			this.rdAmplitude1.WriteValueMode = LanmeVik.enumWriteValueMode.AutoWrite;
			// 
			// btExecute
			// 
			this.btExecute.AccessType = SDKTYPELIBLib.enumSDKAccessType.AT_MONITORING;
			this.btExecute.LabelUsage = LanmeVik.enumSDKLabelUsage.Text;
			this.btExecute.Location = new System.Drawing.Point(396, 60);
			this.btExecute.Name = "btExecute";
			this.btExecute.Size = new System.Drawing.Size(92, 24);
			this.btExecute.TabIndex = 109;
			this.btExecute.Text = "#Execute#";
			this.btExecute.UseValidity = true;
			this.btExecute.UseValueColor = false;
			this.btExecute.ValueColor = System.Drawing.Color.Empty;
			this.btExecute.VariableName = "";
			this.btExecute.Click += new System.EventHandler(this.btExecute_Click);
			// 
			// chartSignal
			// 
			this.chartSignal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chartSignal.DataSource = null;
			this.chartSignal.Location = new System.Drawing.Point(4, 108);
			this.chartSignal.Name = "chartSignal";
			// 
			// 
			// 
			this.chartSignal.PropBag = "<?xml version=\"1.0\"?><Chart2DPropBag Version=\"\"><StyleCollection><NamedStyle " +
				"Name=\"Area.default\" ParentName=\"Control\" StyleData=\"Border=None,Transparent,1;" +
				"AlignVert=Top;\" /><NamedStyle Name=\"Control\" ParentName=\"Control.default\" /><NamedS" +
				"tyle Name=\"AxisY2\" ParentName=\"Area\" StyleData=\"Rotation=Rotate90;AlignHorz=Far;" +
				"AlignVert=Center;\" /><NamedStyle Name=\"Footer\" ParentName=\"Control\" StyleData=\"Bor" +
				"der=None,Transparent,1;\" /><NamedStyle Name=\"Header\" ParentName=\"Control\" StyleData" +
				"=\"Border=None,Transparent,1;\" /><NamedStyle Name=\"Legend\" ParentName=\"Legend.defau" +
				"lt\" StyleData=\"AlignHorz=Center;AlignVert=Top;\" /><NamedStyle Name=\"Area\" ParentNa" +
				"me=\"Area.default\" StyleData=\"BackColor=Black;Opaque=False;\" /><NamedStyle Name=\"La" +
				"belStyleDefault\" ParentName=\"LabelStyleDefault.default\" /><NamedStyle Name=\"LabelSt" +
				"yleDefault.default\" ParentName=\"Control\" StyleData=\"Border=None,Transparent,1;Back" +
				"Color=Transparent;\" /><NamedStyle Name=\"PlotArea\" ParentName=\"Area\" StyleData=\"Gra" +
				"dientStyle=None;Border=None,Transparent,1;BackColor2=;BackColor=Black;Opaque=True" +
				";HatchStyle=None;\" /><NamedStyle Name=\"Control.default\" ParentName=\"\" StyleData=\"F" +
				"oreColor=ControlText;Border=None,Transparent,1;BackColor=Control;\" /><NamedStyle Na" +
				"me=\"Legend.default\" ParentName=\"Control\" StyleData=\"Border=None,Transparent,1;Wrap" +
				"=False;AlignVert=Top;\" /><NamedStyle Name=\"AxisY\" ParentName=\"Area\" StyleData=\"Rota" +
				"tion=Rotate270;AlignHorz=Near;ForeColor=ControlText;Font=Microsoft Sans Serif, 8." +
				"25pt;AlignVert=Center;\" /><NamedStyle Name=\"AxisX\" ParentName=\"Area\" StyleData=\"Rota" +
				"tion=Rotate0;AlignHorz=Center;ForeColor=ControlText;Font=Microsoft Sans Serif, 8.2" +
				"5pt;AlignVert=Bottom;\" /></StyleCollection><ChartGroupsCollection><ChartGroup Name=" +
				"\"Group1\" Use3D=\"False\"><DataSerializer DefaultSet=\"True\"><DataSeriesCollection><Da" +
				"taSeriesSerializer><LineStyle Color=\"228, 228, 0\" /><SymbolStyle Color=\"Coral\" Shap" +
				"e=\"None\" /><SeriesLabel>series 0</SeriesLabel><DataTypes>Single;Single;Double;Doub" +
				"le;Double</DataTypes><DataFields>;;;;</DataFields><FillStyle /><Histogram /></DataS" +
				"eriesSerializer><DataSeriesSerializer><LineStyle Color=\"0, 228, 0\" /><SymbolStyle " +
				"Color=\"CornflowerBlue\" Shape=\"None\" /><SeriesLabel>series 1</SeriesLabel><DataTypes" +
				">Single;Single;Double;Double;Double</DataTypes><DataFields>;;;;</DataFields><FillS" +
				"tyle /><Histogram /></DataSeriesSerializer><DataSeriesSerializer><LineStyle Thickne" +
				"ss=\"2\" Color=\"Red\" Pattern=\"Dot\" /><SymbolStyle Color=\"Cornsilk\" Shape=\"None\" /><Se" +
				"riesLabel>series 2</SeriesLabel><DataTypes>Single;Single;Double;Double;Double</Dat" +
				"aTypes><DataFields>;;;;</DataFields><FillStyle /><Histogram /></DataSeriesSerialize" +
				"r></DataSeriesCollection></DataSerializer><Histogram><NormalDisplay><FillStyle Col" +
				"or1=\"Transparent\" /></NormalDisplay></Histogram></ChartGroup><ChartGroup Name=\"Grou" +
				"p2\" Use3D=\"False\" Visible=\"False\"><DataSerializer /><Histogram><NormalDisplay><Fill" +
				"Style Color1=\"Transparent\" /></NormalDisplay></Histogram></ChartGroup></ChartGroup" +
				"sCollection><Header Compass=\"West\" /><Footer Compass=\"South\" Visible=\"False\" /><Leg" +
				"end Compass=\"East\" Visible=\"False\" /><ChartArea /><Axes><Axis Max=\"130\" Min=\"0\" Uni" +
				"tMajor=\"5\" UnitMinor=\"1\" AutoMajor=\"False\" AutoMinor=\"False\" AutoMax=\"False\" AutoMi" +
				"n=\"False\" _onTop=\"-1\" Compass=\"South\" _Origin=\"0\" _AutoOrigin=\"False\"><Text>#Measu" +
				"rementValue#</Text><GridMajor Visible=\"True\" Spacing=\"5\" AutoSpace=\"False\" Thickn" +
				"ess=\"2\"><Color>0, 96, 0</Color><Pattern>Solid</Pattern></GridMajor><GridMinor Vis" +
				"ible=\"True\" Spacing=\"1\" AutoSpace=\"False\"><Color>0, 96, 0</Color><Pattern>Solid</P" +
				"attern></GridMinor></Axis><Axis Max=\"250\" Min=\"0\" UnitMajor=\"25\" UnitMinor=\"5\" Auto" +
				"Major=\"False\" AutoMinor=\"False\" AutoMax=\"False\" AutoMin=\"False\" _onTop=\"-1\" Compass" +
				"=\"West\" _Origin=\"0\" _AutoOrigin=\"False\"><Text>#Signal#</Text><GridMajor Visible=\"T" +
				"rue\" Spacing=\"25\" AutoSpace=\"False\" Thickness=\"2\"><Color>0, 96, 0</Color><Pattern" +
				">Solid</Pattern></GridMajor><GridMinor Visible=\"True\" Spacing=\"5\" AutoSpace=\"False" +
				"\"><Color>0, 96, 0</Color><Pattern>Solid</Pattern></GridMinor></Axis><Axis Max=\"0\" " +
				"Min=\"0\" UnitMajor=\"0\" UnitMinor=\"0\" AutoMajor=\"True\" AutoMinor=\"True\" AutoMax=\"T" +
				"rue\" AutoMin=\"True\" Compass=\"East\" Visible=\"False\"><GridMajor /><GridMinor /></Ax" +
				"is></Axes></Chart2DPropBag>";
			this.chartSignal.Size = new System.Drawing.Size(772, 382);
			this.chartSignal.TabIndex = 110;
			// 
			// ctrlDisplayProcessData
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(768, 492);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chartSignal,
																		  this.btExecute,
																		  this.frameAmplitude,
																		  this.lblHeadline});
			this.Name = "ctrlDisplayProcessData";
			this.Size = new System.Drawing.Size(786, 502);
			this.frameAmplitude.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.chartSignal)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion


		
		#region Implementierung IBaseVariableManager
		
		/// <summary>
		/// Must run before any callbacks can be told apart, because each id is taken from GetNextId
		/// here and then used as the key the component manager stores the observer under.
		/// </summary>
		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			m_DisplayManager = displaymanager;
			m_VariableWriter = variablewriter;

			// LabelModuleObserver der Achsen

			// Achsenabschnittsnamen X
			m_XAxisLabelId = SDKComponentObserverDesc.GetNextId();
			componentmanager.AddComponent(m_XAxisLabelId.ToString(),
				new CWLabelModuleObserver(enumSDKAccessType.AT_MONITORING, 
				m_Scope, VAR.LabelXAxis.ToString(),
				this, m_XAxisLabelId, 
				new enumLabelModuleObserverType[] {enumLabelModuleObserverType.Label}));
			
			// Achsenabschnittsnamen Y
			m_YAxisLabelId = SDKComponentObserverDesc.GetNextId();
			componentmanager.AddComponent(m_YAxisLabelId.ToString(),
				new CWLabelModuleObserver(enumSDKAccessType.AT_MONITORING, 
				m_Scope, VAR.LabelYAxis.ToString(),
				this, m_YAxisLabelId,
				new enumLabelModuleObserverType[] {enumLabelModuleObserverType.Label}));

			// Prozessdaten
			m_ProcessDataId = SDKComponentObserverDesc.GetNextId();
			componentmanager.AddComponent(m_ProcessDataId.ToString(),
				new CWSingleObserver(enumSDKAccessType.AT_MONITORING,
				VAR.VarProcessData.ToString(),
				this, m_ProcessDataId,
				new enumSDKStdAttributeObserver[] {enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_VALUE}));

		}

		private void DoOnUpdateLabelModule(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{
			switch (enObserver) 
			{
				// Only Label notifications are used; a value whose id matches neither axis is
				// dropped.
				case VelmeVel.enumLabelModuleObserverType.Label:
					if (iVariable == m_XAxisLabelId) 
					{
						chartSignal.ChartArea.AxisX.Text = newValue.ToString();
					}
					else if (iVariable == m_YAxisLabelId) 
					{
						chartSignal.ChartArea.AxisY.Text = newValue.ToString();
					}
					break;
				default:
					return;
			}
		}

		private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			if (iVariable == m_ProcessDataId) 
			{
				string list = newValue.ToString();

				// "-" counts as no data, so it leaves both the chart and the waiting state
				// untouched.
				if ((list != "-") && (m_ReadActive == true)) 
				{
					ChartDataArray xAxis1 = chartSignal.ChartGroups[0].ChartData.SeriesList[0].X;
					ChartDataArray yAxis1 = chartSignal.ChartGroups[0].ChartData.SeriesList[0].Y;
					ChartDataArray xAxis2 = chartSignal.ChartGroups[0].ChartData.SeriesList[1].X;
					ChartDataArray yAxis2 = chartSignal.ChartGroups[0].ChartData.SeriesList[1].Y;
					ChartDataArray xAxis3 = chartSignal.ChartGroups[0].ChartData.SeriesList[2].X;
					ChartDataArray yAxis3 = chartSignal.ChartGroups[0].ChartData.SeriesList[2].Y;

					// All six arrays are cleared first, so a shorter data set leaves no points
					// from the previous one.
					xAxis1.Clear();
					yAxis1.Clear();
					xAxis2.Clear();
					yAxis2.Clear();
					xAxis3.Clear();
					yAxis3.Clear();

					btExecute.Enabled = true;
					m_ReadActive = false;

					// The first \r-separated part of the text is dropped and is not plotted.
					ToolFunctions.NextString(ref list, "\r");
					
					if (list != "") 
					{
						string line = "";
						// Each later line becomes one point per series, with x as its 1-based line
						// number. For example, for the line "10\t20\tx\t30" as row 1, the series
						// get (1,10), (1,20) and (1,30). The third tab field is skipped.
						int n = 1;
						
						while (list != "") 
						{
							line = ToolFunctions.NextString(ref list, "\r");

							// Messung 1
							xAxis1.Add(n);
							yAxis1.Add(ToolFunctions.ToInt(ToolFunctions.NextString(ref line, "\t")));

							// Messung 2
							xAxis2.Add(n);
							yAxis2.Add(ToolFunctions.ToInt(ToolFunctions.NextString(ref line, "\t")));

							// Messung 3
							ToolFunctions.NextString(ref line, "\t");
							xAxis3.Add(n);
							yAxis3.Add(ToolFunctions.ToInt(ToolFunctions.NextString(ref line, "\t")));

							n++;
						}
					}
				}
			}
		}
		
		#endregion
		#region Eventhandler

		private void btExecute_Click(object sender, System.EventArgs e)
		{
			// Arms a single read; the button stays disabled until DoOnUpdate accepts a value.
			m_ReadActive = true;
			btExecute.Enabled = false;
		}
	
		#endregion
	}
}
