/*
 * Edits the note of one monitoring point and the date and time stored with it. On load, the text
 * box is filled from the point's note and the pickers from its field-notes action. When the note
 * is blank, a one-second timer instead advances a copy of the project time and writes it into both
 * pickers, until the allow-changes box is checked. Saving, or answering yes when closing with
 * changes, writes the trimmed text, the combined date and time and a status flag into the action's
 * note parameter and into the point. It then refreshes the current field work plan.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DiverPocket.BL;
using Action = DiverPocket.BL.Action;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Form to edit the field notes of a monitoring point.
	/// </summary>
	public class FormNotes : UII
	{
        private FieldWorkPlanMonitoringPoint m_currentMonitoringPoint;
        /// <summary>
        /// Project clock shown while the note is blank: read from ProjectController, then advanced
        /// one second per timer tick by RefreshTime.
        /// </summary>
        private DateTime m_projectTime;
        
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelMonitoringPoint;
        private TextBox textBoxNotes;
		private DateTimePicker dateTimePickerTime;
		private DateTimePicker dateTimePickerDate;
		private Button buttonSave;
        private Label labelMP;
        private Timer timer1;
        
        private CheckBox checkBoxAllowChanges;        
        
		public FormNotes(FieldWorkPlanMonitoringPoint mp, string language)
		{
			this.InitializeComponent();
			m_currentMonitoringPoint = mp;
            // The language is applied only when a non-empty string is given; null or "" keeps the
            // designer texts.
            if (language != "" && language != null)
                this.updateLanguage(language);
		}
		
        private void textBoxMonitoringPoint_EnabledChanged(object sender, EventArgs e)
		{
		}
		
		private void FormNotes_Load(object sender, EventArgs e)
		{
            // The timer stays off unless the note turns out blank, so stored action times are not
            // overwritten by the running clock.
            timer1.Enabled = false;
             Action action = m_currentMonitoringPoint.GetActionByActionName(FieldWorkPlanAction.FieldNotes) as Action;
            if(action != null)
            {
                 this.dateTimePickerDate.Value = action.ActionDateTime;
                 this.dateTimePickerTime.Value = action.ActionDateTime;
            }
            else
                this.m_projectTime = ProjectController.GetInstance().GetProjectTime();
              
            this.labelMP.Text = m_currentMonitoringPoint.MonitoringPoint;
            this.textBoxNotes.Text = m_currentMonitoringPoint.Note;
            // A blank note means nothing is saved yet, so Save waits for text and the pickers
            // follow the live project time instead.
            if (this.textBoxNotes.Text.Trim().Equals(string.Empty))
            {
                this.buttonSave.Enabled = false;
                m_projectTime = ProjectController.GetInstance().GetProjectTime();
                timer1.Enabled = true;
            }
            dateTimePickerDate.Format = DateTimePickerFormat.Custom;
            dateTimePickerDate.CustomFormat = "dd/MMM/yyyy";
            DateTimePickerFormat valueFormat = dateTimePickerDate.Format;
            dateTimePickerTime.Format = DateTimePickerFormat.Custom;
            dateTimePickerTime.CustomFormat = "HH:mm:ss";
            dateTimePickerTime.Format = dateTimePickerTime.Format;
            // Enables the pickers only when allow-changes is checked, so they start read-only
            // unless that box is already set.
            CheckStateChanged();
		}
		
        private void textBoxNotes_TextChanged(object sender, EventArgs e)
        {
            // Save is enabled once any non-blank text appears but is never disabled again here,
            // even if the text is cleared afterwards.
            if (!this.textBoxNotes.Text.Trim().Equals(string.Empty))
                buttonSave.Enabled = true;
        }

		private void buttonSave_Click(object sender, EventArgs e)
		{
            UpdateParametersValue(false);
		}
		
        private void dateTimePickerDate_ValueChanged(object sender, EventArgs e)
        {
        }
        
        #region checkChanges
        
        /// <summary>
        /// Returns true only when a field-notes action exists and its stored note (trimmed) or its
        /// date and time differ from what the form now shows. With no action it returns false, so
        /// closing asks nothing.
        /// </summary>
        private bool AreParametersValueChanged()
        {
            bool yes = false;
            string valueNote = this.textBoxNotes.Text.Trim();
            DateTime time = FieldWorkPlanController.GetDateTimeFromDateTimePicker(this.dateTimePickerDate, this.dateTimePickerTime);
            Action action = m_currentMonitoringPoint.GetActionByActionName(FieldWorkPlanAction.FieldNotes) as Action;

            if (action != null)
            {
                ActionParameter parameter = action.GetActionParameterByParameterName(ActionParameterName.Note) as ActionParameter;
                string theValue = parameter.ParameterValue.Trim();
                DateTime timeAction = action.ActionDateTime;
                if (!theValue.Equals(valueNote) || !timeAction.Equals(time))
                {
                    yes = true;
                }
            }
            return yes;
        }
        #endregion
        
        private void FormNotes_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The timer is stopped first so the picker values being compared and possibly saved
            // stop moving while the question is shown.
            timer1.Enabled = false;
            if (this.AreParametersValueChanged())
            {
                DialogResult result = MessageBox.Show(AppStrings.appFWPAskSaveOrNot, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    // Passes true so the method does not call Close again while the form is
                    // already closing.
                    this.UpdateParametersValue(true);
                }
            }
        }

		/// <summary>
		/// Actualiza los valores de los parametros
		/// </summary>
        /// <param name="fromClosing">if was called from the closing event</param>
        private void UpdateParametersValue(bool fromClosing)
		{
			Action action = m_currentMonitoringPoint.GetActionByActionName(AppStrings.appFWPAcionFieldNotes) as Action;
            if (action != null)
            {
                ActionParameter parameter = action.GetActionParameterByParameterName(ActionParameterName.Note) as ActionParameter;
                if (parameter != null)
                {
                    parameter.ParameterValue = this.textBoxNotes.Text.Trim();

                    m_currentMonitoringPoint.Note = parameter.ParameterValue;
                    DateTime localTime;
                    DateTime dateTime = this.dateTimePickerDate.Value;
                    // Takes year, month and day from the date picker and hour, minute and second
                    // from the time picker. For example, a time value of 14:07:33.250 contributes
                    // 14:07:33, because milliseconds are dropped.
                    localTime = new DateTime(dateTime.Year, dateTimePickerDate.Value.Month, dateTimePickerDate.Value.Day,                                     
                                    dateTimePickerTime.Value.Hour,
                                    dateTimePickerTime.Value.Minute,
                                    dateTimePickerTime.Value.Second
                                    );
                    parameter.TakenTime = localTime;
                    // The action's time is kept equal to the parameter's taken time, which is what
                    // AreParametersValueChanged later compares against.
                    action.ActionDateTime = parameter.TakenTime;
                 
                    // Status is true only for a non-blank note, so clearing the text and saving
                    // marks the parameter as not taken.
                    if (this.textBoxNotes.Text.Trim().Equals(string.Empty))
                    {
                        parameter.Status = false;
                   }
                    else
                        parameter.Status = true;
                 }
            }
            // Runs even when no action or parameter was found, so the plan is refreshed on every
            // save.
            FieldWorkPlanController.Instance().RefreshCurrentFieldWorkPlan();
            // Closing from here raises the Closing event, which compares the form again against
            // the values just stored.
            if(!fromClosing)
             this.Close();
		}
        

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.RefreshTime();
        }
        /// <summary>
        /// Advances the project time by one second and shows it in the time controls
        /// </summary>
        private void RefreshTime()
        {
            // Each tick of the 1000 ms timer adds one second, so the pickers follow the project
            // clock rather than the device clock.
            m_projectTime = m_projectTime.AddSeconds(1);
            dateTimePickerDate.Value = m_projectTime;
            dateTimePickerTime.Value = m_projectTime;
        }

        private void checkBoxAllowChanges_CheckStateChanged(object sender, EventArgs e)
        {
            this.CheckStateChanged();
            // Checking the box freezes the clock so manual picker edits are not overwritten on the
            // next tick. Unchecking it restarts the clock from a fresh project time, but only
            // while the note is still blank.
            if (this.checkBoxAllowChanges.Checked)
                timer1.Enabled = false;
            else
                if (this.textBoxNotes.Text.Trim().Equals(string.Empty))
                {
                    m_projectTime = ProjectController.GetInstance().GetProjectTime();
                    timer1.Enabled = true;
                }
        }
        private void CheckStateChanged()
        {
            this.dateTimePickerTime.Enabled = this.checkBoxAllowChanges.Checked;
            this.dateTimePickerDate.Enabled = this.checkBoxAllowChanges.Checked;
        }
        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's component container is disposed here; the controls are left to
			// the base class.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        /// <summary>
        /// Required method for Designer support - do not modify
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNotes));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelMonitoringPoint = new System.Windows.Forms.Label();
            this.textBoxNotes = new System.Windows.Forms.TextBox();
            this.dateTimePickerTime = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerDate = new System.Windows.Forms.DateTimePicker();
            this.buttonSave = new System.Windows.Forms.Button();
            this.labelMP = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer();
            this.checkBoxAllowChanges = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelMonitoringPoint
            // 
            resources.ApplyResources(this.labelMonitoringPoint, "labelMonitoringPoint");
            this.labelMonitoringPoint.Name = "labelMonitoringPoint";
            // 
            // textBoxNotes
            // 
            resources.ApplyResources(this.textBoxNotes, "textBoxNotes");
            this.textBoxNotes.Name = "textBoxNotes";
            this.textBoxNotes.TextChanged += new System.EventHandler(this.textBoxNotes_TextChanged);
            // 
            // dateTimePickerTime
            // 
            this.dateTimePickerTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dateTimePickerTime, "dateTimePickerTime");
            this.dateTimePickerTime.Name = "dateTimePickerTime";
            this.dateTimePickerTime.ShowUpDown = true;
            // 
            // dateTimePickerDate
            // 
            this.dateTimePickerDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.dateTimePickerDate, "dateTimePickerDate");
            this.dateTimePickerDate.Name = "dateTimePickerDate";
            this.dateTimePickerDate.ShowUpDown = true;
            this.dateTimePickerDate.ValueChanged += new System.EventHandler(this.dateTimePickerDate_ValueChanged);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // labelMP
            // 
            resources.ApplyResources(this.labelMP, "labelMP");
            this.labelMP.Name = "labelMP";
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // checkBoxAllowChanges
            // 
            resources.ApplyResources(this.checkBoxAllowChanges, "checkBoxAllowChanges");
            this.checkBoxAllowChanges.Name = "checkBoxAllowChanges";
            this.checkBoxAllowChanges.CheckStateChanged += new System.EventHandler(this.checkBoxAllowChanges_CheckStateChanged);
            // 
            // FormNotes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxAllowChanges);
            this.Controls.Add(this.labelMP);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.dateTimePickerTime);
            this.Controls.Add(this.dateTimePickerDate);
            this.Controls.Add(this.textBoxNotes);
            this.Controls.Add(this.labelMonitoringPoint);
            this.Menu = this.mainMenu1;
            this.Name = "FormNotes";
            this.Load += new System.EventHandler(this.FormNotes_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormNotes_Closing);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
