/*
 * Manages one shared field work plan for the current temporary project. Instance creates the
 * controller on first use, and Initialize points it at FieldWorkPlan.xml in the project folder,
 * loads the action dictionary from Actions.xml beside the application and reads the plan, leaving
 * it null when no file exists. Some changes are written back through RefreshCurrentFieldWorkPlan,
 * which serializes the whole plan over the file; others change memory only and leave saving to the
 * caller. Lookups walk locations, then monitoring points, then actions and their parameters by
 * name, and the location list view is filled in Sequence order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using DiverPocket;


namespace DiverPocket.BL
{
    public partial class FieldWorkPlanController
    {
        private const string ACTIONDICTIONARYFILENAME = "Actions.xml";
        private const string FIELDWORKPLANFILENAME = "FieldWorkPlan.xml";
        /// <summary>
        /// FIELDWORKPLANFILENAME1 and DAWACOFILENAME are the file-name prefixes of the two exports.
        /// </summary>
        private const string FIELDWORKPLANFILENAME1 = "FieldWorkPlan";
        private const string DAWACOFILENAME = "FieldWorkPlanDW";
        /// <summary>
        /// Created on the first Instance call and reused afterwards.
        /// </summary>
        private static FieldWorkPlanController m_fieldWorkPlanController;
        /// <summary>
        /// Reset on every ExistFieldWorkPlan read to the current temporary project's plan file.
        /// </summary>
        private string m_fileNameOfFieldWorkPlan = string.Empty;
        /// <summary>
        /// Null when no plan file existed at the last read; most methods check for that before
        /// touching it.
        /// </summary>
        private FieldWorkPlan m_fieldWorkPlan;
        private bool m_clickedDiverData;
        /// <summary>
        /// The action dictionary restored by GetActionsDirectory; it is null if restoring does not
        /// produce an Actions object.
        /// </summary>
        private Actions m_actions;

        /// <summary>
        /// Private, so Instance is the only way to get a controller.
        /// </summary>
        private FieldWorkPlanController()
        {
            Initialize();
        }

        /// <summary>
        /// Calling this again re-reads the path, the dictionary and the plan for whatever project
        /// is current at that time.
        /// </summary>
        public void Initialize()
        {
            string temporaryProject = ProjectController.GetInstance().TempProject.ProjectFolder;
            m_fileNameOfFieldWorkPlan = temporaryProject + "\\" + FieldWorkPlanController.FIELDWORKPLANFILENAME;
            GetActionsDirectory();
            ReadFieldWorkPlan();
        }
        /// <summary>
        /// Reads through Utility, while CreateActionsDictionaryFile writes through
        /// DeviceInfoController; both join the application path with Actions.xml.
        /// </summary>
        private void GetActionsDirectory()
        {
            string actionFileName = Utility.GetAppPath() + "\\" + FieldWorkPlanController.ACTIONDICTIONARYFILENAME;
            string strActions = Utility.ReadFiles(actionFileName);
            object actionsDictionaryObject;
            Utility.RestoreDataFromString(out actionsDictionaryObject, typeof(Actions), strActions);
            m_actions = actionsDictionaryObject as Actions;

        }
        /// <summary>
        /// Reads and restores the dictionary file again on each call instead of reusing m_actions,
        /// so each new monitoring point gets the actions restored by its own call.
        /// </summary>
        private Actions NewActionDirectory()
        {
            string actionFileName = Utility.GetAppPath() + "\\" + FieldWorkPlanController.ACTIONDICTIONARYFILENAME;
            string strActions = Utility.ReadFiles(actionFileName);
            object actionsDictionaryObject;
            Utility.RestoreDataFromString(out actionsDictionaryObject, typeof(Actions), strActions);
            return actionsDictionaryObject as Actions;
        }
        public static FieldWorkPlanController Instance()
        {
            if (m_fieldWorkPlanController == null)
            {
                m_fieldWorkPlanController = new FieldWorkPlanController();
            }
            return m_fieldWorkPlanController;
        }
        /// <summary>
        /// Wraps the name in a new location holding a single monitoring point of the same name,
        /// gives that point every action from a freshly read dictionary, appends the location and
        /// saves the plan. If no plan is loaded, the resulting exception is shown in a message box
        /// and nothing is added.
        /// </summary>
        public bool AddMonitoringPoint2WorkPlan(string monitoringPoint)
        {
            try
            {
                FieldWorkPlanLocation fieldWorkPlanLocation = new FieldWorkPlanLocation();
                fieldWorkPlanLocation.LocationName = monitoringPoint;
                // Sequence continues from the count, so three locations give 4. It must stay
                // unique because PopulateLocationOfFieldWorkPlan uses it as a SortedList key.
                fieldWorkPlanLocation.Sequence = m_fieldWorkPlan.LocationList.Count + 1;
                FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = new FieldWorkPlanMonitoringPoint();
                fieldWorkPlanMonitoringPoint.MonitoringPoint = monitoringPoint;
                Actions actionDirectory = NewActionDirectory();
                if (actionDirectory != null)
                {
                    for (int i = 0; i < actionDirectory.ActionList.Count; i++)
                    {
                        fieldWorkPlanMonitoringPoint.Actions.Add(actionDirectory.ActionList[i] as Action);
                    }
                }
                fieldWorkPlanLocation.MonitoringPointList.Add(fieldWorkPlanMonitoringPoint);
                m_fieldWorkPlan.LocationList.Add(fieldWorkPlanLocation);
                RefreshCurrentFieldWorkPlan();

            }
            catch (Exception exp)
            {

                MessageBox.Show(exp.Message);
            }
            return false;
        }
        /// <summary>
        /// Besides answering, the getter rewrites m_fileNameOfFieldWorkPlan for the current
        /// temporary project, so a following ReadFieldWorkPlan uses the same path it checked.
        /// </summary>
        public bool ExistFieldWorkPlan
        {
            get
            {
                string temporaryProject = ProjectController.GetInstance().TempProject.ProjectFolder;
                m_fileNameOfFieldWorkPlan = temporaryProject + "\\" + FieldWorkPlanController.FIELDWORKPLANFILENAME;
                return System.IO.File.Exists(m_fileNameOfFieldWorkPlan);
            }
        }
        /// <summary>
        /// Builds the path from the current temporary project rather than from
        /// m_fileNameOfFieldWorkPlan, and overwrites the file with the serialized plan.
        /// </summary>
        public void RefreshCurrentFieldWorkPlan()
        {
            string fieldWorkPlanString = string.Empty;
            UtilXmlPersist.PersistData2String(m_fieldWorkPlan, typeof(FieldWorkPlan), out fieldWorkPlanString);
            string fileName = ProjectController.GetInstance().TempProject.ProjectFolder + "\\" + FieldWorkPlanController.FIELDWORKPLANFILENAME;
            DeviceInfoController.WriteFile(fileName, fieldWorkPlanString);
        }
        /// <summary>
        /// Writes the built-in default list from CreateActionsList, overwriting any Actions.xml
        /// already in the application folder.
        /// </summary>
        public void CreateActionsDictionaryFile()
        {
            string fileName = DeviceInfoController.GetAppPath() + "\\" + FieldWorkPlanController.ACTIONDICTIONARYFILENAME;
            Actions actions = CreateActionsList();
            string actionsString = string.Empty;
            UtilXmlPersist.PersistData2String(actions, typeof(Actions), out actionsString);
            DeviceInfoController.WriteFile(fileName, actionsString);
        }
        /// <summary>
        /// Overwrites the plan file at m_fileNameOfFieldWorkPlan with an empty plan, then reads it
        /// back so the loaded plan is the restored copy. Exceptions are shown in a message box and
        /// give false.
        /// </summary>
        public bool CreateFieldWorkPlan()
        {
            try
            {
                FieldWorkPlan fieldWorkPlan = new FieldWorkPlan();
                string fieldWorkPlanString = string.Empty;
                Utility.PersistData2String(fieldWorkPlan, typeof(FieldWorkPlan), out fieldWorkPlanString);
                Utility.WriteFile(m_fileNameOfFieldWorkPlan, fieldWorkPlanString);
                ReadFieldWorkPlan();
                return true;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
                return false;
            }
        }
        /// <summary>
        /// When no file exists m_fieldWorkPlan is set to null.
        /// </summary>
        public void ReadFieldWorkPlan()
        {
            // If the file's text does not restore to a FieldWorkPlan, the as cast also leaves the
            // plan null.
            if (ExistFieldWorkPlan)
            {
                string fieldWorkPlanString = DeviceInfoController.ReadFiles(m_fileNameOfFieldWorkPlan);
                object fileWorkPlanObject;
                UtilXmlPersist.RestoreDataFromString(out fileWorkPlanObject, typeof(FieldWorkPlan), fieldWorkPlanString);
                m_fieldWorkPlan = fileWorkPlanObject as FieldWorkPlan;
            }
            else
            {
                m_fieldWorkPlan = null;
            }
        }
        /// <summary>
        /// Does nothing when no plan is loaded or it has no locations, so any earlier items stay in
        /// the list view. Otherwise it lists locations in ascending Sequence, so sequences 3, 1, 2
        /// show as 1, 2, 3. Each icon comes from the refreshed location status, and the first item
        /// is selected. A repeated Sequence makes SortedList.Add throw.
        /// </summary>
        public void PopulateLocationOfFieldWorkPlan(ListView listView, ImageList imageList)
        {
            if ((m_fieldWorkPlan != null) && (m_fieldWorkPlan.LocationList.Count > 0))
            {
                listView.Items.Clear();
                int locationListLength = m_fieldWorkPlan.LocationList.Count;
                SortedList<int, FieldWorkPlanLocation> sortLocationList = new SortedList<int, FieldWorkPlanLocation>();
                for (int i = 0; i < locationListLength; i++)
                {
                    FieldWorkPlanLocation location = m_fieldWorkPlan.LocationList[i] as FieldWorkPlanLocation;
                    sortLocationList.Add(location.Sequence, location);
                }
                foreach (int seq in sortLocationList.Keys)
                {
                    ListViewItem item = new ListViewItem();
                    FieldWorkPlanLocation location = sortLocationList[seq];
                    item.Text = location.LocationName;
                    location.RefreshStatus();
                    item.ImageIndex = location.Status;
                    listView.Items.Add(item);
                }
                if (listView.Items.Count > 0)
                {
                    listView.Items[0].Selected = true;
                }
            }
        }
        /// <summary>
        /// Names and parameter names are paired by index, so both arrays must keep the same length
        /// and order; each of the five actions gets one parameter.
        /// </summary>
        public Actions CreateActionsList()
        {
            Actions actions = new Actions();
            string[] names = new string[] { "Take Manual Measurement", "Download Diver Data", "Retrieve Actual Diver Reading", "baro meter", "Add Field Notes" };
            string[] parameters = new string[] { "manualmeasurement", "datafile", "pressure", "barometer", "note" };

            for (int i = 0; i < names.Length; i++)
            {
                Action action = new Action();
                action.ActionName = names[i];
                ActionParameter actionParameter = new ActionParameter();
                actionParameter.ParameterName = parameters[i];
                action.ActionParameters.Add(actionParameter);
                actions.ActionList.Add(action);
            }
            return actions;
        }

        /// <summary>
        /// Returns the first location whose Seleted flag is set, or null when none is set or no
        /// plan is loaded.
        /// </summary>
        public FieldWorkPlanLocation GetSelectedLocation()
        {
            if (m_fieldWorkPlan != null)
            {
                for (int i = 0; i < m_fieldWorkPlan.LocationList.Count; i++)
                {
                    FieldWorkPlanLocation fwpLocation = m_fieldWorkPlan.LocationList[i] as FieldWorkPlanLocation;
                    if (fwpLocation.Seleted)
                    {
                        return fwpLocation;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Same search as FieldWorkPlan.GetMonitoringPointByName, but returns null instead of
        /// failing when no plan is loaded.
        /// </summary>
        public object GetMonitoringPointByName(string monitoringPoint)
        {
            if (m_fieldWorkPlan != null)
            {
                int locationLength = m_fieldWorkPlan.LocationList.Count;
                for (int i = 0; i < locationLength; ++i)
                {
                    FieldWorkPlanLocation fwpLocation = m_fieldWorkPlan.LocationList[i] as FieldWorkPlanLocation;
                    int monitoringPointLength = fwpLocation.MonitoringPointList.Count;
                    for (int index = 0; index < monitoringPointLength; ++index)
                    {
                        FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = fwpLocation.MonitoringPointList[index] as FieldWorkPlanMonitoringPoint;
                        if (String.Compare(monitoringPoint, fieldWorkPlanMonitoringPoint.MonitoringPoint, true) == 0)
                        {
                            return fieldWorkPlanMonitoringPoint;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Sets the named parameter's value, stamps it with the device clock and sets its Status
        /// true only when the value is non-blank. It returns true only when the point, action and
        /// parameter all exist. The point's status is refreshed whenever the point exists, nothing
        /// is saved to disk here, and a null value throws at Trim.
        /// </summary>
        public bool UpdateParameterValueByMonitoringPoint(string monitoringPoint, string actionName, string parameterName, string value)
        {
            bool result = false;
            if (m_fieldWorkPlan != null)
            {
                FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = m_fieldWorkPlan.GetMonitoringPointByName(monitoringPoint) as FieldWorkPlanMonitoringPoint;
                if (fieldWorkPlanMonitoringPoint != null)
                {
                    Action action = fieldWorkPlanMonitoringPoint.GetActionByActionName(actionName) as Action;
                    if (action != null)
                    {
                        ActionParameter actionParameter = action.GetActionParameterByParameterName(parameterName) as ActionParameter;
                        if (actionParameter != null)
                        {
                            actionParameter.ParameterValue = value;
                            actionParameter.TakenTime = DateTime.Now;
                            if (!value.Trim().Equals(string.Empty))
                            {
                                actionParameter.Status = true;
                            }
                            else
                            {
                                actionParameter.Status = false;
                            }
                            result = true;
                        }
                    }
                    fieldWorkPlanMonitoringPoint.RefreshStatus();
                }
            }
            return result;
        }
        /// <summary>
        /// Takes the year, month and day from the date picker and the hour, minute and second from
        /// the time picker; milliseconds are dropped.
        /// </summary>
        public static DateTime GetDateTimeFromDateTimePicker(DateTimePicker dateTimePickerDate, DateTimePicker dateTimePickerTime)
        {
            DateTime dt;
            DateTime dateSelected = dateTimePickerDate.Value;
            dt = new DateTime(dateSelected.Year, dateTimePickerDate.Value.Month, dateTimePickerDate.Value.Day, dateTimePickerTime.Value.Hour, dateTimePickerTime.Value.Minute, dateTimePickerTime.Value.Second);
            return dt;
        }
        /// <summary>
        /// Clears every diver-data file reference that equals fileName, ignoring case, across all
        /// points, without saving. Each diver-data action's status is refreshed, while a location's
        /// status is refreshed only when something in it changed, and any exception is swallowed.
        /// </summary>
        public void DeleteDownloadDiverData(string fileName)
        {
            try
            {
                if (m_fieldWorkPlan != null)
                {
                    int locationLength = m_fieldWorkPlan.LocationList.Count;
                    for (int i = 0; i < locationLength; ++i)
                    {
                        FieldWorkPlanLocation fieldWorkPlanLocation = m_fieldWorkPlan.LocationList[i] as FieldWorkPlanLocation;
                        if (fieldWorkPlanLocation != null)
                        {
                            int moniPointlen = fieldWorkPlanLocation.MonitoringPointList.Count;
                            bool changed = false;

                            for (int index = 0; index < moniPointlen; ++index)
                            {
                                FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = fieldWorkPlanLocation.MonitoringPointList[index] as FieldWorkPlanMonitoringPoint;
                                if (fieldWorkPlanMonitoringPoint != null)
                                {
                                    Action action = fieldWorkPlanMonitoringPoint.GetActionByActionName(FieldWorkPlanAction.DiverData) as Action;
                                    if (action != null)
                                    {
                                        ActionParameter actionParameter = action.GetActionParameterByParameterName(ActionParameterName.DataFile) as ActionParameter;

                                        // A diver-data action without a data-file parameter throws
                                        // here, and the catch ends the rest of the search.
                                        if (String.Compare(actionParameter.ParameterValue, fileName, true) == 0)
                                        {
                                            actionParameter.ParameterValue = string.Empty;
                                            actionParameter.Status = false;
                                            changed = true;
                                        }
                                        action.RefreshStatus();
                                    }
                                }
                            }
                            if (changed)
                            {
                                fieldWorkPlanLocation.RefreshStatus();
                            }
                        }
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// For every action with a manual-measurement parameter whose value is blank, sets the
        /// action time from the project clock; actions with filled values keep their time. Returns
        /// true if any such parameter exists, whether or not a time changed, and does not save.
        /// </summary>
        public bool RefreshManualmeasurementActionDateTime()
        {
            bool result = false;
            if (m_fieldWorkPlan != null)
            {
                int locationLength = m_fieldWorkPlan.LocationList.Count;
                for (int i = 0; i < locationLength; ++i)
                {
                    FieldWorkPlanLocation fieldWorkPlanLocation = m_fieldWorkPlan.LocationList[i] as FieldWorkPlanLocation;
                    int moniPointlen = fieldWorkPlanLocation.MonitoringPointList.Count;
                    for (int index = 0; index < moniPointlen; ++index)
                    {
                        FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = fieldWorkPlanLocation.MonitoringPointList[index] as FieldWorkPlanMonitoringPoint;
                        if (fieldWorkPlanMonitoringPoint != null)
                        {
                            int actionslen = fieldWorkPlanMonitoringPoint.Actions.Count;
                            for (int j = 0; j < actionslen; j++)
                            {
                                Action action = fieldWorkPlanMonitoringPoint.Actions[j] as Action;
                                if (action != null)
                                {
                                    ActionParameter actionParameter = action.GetActionParameterByParameterName(ActionParameterName.ManualMeasurement) as ActionParameter;

                                    if (actionParameter != null)
                                    {
                                        if (actionParameter.ParameterValue.Trim().Equals(string.Empty))
                                        {
                                            action.ActionDateTime = ProjectController.GetInstance().GetProjectTime();
                                        }

                                        result = true;
                                    }
                                }
                            }
                            fieldWorkPlanMonitoringPoint.RefreshStatus();
                        }
                    }
                }
            }
            return result;
        }
    }
}
