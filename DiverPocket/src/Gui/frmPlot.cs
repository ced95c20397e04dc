/*
 * Shows one logger data series as a TeeChart plot with scroll and zoom buttons, plus a second
 * panel with a grid for editing each parameter's axis and chart style and the 3D and legend flags.
 * PopulateData loads the series through the shared PlotController and builds one FastLine and one
 * Bar per parameter. ShowChartWithNewSettings then adds the line or the bar for each parameter,
 * assigns it to an axis and fits the axis limits. Grid edits go into a local DataTable, are
 * written back through the controller on Apply, and trigger a redraw. Pan steps are recomputed
 * after every draw.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DiverPocket.BL;
using Microsoft.WindowsCE.Forms;
using System.Data;


using Steema.TeeChart.Pocket;
using Steema.TeeChart.Styles;


namespace DiverPocket.Gui
{
	public class frmPlot : DiverPocket.BL.UII
	{
		#region fields
		/// <summary>
		/// Longest legend title in characters. Longer titles have their identification code cut
		/// short and marked with a dot.
		/// </summary>
		private const Int32 MAXLEGENDLENGTH = 21;
		private PlotController plotController;

		private TChart tChart1;

		/// <summary>
		/// Each array holds one series per parameter, at that parameter's position in
		/// ParameterList. Both are built in PopulateData, and only one of the pair is added to the
		/// chart.
		/// </summary>
		private FastLine [] lines;
		private Bar [] bars;

		private System.Windows.Forms.Button btnPlotSettings;
		private System.Windows.Forms.Button btnScrollUp;
		private System.Windows.Forms.Button btnZoomUndo;
		private System.Windows.Forms.DataGridTextBoxColumn dgdPlotStyle;
		private System.Windows.Forms.DataGridTextBoxColumn dgdPlotAxis;
		private System.Windows.Forms.DataGridTextBoxColumn dgdPlotMax;
		/// <summary>
		/// True while an editor over the grid is active. The combo and text box handlers write into
		/// the grid only while this is set.
		/// </summary>
		private Boolean bEditing;
		private System.Windows.Forms.Button btnScrollBottom;
		private System.Windows.Forms.Button btnScrollLeft;
		private System.Windows.Forms.Button btnScrollRight;
		private System.Windows.Forms.Button btnZoomIn;
		private System.Windows.Forms.Button btnZoomOut;
		private System.Windows.Forms.Panel pnlPlot;
		private System.Windows.Forms.DataGridTextBoxColumn dgdPlotParameterID;
		private System.Windows.Forms.ComboBox cboPlotComboStyle;
		private System.Windows.Forms.CheckBox ckbPlot3D;
		private System.Windows.Forms.CheckBox ckbPlotLegend;
		private System.Windows.Forms.Panel pnlPlotSettings;
		private System.Windows.Forms.Button btnPlotCancel;
		private System.Windows.Forms.TextBox tbPlotEdit;
		private System.Windows.Forms.ComboBox cboPlotComboAxis;
		private System.Windows.Forms.Button btnPlotApply;
		private System.Windows.Forms.DataGrid dgdPlot;
		private System.Windows.Forms.DataGridTableStyle dgdPlotTableStyle;
		private System.Windows.Forms.DataGridTextBoxColumn dgdPlotParameterName;
		private System.Windows.Forms.DataGridTextBoxColumn dgdPlotMin;

		private Microsoft.WindowsCE.Forms.InputPanel sip;
		/// <summary>
		/// Pan steps, each a quarter of the current visible span of its axis, refreshed by
		/// CalcStepXY after every draw.
		/// </summary>
		private double panningStepLeftY;
		private double panningStepRightY;
		private double panningStepX;

		/// <summary>
		/// Backs the settings grid. Its column names are the keys that PopulatePlotSettingsData
		/// writes and btnPlotApply_Click reads back.
		/// </summary>
		private System.Data.DataTable parametersForPlotSettings;
		private System.Windows.Forms.MainMenu mnuDummy;
		private System.ComponentModel.IContainer components;
		#endregion

		#region public methods

		public frmPlot(string language)
		{

			checkScreenSize();
		    InitializeComponent();
			
			// Must run after InitializeComponent, because it sizes the chart from pnlPlot and
			// btnScrollBottom.
			this.InitializeTeeChart();

			this.plotController = PlotController.GetInstance();

			this.parametersForPlotSettings = new System.Data.DataTable();
			this.parametersForPlotSettings.Columns.Add("parameter_id",typeof(System.Int32));
			this.parametersForPlotSettings.Columns.Add("parameter_name",typeof(System.String));
			this.parametersForPlotSettings.Columns.Add("min_value",typeof(System.Double));
			this.parametersForPlotSettings.Columns.Add("max_value",typeof(System.Double));
			this.parametersForPlotSettings.Columns.Add("axis_name",typeof(System.String));
			this.parametersForPlotSettings.Columns.Add("style_name",typeof(System.String));

			this.dgdPlot.DataSource = parametersForPlotSettings;

			AddDGTBCSoDictionary();

			// The language is updated only when a non-null, non-empty name is passed.
			if(language!= "" && language != null){
				this.updateLanguage(language);
			}

		}


		private void frmPlot_Load(object sender, System.EventArgs e)
		{

			// Needs PopulateData to have run before the form is shown, as ShowIt does; otherwise
			// CurrentDataSeries and the series arrays are not set.
			this.ShowChartWithNewSettings();
		}

		private void ShowPanelPlot()
		{
			Cursor.Current = Cursors.WaitCursor;
			// DoEvents lets the wait cursor appear before the work starts.
			Application.DoEvents();

			this.pnlPlotSettings.Hide();
			this.pnlPlot.Show();
			this.tChart1.Show();

			Cursor.Current = Cursors.Default;
		}

		public void ShowIt(Int32 nDataSeriesID)
		{
			// The data is loaded before ShowDialog so the Load handler has series to draw.
			// ShowDialog blocks until the form closes.
			this.PopulateData(nDataSeriesID);
			this.ShowDialog();

		}

		public void ShowChartWithNewSettings()
		{
			this.tChart1.Aspect.View3D = plotController.CurrentDataSeries.Settings.ShowIn3D;
			this.tChart1.Legend.Visible = plotController.CurrentDataSeries.Settings.ShowLegend;

			Int32 j = 0;

			this.tChart1.Axes.Left.Title.Caption = ""; 
			this.tChart1.Axes.Right.Title.Caption = ""; 

			// Every call removes all series and re-adds them, then refits the axes to the data.
			// This is also how btnZoomUndo resets zoom and scroll.
			this.tChart1.Series.Clear();

			Boolean bFlagLeft = false;
			Boolean bFlagRight = false;

			// The bottom axis takes its range from the first parameter's line only.
			Boolean bFlagFirstXAxis = false;

			foreach (LoggerParameter param in plotController.CurrentDataSeries.ParameterList)
			{
				if(!bFlagFirstXAxis){
					this.tChart1.Axes.Bottom.Maximum= lines[j].MaxXValue();
					this.tChart1.Axes.Bottom.Minimum = lines[j].MinXValue();
					bFlagFirstXAxis= true;
				}
			
				// A parameter's axis choice sets VertAxis on both its line and its bar, so
				// switching the chart type later keeps the axis.
				if(param.ChartAxisID == ChartAxis.Left)
				{
					this.lines[j].VertAxis = Steema.TeeChart.Styles.VerticalAxis.Left;
					this.bars[j].VertAxis = Steema.TeeChart.Styles.VerticalAxis.Left;

					// The axis title collects the first character of the identification code of
					// each parameter assigned to that axis.
					this.tChart1.Axes.Left.Title.Caption += param.IdentificationCode.Substring(0,1);
					
					// The first parameter on an axis sets its limits, and later ones only widen
					// them. For example, ranges 2..8 and then 0..5 on the left axis give 0..8.
					if(!bFlagLeft)
					{
 						this.tChart1.Axes.Left.Maximum = lines[j].MaxYValue();
						this.tChart1.Axes.Left.Minimum = lines[j].MinYValue();
						bFlagLeft = true;
					}
					else
					{
						if(this.tChart1.Axes.Left.Maximum < lines[j].MaxYValue())
						{
							this.tChart1.Axes.Left.Maximum = lines[j].MaxYValue();
						}
						if(this.tChart1.Axes.Left.Minimum > lines[j].MinYValue())
						{
							this.tChart1.Axes.Left.Minimum = lines[j].MinYValue();

						}
					}
				}
				if(param.ChartAxisID == ChartAxis.Right)
				{
					this.lines[j].VertAxis = Steema.TeeChart.Styles.VerticalAxis.Right;
					this.bars[j].VertAxis = Steema.TeeChart.Styles.VerticalAxis.Right;

					this.tChart1.Axes.Right.Title.Caption += param.IdentificationCode.Substring(0,1);

					if(!bFlagRight)
					{
						this.tChart1.Axes.Right.Maximum = lines[j].MaxYValue();
						this.tChart1.Axes.Right.Minimum = lines[j].MinYValue();
						bFlagRight = true;
					}
					else
					{
						if(this.tChart1.Axes.Right.Maximum < lines[j].MaxYValue())
						{
							this.tChart1.Axes.Right.Maximum = lines[j].MaxYValue();
						}
						if(this.tChart1.Axes.Right.Minimum > lines[j].MinYValue())
						{
							this.tChart1.Axes.Right.Minimum = lines[j].MinYValue();
						}
					}
				}

				// ChartTypeID selects which of the two prebuilt series joins the chart; the other
				// stays off it.
				if(param.ChartTypeID == ChartType.Line)
				{
					this.tChart1.Series.Add(this.lines[j]);
					
				}
				if(param.ChartTypeID == ChartType.Bar)
				{
					this.tChart1.Series.Add(this.bars[j]);
					
				}
				
				
				
				j++;
			}

			this.ShowPanelPlot();

		}
		/// <summary>
		/// Gives the line and the bar the same color by parameter type. Types not listed stay
		/// black.
		/// </summary>
		private void SetColorForLineAndBar(ParameterType parameterType, FastLine line, Bar bar)
		{

			Color LineColor = Color.Black;

			switch (parameterType)
			{
				case ParameterType.Conductivity:
					LineColor = Color.Red;
					break;

				case ParameterType.DiverPressure:
				case ParameterType.Flowman:
					LineColor = Color.Blue;
					break;

				case ParameterType.Temperature:
					LineColor = Color.Green;
					break;

				default:
					LineColor = Color.Black;
					break;
			}

			line.Color = LineColor;
			bar.Color = LineColor;
		}

		public void PopulateData(Int32 nDataSeriesID)
		{

			Cursor.Current = Cursors.WaitCursor;
			Application.DoEvents();

			this.plotController.FillCurrentDataSeries(nDataSeriesID);
			
			LoggerRecordCollection records = this.plotController.CurrentDataSeries.Records;

			Int32 nNrLoggerParameters = plotController.CurrentDataSeries.ParameterList.Count;

			// Arrays are rebuilt on every load, sized by the parameter count, so j indexes match
			// positions in ParameterList.
			lines = new FastLine[nNrLoggerParameters];
			bars = new Bar[nNrLoggerParameters];

			Int32 j = 0;
			foreach(LoggerParameter parameter in plotController.CurrentDataSeries.ParameterList)
			{
				lines[j] = new FastLine();
				bars[j] = new Bar();

				bars[j].XValues.DateTime = true;
	
				LoggerUnchangeableInformation loggerInfo =
						new LoggerUnchangeableInformation(plotController.CurrentDataSeries.Settings.SerialInformation);

				// The parameter type is looked up from the logger type and the parameter's
				// position j.
				ParameterType parameterType = Logger.GetParameterType(loggerInfo.TypeID, j);

				this.SetColorForLineAndBar(parameterType,lines[j], bars[j]);
				
				String UnitString = " (" + parameter.Reference.GuiUnit + ")";
	
				// Example: a unit part " (cm)" of 5 characters with a 20-character code gives 25,
				// which is more than 21. The code is cut to 21-5-1=15 characters, a dot is added,
				// then the unit, for 21 characters in total.
				if (UnitString.Length + parameter.IdentificationCode.Length > MAXLEGENDLENGTH)
				{
					UnitString = parameter.IdentificationCode.Substring(0, MAXLEGENDLENGTH - UnitString.Length - 1) + "." + UnitString;
				}
				else
				{
					UnitString = parameter.IdentificationCode + UnitString;
				}

				bars[j].Title = UnitString;
				bars[j].Marks.Visible = false;
				lines[j].XValues.DateTime = true;
				lines[j].Title = UnitString;


				// Thinning state: the value last plotted, plus the time and value of the latest
				// skipped record, which is kept so a flat run can be closed off.
				DateTime lastPlottedXValues    = System.DateTime.Now;
				DateTime loggerDateTime;
				Double lastPlottedYValues  = 0;
				Double yValue  = 0;
				Double loggerValue = 0;
				
				int indexOfLastPlottedPoint = 0;
				// A record is plotted only if it differs from the last plotted value by more than
				// 0.1 percent of the parameter's range.
				double maxDifferenceFactor = 0.001;
				double range = parameter.Range.Value;

				// Reset followed by MoveNext puts the cursor on record 0. The loop then advances
				// once per k, so the cursor stays on record k.
				records.Reset();

				if(records.Count > 0)
				{

					records.MoveNext();

					lastPlottedYValues = ((LoggerRecord)records.Current).GetValue(j);
					loggerDateTime = ((LoggerRecord)records.Current).RecordTime;

					this.lines[j].Add(loggerDateTime, lastPlottedYValues );
					this.bars[j].Add(loggerDateTime, lastPlottedYValues );

					indexOfLastPlottedPoint = 0;

				}
				// Only the middle records, 1 to Count-2, are thinned. The first and last records
				// are always plotted.
				for (int k = 1; k < records.Count - 1; k++)
				{
					records.MoveNext();

					loggerValue = ((LoggerRecord)records.Current).GetValue(j);
					
					// Example: with a range of 10, the threshold is a change of 0.01. From a last
					// plotted value of 5.000, the records 5.005 and 5.008 are skipped, and 5.5 is
					// plotted.
					if (Math.Abs(lastPlottedYValues - loggerValue ) / range > maxDifferenceFactor)
					{

						// After skipped records, the last skipped one is plotted first, so the
						// flat stretch ends at the right time before the jump.
						if ((indexOfLastPlottedPoint >= 0) && ((k - indexOfLastPlottedPoint) > 1))
						{
							this.lines[j].Add(lastPlottedXValues, yValue);
							this.bars[j].Add(lastPlottedXValues, yValue);
						}

						lastPlottedYValues= loggerValue;
						loggerDateTime = ((LoggerRecord)records.Current).RecordTime;
	
						this.lines[j].Add(loggerDateTime, lastPlottedYValues);
						this.bars[j].Add(loggerDateTime, lastPlottedYValues);

						indexOfLastPlottedPoint = k;
					}
						
					else
					{

						// Remembers this skipped record as the candidate to close the run if a
						// later record jumps.
						yValue= ((LoggerRecord)records.Current).GetValue(j);
						lastPlottedXValues = ((LoggerRecord)records.Current).RecordTime;
					}
				}

				// With exactly one record, only the first point is plotted, since record 0 is also
				// the last.
				if(records.Count > 1)
				{
					records.MoveNext();

					lastPlottedYValues = ((LoggerRecord)records.Current).GetValue(j);
					loggerDateTime = ((LoggerRecord)records.Current).RecordTime;

					this.lines[j].Add(loggerDateTime, lastPlottedYValues);
					this.bars[j].Add(loggerDateTime, lastPlottedYValues);
					
					
				}
				j++;
			}




			Cursor.Current = Cursors.Default;
		}
		#endregion 

		#region event handling

		#region TeeChart

		private void InitializeTeeChart()
		{
			this.tChart1 = new Steema.TeeChart.Pocket.TChart();

			// The chart fills the panel except for two button heights at the bottom.
			this.tChart1.Bounds = new System.Drawing.Rectangle(0, 0, pnlPlot.Size.Width, pnlPlot.Size.Height - this.btnScrollBottom.Size.Height*2);
			this.tChart1.Parent = this.pnlPlot;

			// AfterDraw keeps the pan steps in line with the current zoom and scroll.
			this.tChart1.AfterDraw += new Steema.TeeChart.PaintChartEventHandler(this.tChart1_AfterDraw);

			this.tChart1.Header.Visible= false;
			this.tChart1.Legend.Alignment = Steema.TeeChart.LegendAlignments.Top;
			this.tChart1.Legend.Font.Size= 10;
			this.tChart1.Legend.CheckBoxes = true;
			this.tChart1.Legend.FontSeriesColor = true;
			
			this.panningStepLeftY = 0;
			this.panningStepRightY = 0;
			this.panningStepX = 0;

			this.tChart1.Axes.Left.MaximumOffset = 5;
			this.tChart1.Axes.Left.MinimumOffset = 5;
			this.tChart1.Axes.Right.MaximumOffset = 5;
			this.tChart1.Axes.Right.MinimumOffset = 5;
		}



		private void CalcStepXY()
		{

			// Example: a left axis from 0 to 20 gives a step of 5 per button press.
			this.panningStepLeftY = (this.tChart1.Axes.Left.Maximum - this.tChart1.Axes.Left.Minimum)/4;
			this.panningStepRightY =(this.tChart1.Axes.Right.Maximum - this.tChart1.Axes.Right.Minimum)/4; 
			this.panningStepX = (this.tChart1.Axes.Bottom.Maximum - this.tChart1.Axes.Bottom.Minimum)/4;


		}

		private void tChart1_AfterDraw(object sender, Steema.TeeChart.Drawing.Graphics3D g)
		{
			this.CalcStepXY();
		}

		private void btnScrollLeft_Click(object sender, System.EventArgs e)
		{
			// The two horizontal buttons shift the bottom axis by one step, in opposite signs.
			this.tChart1.Axes.Bottom.Scroll(this.panningStepX, false);
		}

		private void btnScrollRight_Click(object sender, System.EventArgs e)
		{
			this.tChart1.Axes.Bottom.Scroll(-this.panningStepX, false);
		}

		private void btnZoomIn_Click(object sender, System.EventArgs e)
		{
			this.tChart1.Zoom.ZoomPercent(181.3);
		}

		private void btnZoomUndo_Click(object sender, System.EventArgs e)
		{

			// Undo rebuilds the series and axis limits from the data.
			this.ShowChartWithNewSettings();
		}


		private void btnZoomOut_Click(object sender, System.EventArgs e)
		{
			this.tChart1.Zoom.ZoomPercent(70);
		}

		private void btnScrollUp_Click(object sender, System.EventArgs e)
		{
			// Both vertical axes move together, each by its own step.
			this.tChart1.Axes.Left.Scroll(-this.panningStepLeftY, false);
			this.tChart1.Axes.Right.Scroll(-this.panningStepRightY, false);
		}

		private void btnScrollBottom_Click(object sender, System.EventArgs e)
		{
			this.tChart1.Axes.Left.Scroll(this.panningStepLeftY, false);
			this.tChart1.Axes.Right.Scroll(this.panningStepRightY, false);
		}
		#endregion

		#region Plot-Settings


		/// <summary>
		/// Diese Methode füllt die DataTable parametersForPlotSettings (für die Anzeige im DataGrid)
		/// </summary>
		private void PopulatePlotSettingsData()
		{
            // Rows are rebuilt from the current series each time the panel opens. AcceptChanges
            // then marks them as unchanged.
            this.parametersForPlotSettings.Rows.Clear();

			DataRow parameter;

			foreach (LoggerParameter param in plotController.CurrentDataSeries.ParameterList) 
			{
				parameter = parametersForPlotSettings.NewRow();
				parameter["parameter_id"] = param.LoggerParameterID;
				parameter["parameter_name"] = param.IdentificationCode;
				parameter["min_value"] = param.Reference.Value;
				// The maximum shown is the reference value plus the range.
				parameter["max_value"] = param.Reference.Value + param.Range.Value;
				
				// The enum value is used as an index into the combo items. Apply maps the text
				// back by the same index, so the enum order and the item order must agree.
				parameter["axis_name"] = cboPlotComboAxis.Items[ (int) param.ChartAxisID ].ToString();
				parameter["style_name"] = cboPlotComboStyle.Items[ (int) param.ChartTypeID ].ToString();

				parametersForPlotSettings.Rows.Add(parameter);
			}

			parametersForPlotSettings.AcceptChanges();

			this.ckbPlotLegend.Checked = plotController.CurrentDataSeries.Settings.ShowLegend;
			this.ckbPlot3D.Checked = plotController.CurrentDataSeries.Settings.ShowIn3D;

		}

		private void btnPlotSettings_Click(object sender, System.EventArgs e)
		{

			this.pnlPlot.Hide();
			this.pnlPlotSettings.Show();

			this.PopulatePlotSettingsData();

			this.tbPlotEdit.Font = this.dgdPlot.Font;
			this.cboPlotComboAxis.Font = this.dgdPlot.Font;
			this.cboPlotComboStyle.Font = this.dgdPlot.Font;

			this.cboPlotComboStyle.Visible = false;
			this.cboPlotComboAxis.Visible = false;
			// Because bEditing starts as true, the first grid click only clears the edit state,
			// and a second click on the same cell opens the combo.
			this.bEditing = true;
		}

        private void btnPlotApply_Click(object sender, System.EventArgs e)
        {
            foreach (DataRow parameter in this.parametersForPlotSettings.Rows)
            {
                ChartAxis chartAxis = ChartAxis.Left;
                ChartType chartType = ChartType.Line;
                // The display text is matched back to its item index. If nothing matches, the
                // defaults Left and Line stay.
                for (int i = 0; i < this.cboPlotComboAxis.Items.Count; i++)
                {
                    if (parameter["axis_name"].ToString() == this.cboPlotComboAxis.Items[i].ToString())
                    { chartAxis = (ChartAxis)i; break; }
                }

                for (int i = 0; i < this.cboPlotComboStyle.Items.Count; i++)
                {
                    if (parameter["style_name"].ToString() == this.cboPlotComboStyle.Items[i].ToString())
                    { chartType = (ChartType)i; break; }

                }
                parameter.AcceptChanges();
                // Each row is saved on its own. The global flags follow, then the parameter list
                // is reloaded so the redraw reads the new axis and type, reusing the series built
                // in PopulateData.
                this.plotController.SavePlotSettings4Parameters((Int32)parameter["parameter_id"], chartAxis, chartType);
            }

            plotController.SavePlotSettings(this.ckbPlot3D.Checked, this.ckbPlotLegend.Checked);
            this.plotController.ReloadParameterList();
            this.ShowChartWithNewSettings();
        }

		private void btnPlotCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel leaves grid edits unsaved; the next time the panel opens, it refills from the
			// series.
			this.ShowPanelPlot();
		}

		private void dgdPlot_Click(object sender, System.EventArgs e)
		{

			System.Windows.Forms.DataGridCell currentCell = this.dgdPlot.CurrentCell;

			Point myPoint = this.dgdPlot.PointToClient(Control.MousePosition);
			DataGrid.HitTestInfo myHitTest = this.dgdPlot.HitTest(myPoint.X, myPoint.Y);

			// A combo opens only when the click lands on the current cell and no editor is active.
			// Any other click closes all editors and the input panel.
			if(myHitTest.Row == currentCell.RowNumber &&  myHitTest.Column == currentCell.ColumnNumber && !bEditing)
				{
					switch (currentCell.ColumnNumber)
					{
						// Columns follow the table style order: name, min, max, axis, style, id.
						case 3://axis
						case 4://style
							System.Windows.Forms.ComboBox cbo;
							if(currentCell.ColumnNumber == 3)
							{
								cbo = this.cboPlotComboAxis;
							}
							else
							{
								cbo = this.cboPlotComboStyle;
							}
							
							Rectangle boundaries = this.dgdPlot.GetCellBounds(currentCell.RowNumber, currentCell.ColumnNumber);
							// The cell bounds are relative to the grid; converting them to screen
							// and then to form coordinates places the combo over the cell.
							cbo.Bounds = this.RectangleToClient(this.dgdPlot.RectangleToScreen(boundaries));

							cbo.Focus();
							// The preselection happens before bEditing is set, so the change
							// handler does not write it back into the grid.
							cbo.SelectedItem = this.dgdPlot[ currentCell.RowNumber, currentCell.ColumnNumber].ToString();
							cbo.Visible = true;
							this.bEditing = true;
							break;

					}

			
			}
			else{
				this.tbPlotEdit.Visible = false;
				this.cboPlotComboStyle.Visible = false;
				this.cboPlotComboAxis.Visible = false;
				this.bEditing = false;
				this.sip.Enabled = false;
			}
		}

		private void cboPlotComboAxis_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if(bEditing)
			{
				
				// Writes the chosen item's text into the cell being edited, which updates the
				// backing DataTable.
				this.dgdPlot[ dgdPlot.CurrentCell.RowNumber, dgdPlot.CurrentCell.ColumnNumber] = cboPlotComboAxis.SelectedItem;
			}

		}

		private void tbPlotEdit_TextChanged(object sender, System.EventArgs e)
		{
			if(bEditing)
			{			
				this.dgdPlot[ dgdPlot.CurrentCell.RowNumber, dgdPlot.CurrentCell.ColumnNumber] = this.tbPlotEdit.Text;
			}
		}

		private void cboPlotComboStyle_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if(bEditing)
			{				
				this.dgdPlot[ dgdPlot.CurrentCell.RowNumber, dgdPlot.CurrentCell.ColumnNumber] = cboPlotComboStyle.SelectedItem;
			}
		}


		#endregion

		private void frmPlot_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing while the settings panel is shown is cancelled, and the form returns to the
			// plot instead.
			if(this.pnlPlotSettings.Visible)
			{
				e.Cancel = true;
				this.ShowPanelPlot();
			}
		}

		/// <summary>
		/// Registers each grid column with the base class under its field name.
		/// </summary>
		protected override void AddDGTBCSoDictionary()
		{
			this.AddDataGridTextBoxColumnToDictionary(this.dgdPlotParameterName, "dgdPlotParameterName");
			this.AddDataGridTextBoxColumnToDictionary(this.dgdPlotStyle, "dgdPlotStyle");
			this.AddDataGridTextBoxColumnToDictionary(this.dgdPlotMax, "dgdPlotMax");
			this.AddDataGridTextBoxColumnToDictionary(this.dgdPlotMin, "dgdPlotMin");
			this.AddDataGridTextBoxColumnToDictionary(this.dgdPlotAxis, "dgdPlotAxis");
			this.AddDataGridTextBoxColumnToDictionary(this.dgdPlotParameterID, "dgdPlotParameterID");
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPlot));
            this.btnPlotSettings = new System.Windows.Forms.Button();
            this.btnScrollUp = new System.Windows.Forms.Button();
            this.btnZoomUndo = new System.Windows.Forms.Button();
            this.dgdPlotStyle = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgdPlotAxis = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgdPlotMax = new System.Windows.Forms.DataGridTextBoxColumn();
            this.btnScrollBottom = new System.Windows.Forms.Button();
            this.btnScrollLeft = new System.Windows.Forms.Button();
            this.btnScrollRight = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.pnlPlot = new System.Windows.Forms.Panel();
            this.dgdPlotParameterID = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgdPlotMin = new System.Windows.Forms.DataGridTextBoxColumn();
            this.cboPlotComboStyle = new System.Windows.Forms.ComboBox();
            this.ckbPlot3D = new System.Windows.Forms.CheckBox();
            this.ckbPlotLegend = new System.Windows.Forms.CheckBox();
            this.pnlPlotSettings = new System.Windows.Forms.Panel();
            this.btnPlotCancel = new System.Windows.Forms.Button();
            this.tbPlotEdit = new System.Windows.Forms.TextBox();
            this.cboPlotComboAxis = new System.Windows.Forms.ComboBox();
            this.btnPlotApply = new System.Windows.Forms.Button();
            this.dgdPlot = new System.Windows.Forms.DataGrid();
            this.dgdPlotTableStyle = new System.Windows.Forms.DataGridTableStyle();
            this.dgdPlotParameterName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.sip = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.pnlPlot.SuspendLayout();
            this.pnlPlotSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPlotSettings
            // 
            resources.ApplyResources(this.btnPlotSettings, "btnPlotSettings");
            this.btnPlotSettings.Name = "btnPlotSettings";
            this.btnPlotSettings.Click += new System.EventHandler(this.btnPlotSettings_Click);
            // 
            // btnScrollUp
            // 
            resources.ApplyResources(this.btnScrollUp, "btnScrollUp");
            this.btnScrollUp.Name = "btnScrollUp";
            this.btnScrollUp.Click += new System.EventHandler(this.btnScrollUp_Click);
            // 
            // btnZoomUndo
            // 
            resources.ApplyResources(this.btnZoomUndo, "btnZoomUndo");
            this.btnZoomUndo.Name = "btnZoomUndo";
            this.btnZoomUndo.Click += new System.EventHandler(this.btnZoomUndo_Click);
            // 
            // dgdPlotStyle
            // 
            this.dgdPlotStyle.Format = "";
            resources.ApplyResources(this.dgdPlotStyle, "dgdPlotStyle");
            // 
            // dgdPlotAxis
            // 
            this.dgdPlotAxis.Format = "";
            resources.ApplyResources(this.dgdPlotAxis, "dgdPlotAxis");
            // 
            // dgdPlotMax
            // 
            this.dgdPlotMax.Format = "";
            resources.ApplyResources(this.dgdPlotMax, "dgdPlotMax");
            // 
            // btnScrollBottom
            // 
            resources.ApplyResources(this.btnScrollBottom, "btnScrollBottom");
            this.btnScrollBottom.Name = "btnScrollBottom";
            this.btnScrollBottom.Click += new System.EventHandler(this.btnScrollBottom_Click);
            // 
            // btnScrollLeft
            // 
            resources.ApplyResources(this.btnScrollLeft, "btnScrollLeft");
            this.btnScrollLeft.Name = "btnScrollLeft";
            this.btnScrollLeft.Click += new System.EventHandler(this.btnScrollLeft_Click);
            // 
            // btnScrollRight
            // 
            resources.ApplyResources(this.btnScrollRight, "btnScrollRight");
            this.btnScrollRight.Name = "btnScrollRight";
            this.btnScrollRight.Click += new System.EventHandler(this.btnScrollRight_Click);
            // 
            // btnZoomIn
            // 
            resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnZoomOut
            // 
            resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // pnlPlot
            // 
            this.pnlPlot.Controls.Add(this.btnZoomUndo);
            this.pnlPlot.Controls.Add(this.btnPlotSettings);
            this.pnlPlot.Controls.Add(this.btnScrollUp);
            this.pnlPlot.Controls.Add(this.btnScrollBottom);
            this.pnlPlot.Controls.Add(this.btnScrollLeft);
            this.pnlPlot.Controls.Add(this.btnScrollRight);
            this.pnlPlot.Controls.Add(this.btnZoomIn);
            this.pnlPlot.Controls.Add(this.btnZoomOut);
            resources.ApplyResources(this.pnlPlot, "pnlPlot");
            this.pnlPlot.Name = "pnlPlot";
            // 
            // dgdPlotParameterID
            // 
            this.dgdPlotParameterID.Format = "";
            resources.ApplyResources(this.dgdPlotParameterID, "dgdPlotParameterID");
            // 
            // dgdPlotMin
            // 
            this.dgdPlotMin.Format = "";
            resources.ApplyResources(this.dgdPlotMin, "dgdPlotMin");
            // 
            // cboPlotComboStyle
            // 
            this.cboPlotComboStyle.Items.Add(resources.GetString("cboPlotComboStyle.Items"));
            this.cboPlotComboStyle.Items.Add(resources.GetString("cboPlotComboStyle.Items1"));
            resources.ApplyResources(this.cboPlotComboStyle, "cboPlotComboStyle");
            this.cboPlotComboStyle.Name = "cboPlotComboStyle";
            this.cboPlotComboStyle.SelectedValueChanged += new System.EventHandler(this.cboPlotComboStyle_SelectedValueChanged);
            // 
            // ckbPlot3D
            // 
            this.ckbPlot3D.Checked = true;
            this.ckbPlot3D.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ckbPlot3D, "ckbPlot3D");
            this.ckbPlot3D.Name = "ckbPlot3D";
            // 
            // ckbPlotLegend
            // 
            this.ckbPlotLegend.Checked = true;
            this.ckbPlotLegend.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ckbPlotLegend, "ckbPlotLegend");
            this.ckbPlotLegend.Name = "ckbPlotLegend";
            // 
            // pnlPlotSettings
            // 
            this.pnlPlotSettings.Controls.Add(this.cboPlotComboStyle);
            this.pnlPlotSettings.Controls.Add(this.ckbPlot3D);
            this.pnlPlotSettings.Controls.Add(this.ckbPlotLegend);
            this.pnlPlotSettings.Controls.Add(this.btnPlotCancel);
            this.pnlPlotSettings.Controls.Add(this.tbPlotEdit);
            this.pnlPlotSettings.Controls.Add(this.cboPlotComboAxis);
            this.pnlPlotSettings.Controls.Add(this.btnPlotApply);
            this.pnlPlotSettings.Controls.Add(this.dgdPlot);
            resources.ApplyResources(this.pnlPlotSettings, "pnlPlotSettings");
            this.pnlPlotSettings.Name = "pnlPlotSettings";
            // 
            // btnPlotCancel
            // 
            resources.ApplyResources(this.btnPlotCancel, "btnPlotCancel");
            this.btnPlotCancel.Name = "btnPlotCancel";
            this.btnPlotCancel.Click += new System.EventHandler(this.btnPlotCancel_Click);
            // 
            // tbPlotEdit
            // 
            resources.ApplyResources(this.tbPlotEdit, "tbPlotEdit");
            this.tbPlotEdit.Name = "tbPlotEdit";
            this.tbPlotEdit.TextChanged += new System.EventHandler(this.tbPlotEdit_TextChanged);
            // 
            // cboPlotComboAxis
            // 
            this.cboPlotComboAxis.Items.Add(resources.GetString("cboPlotComboAxis.Items"));
            this.cboPlotComboAxis.Items.Add(resources.GetString("cboPlotComboAxis.Items1"));
            resources.ApplyResources(this.cboPlotComboAxis, "cboPlotComboAxis");
            this.cboPlotComboAxis.Name = "cboPlotComboAxis";
            this.cboPlotComboAxis.SelectedValueChanged += new System.EventHandler(this.cboPlotComboAxis_SelectedValueChanged);
            // 
            // btnPlotApply
            // 
            resources.ApplyResources(this.btnPlotApply, "btnPlotApply");
            this.btnPlotApply.Name = "btnPlotApply";
            this.btnPlotApply.Click += new System.EventHandler(this.btnPlotApply_Click);
            // 
            // dgdPlot
            // 
            this.dgdPlot.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
            resources.ApplyResources(this.dgdPlot, "dgdPlot");
            this.dgdPlot.Name = "dgdPlot";
            this.dgdPlot.TableStyles.Add(this.dgdPlotTableStyle);
            this.dgdPlot.Click += new System.EventHandler(this.dgdPlot_Click);
            // 
            // dgdPlotTableStyle
            // 
            this.dgdPlotTableStyle.GridColumnStyles.Add(this.dgdPlotParameterName);
            this.dgdPlotTableStyle.GridColumnStyles.Add(this.dgdPlotMin);
            this.dgdPlotTableStyle.GridColumnStyles.Add(this.dgdPlotMax);
            this.dgdPlotTableStyle.GridColumnStyles.Add(this.dgdPlotAxis);
            this.dgdPlotTableStyle.GridColumnStyles.Add(this.dgdPlotStyle);
            this.dgdPlotTableStyle.GridColumnStyles.Add(this.dgdPlotParameterID);
            // 
            // dgdPlotParameterName
            // 
            this.dgdPlotParameterName.Format = "";
            resources.ApplyResources(this.dgdPlotParameterName, "dgdPlotParameterName");
            // 
            // frmPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlPlotSettings);
            this.Controls.Add(this.pnlPlot);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmPlot";
            this.Load += new System.EventHandler(this.frmPlot_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPlot_Closing);
            this.pnlPlot.ResumeLayout(false);
            this.pnlPlotSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
