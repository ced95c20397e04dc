/*
 * Asks for a new project name and reports the outcome to its caller through the Creating event
 * rather than a return value. Create first checks through ProjectController that a folder can be
 * made for the name, then that the name is not already used. If both pass, it raises Creating with
 * the name and closes the form. Either failure shows a message and keeps the form open. Cancel
 * raises Creating with an empty string and closes. The on-screen input panel is switched on when
 * the text box gets focus and off when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DiverPocket.BL;
using DiverPocket.Base;
using DiverPocket.DL;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Summary description for frmNewProjectName.
	/// </summary>
	public class frmNewProjectName : UII
	{
		private NewProjectNameEventHandler creatingHandler;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCreate;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.MainMenu mnuDummy;
		private System.Windows.Forms.Label lblProjectName;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanelNewProjectName;
		private System.Windows.Forms.TextBox tbProjectName;

		/// <summary>
		/// The custom accessors lock on the form instance while adding or removing delegates.
		/// </summary>
		public event NewProjectNameEventHandler Creating
		{
			add
			{
				lock (this)
				{
					creatingHandler += value;
				}
			}
			remove
			{
				lock (this)
				{
					creatingHandler -= value;
				}
			}
		}

		public frmNewProjectName(string language)
		{
            // The wait cursor covers construction, and finally restores it even if
            // InitializeComponent or updateLanguage throws.
            Cursor.Current = Cursors.WaitCursor;

			try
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
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			// Create is enabled only for text with a non-blank character, so this mainly guards
			// the empty string; with empty text the form just closes without raising Creating.
			if (tbProjectName.Text != "")
			{
                // The folder check runs before the used-name check, so a name that fails it gets
                // the invalid-name message even if it is also in use.
                if (ProjectController.GetInstance().CheckAndCreateFolderByProjectName(this.tbProjectName.Text))
                {
                    // Check the project name is used.
                    if (ProjectController.GetInstance().ProjectNameUsed(this.tbProjectName.Text))
                    {
                        string message = AppStrings.appMsgProjectNameUsed;
                        MessageBox.Show(message, ResourceManagerWrapper.MessageBoxTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1);
                        // Returning here keeps the form open so that another name can be typed.
                        return;
                    }

                    // Create a new project in DB.
                    creatingHandler(this.tbProjectName.Text);
                }
                else
                {
                    string message = AppStrings.appMsgInvalidProjectName;
                    MessageBox.Show(message, ResourceManagerWrapper.MessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1);
                    return;
                }
			}

			// Close the frmNewProjectName.
			this.Close();
		}

		/// <summary>
		/// The empty string is the cancel signal, so a handler tells cancel apart from create by
		/// checking for it.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Raise an event to tell the caller that we are creating a new project.
			creatingHandler("");	// Empty project name stands for cancelling.
			
			// Close the frmNewProjectName.
			this.Close();
		}

		private void frmNewProjectName_Load(object sender, System.EventArgs e)
		{
			tbProjectName.Focus();
			// Create starts disabled, and tbProjectName_TextChanged enables it once the text has a
			// non-blank character.
			this.btnCreate.Enabled = false;
		}

		private void tbProjectName_GotFocus(object sender, System.EventArgs e)
		{
			inputPanelNewProjectName.Enabled = true;
			// DoEvents processes pending messages so the panel change is handled at once.
			Application.DoEvents();
		}

		private void frmNewProjectName_Closed(object sender, System.EventArgs e)
		{
			// Turned off on close, pairing with the GotFocus handler that turns it on.
			inputPanelNewProjectName.Enabled = false;
			Application.DoEvents();
		}

		private void tbProjectName_TextChanged(object sender, System.EventArgs e)
		{
			// Trim makes whitespace-only text count as empty; for example, "   " keeps Create
			// disabled.
			if (this.tbProjectName.Text.Trim().Length == 0)
			{
				this.btnCreate.Enabled = false;
			}
			else
			{
				this.btnCreate.Enabled = true;
			}
		}

		#region Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNewProjectName));
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.lblProjectName = new System.Windows.Forms.Label();
            this.inputPanelNewProjectName = new Microsoft.WindowsCE.Forms.InputPanel();
            this.tbProjectName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCreate
            // 
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblProjectName
            // 
            resources.ApplyResources(this.lblProjectName, "lblProjectName");
            this.lblProjectName.Name = "lblProjectName";
            // 
            // tbProjectName
            // 
            resources.ApplyResources(this.tbProjectName, "tbProjectName");
            this.tbProjectName.Name = "tbProjectName";
            this.tbProjectName.GotFocus += new System.EventHandler(this.tbProjectName_GotFocus);
            this.tbProjectName.TextChanged += new System.EventHandler(this.tbProjectName_TextChanged);
            // 
            // frmNewProjectName
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblProjectName);
            this.Controls.Add(this.tbProjectName);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmNewProjectName";
            this.Closed += new System.EventHandler(this.frmNewProjectName_Closed);
            this.Load += new System.EventHandler(this.frmNewProjectName_Load);
            this.ResumeLayout(false);
        }
		#endregion
		#endregion
	}
}
