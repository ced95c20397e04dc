/*
 * Startup form with a title and a loading label; KillMe has an event-handler signature so it can
 * be attached to another form's event.
 */
using System;
using System.Windows.Forms;

namespace DiverPocket.Gui
{
    /// <summary>
    /// Shown while the main form starts; frmPDA closes it through KillMe once it has loaded.
    /// </summary>
    public class frmSplashScreen : Form
    {
        private Label lblTitle;
        private Label lblLoading;

        public frmSplashScreen()
        {
            InitializeComponent();
            // Overrides the resource text just applied.
            lblTitle.Text = ResourceManagerWrapper.ApplicationTitle;
        }

        public void KillMe(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplashScreen));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblLoading = new System.Windows.Forms.Label();
            this.SuspendLayout();
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            resources.ApplyResources(this.lblLoading, "lblLoading");
            this.lblLoading.Name = "lblLoading";
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblLoading);
            this.Name = "frmSplashScreen";
            this.ResumeLayout(false);
        }
    }
}
