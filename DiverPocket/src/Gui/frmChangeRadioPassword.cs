/*
 * Sets a new radio password for the pair currently selected in the shared ZigBeeController. The
 * two entry boxes must hold identical text before ChangeRadioPassword is called. A failure offers
 * Retry or Cancel, and success closes the dialog. Focus changes on either box show or hide the
 * soft input panel.
 */
namespace DiverPocket.Gui
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    using Microsoft.WindowsCE.Forms;
    
    using Telnetia.Exceptions.BL;

    using DiverPocket.BL;

    public class frmChangeRadioPassword : DiverPocket.BL.UII
    {
        #region Designer and System Variables

        private System.Windows.Forms.MainMenu mnuDummy;
        private System.ComponentModel.IContainer components;
        private TextBox tbNewPassword1;
        private Label lblNewPassword1;
        private TextBox tbNewPassword2;
        private Label lblNewPassword2;
        private Button btnCancel;
        private Button btnChange;
        /// <summary>
        /// Shared instance. Load and the Change handler both read its
        /// SelectedUnpackedRadioDiverPair, so a pair must already be selected when this dialog
        /// opens.
        /// </summary>
        private ZigBeeController zigBeeController;
        private Label lblAttention;
        private InputPanel inputPanelPassword;
        private Label lblLocation; 

        #endregion //Designer and System Variables

        public frmChangeRadioPassword(string language)
        {
            this.checkScreenSize();
    
            this.InitializeComponent();

            this.zigBeeController = ZigBeeController.GetInstance();
            
            // Update language and settings
            if ((language != "") && (language != null))
            {
                this.updateLanguage(language);
            }

        }  

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            string sMsg;

            // Exact ordinal comparison: two empty boxes count as matching, so an empty password is
            // passed on to the controller.
            if (this.tbNewPassword1.Text != this.tbNewPassword2.Text)
            {
                sMsg = AppStrings.appMsgPasswordDoesNotMatch;
                MessageBox.Show(sMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }

            // Starts at OK, so only an explicit Retry answer repeats the loop.
            DialogResult r = DialogResult.OK;
            do
            {
                // Each retry resends the same address and text; the controller's result decides
                // which message follows.
                if (this.zigBeeController.ChangeRadioPassword(this.zigBeeController.SelectedUnpackedRadioDiverPair.AddressIEEE, this.tbNewPassword1.Text))
                {
                    sMsg = AppStrings.appMsgPasswordChanged;
                    r = MessageBox.Show(sMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);                    
                    // Close is called inside the loop, but r is OK from the confirmation box, so
                    // the loop ends right after.
                    this.Close();
                }
                else
                {
                    sMsg = AppStrings.appMsgPasswordChangedFailed;
                    r = MessageBox.Show(sMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }

            } while (r == DialogResult.Retry);

        }

        /// <summary>
        /// Focusing the first box raises its GotFocus handler, so the input panel appears as the
        /// dialog opens.
        /// </summary>
        private void frmChangeRadioPassword_Load(object sender, EventArgs e)
        {
            this.lblLocation.Text = this.zigBeeController.SelectedUnpackedRadioDiverPair.LocationOfConnectedLogger;
            this.tbNewPassword1.Focus();
        }

        private void tbNewPassword1_GotFocus(object sender, EventArgs e)
        {
            this.inputPanelPassword.Enabled = true;
        }

        /// <summary>
        /// When focus moves from one box to the other, the panel is disabled and then re-enabled,
        /// so it stays up only while a password box has focus.
        /// </summary>
        private void tbNewPassword1_LostFocus(object sender, EventArgs e)
        {
            this.inputPanelPassword.Enabled = false;
        }

        private void tbNewPassword2_LostFocus(object sender, EventArgs e)
        {
            this.inputPanelPassword.Enabled = false;
        }

        private void tbNewPassword2_GotFocus(object sender, EventArgs e)
        {
            this.inputPanelPassword.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangeRadioPassword));
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.tbNewPassword1 = new System.Windows.Forms.TextBox();
            this.lblNewPassword1 = new System.Windows.Forms.Label();
            this.tbNewPassword2 = new System.Windows.Forms.TextBox();
            this.lblNewPassword2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnChange = new System.Windows.Forms.Button();
            this.lblAttention = new System.Windows.Forms.Label();
            this.inputPanelPassword = new Microsoft.WindowsCE.Forms.InputPanel();
            this.lblLocation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbNewPassword1
            // 
            resources.ApplyResources(this.tbNewPassword1, "tbNewPassword1");
            this.tbNewPassword1.Name = "tbNewPassword1";
            this.tbNewPassword1.LostFocus += new System.EventHandler(this.tbNewPassword1_LostFocus);
            this.tbNewPassword1.GotFocus += new System.EventHandler(this.tbNewPassword1_GotFocus);
            // 
            // lblNewPassword1
            // 
            resources.ApplyResources(this.lblNewPassword1, "lblNewPassword1");
            this.lblNewPassword1.Name = "lblNewPassword1";
            // 
            // tbNewPassword2
            // 
            resources.ApplyResources(this.tbNewPassword2, "tbNewPassword2");
            this.tbNewPassword2.Name = "tbNewPassword2";
            this.tbNewPassword2.LostFocus += new System.EventHandler(this.tbNewPassword2_LostFocus);
            this.tbNewPassword2.GotFocus += new System.EventHandler(this.tbNewPassword2_GotFocus);
            // 
            // lblNewPassword2
            // 
            resources.ApplyResources(this.lblNewPassword2, "lblNewPassword2");
            this.lblNewPassword2.Name = "lblNewPassword2";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnChange
            // 
            resources.ApplyResources(this.btnChange, "btnChange");
            this.btnChange.Name = "btnChange";
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // lblAttention
            // 
            resources.ApplyResources(this.lblAttention, "lblAttention");
            this.lblAttention.Name = "lblAttention";
            // 
            // lblLocation
            // 
            resources.ApplyResources(this.lblLocation, "lblLocation");
            this.lblLocation.Name = "lblLocation";
            // 
            // frmChangeRadioPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.lblAttention);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tbNewPassword2);
            this.Controls.Add(this.lblNewPassword2);
            this.Controls.Add(this.tbNewPassword1);
            this.Controls.Add(this.lblNewPassword1);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmChangeRadioPassword";
            this.Load += new System.EventHandler(this.frmChangeRadioPassword_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
