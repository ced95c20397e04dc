/*
 * Reads the current values from the logger through the ManualMeasurementController while the form
 * is being built, and shows each row of the returned table as one list row. The manual measurement
 * button opens a modal frmManualMeasurement in the same language, and it is hidden for logger
 * types that do not measure water level.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DiverPocket.BL;

namespace DiverPocket.Gui
{
    /// <summary>
    /// Shows the values the connected logger measures now, one row per parameter with its value,
    /// unit and time, and opens the manual measurement for loggers that measure water level.
    /// </summary>
    public class frmActualData : UII
    {
        private ManualMeasurementController manualMeasurementController;
        private string m_language;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mnuDummy;
        private System.Windows.Forms.ListView lviActualData;
        private System.Windows.Forms.ColumnHeader chParameter;
        private System.Windows.Forms.ColumnHeader chValue;
        private System.Windows.Forms.ColumnHeader chUnit;
        private System.Windows.Forms.ColumnHeader chDateTime;
        private System.Windows.Forms.Button btnManualMeasurement;
        private System.Windows.Forms.Button btnClose;

        /// <summary>
        /// The values are read from the logger here, so a communication or unit error reaches the
        /// caller before the form is shown. The caller restores the cursor.
        /// </summary>
        public frmActualData(string language)
        {
            // Set first so that the wait cursor is visible during the logger read below.
            Cursor.Current = Cursors.WaitCursor;
            checkScreenSize();
            InitializeComponent();
            // Runs after InitializeComponent because the column headers it pairs with their
            // resource names only exist from then on.
            this.AddColumnHeadersToDictionary();
            m_language = language;
            manualMeasurementController = ManualMeasurementController.GetInstance();
            // Must come before PopulateActualData, which reads ActualValues.
            manualMeasurementController.ReadActualValues();
            PopulateActualData(manualMeasurementController.ActualValues);
            // FlowMan and RainMan do not measure water level, so there is nothing to compare a
            // manual reading with.
            btnManualMeasurement.Visible = !manualMeasurementController.IsRainMainOrFlowMan();
            // Translation comes last; a null or empty language keeps the texts from the resources.
            if ((language != "") && (language != null)) updateLanguage(language);
        }

        protected override void AddColumnHeadersToDictionary()
        {
            AddColumnHeaderToDictionary(chParameter, "chParameter");
            AddColumnHeaderToDictionary(chValue, "chValue");
            AddColumnHeaderToDictionary(chUnit, "chUnit");
            AddColumnHeaderToDictionary(chDateTime, "chDateTime");
        }

        /// <summary>
        /// Columns of the table: parameter, value (already rounded to three decimals), unit and
        /// date and time.
        /// </summary>
        private void PopulateActualData(DataTable dtActualData)
        {
            lviActualData.Items.Clear();
            foreach (DataRow row in dtActualData.Rows)
            {
                // Each cast expects its column's type, in order text, decimal, text and DateTime;
                // any other type, or DBNull, throws InvalidCastException. An empty table leaves
                // the list empty.
                ListViewItem item = new ListViewItem(((string)row[0]).Trim());
                // F3 always shows three decimals with the current culture's separator, so 1.5
                // becomes 1.500 and 1.23456 becomes 1.235.
                item.SubItems.Add(((decimal)row[1]).ToString("F3"));
                item.SubItems.Add((string)row[2]);
                // Shown in the current culture's short date and long time layout.
                item.SubItems.Add(((DateTime)row[3]).ToString());
                lviActualData.Items.Add(item);
            }
        }

        private void btnManualMeasurement_Click(object sender, EventArgs e)
        {
            // The dialog is disposed as soon as it closes, because a form shown with ShowDialog is
            // not disposed when it closes.
            frmManualMeasurement frmManualMeasurement = new frmManualMeasurement(m_language);
            frmManualMeasurement.ShowDialog();
            frmManualMeasurement.Dispose();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmActualData));
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.lviActualData = new System.Windows.Forms.ListView();
            this.chParameter = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.chUnit = new System.Windows.Forms.ColumnHeader();
            this.chDateTime = new System.Windows.Forms.ColumnHeader();
            this.btnManualMeasurement = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lviActualData
            // 
            this.lviActualData.Columns.Add(this.chParameter);
            this.lviActualData.Columns.Add(this.chValue);
            this.lviActualData.Columns.Add(this.chUnit);
            this.lviActualData.Columns.Add(this.chDateTime);
            resources.ApplyResources(this.lviActualData, "lviActualData");
            this.lviActualData.FullRowSelect = true;
            this.lviActualData.Name = "lviActualData";
            this.lviActualData.View = System.Windows.Forms.View.Details;
            // 
            // chParameter
            // 
            resources.ApplyResources(this.chParameter, "chParameter");
            // 
            // chValue
            // 
            resources.ApplyResources(this.chValue, "chValue");
            // 
            // chUnit
            // 
            resources.ApplyResources(this.chUnit, "chUnit");
            // 
            // chDateTime
            // 
            resources.ApplyResources(this.chDateTime, "chDateTime");
            // 
            // btnManualMeasurement
            // 
            resources.ApplyResources(this.btnManualMeasurement, "btnManualMeasurement");
            this.btnManualMeasurement.Name = "btnManualMeasurement";
            this.btnManualMeasurement.Click += new System.EventHandler(this.btnManualMeasurement_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmActualData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lviActualData);
            this.Controls.Add(this.btnManualMeasurement);
            this.Controls.Add(this.btnClose);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmActualData";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
