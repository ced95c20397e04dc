using System;
using System.Windows.Forms;
using DiverPocket.BL;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Shows the application title of the edition and the version number.
	/// </summary>
	public class frmAbout : UII
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblVersionNumber;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// The title and version are set after the translation, which would otherwise leave them
		/// untouched anyway since the resources hold no text for them.
		/// </summary>
		public frmAbout(string language)
		{
			checkScreenSize();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (language != "" && language != null)
			{
				updateLanguage(language);
			}

			this.lblTitle.Text = ResourceManagerWrapper.ApplicationTitle;
			this.lblVersionNumber.Text = ApplicationController.GetInstance().VersionNumber;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblVersionNumber = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			// 
			// lblVersionNumber
			// 
			resources.ApplyResources(this.lblVersionNumber, "lblVersionNumber");
			this.lblVersionNumber.Name = "lblVersionNumber";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblVersionNumber);
			this.Controls.Add(this.btnOK);
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
