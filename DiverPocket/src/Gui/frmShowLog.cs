using System;
using System.ComponentModel;
using System.Windows.Forms;
using DiverPocket.BL;

namespace DiverPocket.Gui
{
    /// <summary>
    /// Shows the QA/QC report of a downloaded data file as read-only text. It is opened without
    /// blocking the main form, so the report can stay open while the user goes on.
    /// </summary>
    public class frmShowLog : UII
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mnuDummy;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.Button btnClose;

        /// <summary>
        /// The texts follow the current language, because the caller passes only the report.
        /// </summary>
        public frmShowLog(string message)
        {
            checkScreenSize();
            InitializeComponent();
            Language lan = LanguageController.GetInstance().GetCurrentLanguage();
            if (lan != null && lan.Extension != "" && lan.Extension != null)
            {
                updateLanguage(lan.Extension);
            }
            // Set after the language update, which would otherwise put the resource text back.
            tbLog.Text = message;
            tbLog.SelectionStart = 0;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmShowLog));
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbLog
            // 
            resources.ApplyResources(this.tbLog, "tbLog");
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLog.WordWrap = false;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmShowLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tbLog);
            this.Controls.Add(this.btnClose);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmShowLog";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
