/*
 * Lets the user edit the steps of the controller's temporary sampling method in a MethodEditor and
 * save them. The editor's SummaryOfSamplesChanged event updates a samples-left label with the
 * maximum for user-defined methods minus the current total. That label turns green at exactly "0"
 * and red otherwise. Saving runs three cluster checks on TempMethod.MethodClusters in a fixed
 * order and calls the controller's SaveMethod only if all of them pass. TempMethod is read on Load
 * and on save, so it has to be set before this form is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DiverPocket.BL;
using DiverPocket.DL;
using DiverPocket.Gui.Controls;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Summary description for frmMethodSteps.
	/// </summary>
	public class frmMethodSteps : UII
	{
		#region Variables and Properties

		// Instance of the SamplingMethodController.
		private SamplingMethodController samplingMethodController;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mnuMain;
		private DiverPocket.Gui.Controls.MethodEditor meSteps;
		private System.Windows.Forms.Label lblStep;
		private System.Windows.Forms.Label lblNumberOfSamples;
		private System.Windows.Forms.Label lblNumberOfInterval;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Label lblSampleRate;
		private System.Windows.Forms.Label lblSamplesLeft;
		/// <summary>
		/// Shows how many samples are still to be assigned; its TextChanged handler recolours it on
		/// every change of text.
		/// </summary>
		private System.Windows.Forms.Label lblSamplesLeftValue;

		#endregion

		#region Constructors and Destructor

		public frmMethodSteps(string language)
		{
			InitializeComponent();

			// Instantiate the SamplingMethodController.
			samplingMethodController = SamplingMethodController.GetInstance();

			// This is subscribed after InitializeComponent, because meSteps is created there.
			this.meSteps.SummaryOfSamplesChanged +=
				new MethodEditorEventHandler(meSteps_SummaryOfSamplesChanged);

			if (language != "" && language != null)
			{
				updateLanguage(language);
			}
		}

		#endregion

		#region Control Events
		private void meSteps_SummaryOfSamplesChanged(object sender, MethodEditorEventArgs e)
		{
			// For example, with a maximum of 100, a summary of 60 shows 40 in red, and a summary
			// of 120 shows -20, also red, since the difference is not clamped.
			int samplesLeft =
				samplingMethodController.MaximumNumberOfSamplesForUserDefinedSamplingMethod -
				e.SummaryOfSamples;
			this.lblSamplesLeftValue.Text = samplesLeft.ToString();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SaveMethod();
		}
		#endregion

		#region General Methods
		/// <summary>
		/// Returns false at the first failing check, so the later checks are not run, and
		/// btnSave_Click ignores the returned value.
		/// </summary>
		private bool SaveMethod()
		{
			// Check clusters every row.
			if (!samplingMethodController.IsValidClustersEveryRow(
				samplingMethodController.TempMethod.MethodClusters))
			{
				// Show message it is invalid clusters every row.
				string everyRow = AppStrings.appMsgInvalidClustersEveryRow;
				MessageBox.Show(everyRow, ResourceManagerWrapper.MessageBoxTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);

				// The form stays open with the edits kept, so the user can correct the clusters
				// and save again.
				return false;
			}
			else if (!samplingMethodController.IsValidClustersAllRows(
				samplingMethodController.TempMethod.MethodClusters))
			{
				// Show message it is invalid clusters.
				string validForAll = AppStrings.appMsgInvalidClustersAllRows;
				MessageBox.Show(validForAll, ResourceManagerWrapper.MessageBoxTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);

				return false;
			}
			else if (!samplingMethodController.IsValidClustersSummary(
				samplingMethodController.TempMethod.MethodClusters))
			{
				// Show message it is invalid clusters.
				string equalSummary = AppStrings.appMsgInvalidClustersSummary;
				MessageBox.Show(equalSummary, ResourceManagerWrapper.MessageBoxTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);

				return false;
			}

			// Save the method.
			samplingMethodController.SaveMethod();
			// The form is not closed after a successful save.
			string message = AppStrings.appMsgSamplingMethodSaved;
			MessageBox.Show(message, ResourceManagerWrapper.MessageBoxTitle,
				MessageBoxButtons.OK, MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1);

			return true;
		}
		#endregion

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMethodSteps));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.lblStep = new System.Windows.Forms.Label();
            this.lblNumberOfSamples = new System.Windows.Forms.Label();
            this.lblNumberOfInterval = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblSampleRate = new System.Windows.Forms.Label();
            this.lblSamplesLeft = new System.Windows.Forms.Label();
            this.lblSamplesLeftValue = new System.Windows.Forms.Label();
            this.meSteps = new DiverPocket.Gui.Controls.MethodEditor();
            this.SuspendLayout();
            // 
            // lblStep
            // 
            resources.ApplyResources(this.lblStep, "lblStep");
            this.lblStep.Name = "lblStep";
            // 
            // lblNumberOfSamples
            // 
            resources.ApplyResources(this.lblNumberOfSamples, "lblNumberOfSamples");
            this.lblNumberOfSamples.Name = "lblNumberOfSamples";
            // 
            // lblNumberOfInterval
            // 
            resources.ApplyResources(this.lblNumberOfInterval, "lblNumberOfInterval");
            this.lblNumberOfInterval.Name = "lblNumberOfInterval";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblSampleRate
            // 
            resources.ApplyResources(this.lblSampleRate, "lblSampleRate");
            this.lblSampleRate.Name = "lblSampleRate";
            // 
            // lblSamplesLeft
            // 
            resources.ApplyResources(this.lblSamplesLeft, "lblSamplesLeft");
            this.lblSamplesLeft.Name = "lblSamplesLeft";
            // 
            // lblSamplesLeftValue
            // 
            resources.ApplyResources(this.lblSamplesLeftValue, "lblSamplesLeftValue");
            this.lblSamplesLeftValue.Name = "lblSamplesLeftValue";
            this.lblSamplesLeftValue.TextChanged += new System.EventHandler(this.lblSamplesLeftValue_TextChanged);
            // 
            // meSteps
            // 
            resources.ApplyResources(this.meSteps, "meSteps");
            this.meSteps.Name = "meSteps";
            // 
            // frmMethodSteps
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblSamplesLeftValue);
            this.Controls.Add(this.lblSamplesLeft);
            this.Controls.Add(this.lblSampleRate);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblNumberOfInterval);
            this.Controls.Add(this.lblNumberOfSamples);
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.meSteps);
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "frmMethodSteps";
            this.Load += new System.EventHandler(this.frmMethodSteps_Load);
            this.ResumeLayout(false);
        }
		#endregion
		#endregion

        private void frmMethodSteps_Load(object sender, System.EventArgs e)
        {
            // A new method starts with the whole maximum left, while an existing method shows "0"
            // until the editor reports a summary.
            if (samplingMethodController.TempMethod.IsNew())
            {
                // Setting Text raises TextChanged, so the label's colour is also set here.
                this.lblSamplesLeftValue.Text =
                    samplingMethodController.MaximumNumberOfSamplesForUserDefinedSamplingMethod.ToString();
            }
            else
            {
                this.lblSamplesLeftValue.Text = "0";
            }
        }

        private void lblSamplesLeftValue_TextChanged(object sender, System.EventArgs e)
        {
            // This is a plain string comparison: "0" turns green, and any other text, including
            // negative values, turns red.
            if (this.lblSamplesLeftValue.Text != "0")
            {
                this.lblSamplesLeftValue.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.lblSamplesLeftValue.ForeColor = System.Drawing.Color.Green;
            }
        }
	}
}
