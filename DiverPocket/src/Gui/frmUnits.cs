/*
 * Fills four drop-down lists when the form loads, each bound to one unit category of the
 * ApplicationUnitController singleton and set to the current selection. On OK it hands the four
 * selected unit IDs back to that controller in one save call. Cancel closes without saving
 * anything.
 */
using System;
using System.Windows.Forms;
using DiverPocket.BL;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Lets the user choose the application units for length, diver pressure, temperature and
	/// barometric pressure; conductivity and flowman keep their stored units.
	/// </summary>
	public class frmUnits : UII
	{
		private System.Windows.Forms.Label lblLength;
		private System.Windows.Forms.ComboBox cboLength;
		private System.Windows.Forms.Label lblDiverPressure;
		private System.Windows.Forms.ComboBox cboDiverPressure;
		private System.Windows.Forms.Label lblTemperature;
		private System.Windows.Forms.ComboBox cboTemperature;
		private System.Windows.Forms.Label lblBarometricPressure;
		private System.Windows.Forms.ComboBox cboBarometricPressure;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmUnits(string language)
		{
			// The wait cursor covers the layout and language loading; the finally block restores
			// it even if either throws.
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				checkScreenSize();
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				// An empty or null language keeps the resource texts from InitializeComponent.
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

		/// <summary>
		/// Each combo box lists the units of its category and starts on the current selection.
		/// </summary>
		private void frmUnits_Load(object sender, System.EventArgs e)
		{
			ApplicationUnitController aucController = ApplicationUnitController.GetInstance();
			ApplicationUnitSelections ausCurrent = aucController.CurrentApplicationUnits;

			BindUnits(cboLength, aucController.LengthUnits, ausCurrent.LengthUnit);
			BindUnits(cboDiverPressure, aucController.DiverPressureUnits, ausCurrent.DiverPressureUnit);
			BindUnits(cboTemperature, aucController.TemperatureUnits, ausCurrent.TemperatureUnit);
			BindUnits(cboBarometricPressure, aucController.BarometricPressureUnits, ausCurrent.BarometricPressureUnit);
		}

		private void BindUnits(ComboBox cboUnits, ApplicationUnitCollectionInOneCategory aucUnits, ApplicationUnit auCurrent)
		{
			cboUnits.DataSource = aucUnits.AllUnits;
			cboUnits.DisplayMember = aucUnits.DisplayMemberInDataTable;
			cboUnits.ValueMember = aucUnits.ValueMemberInDataTable;
			// Set last because the UnitID is matched against the ValueMember values, which exist
			// only after DataSource and ValueMember are set.
			cboUnits.SelectedValue = auCurrent.UnitID;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The four IDs go in the order length, diver pressure, temperature, barometric
				// pressure; a list with no selection makes its cast throw, which the catch shows
				// as an error.
				ApplicationUnitController.GetInstance().SaveApplicationUnits((int)cboLength.SelectedValue,
					(int)cboDiverPressure.SelectedValue,
					(int)cboTemperature.SelectedValue,
					(int)cboBarometricPressure.SelectedValue);
				// Reached only when saving did not throw, so a failed save leaves the form open.
				this.Close();
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUnits));
			this.lblLength = new System.Windows.Forms.Label();
			this.cboLength = new System.Windows.Forms.ComboBox();
			this.lblDiverPressure = new System.Windows.Forms.Label();
			this.cboDiverPressure = new System.Windows.Forms.ComboBox();
			this.lblTemperature = new System.Windows.Forms.Label();
			this.cboTemperature = new System.Windows.Forms.ComboBox();
			this.lblBarometricPressure = new System.Windows.Forms.Label();
			this.cboBarometricPressure = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLength
			// 
			resources.ApplyResources(this.lblLength, "lblLength");
			this.lblLength.Name = "lblLength";
			// 
			// cboLength
			// 
			resources.ApplyResources(this.cboLength, "cboLength");
			this.cboLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLength.Name = "cboLength";
			// 
			// lblDiverPressure
			// 
			resources.ApplyResources(this.lblDiverPressure, "lblDiverPressure");
			this.lblDiverPressure.Name = "lblDiverPressure";
			// 
			// cboDiverPressure
			// 
			resources.ApplyResources(this.cboDiverPressure, "cboDiverPressure");
			this.cboDiverPressure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDiverPressure.Name = "cboDiverPressure";
			// 
			// lblTemperature
			// 
			resources.ApplyResources(this.lblTemperature, "lblTemperature");
			this.lblTemperature.Name = "lblTemperature";
			// 
			// cboTemperature
			// 
			resources.ApplyResources(this.cboTemperature, "cboTemperature");
			this.cboTemperature.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTemperature.Name = "cboTemperature";
			// 
			// lblBarometricPressure
			// 
			resources.ApplyResources(this.lblBarometricPressure, "lblBarometricPressure");
			this.lblBarometricPressure.Name = "lblBarometricPressure";
			// 
			// cboBarometricPressure
			// 
			resources.ApplyResources(this.cboBarometricPressure, "cboBarometricPressure");
			this.cboBarometricPressure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBarometricPressure.Name = "cboBarometricPressure";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmUnits
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblLength);
			this.Controls.Add(this.cboLength);
			this.Controls.Add(this.lblDiverPressure);
			this.Controls.Add(this.cboDiverPressure);
			this.Controls.Add(this.lblTemperature);
			this.Controls.Add(this.cboTemperature);
			this.Controls.Add(this.lblBarometricPressure);
			this.Controls.Add(this.cboBarometricPressure);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MinimizeBox = false;
			this.Name = "frmUnits";
			this.Load += new System.EventHandler(this.frmUnits_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
