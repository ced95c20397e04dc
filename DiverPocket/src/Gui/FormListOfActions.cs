/*
 * Builds a two-column list for the location that the FieldWorkPlanController has selected, with
 * one row per visible action of each monitoring point and the action's status choosing the row's
 * image. Load stores the location and fills the list. Opening a row, by button or by item
 * activation, acts on the row's action text. Diver data only sets a flag on the controller and
 * closes the list; manual measurement, actual data and field notes open as modal dialogs, after
 * which the list is rebuilt and the controller's plan refreshed.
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
	/// Lists the monitoring points and actions of the selected location with their status, and
	/// opens the form of the chosen action.
	/// </summary>
	public class FormListOfActions : UII
	{
        /// <summary>
        /// Read at Load and used by every later refill; when it is null the list stays empty.
        /// </summary>
        private FieldWorkPlanLocation m_location;
        /// <summary>
        /// Passed on to each dialog opened from the list so that it shows in the same language.
        /// </summary>
        private string m_language;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Label labelLocation;
		private Label labelLocationName;
		private ListView listViewActions;
		private ColumnHeader columnHeaderMonitoringPoint;
		private ColumnHeader columnHeaderAction;
		private ImageList imageListStatus;
		private Button buttonOpen;

		public FormListOfActions(string language)
		{
			this.InitializeComponent();
            m_language = language;
            // A null or empty language keeps the texts from the resources.
            if (language != "" && language != null)
                this.updateLanguage(language);
		}

		private void FormListOfActions_Load(object sender, EventArgs e)
		{
            m_location = FieldWorkPlanController.Instance().GetSelectedLocation();
            if (m_location != null)
            {
                this.labelLocationName.Text = m_location.LocationName;
            }
            this.PopulateActions();
		}

        /// <summary>
        /// Fills the list with one row per visible action of each monitoring point, the status of
        /// the action as its image. The Diver data action has a second row for its actual data.
        /// </summary>
        private void PopulateActions()
        {
            this.listViewActions.Items.Clear();
            if (m_location == null)
            {
                return;
            }
            // The status is refreshed before the actions are read, so each row's image matches the
            // current state of its action.
            m_location.RefreshStatus();
            for (int i = 0; i < m_location.MonitoringPointList.Count; i++)
            {
                FieldWorkPlanMonitoringPoint mp = m_location.MonitoringPointList[i] as FieldWorkPlanMonitoringPoint;
                for (int j = 0; j < mp.Actions.Count; j++)
                {
                    Action action = mp.Actions[j] as Action;
                    if (action.Visible)
                    {
                        this.AddActionItem(mp, action.ActionName, action.Status);
                        // The extra row gets the actual data label but the Diver data action's
                        // status, and OpenAction tells the two rows apart only by that label text.
                        if (action.ActionName.Equals(FieldWorkPlanAction.DiverData))
                        {
                            this.AddActionItem(mp, AppStrings.appFWPActionActualData, action.Status);
                        }
                    }
                }
            }
        }

        private void AddActionItem(FieldWorkPlanMonitoringPoint mp, string actionName, int status)
        {
            ListViewItem item = new ListViewItem(mp.MonitoringPoint);
            item.SubItems.Add(actionName);
            // The status is used as an index into imageListStatus, which holds four images (0 to
            // 3).
            item.ImageIndex = status;
            // Keeps the monitoring point object on the row, because the field notes form is built
            // from it.
            item.Tag = mp;
            this.listViewActions.Items.Add(item);
        }

		private void buttonOpen_Click(object sender, EventArgs e)
		{
            this.OpenAction();
		}

		private void listViewActions_ItemActivate(object sender, EventArgs e)
		{
            this.OpenAction();
		}

        /// <summary>
        /// Opens the form of the selected row. Diver data closes the list so that the main form
        /// shows the logger tab; after the other forms the plan is saved and the list refreshed.
        /// </summary>
        private void OpenAction()
        {
            // No selected row, or several, opens nothing.
            if (this.listViewActions.SelectedIndices.Count != 1)
            {
                return;
            }
            ListViewItem item = this.listViewActions.Items[this.listViewActions.SelectedIndices[0]];
            FieldWorkPlanMonitoringPoint mp = item.Tag as FieldWorkPlanMonitoringPoint;
            // The action is recognised by the text of its second column, so the names compared
            // below must match what AddActionItem wrote.
            string actionName = item.SubItems[1].Text;

            if (actionName.Equals(FieldWorkPlanAction.DiverData))
            {
                // Only the flag is set and the list closed, and the refresh at the end is skipped
                // because the list is closing.
                FieldWorkPlanController.Instance().ClickedDiverData = true;
                this.Close();
                return;
            }
            try
            {
                if (actionName.Equals(FieldWorkPlanAction.ManualMeasurement))
                {
                    frmManualMeasurement manualMeasurement = new frmManualMeasurement(m_language);
                    manualMeasurement.ShowDialog();
                    manualMeasurement.Dispose();
                }
                else if (actionName.Equals(AppStrings.appFWPActionActualData))
                {
                    // The frmActualData constructor already reads the logger, so a communication
                    // error there lands in the catch below and no dialog is shown.
                    frmActualData actualData = new frmActualData(m_language);
                    actualData.ShowDialog();
                    actualData.Dispose();
                }
                else if (actionName.Equals(FieldWorkPlanAction.FieldNotes))
                {
                    FormNotes notes = new FormNotes(mp, m_language);
                    notes.ShowDialog();
                    notes.Dispose();
                }
            }
            catch (Telnetia.Exceptions.BL.CommunicationException cex)
            {
                ResourceManagerWrapper.ShowCommunicationError(cex.Message);
            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
            // Also reached after an error or an action name that matches none of the branches, so
            // the statuses are reread once any dialog has closed.
            this.PopulateActions();
            FieldWorkPlanController.Instance().RefreshCurrentFieldWorkPlan();
        }

        #region Windows Forms Designer generated code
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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormListOfActions));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelLocationName = new System.Windows.Forms.Label();
            this.listViewActions = new System.Windows.Forms.ListView();
            this.columnHeaderMonitoringPoint = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAction = new System.Windows.Forms.ColumnHeader();
            this.imageListStatus = new System.Windows.Forms.ImageList();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelLocation
            // 
            resources.ApplyResources(this.labelLocation, "labelLocation");
            this.labelLocation.Name = "labelLocation";
            // 
            // labelLocationName
            // 
            resources.ApplyResources(this.labelLocationName, "labelLocationName");
            this.labelLocationName.Name = "labelLocationName";
            // 
            // listViewActions
            // 
            this.listViewActions.Columns.Add(this.columnHeaderMonitoringPoint);
            this.listViewActions.Columns.Add(this.columnHeaderAction);
            this.listViewActions.FullRowSelect = true;
            resources.ApplyResources(this.listViewActions, "listViewActions");
            this.listViewActions.Name = "listViewActions";
            this.listViewActions.SmallImageList = this.imageListStatus;
            this.listViewActions.View = System.Windows.Forms.View.Details;
            this.listViewActions.ItemActivate += new System.EventHandler(this.listViewActions_ItemActivate);
            // 
            // columnHeaderMonitoringPoint
            // 
            resources.ApplyResources(this.columnHeaderMonitoringPoint, "columnHeaderMonitoringPoint");
            // 
            // columnHeaderAction
            // 
            resources.ApplyResources(this.columnHeaderAction, "columnHeaderAction");
            // 
            // imageListStatus
            // 
            this.imageListStatus.Images.Clear();
            this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            // 
            // buttonOpen
            // 
            resources.ApplyResources(this.buttonOpen, "buttonOpen");
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // FormListOfActions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.listViewActions);
            this.Controls.Add(this.labelLocationName);
            this.Controls.Add(this.labelLocation);
            this.Menu = this.mainMenu1;
            this.Name = "FormListOfActions";
            this.Load += new System.EventHandler(this.FormListOfActions_Load);
            this.ResumeLayout(false);

        }
        #endregion
	}
}
