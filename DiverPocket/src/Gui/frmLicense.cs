/*
 * Shows a serial-number entry dialog that asks the shared license controller to check the typed
 * number. Loading sets the title and focuses the text box, whose focus event raises the soft input
 * panel; closing lowers the panel again. A valid number ends the dialog with DialogResult.Yes,
 * while an invalid one shows a message and leaves the form open for another try.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telnetia.Exceptions.Gui;

namespace DiverPocket.Gui
{
    public class frmLicense : Form
    {
        private DiverPocket.BL.LicenseController licenseController;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mnuDummy;
        private System.Windows.Forms.TextBox tbSerialNumber;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Button btnValidate;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanelLicense;

        public frmLicense()
        {
            // Scrolling is switched off only when the working area is exactly 294 pixels tall;
            // every other screen height gets AutoScroll so the controls stay reachable.
            if ((Screen.PrimaryScreen.WorkingArea.Height == 294))
                this.AutoScroll = false;
            else
                this.AutoScroll = true;

            InitializeComponent();
            licenseController = DiverPocket.BL.LicenseController.GetInstance();
        }

        /// <summary>
        /// Validates the serial number
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnValidate_Click(object sender, EventArgs e)
        {
            // The controller decides validity; on failure the method returns before DialogResult
            // is set, so the dialog stays up.
            if (!licenseController.ValidateLicenseFromGui(tbSerialNumber.Text))
            {
                string msg = DiverPocket.BL.AppStrings.appMsgInvalidLicense;
                MessageBox.Show(msg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return;
            }
            // Setting DialogResult before Close lets a caller of ShowDialog tell a successful
            // validation apart from a plain close.
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        /// <summary>
        /// Loads the strings and images in current language
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmLicense_Load(object sender, EventArgs e)
        {
            this.Text = ResourceManagerWrapper.ApplicationTitle;
            // Focusing the box fires tbSerialNumber_GotFocus, which brings up the input panel
            // straight away.
            tbSerialNumber.Focus();
        }

        /// <summary>
        /// Makes sure that the input panel has disabled before the form closes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmLicense_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            inputPanelLicense.Enabled = false;
            // DoEvents lets the panel's hide be processed while the form still exists.
            Application.DoEvents();
        }

        /// <summary>
        /// Enable the input panel when the serial number field gets the focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSerialNumber_GotFocus(object sender, EventArgs e)
        {
            inputPanelLicense.Enabled = true;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLicense));
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.tbSerialNumber = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.btnValidate = new System.Windows.Forms.Button();
            this.inputPanelLicense = new Microsoft.WindowsCE.Forms.InputPanel();
            this.SuspendLayout();
            // 
            // tbSerialNumber
            // 
            resources.ApplyResources(this.tbSerialNumber, "tbSerialNumber");
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.GotFocus += new System.EventHandler(this.tbSerialNumber_GotFocus);
            // 
            // lblSerialNumber
            // 
            resources.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
            this.lblSerialNumber.Name = "lblSerialNumber";
            // 
            // btnValidate
            // 
            resources.ApplyResources(this.btnValidate, "btnValidate");
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // frmLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnValidate);
            this.Controls.Add(this.tbSerialNumber);
            this.Controls.Add(this.lblSerialNumber);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmLicense";
            this.Load += new System.EventHandler(this.frmLicense_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmLicense_Closing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
