/*
 * Lists the sampling methods that the controller returns for the NewTDEditor category in a data
 * grid, and lets the user add, edit or delete them. Add and Edit both prepare the controller's
 * temporary method before showing frmMethodInfo modally with the current language: Add empties it,
 * and Edit loads it by the short name in the first grid column. Delete asks for confirmation and
 * then removes the method by that same short name. In this form, every read and change of method
 * data goes through the controller instance from GetInstance.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DiverPocket.BL;
using DiverPocket.DL;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Summary description for frmMethodList.
	/// </summary>
	public class frmMethodList : UII
	{
		#region Variables and Properties

		// The current language.
		private string currentLanguage;

		// Instance of the SamplingMethodController.
		private SamplingMethodController samplingMethodController;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.DataGrid dgdMethodList;
		private System.Windows.Forms.DataGridTableStyle dgdMethodListTableStyle;
		/// <summary>
		/// This is the first column style, and the Edit and Delete handlers read column 0 as the
		/// short name, so the order of column styles matters.
		/// </summary>
		private System.Windows.Forms.DataGridTextBoxColumn dgdMethodShortName;
		private System.Windows.Forms.DataGridTextBoxColumn dgdMethodDisplayName;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.DataGridTextBoxColumn dgdMethodDescription;

		#endregion

		#region Constructors and Destructor

		public frmMethodList(string language)
		{
            // This runs before InitializeComponent, so no controls exist yet when it is called.
            checkScreenSize();
		    //
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Instantiate the SamplingMethodController.
			samplingMethodController = SamplingMethodController.GetInstance();

			// This must follow InitializeComponent, which creates the three column objects being
			// registered, and it runs before updateLanguage.
			AddDGTBCSoDictionary();

			// An empty or null language skips updateLanguage and leaves the texts applied from
			// resources in InitializeComponent.
			if (language != "" && language != null)
			{
				updateLanguage(language);
				// Stored only when a language is given; otherwise currentLanguage stays null and
				// Add and Edit pass null on to frmMethodInfo.
				currentLanguage = language;
			}
		}

		#endregion

		#region Control Events

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// When the controller refuses a new method, no form opens and only an information
			// message is shown.
			if (samplingMethodController.CanCreateNewMethod())
			{
				// Clear the temporary method.
				samplingMethodController.SetTempMethodEmpty();

				// Show the sampling method form.
				frmMethodInfo tempMethod = new frmMethodInfo(this.currentLanguage);
				// ShowDialog blocks until frmMethodInfo closes, and a form shown this way is not
				// disposed on close, hence the explicit Dispose afterwards.
				tempMethod.ShowDialog();
				tempMethod.Dispose();
			}
			else
			{
				string message = AppStrings.appMsgSamplingMethodReachMaximumMethods;
				MessageBox.Show(message, ResourceManagerWrapper.MessageBoxTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// The grid is filled once, on Load; the Add, Edit and Delete handlers below do not reload
		/// it.
		/// </summary>
		private void frmMethodList_Load(object sender, System.EventArgs e)
		{
			// Set the method list to the data grid.
			this.dgdMethodList.DataSource =
				samplingMethodController.LoadMethodList(MethodListCategory.NewTDEditor);
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			// CurrentRowIndex is -1 when the grid has no current row, for example when the list is
			// empty, so Edit then does nothing.
			if (dgdMethodList.CurrentRowIndex >= 0)
			{
				// Get short name of the method user selected.
				string shortName = dgdMethodList[dgdMethodList.CurrentRowIndex,0].ToString();
				// Set selected sampling method into a temporary method.
				samplingMethodController.SetTempMethodByShortName(shortName);

				// Show the sampling method form.
				frmMethodInfo tempMethod = new frmMethodInfo(this.currentLanguage);
				tempMethod.ShowDialog();
				tempMethod.Dispose();
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (dgdMethodList.CurrentRowIndex >= 0)
			{
				string message = AppStrings.appMsgSamplingMethodDeleteMethod;
				DialogResult dr = MessageBox.Show(message, ResourceManagerWrapper.MessageBoxTitle,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button1);
				// Deletion happens only on Yes, and the short name is read after the dialog
				// closes, from whichever row is current at that point.
				if (dr == DialogResult.Yes)
				{
					// Get short name of the method user selected.
					string shortName = dgdMethodList[dgdMethodList.CurrentRowIndex,0].ToString();
					// Delete the sampling method.
					samplingMethodController.DeleteSamplingMethod(shortName);
				}
			}
		}

		#endregion

		#region General Methods

		/// <summary>
		/// Each column style is registered under the same key that InitializeComponent uses for its
		/// resources.
		/// </summary>
		protected override void AddDGTBCSoDictionary()
		{
			// Data grid table column.
			// Sampling Method - ShortName.
			AddDataGridTextBoxColumnToDictionary(this.dgdMethodShortName, "dgdMethodShortName");
			// Sampling Method - DisplayName.
			AddDataGridTextBoxColumnToDictionary(this.dgdMethodDisplayName, "dgdMethodDisplayName");
			// Sampling Method - Description.
			AddDataGridTextBoxColumnToDictionary(this.dgdMethodDescription, "dgdMethodDescription");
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMethodList));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.dgdMethodList = new System.Windows.Forms.DataGrid();
            this.dgdMethodListTableStyle = new System.Windows.Forms.DataGridTableStyle();
            this.dgdMethodShortName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgdMethodDisplayName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgdMethodDescription = new System.Windows.Forms.DataGridTextBoxColumn();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // dgdMethodList
            // 
            resources.ApplyResources(this.dgdMethodList, "dgdMethodList");
            this.dgdMethodList.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.dgdMethodList.Name = "dgdMethodList";
            this.dgdMethodList.TableStyles.Add(this.dgdMethodListTableStyle);
            // 
            // dgdMethodListTableStyle
            // 
            this.dgdMethodListTableStyle.GridColumnStyles.Add(this.dgdMethodShortName);
            this.dgdMethodListTableStyle.GridColumnStyles.Add(this.dgdMethodDisplayName);
            this.dgdMethodListTableStyle.GridColumnStyles.Add(this.dgdMethodDescription);
            // 
            // dgdMethodShortName
            // 
            resources.ApplyResources(this.dgdMethodShortName, "dgdMethodShortName");
            // 
            // dgdMethodDisplayName
            // 
            resources.ApplyResources(this.dgdMethodDisplayName, "dgdMethodDisplayName");
            // 
            // dgdMethodDescription
            // 
            resources.ApplyResources(this.dgdMethodDescription, "dgdMethodDescription");
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // frmMethodList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.dgdMethodList);
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "frmMethodList";
            this.Load += new System.EventHandler(this.frmMethodList_Load);
            this.ResumeLayout(false);
        }
		#endregion
		#endregion
	}
}
