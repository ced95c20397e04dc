/*
 * Lets the user compare a logger's actual pressure reading with a manual measurement, cable length
 * and barometric pressure. On construction the shared controller reads the actual values and the
 * form looks up the controller's monitoring point in the field work plan; when found and ZigBee is
 * not in use, the manual and barometric boxes are filled from the plan and locked. Calculate and
 * Save both run Validate first, then pass the three typed numbers plus the displayed actual value
 * to the controller, so the three-decimal label text is what gets used.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Telnetia.Exceptions.Gui;
using Telnetia.Exceptions.BL;
using DiverPocket.BL;

namespace DiverPocket.Gui
{
    public class frmManualMeasurement : UII
    {
        private ManualMeasurementController manualMeasurementController;
        /// <summary>
        /// Null when the field work plan has no point with the controller's monitoring point name,
        /// which leaves both input boxes editable.
        /// </summary>
        private FieldWorkPlanMonitoringPoint m_currentMonitoringPoint = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mnuDummy;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanelManualMeasurement;
        private System.Windows.Forms.Label lblManualMeasurementUnit;
        private System.Windows.Forms.Label lblBarometerUnit;
        private System.Windows.Forms.Label lblDifferenceValue;
        private System.Windows.Forms.Label lblActualValueValue;
        private System.Windows.Forms.Label lblCableLengthUnit;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblDifferenceUnit;
        private System.Windows.Forms.TextBox tbBarometer;
        private System.Windows.Forms.TextBox tbCableLength;
        private System.Windows.Forms.Label lblDifference;
        private System.Windows.Forms.Label lblActualValueUnit;
        private System.Windows.Forms.TextBox tbManualMesurement;
        private System.Windows.Forms.Label lblManualMeasurement;
        private System.Windows.Forms.Label lblActualValue;
        private System.Windows.Forms.Label lblBarometer;
        private System.Windows.Forms.Label lblCableLength;

        public frmManualMeasurement(string language)
        {
            checkScreenSize();
            InitializeComponent();
            manualMeasurementController = DiverPocket.BL.ManualMeasurementController.GetInstance();
            PopulateData();
            // The language is applied only for a non-empty, non-null string; otherwise the texts
            // set by InitializeComponent stay.
            if ((language != "") && (language != null)) updateLanguage(language);
        }

        /// <summary>
        /// Populate manual measurement from formworkplan if exists
        /// </summary>
        private void PopulateData()
        {
            try
            {
                // Any failure from here on skips all the label filling below and is reported
                // through the matching catch.
                manualMeasurementController.ReadActualValues();
                m_currentMonitoringPoint = FieldWorkPlanController.Instance().GetMonitoringPointByName(manualMeasurementController.MonitoringPoint) as FieldWorkPlanMonitoringPoint;
                if ((m_currentMonitoringPoint != null) && !ZigBeeController.GetInstance().IsZigBeeInUse())
                {
                    // PopulateFromFieldWorkPlan clears both boxes first, so a plan without a
                    // manual measurement action leaves them empty yet still disabled.
                    PopulateFromFieldWorkPlan(m_currentMonitoringPoint);
                    tbManualMesurement.Enabled = false;
                    tbBarometer.Enabled = false;
                }

                // F3 keeps three decimals, so a reading of 1013.2504 shows as "1013.250", and that
                // rounded text is later parsed back by Calculate and Save.
                lblActualValueValue.Text = manualMeasurementController.ActualValueAbsolutePressureValue.ToString("F3");
                lblActualValueUnit.Text = manualMeasurementController.ActualValueAbsolutePressureUnit;
                lblCableLengthUnit.Text = manualMeasurementController.LengthUnit.GuiName;
                lblManualMeasurementUnit.Text = manualMeasurementController.LengthUnit.GuiName;
                // The difference is in the same unit as the actual value, so it copies that label
                // rather than asking the controller.
                lblDifferenceUnit.Text = lblActualValueUnit.Text;
                lblBarometerUnit.Text = manualMeasurementController.BarometricPressureUnit.GuiName;
            }
            catch (CommunicationException exComm)
            {
                ResourceManagerWrapper.ShowCommunicationError(exComm.Message);
            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
        }


        /// <summary>
        /// Saves the manual measurement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (Validate())
            {
                // The actual value comes from the label text, not the controller, so the saved
                // figure carries the three-decimal rounding. Disabling Save afterwards allows one
                // save per opening of the form, while Calculate stays available.
                manualMeasurementController.Save(Convert.ToDecimal(tbCableLength.Text), Convert.ToDecimal(tbBarometer.Text), Convert.ToDecimal(tbManualMesurement.Text), Convert.ToDecimal(lblActualValueValue.Text));
                btnSave.Enabled = false;
            }
        }

        /// <summary>
        /// Calculates the difference between the actual value and manual measurement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                if (Validate())
                {
                    // Inputs are converted to double here but to decimal in Save; the returned
                    // difference is shown with three decimals, so 0.12345 becomes "0.123".
                    lblDifferenceValue.Text = manualMeasurementController.Caculate(Convert.ToDouble(tbCableLength.Text), Convert.ToDouble(tbBarometer.Text), Convert.ToDouble(tbManualMesurement.Text), Convert.ToDouble(lblActualValueValue.Text)).ToString("F3");
                }
            }
            catch (CustomBLExpcetion exCustom)
            {
                // Business-rule errors from the controller get the custom error box, anything else
                // the common one.
                ResourceManagerWrapper.ShowCustomError(exCustom.Message);
            }
            catch (Exception exception)
            {
                ResourceManagerWrapper.ShowCommonError(exception.Message);
            }
        }

        /// <summary>
        /// Checks the boxes in the order cable length, barometer, manual measurement and stops at
        /// the first that Utility.IsDecimal rejects, showing one message and moving focus there;
        /// for example "abc" in the barometer box reports that box even if the manual one is also
        /// bad.
        /// </summary>
        private bool Validate()
        {
            string msg = DiverPocket.BL.AppStrings.appMsgManualMeasurementInvalidDecimal;

            if (!Utility.IsDecimal(this.tbCableLength.Text))
            {
                MessageBox.Show(msg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                tbCableLength.Focus();
                return false;
            }

            if (!Utility.IsDecimal(this.tbBarometer.Text))
            {
                MessageBox.Show(msg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                tbBarometer.Focus();
                return false;
            }

            if (!Utility.IsDecimal(this.tbManualMesurement.Text))
            {
                MessageBox.Show(msg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                tbManualMesurement.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Populate manual measurement from formworkplan if exists
        /// </summary>
        /// <param name="mp"></param>
        private void PopulateFromFieldWorkPlan(FieldWorkPlanMonitoringPoint mp)
        {
            // Both boxes are cleared first so they end up empty when the plan holds no manual
            // measurement action.
            tbManualMesurement.Text = string.Empty;
            tbBarometer.Text = string.Empty;
            DiverPocket.BL.Action action = mp.GetActionByActionName(AppStrings.appFWPActionMaualMeasurement) as DiverPocket.BL.Action;
            if (action != null)
            {
                string value_manual = String.Empty;
                string value_barometric = String.Empty;
                string unit_manual = string.Empty;
                string unit_barometric = string.Empty;
                ActionParameter manualMeasurementParam = action.GetActionParameterByParameterName(ActionParameterName.ManualMeasurement) as ActionParameter;
                value_manual = manualMeasurementParam.ParameterValue;
                unit_manual = manualMeasurementParam.ParamterUnit;

                ActionParameter barometricParam = action.GetActionParameterByParameterName(ActionParameterName.Barometric) as ActionParameter;
                value_barometric = barometricParam.ParameterValue;
                unit_barometric = barometricParam.ParamterUnit;

                // Blank or whitespace values are kept as they are; anything else is parsed as a
                // double and converted from the unit stored in the plan to the application's
                // length unit, so the box shows the number in the application's unit rather than
                // the plan's.
                if (!value_manual.Trim().Equals(string.Empty))
                {
                    double value = Convert.ToDouble(value_manual);
                    ValueUnit valueUnit = new ValueUnit(value, unit_manual);
                    ValueUnit retunValue = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(valueUnit, ParameterType.Length);
                    value_manual = retunValue.Value.ToString();
                }
                if (!value_barometric.Trim().Equals(string.Empty))
                {
                    double value = Convert.ToDouble(value_barometric);
                    ValueUnit valueUnit = new ValueUnit(value, unit_barometric);
                    // The barometric value goes through the same conversion, but as
                    // ParameterType.BarometricPressure.
                    ValueUnit retunValue = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(valueUnit, ParameterType.BarometricPressure);
                    value_barometric = retunValue.Value.ToString();
                }

                tbManualMesurement.Text = value_manual;
                tbBarometer.Text = value_barometric;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; base.Dispose handles the controls
            // added to the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds every control with layout and text from the form's resources and wires only the
        /// Calculate and Save click handlers; no Load handler is attached, so all data loading
        /// happens in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmManualMeasurement));
            this.mnuDummy = new System.Windows.Forms.MainMenu();
            this.inputPanelManualMeasurement = new Microsoft.WindowsCE.Forms.InputPanel();
            this.lblManualMeasurementUnit = new System.Windows.Forms.Label();
            this.lblBarometerUnit = new System.Windows.Forms.Label();
            this.lblDifferenceValue = new System.Windows.Forms.Label();
            this.lblActualValueValue = new System.Windows.Forms.Label();
            this.lblCableLengthUnit = new System.Windows.Forms.Label();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblDifferenceUnit = new System.Windows.Forms.Label();
            this.tbBarometer = new System.Windows.Forms.TextBox();
            this.tbCableLength = new System.Windows.Forms.TextBox();
            this.lblDifference = new System.Windows.Forms.Label();
            this.lblActualValueUnit = new System.Windows.Forms.Label();
            this.tbManualMesurement = new System.Windows.Forms.TextBox();
            this.lblManualMeasurement = new System.Windows.Forms.Label();
            this.lblActualValue = new System.Windows.Forms.Label();
            this.lblBarometer = new System.Windows.Forms.Label();
            this.lblCableLength = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblManualMeasurementUnit
            // 
            resources.ApplyResources(this.lblManualMeasurementUnit, "lblManualMeasurementUnit");
            this.lblManualMeasurementUnit.Name = "lblManualMeasurementUnit";
            // 
            // lblBarometerUnit
            // 
            resources.ApplyResources(this.lblBarometerUnit, "lblBarometerUnit");
            this.lblBarometerUnit.Name = "lblBarometerUnit";
            // 
            // lblDifferenceValue
            // 
            resources.ApplyResources(this.lblDifferenceValue, "lblDifferenceValue");
            this.lblDifferenceValue.Name = "lblDifferenceValue";
            // 
            // lblActualValueValue
            // 
            resources.ApplyResources(this.lblActualValueValue, "lblActualValueValue");
            this.lblActualValueValue.Name = "lblActualValueValue";
            // 
            // lblCableLengthUnit
            // 
            resources.ApplyResources(this.lblCableLengthUnit, "lblCableLengthUnit");
            this.lblCableLengthUnit.Name = "lblCableLengthUnit";
            // 
            // btnCalculate
            // 
            resources.ApplyResources(this.btnCalculate, "btnCalculate");
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblDifferenceUnit
            // 
            resources.ApplyResources(this.lblDifferenceUnit, "lblDifferenceUnit");
            this.lblDifferenceUnit.Name = "lblDifferenceUnit";
            // 
            // tbBarometer
            // 
            resources.ApplyResources(this.tbBarometer, "tbBarometer");
            this.tbBarometer.Name = "tbBarometer";
            // 
            // tbCableLength
            // 
            resources.ApplyResources(this.tbCableLength, "tbCableLength");
            this.tbCableLength.Name = "tbCableLength";
            // 
            // lblDifference
            // 
            resources.ApplyResources(this.lblDifference, "lblDifference");
            this.lblDifference.Name = "lblDifference";
            // 
            // lblActualValueUnit
            // 
            resources.ApplyResources(this.lblActualValueUnit, "lblActualValueUnit");
            this.lblActualValueUnit.Name = "lblActualValueUnit";
            // 
            // tbManualMesurement
            // 
            resources.ApplyResources(this.tbManualMesurement, "tbManualMesurement");
            this.tbManualMesurement.Name = "tbManualMesurement";
            // 
            // lblManualMeasurement
            // 
            resources.ApplyResources(this.lblManualMeasurement, "lblManualMeasurement");
            this.lblManualMeasurement.Name = "lblManualMeasurement";
            // 
            // lblActualValue
            // 
            resources.ApplyResources(this.lblActualValue, "lblActualValue");
            this.lblActualValue.Name = "lblActualValue";
            // 
            // lblBarometer
            // 
            resources.ApplyResources(this.lblBarometer, "lblBarometer");
            this.lblBarometer.Name = "lblBarometer";
            // 
            // lblCableLength
            // 
            resources.ApplyResources(this.lblCableLength, "lblCableLength");
            this.lblCableLength.Name = "lblCableLength";
            // 
            // frmManualMeasurement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblManualMeasurementUnit);
            this.Controls.Add(this.lblBarometerUnit);
            this.Controls.Add(this.lblDifferenceValue);
            this.Controls.Add(this.lblActualValueValue);
            this.Controls.Add(this.lblCableLengthUnit);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblDifferenceUnit);
            this.Controls.Add(this.tbBarometer);
            this.Controls.Add(this.tbCableLength);
            this.Controls.Add(this.lblDifference);
            this.Controls.Add(this.lblActualValueUnit);
            this.Controls.Add(this.tbManualMesurement);
            this.Controls.Add(this.lblManualMeasurement);
            this.Controls.Add(this.lblActualValue);
            this.Controls.Add(this.lblBarometer);
            this.Controls.Add(this.lblCableLength);
            this.Menu = this.mnuDummy;
            this.MinimizeBox = false;
            this.Name = "frmManualMeasurement";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
