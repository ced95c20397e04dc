/*
 * Runs a calibration over whichever of the four solutions are checked, and shows past calibration
 * results as a date-based line chart. The form uses the shared calibration controller from
 * GetInstance. It subscribes to that controller's Calibrating and Processing events in the
 * constructor, drives every calibration step synchronously from the Calibrate button handler, and
 * detaches the handlers in Dispose. Both event handlers update the UI and call
 * Application.DoEvents, so the form repaints even while the button handler still holds the UI
 * thread. The history tab and the refresh button both go through ShowChart, which refills the
 * single chart series from the history controller.
 */
namespace DiverPocket.Gui
{
    using System;
    using System.Windows.Forms;
    using BL;
    using Telnetia.Exceptions.BL;
    using Steema.TeeChart.Pocket;
    using Steema.TeeChart.Styles;
    using System.Data;

    public class frmCalibration : UII
    {
        #region Designer and System Variables

        private Steema.TeeChart.Pocket.TChart tChartCalibrationHistory;
        private Steema.TeeChart.Styles.FastLine line;
        /// <summary>
        /// Shared instance kept in a field so that Dispose can detach the handlers the constructor
        /// adds.
        /// </summary>
        private DiverPocket.BL.CalibrationController calibrationController;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabCalibration;
        private System.Windows.Forms.TabPage tabpageCalibration;
        private System.Windows.Forms.TabPage tabpageCalibrationHistory;
        private System.Windows.Forms.Panel pnlCalibrationHistory;
        /// <summary>
        /// btnCalibrate_Click processes the four solution check boxes in a fixed order, whatever
        /// their layout; only cbSolution1Point413 starts checked.
        /// </summary>
        private System.Windows.Forms.CheckBox cbSolution5Point000;
        private System.Windows.Forms.CheckBox cbSolution12Point88;
        private System.Windows.Forms.CheckBox cbSolution80Point00;
        private System.Windows.Forms.CheckBox cbSolution1Point413;
        private System.Windows.Forms.Button btnCalibrate;
        private System.Windows.Forms.Label lblSelectSolutions;
        private System.Windows.Forms.Button btnRefresh;
        /// <summary>
        /// Shown only around each Calibrate call; its Value is reset to 0 for each solution and
        /// then fed by the Processing event.
        /// </summary>
        private ProgressBar pbarCalibrating;

        #endregion //Designer and System Variables

        public frmCalibration(bool bEnableCalibration, string language)
        {
            this.checkScreenSize();

            this.InitializeComponent();
            // Must follow InitializeComponent, because the chart is sized from
            // pnlCalibrationHistory and btnRefresh, which are created there.
            InitChart();

            // This affects only the solution check boxes and the Calibrate button; the history tab
            // stays usable for viewing.
            this.EnableCalibration(bEnableCalibration);

            this.calibrationController = DiverPocket.BL.CalibrationController.GetInstance();
            // While these handlers are attached, the shared controller holds a reference to this
            // form, until Dispose removes them.
            this.calibrationController.Calibrating += new CalibrationEventHandler(calibrationController_Calibrating);
            this.calibrationController.Processing += new CalibrationProcessEventHandler(calibrationController_Processing);

            // Update language and settings
            if ((language != "") && (language != null))
            {
                this.updateLanguage(language);
            }

        }

        /// <summary>
        /// Setting Value outside the bar's Minimum..Maximum range throws
        /// ArgumentOutOfRangeException. DoEvents lets the bar repaint when this is raised while
        /// btnCalibrate_Click still occupies the UI thread.
        /// </summary>
        void calibrationController_Processing(object sender, DiverPocket.BL.ProcessEventArgs e)
        {
            pbarCalibrating.Value = e.Percent;
            Application.DoEvents();
        }

        private void EnableCalibration(bool bEnableCalibration)
        {
            this.cbSolution1Point413.Enabled = bEnableCalibration;
            this.cbSolution5Point000.Enabled = bEnableCalibration;
            this.cbSolution12Point88.Enabled = bEnableCalibration;
            this.cbSolution80Point00.Enabled = bEnableCalibration;
            this.btnCalibrate.Enabled = bEnableCalibration;
        }

        void InitChart()
        {
            this.tChartCalibrationHistory = new TChart();
            // Leaves room below the chart for the refresh button: a 240-pixel-high panel with a
            // 20-pixel button gives a chart 240 - 2*20 = 200 pixels high, at the top of the panel.
            this.tChartCalibrationHistory.Bounds = new System.Drawing.Rectangle(0, 0, this.pnlCalibrationHistory.Size.Width, this.pnlCalibrationHistory.Size.Height - 2 * this.btnRefresh.Size.Height);
            this.tChartCalibrationHistory.Header.Visible = false;
            this.tChartCalibrationHistory.Legend.Alignment = Steema.TeeChart.LegendAlignments.Top;
            this.tChartCalibrationHistory.Legend.Font.Size = 10;
            this.tChartCalibrationHistory.Legend.CheckBoxes = true;
            this.tChartCalibrationHistory.Aspect.View3D = false;
            this.tChartCalibrationHistory.Legend.FontSeriesColor = true;
            this.line = new Steema.TeeChart.Styles.FastLine();
            // X values are treated as dates, so the DateAndTime column can be plotted directly.
            this.line.XValues.DateTime = true;
            string sTitle = AppStrings.appStringCalibrationHistory;
            this.line.Title = sTitle;
            this.line.Marks.Visible = true;
            this.tChartCalibrationHistory.Series.Add(this.line);
            // Setting Parent places the chart inside the history panel, next to btnRefresh.
            this.tChartCalibrationHistory.Parent = this.pnlCalibrationHistory;
        }

        /// <summary>
        /// Reads the history into a two-column table and replaces the series points with it. It
        /// returns false when GetCalibrationHistory returns false, and the old points stay in
        /// place. An empty table clears the chart and still returns true.
        /// </summary>
        public bool PopulateData()
        {
            BL.CalibrationHistoryController calibrationHistoryController = BL.CalibrationHistoryController.GetInstance();

            // The loop below reads these exact column names and unboxes to these types. A DBNull
            // cell would throw InvalidCastException there, and ShowChart reports that through
            // ShowCommonError.
            DataTable dt = new DataTable();
            dt.Columns.Add("Value", typeof(double));
            dt.Columns.Add("DateAndTime", typeof(DateTime));

            if (!calibrationHistoryController.GetCalibrationHistory(dt))
            {
                return false;
            }

            // The series is cleared only after a successful read, so a failed refresh keeps the
            // previous points.
            this.line.Clear();

            foreach (DataRow dr in dt.Rows)
            {
                this.line.Add((DateTime)dr["DateAndTime"], (double)dr["Value"]);
            }
            return true;
        }

        private void tabCalibration_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is tabpageCalibrationHistory, the second page added to the tab control, so
            // the chart reloads every time that page is selected.
            if (this.tabCalibration.SelectedIndex == 1)
            {
                ShowChart();
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ShowChart();
        }

        /// <summary>
        /// Shared by the tab switch and the refresh button. It runs the Is12CTDDiverOr17CTD check,
        /// reloads the data, and then shows either the chart or an error. The
        /// CommunicationException clause must stay before the general one, so that communication
        /// failures get their own message.
        /// </summary>
        void ShowChart()
        {
            try
            {
                //check 12CTD/17CTD
                if (!this.calibrationController.Is12CTDDiverOr17CTD())
                {
                    string sMsgNotCTDDiver = AppStrings.appMsgNotCTDDIver;
                    MessageBox.Show(sMsgNotCTDDiver, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                if (this.PopulateData())
                {
                    this.tChartCalibrationHistory.Show();
                }
                else
                {
                    string sMsgNoHistoryData = AppStrings.appMsgCalibrationNoHistoryData;
                    MessageBox.Show(sMsgNoHistoryData, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                }
            }
            catch (CommunicationException ex)
            {
                ResourceManagerWrapper.ShowCommunicationError(ex.Message);
            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }

        }

        /// <summary>
        /// Runs the whole calibration on the UI thread in this order: check the selection, run the
        /// Is12CTDDiverOr17CTD check, ask for confirmation, call InitCalibration, calibrate each
        /// checked solution in a fixed order, then call WriteResult. bSuccess chains these steps,
        /// so the first step that fails skips every later solution and WriteResult. For example,
        /// with 1Point413 and 80Point00 checked, if Calibrate returns false for the first, the
        /// 80Point00 prompt never appears and no success message is shown.
        /// </summary>
        private void btnCalibrate_Click(object sender, EventArgs e)
        {
            try
            {
                // don't let the PDA to turn off while calibrating
                PDA.GetInstance().CouldRunKeepProgramAlive = false;
                this.btnCalibrate.Enabled = false;
                this.tabCalibration.Enabled = false;

                // Checked before the Is12CTDDiverOr17CTD call, so a missing selection is reported
                // without calling the controller.
                if (!this.cbSolution1Point413.Checked && !this.cbSolution5Point000.Checked && !this.cbSolution12Point88.Checked && !this.cbSolution80Point00.Checked)
                {
                    string sMsgCalibrationSelectSolution = AppStrings.appMsgCalibrationSelectSolution;
                    MessageBox.Show(sMsgCalibrationSelectSolution, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                //check 12CTD/17CTD
                if (!this.calibrationController.Is12CTDDiverOr17CTD())
                {
                    string sMsgNotCTDDiver = AppStrings.appMsgNotCTDDIver;
                    MessageBox.Show(sMsgNotCTDDiver, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                string sMsgCalibrationWarning = AppStrings.appMsgCalibrationWarning;

                DialogResult r = MessageBox.Show(sMsgCalibrationWarning, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                // Any answer other than Yes returns before InitCalibration is called.
                if (r != DialogResult.Yes)
                {
                    return;
                }
                // If this returns false, all solution blocks and WriteResult are skipped, and this
                // method shows no message.
                bool bSuccess = this.calibrationController.InitCalibration();

                if (this.cbSolution1Point413.Checked)
                {
                    if (bSuccess)
                    {
                        string sMsgSolution = AppStrings.appMsgCalibrationImmerseSolution1Point413;
                        MessageBox.Show(sMsgSolution, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

                        // Shows and zeroes the bar, then pumps messages so it is drawn before the
                        // synchronous Calibrate call starts.
                        this.pbarCalibrating.Visible = true;
                        this.pbarCalibrating.Value = 0;
                        Application.DoEvents();

                        bSuccess = this.calibrationController.Calibrate(CalibrationSolution.Solution1Point413);
                        this.pbarCalibrating.Visible = false;
                    }
                }

                if (this.cbSolution5Point000.Checked)
                {
                    if (bSuccess)
                    {
                        string sMsgSolution = AppStrings.appMsgCalibrationImmerseSolution5Point000;
                        MessageBox.Show(sMsgSolution, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

                        this.pbarCalibrating.Visible = true;
                        this.pbarCalibrating.Value = 0;
                        Application.DoEvents();

                        bSuccess = this.calibrationController.Calibrate(CalibrationSolution.Solution5Point000);
                        this.pbarCalibrating.Visible = false;
                    }
                }

                if (this.cbSolution12Point88.Checked)
                {
                    if (bSuccess)
                    {
                        string sMsgSolution = AppStrings.appMsgCalibrationImmerseSolution12Point88;
                        MessageBox.Show(sMsgSolution, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

                        this.pbarCalibrating.Visible = true;
                        this.pbarCalibrating.Value = 0;
                        Application.DoEvents();

                        bSuccess = this.calibrationController.Calibrate(CalibrationSolution.Solution12Point88);
                        this.pbarCalibrating.Visible = false;
                    }
                }

                if (this.cbSolution80Point00.Checked)
                {
                    if (bSuccess)
                    {
                        string sMsgSolution = AppStrings.appMsgCalibrationImmerseSolution80Point00;
                        MessageBox.Show(sMsgSolution, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);


                        this.pbarCalibrating.Visible = true;
                        this.pbarCalibrating.Value = 0;
                        Application.DoEvents();

                        bSuccess = this.calibrationController.Calibrate(CalibrationSolution.Solution80Point00);
                        this.pbarCalibrating.Visible = false;
                    }
                }

                // Results are written only when InitCalibration and every checked solution
                // succeeded.
                if (bSuccess)
                {
                    bSuccess = this.calibrationController.WriteResult();
                }

                if (bSuccess)
                {
                    string sMsgCalibrationSuccess = AppStrings.appMsgCalibrationSuccess;
                    MessageBox.Show(sMsgCalibrationSuccess, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }

            }
            catch (CommunicationException ex)
            {
                ResourceManagerWrapper.ShowCommunicationError(ex.Message);
            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
            finally
            {
                // Restores the UI and the keep-alive flag on every exit path, including the
                // validation returns and caught exceptions.
                this.pbarCalibrating.Visible = false;
                this.tabCalibration.Enabled = true;
                this.btnCalibrate.Enabled = true;
                // allow the PDA to turn off
                PDA.GetInstance().CouldRunKeepProgramAlive = true;
            }
        }

        /// <summary>
        /// Turns a failure reason from the controller into a localized error box; a reason not
        /// listed here shows an empty message.
        /// </summary>
        private void calibrationController_Calibrating(object sender, CalibrationEventArgs e)
        {
            string sMsg;
            switch (e.Reason)
            {
                case CalibrationEventArgs.CalibrationError.MeasurementNotStable:
                    sMsg = AppStrings.appMsgCalibrationMeasurementNotStable;
                    break;
                case CalibrationEventArgs.CalibrationError.WrongSolution:
                    sMsg = AppStrings.appMsgCalibrationWrongSolution;
                    break;
                case CalibrationEventArgs.CalibrationError.TemperatureOutOfRange:
                    sMsg = AppStrings.appMsgCalibrationTemperatureOutOfRange;
                    break;
                default:
                    sMsg = "";
                    break;
            }		

            MessageBox.Show(sMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            Application.DoEvents();
        }

        /// <summary>
        /// Detaches from the shared controller before disposing components. Removing a newly
        /// created delegate works because delegates compare equal by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.calibrationController != null))
            {
                this.calibrationController.Calibrating -= new CalibrationEventHandler(calibrationController_Calibrating);
                this.calibrationController.Processing -= new CalibrationProcessEventHandler(calibrationController_Processing);
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCalibration));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tabCalibration = new System.Windows.Forms.TabControl();
            this.tabpageCalibration = new System.Windows.Forms.TabPage();
            this.pbarCalibrating = new System.Windows.Forms.ProgressBar();
            this.lblSelectSolutions = new System.Windows.Forms.Label();
            this.btnCalibrate = new System.Windows.Forms.Button();
            this.cbSolution5Point000 = new System.Windows.Forms.CheckBox();
            this.cbSolution12Point88 = new System.Windows.Forms.CheckBox();
            this.cbSolution80Point00 = new System.Windows.Forms.CheckBox();
            this.cbSolution1Point413 = new System.Windows.Forms.CheckBox();
            this.tabpageCalibrationHistory = new System.Windows.Forms.TabPage();
            this.pnlCalibrationHistory = new System.Windows.Forms.Panel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.tabCalibration.SuspendLayout();
            this.tabpageCalibration.SuspendLayout();
            this.tabpageCalibrationHistory.SuspendLayout();
            this.pnlCalibrationHistory.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabCalibration
            // 
            resources.ApplyResources(this.tabCalibration, "tabCalibration");
            this.tabCalibration.Controls.Add(this.tabpageCalibration);
            this.tabCalibration.Controls.Add(this.tabpageCalibrationHistory);
            this.tabCalibration.Name = "tabCalibration";
            this.tabCalibration.SelectedIndex = 0;
            this.tabCalibration.SelectedIndexChanged += new System.EventHandler(this.tabCalibration_SelectedIndexChanged);
            // 
            // tabpageCalibration
            // 
            resources.ApplyResources(this.tabpageCalibration, "tabpageCalibration");
            this.tabpageCalibration.Controls.Add(this.pbarCalibrating);
            this.tabpageCalibration.Controls.Add(this.lblSelectSolutions);
            this.tabpageCalibration.Controls.Add(this.btnCalibrate);
            this.tabpageCalibration.Controls.Add(this.cbSolution5Point000);
            this.tabpageCalibration.Controls.Add(this.cbSolution12Point88);
            this.tabpageCalibration.Controls.Add(this.cbSolution80Point00);
            this.tabpageCalibration.Controls.Add(this.cbSolution1Point413);
            this.tabpageCalibration.Name = "tabpageCalibration";
            // 
            // pbarCalibrating
            // 
            resources.ApplyResources(this.pbarCalibrating, "pbarCalibrating");
            this.pbarCalibrating.Name = "pbarCalibrating";
            // 
            // lblSelectSolutions
            // 
            resources.ApplyResources(this.lblSelectSolutions, "lblSelectSolutions");
            this.lblSelectSolutions.Name = "lblSelectSolutions";
            // 
            // btnCalibrate
            // 
            resources.ApplyResources(this.btnCalibrate, "btnCalibrate");
            this.btnCalibrate.Name = "btnCalibrate";
            this.btnCalibrate.Click += new System.EventHandler(this.btnCalibrate_Click);
            // 
            // cbSolution5Point000
            // 
            resources.ApplyResources(this.cbSolution5Point000, "cbSolution5Point000");
            this.cbSolution5Point000.Name = "cbSolution5Point000";
            // 
            // cbSolution12Point88
            // 
            resources.ApplyResources(this.cbSolution12Point88, "cbSolution12Point88");
            this.cbSolution12Point88.Name = "cbSolution12Point88";
            // 
            // cbSolution80Point00
            // 
            resources.ApplyResources(this.cbSolution80Point00, "cbSolution80Point00");
            this.cbSolution80Point00.Name = "cbSolution80Point00";
            // 
            // cbSolution1Point413
            // 
            resources.ApplyResources(this.cbSolution1Point413, "cbSolution1Point413");
            this.cbSolution1Point413.Checked = true;
            this.cbSolution1Point413.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSolution1Point413.Name = "cbSolution1Point413";
            // 
            // tabpageCalibrationHistory
            // 
            resources.ApplyResources(this.tabpageCalibrationHistory, "tabpageCalibrationHistory");
            this.tabpageCalibrationHistory.Controls.Add(this.pnlCalibrationHistory);
            this.tabpageCalibrationHistory.Name = "tabpageCalibrationHistory";
            // 
            // pnlCalibrationHistory
            // 
            resources.ApplyResources(this.pnlCalibrationHistory, "pnlCalibrationHistory");
            this.pnlCalibrationHistory.Controls.Add(this.btnRefresh);
            this.pnlCalibrationHistory.Name = "pnlCalibrationHistory";
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // frmCalibration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabCalibration);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmCalibration";
            this.tabCalibration.ResumeLayout(false);
            this.tabpageCalibration.ResumeLayout(false);
            this.tabpageCalibrationHistory.ResumeLayout(false);
            this.pnlCalibrationHistory.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
