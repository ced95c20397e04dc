/*
 * Shows the logger pressure ranges for a connected diver and records the one the user picks. On
 * Load the form takes the shared IncompleteDataController and flags that data was asked for. It
 * then fills a checkbox list from GetDiverInformation, merging adjacent rows with the same range
 * and unit into one entry that lists their part numbers, and shows the location, the logger type
 * name and the text read from the diver. Select writes the checked entry's range and unit into the
 * controller's CurrentRequestData and clears the cancel flag before closing; Cancel, or any
 * failure while loading, sets that flag and closes. ReConstuctTable and its two helpers build a
 * wider table from the same kind of rows, with one row per divertypepartno_id.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using UnitConverter = Telnetia.Ms.Units.UnitConverter;


namespace DiverPocket.BL
{
    /// <summary>
    /// Overrides the AddDGTBCSoDictionary hook of UII to register this form's grid columns.
    /// </summary>
    public class FormAskForUser : UII
    {
        #region declarations

        private const int COL_PRESSURE = 2;
        private const int COL_PRESSURE_UNIT = 3;
        private const int COL_CONDUCTIVITY = 4;
        private const int COL_CONDUCTIVITY_UNIT = 5;
        #endregion
        #region Variables
        /// <summary>
        /// Assigned only in FormAskForUser_Load, so PopulateForm and the button handlers rely on
        /// Load having run first.
        /// </summary>
        private IncompleteDataController m_incompleteDataController;
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.DataGrid dgdData;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPartno;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnLoggerTypeName;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnRange;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnUnit;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnConductivity;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnConductivityUnit;
        private System.Windows.Forms.Label labelInformationOnDiver;
        private System.Windows.Forms.Label labelOriginalValueReadFromDiver;
        private System.Windows.Forms.ListView lviDataLogger;
        private System.Windows.Forms.ColumnHeader chDataSelect;
        private System.Windows.Forms.ColumnHeader partno;
        private System.Windows.Forms.ColumnHeader PressureRange;
        private System.Windows.Forms.ColumnHeader PressureRangeUnit;
        private System.Windows.Forms.Label labelDiverType;
        private System.Windows.Forms.Label labelLocation;
        #endregion

        #region CTOR
        /// <summary>
        /// InitializeComponent must run first so the grid column objects exist before they are
        /// registered; a language is applied only when it is neither null nor empty, otherwise the
        /// designer resources stay as loaded.
        /// </summary>
        public FormAskForUser(string language)
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.AddDGTBCSoDictionary();
            if (language != string.Empty && language != null)
            {
                this.updateLanguage(language);
            }

        }

        #endregion
        #region Methods
        private void FormAskForUser_Load(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                m_incompleteDataController = IncompleteDataController.GetInstance();
                // AskedForData is set before populating, so it stays true even if PopulateForm
                // then fails.
                m_incompleteDataController.AskedForData = true;

                PopulateForm();
            }
            catch (Exception ex)
            {
                // Any failure, including an empty result table, is shown and then handled like a
                // press of Cancel, which marks the selection as cancelled and closes the form.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                buttonClose_Click(sender, e);
            }
            finally
            {
                // The finally block restores the cursor whether loading succeeded or failed.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Each of the six grid columns is registered under the same name that InitializeComponent
        /// uses as its resource key.
        /// </summary>
        protected override void AddDGTBCSoDictionary()
        {
            this.AddDataGridTextBoxColumnToDictionary(this.dataGridTextBoxColumnConductivity, "dataGridTextBoxColumnConductivity");
            this.AddDataGridTextBoxColumnToDictionary(this.dataGridTextBoxColumnConductivityUnit, "dataGridTextBoxColumnConductivityUnit");
            this.AddDataGridTextBoxColumnToDictionary(this.dataGridTextBoxColumnLoggerTypeName, "dataGridTextBoxColumnLoggerTypeName");
            this.AddDataGridTextBoxColumnToDictionary(this.dataGridTextBoxColumnPartno, "dataGridTextBoxColumnPartno");
            this.AddDataGridTextBoxColumnToDictionary(this.dataGridTextBoxColumnRange, "dataGridTextBoxColumnRange");
            this.AddDataGridTextBoxColumnToDictionary(this.dataGridTextBoxColumnUnit, "dataGridTextBoxColumnUnit");
        }

        /// <summary>
        /// Collapses runs of adjacent rows that share range and parameter_unit into one list entry
        /// whose part-number text holds each part_no of the run followed by a space; only
        /// neighbours merge, so equal rows split by a different one give two entries. Example: rows
        /// (10, m, A), (10, m, B), (20, m, C): at i=1 the text becomes "A B "; at i=2 the range
        /// differs, so an entry for 10 is added and the run restarts at C; at i=3, equal to the row
        /// count, the entry for C is flushed.
        /// </summary>
        private void populateListView(DataTable dt)
        {
            double range, thisRange;
            string unit, thisUnit;
            string partNo;
            
            // Row 0 seeds the first run, so an empty table throws here.
            range = Convert.ToDouble(dt.Rows[0]["range"]);
            unit = dt.Rows[0]["parameter_unit"].ToString();
            partNo = dt.Rows[0]["part_no"].ToString() + ' ';

            int tempLength = dt.Rows.Count;
            // The loop runs one past the last row so the final run is emitted when i equals
            // tempLength.
            for (int i = 1; i <=tempLength ; i++)
            {
                if ((i < tempLength) && (range == Convert.ToDouble(dt.Rows[i]["range"]) && unit ==  dt.Rows[i]["parameter_unit"].ToString()))
                {
                    partNo = partNo + dt.Rows[i]["part_no"].ToString() + ' '; 
                }
                else
                {
                    ListViewItem listItem = new ListViewItem();
                    ListViewItem.ListViewSubItem range_data = new ListViewItem.ListViewSubItem();
                    ListViewItem.ListViewSubItem range_units = new ListViewItem.ListViewSubItem();
                    ListViewItem.ListViewSubItem partNoSubitem = new ListViewItem.ListViewSubItem();
                    #region create new list view item
                    // The stored range is converted from its own unit to the MH2O pressure unit,
                    // and the shown unit is always the lowercased meter name, whatever the source
                    // unit was.
                    thisRange = UnitConverter.Pressure.Convert(range, unit, UnitConverter.Pressure.MH2O);
                    thisUnit = UnitConverter.Length.Meter.ToLower();
                      
                    // The test is on the converted value; an exact 1.5 appends the "(baro)" marker
                    // to the part-number text.
                    if (thisRange == 1.5)
                       partNo += "(baro)";
                    partNoSubitem.Text = partNo;
                    range_data.Text = thisRange.ToString();
                    range_units.Text = thisUnit;

                    // SubItems[0] is the item's own Text, left empty under the checkbox column, so
                    // these land at indices 1, 2 and 3; GetUserSelection reads range and unit back
                    // from 1 and 2.
                    listItem.SubItems.Add(range_data);
                    listItem.SubItems.Add(range_units);
                    listItem.SubItems.Add(partNoSubitem);

                    listItem.Text = "";
                    this.lviDataLogger.Items.Add(listItem);
                    #endregion
                    // The next run starts from the row that broke the match; this is skipped on
                    // the flush pass because row i does not exist there.
                    if (i < tempLength)
                    {
                        range = Convert.ToDouble(dt.Rows[i]["range"]);
                        unit = dt.Rows[i]["parameter_unit"].ToString();
                        partNo = dt.Rows[i]["part_no"].ToString() + ' ';
                    }
                }
            }

        }

        /// <summary>
        /// Fills the list first, then the labels from the controller's current request; clearing
        /// InformationFromDiver afterwards keeps the same text from being shown again unless
        /// something sets it anew.
        /// </summary>
        private void PopulateForm()
        {
            DataTable tempTable;
            tempTable = m_incompleteDataController.GetDiverInformation();
            populateListView(tempTable);

            //the value read from diver has not yet been updated by the GetDiverInformation yet.
            labelOriginalValueReadFromDiver.Text = m_incompleteDataController.InformationFromDiver;
            labelLocation.Text = m_incompleteDataController.CurrentRequestData.Location;
            // The type name is looked up through the LoggerController singleton from the request's
            // TypeId.
            labelDiverType.Text = LoggerController.GetInstance().GetLoggerNameByType(m_incompleteDataController.CurrentRequestData.TypeId);
            
            //set the informaiton to "" after we update the box.
            m_incompleteDataController.InformationFromDiver = "";

        }
        #endregion
        #region Logic for collecting DataTable information and populating the DataGrid.
        /// <summary>
        /// Create a new DataTable with a columns:
        /// partNo, Logger Type Name, Pressure range, Pressure range unit, Conductivity range, Conductivity range unit.
        /// Each row contains the information of one divertype with all samebattery type.  That means that the
        /// user shows be able to choose one of these database records.
        /// </summary>
        /// <param name="dTable">given datatable from the database which is arranged in a table where each row of each diver contains
        /// a single value.</param>
        /// <returns>A new table which contains 
        /// partNo, Logger Type Name, Pressure range, Pressure range unit, Conductivity range, Conductivity range unit which will be
        /// shown to the user.  That means each row in the new table contains multiple rows of information about each logger from
        /// the provided DataTable.</returns>
        private DataTable ReConstuctTable(DataTable dTable)
        {
            DataTable newTable = new DataTable();
            string[,] tableSetup = { 
                        {"PartNo", "System.String"},
                        {"DiverTypeName", "System.String"},
                        {"PressureRange", "System.Double"},
                        {"PressureRangeUnit", "System.String"},
                        {"ConductivityRange", "System.Double"},
                        {"ConductivityRangeUnit", "System.String"},
                        {"DiverTypeId", "System.Int32"},
                        {"DiverTypePartNoId", "System.Int32"} };
            //Infor the DiverType and DiverTypeId are needed by the UC and set to the database because we need
            //to know which divertype and variations of configuratoin that user have chosedn.

            //setup the table.
            int tableLength = tableSetup.Length / 2;
            // tableSetup is 8 by 2, so Length is 16 and tableLength is 8; each pair gives a column
            // name and a type resolved by Type.GetType.
            for (int i = 0; i < tableLength; i++)
            {
                DataColumn column = new DataColumn(tableSetup[i, 0], Type.GetType(tableSetup[i, 1]));
                newTable.Columns.Add(column);
            }
            //get Distince divertype_partno id.
            ArrayList typeParameterList = GetDistinctDiverTypePartNoId(dTable);
            int typeParameterListSize = typeParameterList.Count;
            // Output rows follow the first-seen order of the ids.
            for (int i = 0; i < typeParameterListSize; i++)
            {
                int currentTypePartnoId = (int)(typeParameterList[i]);
                string strSelect = "divertypepartno_id=" + currentTypePartnoId.ToString();
                DataRow[] rowArray = dTable.Select(strSelect);
                DataRow row = newTable.NewRow();
                row["DiverTypePartNoId"] = currentTypePartnoId;

                int arrayLength = rowArray.Length;
                // Every source row of the group overwrites PartNo, DiverTypeName and DiverTypeId,
                // so the last row's values remain; only parameter_type_id 1 and 3 fill the range
                // columns, and a range column with no matching row stays DBNull.
                for (int j = 0; j < arrayLength; j++)
                {
                    row["PartNo"] = rowArray[j]["part_no"].ToString();
                    row["DiverTypeName"] = rowArray[j]["logger_type_name"].ToString();
                    int paramterTypeId = Convert.ToInt32(rowArray[j]["parameter_type_id"].ToString());
                    if (paramterTypeId == 1) {
                        double range = Convert.ToDouble(rowArray[j]["range"].ToString());
                        string unit = rowArray[j]["parameter_unit"].ToString();

                        row["PressureRange"] = UnitConverter.Pressure.Convert(range, unit, UnitConverter.Pressure.MH2O);
                        // Here the unconverted range is tested for exactly 1.5 to pick the "meters
                        // (baro)" unit text.
                        if (range == 1.5)
                            row["PressureRangeUnit"] = "meters (baro)";
                        else
                            row["PressureRangeUnit"] = "meters";
                    }
                    if (paramterTypeId == 3) {
                        // Conductivity range and unit are copied without conversion.
                        row["ConductivityRange"] = Convert.ToDouble(rowArray[j]["range"].ToString());
                        row["ConductivityRangeUnit"] = rowArray[j]["parameter_unit"].ToString();
                    }
                    row["DiverTypeId"] = rowArray[j]["logger_type_id"].ToString();
                }
                newTable.Rows.Add(row);
            }

            return newTable;
        }

        /// <summary>
        /// Retrive ArrayList containing different DiverTypePartNoId
        /// </summary>
        /// <param name="dTable">given dataTable</param>
        /// <returns>ArrayLst containing DiverTypePartNoID which are distinct from each other.</returns>
        private ArrayList GetDistinctDiverTypePartNoId(DataTable dTable)
        {	
            // A linear scan with IsItInArray keeps first-seen order, so ids 5, 3, 5, 7 give 5, 3,
            // 7; the membership check makes the pass quadratic in the row count.
            int tableLength = dTable.Rows.Count;

            ArrayList arrayListResult = new ArrayList();
            try
            {
                for (int i = 0; i < tableLength; i++)
                {
                    int dataValue = Convert.ToInt32(dTable.Rows[i]["divertypepartno_id"].ToString());

                    if (!IsItInArray(arrayListResult, dataValue))
                    {
                        arrayListResult.Add(dataValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // A row whose id cannot be converted shows the error and ends the scan, returning
                // the ids collected before that row.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return arrayListResult;
        }

        /// <summary>
        /// check whether if a value exists in an ArrayList of integer data.
        /// </summary>
        /// <param name="aLOfData">Array of integer data</param>
        /// <param name="value">integeer which we are searching to see if a match exists in the list</param>
        /// <returns>bool the value exists in the list returns true, otherwise returns false.</returns>
        private bool IsItInArray(ArrayList aLOfData, int value)
        {
            // Scans the whole list without stopping at the first match and gives false for an
            // empty list; elements are unboxed as int, so the list must hold only boxed ints.
            bool isAlreadyInArray = false;
            int arrayLength = aLOfData.Count;
            for (int i = 0; i < arrayLength; i++)
            {
                int currentValue = (int)aLOfData[i];
                if (currentValue == value)
                {
                    isAlreadyInArray = true;
                }
            }
            return isAlreadyInArray;
        }
        #endregion



        /// <summary>
        /// Shared by the Cancel button and the Load error path; the flag records that the user
        /// picked no range.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            //The reset { cancle } the procesure if the connected diver already has data in the logger memory
            m_incompleteDataController.UserCancelSelection = true;
            Close();
        }

        /// <summary>
        /// Returns the index of the first checked item, or -1 when none is checked;
        /// lviDataLogger_ItemCheck clears the other items, so the first checked one is normally the
        /// only one.
        /// </summary>
        private int UserSelectedRange()
        {
            //return the index of item which checkbox can be chcked { else, return -1 }
            foreach (ListViewItem item in this.lviDataLogger.Items)
            {
                if (item.Checked)
                {
                    return item.Index;
                }
            }            
            return -1;
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            //CHECK THE INFOR AND SET TO THE UC
            bool fingTablDataChk = true;
            int index = this.UserSelectedRange();
            // With nothing checked an error box is shown and the form stays open, leaving the
            // cancel flag as it was.
            if (index < 0)
            {
                System.Windows.Forms.MessageBox.Show(AppStrings.appErrDiverHasWrongInformation,
                                                                 this.Text,
                                                                 MessageBoxButtons.OK,
                                                                 MessageBoxIcon.Hand,
                                                                 MessageBoxDefaultButton.Button2);
                fingTablDataChk = false;
            }
            //SET THE DATABASED RETRIEVE INFORMAITON BASED ON WHICH ROW the user has chosed.
            if (fingTablDataChk) {
                //CONFIRM WITH THE USER and RETRIVE THE INFORMATION USE HAVE SELECTED.
                // we need to make sure the pressure referce is cleared because the value shown the Reference pressure textbox
                // is blank originally but putting something into it and if that straw is used this information be carried over.
                // That will show wrong information.
                this.GetUserSelection(index);
                //Turn of the cancelation { if the information in DIver is alresady onn the logger }
                m_incompleteDataController.UserCancelSelection = false;
                // Get Back to the callei
                Close();
            }
        }

        /// <summary>
        /// PressureReference is reset to 0 before the new range and unit are stored; the range
        /// parses back to double the text populateListView wrote to SubItems[1], and the unit comes
        /// from SubItems[2], so both depend on the subitem order set there.
        /// </summary>
        private void GetUserSelection(int index)
        {
            m_incompleteDataController.CurrentRequestData.PressureReference = 0;
            m_incompleteDataController.CurrentRequestData.PressureRange = Convert.ToDouble(this.lviDataLogger.Items[index].SubItems[1].Text);
            m_incompleteDataController.CurrentRequestData.PressureUnit = this.lviDataLogger.Items[index].SubItems[2].Text;
        }

        /// <summary>
        /// ItemCheck fires before the clicked item's state changes; every other item is cleared so
        /// only the clicked one can end up checked.
        /// </summary>
        private void lviDataLogger_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            for(int i = 0;i<this.lviDataLogger.Items.Count;i++)
            {
                if (i !=  e.Index)
                    this.lviDataLogger.Items[i].Checked = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Texts and positions come from the resource file; the list view shows checkboxes and
        /// routes ItemCheck to lviDataLogger_ItemCheck.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAskForUser));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.dgdData = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumnLoggerTypeName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnPartno = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnRange = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnUnit = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnConductivity = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnConductivityUnit = new System.Windows.Forms.DataGridTextBoxColumn();
            this.labelInformationOnDiver = new System.Windows.Forms.Label();
            this.labelOriginalValueReadFromDiver = new System.Windows.Forms.Label();
            this.lviDataLogger = new System.Windows.Forms.ListView();
            this.chDataSelect = new System.Windows.Forms.ColumnHeader();
            this.PressureRange = new System.Windows.Forms.ColumnHeader();
            this.PressureRangeUnit = new System.Windows.Forms.ColumnHeader();
            this.partno = new System.Windows.Forms.ColumnHeader();
            this.labelDiverType = new System.Windows.Forms.Label();
            this.labelLocation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // buttonSelect
            resources.ApplyResources(this.buttonSelect, "buttonSelect");
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // buttonCancel
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonClose_Click);
            // dgdData
            this.dgdData.BackgroundColor = System.Drawing.Color.FromArgb(128, 128, 128);
            resources.ApplyResources(this.dgdData, "dgdData");
            this.dgdData.Name = "dgdData";
            this.dgdData.TableStyles.Add(this.dataGridTableStyle1);
            // dataGridTableStyle1
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumnLoggerTypeName);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumnPartno);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumnRange);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumnUnit);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumnConductivity);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumnConductivityUnit);
            // dataGridTextBoxColumnLoggerTypeName
            this.dataGridTextBoxColumnLoggerTypeName.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumnLoggerTypeName, "dataGridTextBoxColumnLoggerTypeName");
            // dataGridTextBoxColumnPartno
            this.dataGridTextBoxColumnPartno.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumnPartno, "dataGridTextBoxColumnPartno");
            // dataGridTextBoxColumnRange
            this.dataGridTextBoxColumnRange.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumnRange, "dataGridTextBoxColumnRange");
            // dataGridTextBoxColumnUnit
            this.dataGridTextBoxColumnUnit.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumnUnit, "dataGridTextBoxColumnUnit");
            // dataGridTextBoxColumnConductivity
            this.dataGridTextBoxColumnConductivity.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumnConductivity, "dataGridTextBoxColumnConductivity");
            // dataGridTextBoxColumnConductivityUnit
            this.dataGridTextBoxColumnConductivityUnit.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumnConductivityUnit, "dataGridTextBoxColumnConductivityUnit");
            // labelInformationOnDiver
            resources.ApplyResources(this.labelInformationOnDiver, "labelInformationOnDiver");
            this.labelInformationOnDiver.Name = "labelInformationOnDiver";
            // labelOriginalValueReadFromDiver
            resources.ApplyResources(this.labelOriginalValueReadFromDiver, "labelOriginalValueReadFromDiver");
            this.labelOriginalValueReadFromDiver.Name = "labelOriginalValueReadFromDiver";
            // lviDataLogger
            this.lviDataLogger.CheckBoxes = true;
            this.lviDataLogger.Columns.Add(this.chDataSelect);
            this.lviDataLogger.Columns.Add(this.PressureRange);
            this.lviDataLogger.Columns.Add(this.PressureRangeUnit);
            this.lviDataLogger.Columns.Add(this.partno);
            resources.ApplyResources(this.lviDataLogger, "lviDataLogger");
            this.lviDataLogger.FullRowSelect = true;
            this.lviDataLogger.Name = "lviDataLogger";
            this.lviDataLogger.View = System.Windows.Forms.View.Details;
            this.lviDataLogger.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lviDataLogger_ItemCheck);
            // chDataSelect
            resources.ApplyResources(this.chDataSelect, "chDataSelect");
            // PressureRange
            resources.ApplyResources(this.PressureRange, "PressureRange");
            // PressureRangeUnit
            resources.ApplyResources(this.PressureRangeUnit, "PressureRangeUnit");
            // partno
            resources.ApplyResources(this.partno, "partno");
            // labelDiverType
            resources.ApplyResources(this.labelDiverType, "labelDiverType");
            this.labelDiverType.Name = "labelDiverType";
            // labelLocation
            resources.ApplyResources(this.labelLocation, "labelLocation");
            this.labelLocation.Name = "labelLocation";
            // FormAskForUser
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelLocation);
            this.Controls.Add(this.labelOriginalValueReadFromDiver);
            this.Controls.Add(this.labelInformationOnDiver);
            this.Controls.Add(this.labelDiverType);
            this.Controls.Add(this.lviDataLogger);
            this.Controls.Add(this.dgdData);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSelect);
            this.Menu = this.mainMenu1;
            this.Name = "FormAskForUser";
            this.Load += new System.EventHandler(this.FormAskForUser_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
