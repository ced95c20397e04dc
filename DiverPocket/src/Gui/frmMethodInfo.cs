/*
 * First step of creating or editing a sampling method: display name, description and base sample
 * rate are entered here and written into the TempMethod object held by the shared
 * SamplingMethodController. The text boxes push their content into TempMethod on every change,
 * while the sample rate is stored only when Next passes both validity checks. Next then opens
 * frmMethodSteps modally with the same language. On load, an existing method's values are shown
 * instead of blanks.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DiverPocket.BL;

namespace DiverPocket.Gui
{
    public class frmMethodInfo : UII
    {
        private SamplingMethodController samplingMethodController;
        /// <summary>
        /// Stays null when the constructor gets no language, and is then passed as-is to
        /// frmMethodSteps.
        /// </summary>
        private string currentLanguage;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mnuMain;
        private System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.TextBox tbDisplayName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Label lblBaseSampleRate;
        private System.Windows.Forms.TextBox tbSampleRateValue;
        private System.Windows.Forms.ComboBox cboSampleRateUnit;
        private System.Windows.Forms.Button btnNext;

        public frmMethodInfo(string language)
        {
            checkScreenSize();
            InitializeComponent();
            // Set right after InitializeComponent, which fires SelectedIndexChanged and so runs
            // SetRateValue before any method data is loaded; frmMethodInfo_Load may replace this
            // selection for an existing method.
            cboSampleRateUnit.SelectedIndex = 2;
            samplingMethodController = SamplingMethodController.GetInstance();
            if ((language != "") && (language != null))
            {
                updateLanguage(language);
                currentLanguage = language;
            }
        }

        /// <summary>
        /// Goes to the next form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            string msg;

            // The display name is checked before the sample rate, so only the first failing check
            // is reported.
            if (!samplingMethodController.IsValidDisplayName(tbDisplayName.Text))
                {
                    msg = AppStrings.appMsgSamplingMethodDisplayName;
                    MessageBox.Show(msg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    return;
                }
            // The combo index is cast straight to LoggerSampleRateUnit, so the item order must
            // match that enum's order.
            if (!samplingMethodController.IsValidSampleRate(tbSampleRateValue.Text, (LoggerSampleRateUnit)cboSampleRateUnit.SelectedIndex))
            {
                msg = AppStrings.appMsgSampleRateRange;
                MessageBox.Show(msg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return;
            }

            // Before moving forward to the next screen - transfer the data to the
            // temporary method object.
            samplingMethodController.TempMethod.BaseSampleRate =
                SamplingMethod.GenerateSampleRateCommandString(tbSampleRateValue.Text, (LoggerSampleRateUnit)cboSampleRateUnit.SelectedIndex);

            // Move on to the next screen.
            frmMethodSteps methodSteps = new frmMethodSteps(currentLanguage);
            // ShowDialog blocks until the steps form closes; it is disposed right after, and this
            // form stays open.
            methodSteps.ShowDialog();
            methodSteps.Dispose();
        }

        /// <summary>
        /// Saves the current Display name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbDisplayName_TextChanged(object sender, EventArgs e)
        {
            // Runs for every keystroke and also when Load sets the text, keeping TempMethod
            // holding the trimmed display name.
            samplingMethodController.TempMethod.DisplayName = tbDisplayName.Text.Trim();
        }

        /// <summary>
        /// Saves the current Description
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbDescription_TextChanged(object sender, EventArgs e)
        {
            // Unlike the display name, the description is stored untrimmed.
            samplingMethodController.TempMethod.Description = tbDescription.Text;
        }

        private void frmMethodInfo_Load(object sender, EventArgs e)
        {
            // Check if we need to populate the data because the customer
            // is editing a sampling method and not creating a new sampling method.
            if (samplingMethodController.TempMethod.IsNew() == false)
            {
                // Populate the data.
                tbDisplayName.Text = samplingMethodController.TempMethod.DisplayName;
                tbDescription.Text = samplingMethodController.TempMethod.Description;
                string outputSampleRateValue = "";
                LoggerSampleRateUnit outputSampleRateUnit = LoggerSampleRateUnit.Second;
                // Splits the stored rate command string back into a unit and a value; the defaults
                // Second and "" are kept if the call does not set them.
                SamplingMethod.GetUnitAndValueFromSampleRate(samplingMethodController.TempMethod.BaseSampleRate, ref outputSampleRateUnit, ref outputSampleRateValue);
                // Changing the index here already runs SetRateValue, but the text assigned on the
                // next line would undo its clearing, hence the explicit call afterwards.
                cboSampleRateUnit.SelectedIndex = (int)outputSampleRateUnit;
                tbSampleRateValue.Text = outputSampleRateValue;

                // Assert that the Rate Value text box is properly disabled (if needed).
                SetRateValue();
            }
        }
        /// <summary>
        /// Handler to the event of changing the sample rate unit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboSampleRateUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetRateValue();
        }

        /// <summary>
        /// Updates the rate value text box according to the rate unit.
        /// </summary>
        private void SetRateValue()
        {
            // Check if this is the 'N/A' option.
            if (cboSampleRateUnit.SelectedIndex == 3)
            {
                // With the text box disabled and empty, the value Next passes to IsValidSampleRate
                // for this unit is "".
                tbSampleRateValue.Enabled = false;
                tbSampleRateValue.Text = "";
            }
            else
            {
                tbSampleRateValue.Enabled = true;
            }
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

        /// <summary>
        /// The four combo items are added from resources in this order, which fixes the indices 2
        /// and 3 used elsewhere in this form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMethodInfo));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.tbDisplayName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.lblBaseSampleRate = new System.Windows.Forms.Label();
            this.tbSampleRateValue = new System.Windows.Forms.TextBox();
            this.cboSampleRateUnit = new System.Windows.Forms.ComboBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDisplayName
            // 
            resources.ApplyResources(this.lblDisplayName, "lblDisplayName");
            this.lblDisplayName.Name = "lblDisplayName";
            // 
            // tbDisplayName
            // 
            resources.ApplyResources(this.tbDisplayName, "tbDisplayName");
            this.tbDisplayName.Name = "tbDisplayName";
            this.tbDisplayName.TextChanged += new System.EventHandler(this.tbDisplayName_TextChanged);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // tbDescription
            // 
            resources.ApplyResources(this.tbDescription, "tbDescription");
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.TextChanged += new System.EventHandler(this.tbDescription_TextChanged);
            // 
            // lblBaseSampleRate
            // 
            resources.ApplyResources(this.lblBaseSampleRate, "lblBaseSampleRate");
            this.lblBaseSampleRate.Name = "lblBaseSampleRate";
            // 
            // tbSampleRateValue
            // 
            resources.ApplyResources(this.tbSampleRateValue, "tbSampleRateValue");
            this.tbSampleRateValue.Name = "tbSampleRateValue";
            // 
            // cboSampleRateUnit
            // 
            this.cboSampleRateUnit.Items.Add(resources.GetString("cboSampleRateUnit.Items"));
            this.cboSampleRateUnit.Items.Add(resources.GetString("cboSampleRateUnit.Items1"));
            this.cboSampleRateUnit.Items.Add(resources.GetString("cboSampleRateUnit.Items2"));
            this.cboSampleRateUnit.Items.Add(resources.GetString("cboSampleRateUnit.Items3"));
            resources.ApplyResources(this.cboSampleRateUnit, "cboSampleRateUnit");
            this.cboSampleRateUnit.Name = "cboSampleRateUnit";
            this.cboSampleRateUnit.SelectedIndexChanged += new System.EventHandler(this.cboSampleRateUnit_SelectedIndexChanged);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // frmMethodInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.cboSampleRateUnit);
            this.Controls.Add(this.tbSampleRateValue);
            this.Controls.Add(this.lblBaseSampleRate);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.tbDisplayName);
            this.Controls.Add(this.lblDisplayName);
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "frmMethodInfo";
            this.Load += new System.EventHandler(this.frmMethodInfo_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
