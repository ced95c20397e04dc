/*
 * Exports the loaded field work plan as delimited text and records diver start and stop notes.
 * Both exports share one layout: a header line, then one row per monitoring point. Each row is
 * built by walking locations, their points and each point's actions, filling the manual, diver and
 * barometric cells from matching actions. The exports differ only in header text, file prefix and
 * date pattern; both swallow every exception and report success through the write result.
 * AddStartStopNote instead appends a timestamped note to a point's field-notes action, saves the
 * whole plan and lets exceptions reach the caller.
 */
using System;
using System.Text;
using DiverPocket;
using System.Windows.Forms;
using System.Globalization;
using System.Xml.Serialization;
using Telnetia.DiverPocket.DB;


namespace DiverPocket.BL
{
    public partial class FieldWorkPlanController
    {
        /// <summary>
        /// Returns true only when WriteFile reports success; any exception is swallowed and gives
        /// false.
        /// </summary>
        public bool ExportCSVReport()
        {
            bool result = false;
            try
            {
                FieldWorkPlanCSVReport fieldWorkPlanCSVReport = new FieldWorkPlanCSVReport();
                string fileName = String.Empty;

                // The export folder name is joined without a separator, so it must already end
                // with one. ToFileTime gives the current time as a Windows file time, a count of
                // 100-nanosecond intervals, so separate calls normally get new names that sort in
                // time order. For example, project P1 and file time T give FieldWorkPlan_P1_T plus
                // the report's extension.
                fileName = ProjectController.GetInstance()
                    .GetExportFolderName() + FieldWorkPlanController.FIELDWORKPLANFILENAME1 + "_" +
                    ProjectController.GetInstance().TempProject.ProjectName + "_" +
                    System.DateTime.Now.ToFileTime().ToString() + "." + fieldWorkPlanCSVReport.FileExtensionName;

                StringBuilder sb = new StringBuilder();
                // Ten headers describe ten cells: location, point, three manual cells, three diver
                // cells and two barometric cells.
                string[] strArray = new string[] { "Location Code",
                    "Monitoring Point",
                  "Time of Manual Measurement",                  
                    "Manual Measurement",
                    "Unit of Manual Measurement",
                    "Time of Diver-measurement",
                    "Diver pressure measurement",
                    "Unit of Diver pressure",
                    "Baro pressure measurement",
                    "Unit of Baro pressure measurement" };

                // Every header, the last one included, is followed by the separator, so the header
                // line ends with a trailing separator before the line break.
                foreach (string header in strArray)
                {
                    sb.Append(header + fieldWorkPlanCSVReport.DataSeparator);
                }
                sb.Append("\r\n");

                // With no plan loaded the file is still written, holding only the header line.
                if (m_fieldWorkPlan != null)
                {
                    foreach (FieldWorkPlanLocation fieldWorkPlanLocation in m_fieldWorkPlan.LocationList)
                    {
                        string locationName = fieldWorkPlanLocation.LocationName;
                        foreach (FieldWorkPlanMonitoringPoint monitoringPoint in fieldWorkPlanLocation.MonitoringPointList)
                        {
                            string MonitoringPointName = monitoringPoint.MonitoringPoint;
                            // The manual and diver fragments start as three empty cells each, so a
                            // point without a manual or diver action keeps the later fields under
                            // their headers.
                            string manulMeasurementValue = fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator;
                            string diverDataPressureValue = fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator;
                            // Stays empty unless a manual-measurement action is found, and it has
                            // no trailing separator because it closes the row. With all three
                            // fragments filled a row has ten fields; without a manual action the
                            // row ends with the diver fragment's trailing separator.
                            string baroMeasurementValue = string.Empty;
                            // Later matching actions overwrite earlier ones, so if a point holds
                            // two manual-measurement actions, the last one in list order is
                            // exported.
                            foreach (Action action in monitoringPoint.Actions)
                            {
                                // Matching uses case-sensitive string equality on the action name.
                                if (action.ActionName.Equals(FieldWorkPlanAction.ManualMeasurement))
                                {
                                    // Both lookups are cast with as and used without a null check,
                                    // so an action that lacks either parameter throws and ends the
                                    // whole export in the outer catch.
                                    ActionParameter actionParameterManualMeasurement = action.GetActionParameterByParameterName(ActionParameterName.ManualMeasurement) as ActionParameter;
                                    ActionParameter actionParameterBarometric = action.GetActionParameterByParameterName(ActionParameterName.Barometric) as ActionParameter;
                                    string manualMeasurement = actionParameterManualMeasurement.ParameterValue;
                                    // Each value is stored with its own decimal separator; when
                                    // that differs from the current culture's, every occurrence is
                                    // replaced. For example, "12,5" stored with "," becomes "12.5"
                                    // under a culture that uses ".".
                                    if (!NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(actionParameterManualMeasurement.Seperator))
                                    {
                                        manualMeasurement = manualMeasurement.Replace(actionParameterManualMeasurement.Seperator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    }
                                    string baroMeasurement = actionParameterBarometric.ParameterValue;
                                    if (!NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(actionParameterBarometric.Seperator))
                                    {
                                        baroMeasurement = baroMeasurement.Replace(actionParameterBarometric.Seperator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    }

                                    // The pattern is "dd/MMM/yyyy HH:mm:ss": two-digit day, the
                                    // current culture's abbreviated month name, four-digit year
                                    // and 24-hour time, with "/" written as the culture's date
                                    // separator.
                                    string manualMeasureTime = action.ActionDateTime.ToString(this.ExportDateFormatString + @" " + ExportTimeFormatString);
                                    // The time cell is blanked only when the manual and barometric
                                    // values are both blank; either one alone keeps the timestamp.
                                    if (actionParameterManualMeasurement.ParameterValue.Trim().Equals(string.Empty) && actionParameterBarometric.ParameterValue.Trim().Equals(string.Empty))
                                    {
                                        manualMeasureTime = "";
                                    }
                                    // Like the default, this fragment is three cells that each end
                                    // with the separator: time, value, unit.
                                    manulMeasurementValue = manualMeasureTime + fieldWorkPlanCSVReport.DataSeparator + manualMeasurement + fieldWorkPlanCSVReport.DataSeparator
                                        + actionParameterManualMeasurement.ParamterUnit + fieldWorkPlanCSVReport.DataSeparator;
                                    // Value, separator and unit with no trailing separator,
                                    // because this fragment ends the row.
                                    baroMeasurementValue = baroMeasurement + fieldWorkPlanCSVReport.DataSeparator + actionParameterBarometric.ParamterUnit;

                                }
                                // A separate if rather than else, so each action is tested against
                                // both names.
                                if (action.ActionName.Equals(FieldWorkPlanAction.DiverData))
                                {
                                    // Only the actual-pressure parameter is exported for diver
                                    // data; as in the manual branch, a missing parameter throws
                                    // into the outer catch.
                                    ActionParameter actionParameterActualPressure = action.GetActionParameterByParameterName(ActionParameterName.ActualPress) as ActionParameter;
                                    string acutalPressure = actionParameterActualPressure.ParameterValue;
                                    if (!NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(actionParameterActualPressure.Seperator))
                                    {
                                        acutalPressure = acutalPressure.Replace(actionParameterActualPressure.Seperator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    }
                                    string diverPressureTime = action.ActionDateTime.ToString(this.ExportDateFormatString + @" " + ExportTimeFormatString);
                                    // Here the time is blanked when the pressure value alone is
                                    // blank.
                                    if (actionParameterActualPressure.ParameterValue.Trim().Equals(string.Empty))
                                    {
                                        diverPressureTime = "";
                                    }
                                    diverDataPressureValue = diverPressureTime + fieldWorkPlanCSVReport.DataSeparator
                                        + acutalPressure + fieldWorkPlanCSVReport.DataSeparator
                                        + actionParameterActualPressure.ParamterUnit + fieldWorkPlanCSVReport.DataSeparator;
                                }
                            }
                            // Column order is fixed as manual, diver, baro, matching the header.
                            sb.Append(locationName + fieldWorkPlanCSVReport.DataSeparator + MonitoringPointName + fieldWorkPlanCSVReport.DataSeparator + manulMeasurementValue + diverDataPressureValue + baroMeasurementValue + "\r\n");
                        }

                    }
                }
                // The result is whatever WriteFile reports; rows are separated by CRLF throughout.
                result = DeviceInfoController.WriteFile(fileName, sb.ToString());
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Produces the same rows as ExportCSVReport, but with headers in Dutch, the
        /// FieldWorkPlanDW file prefix and a fixed numeric date pattern instead of
        /// ExportDateFormatString. Any exception is swallowed and gives false.
        /// </summary>
        public bool ExportDAWACOReport()
        {
            bool result = false;
            try
            {
                FieldWorkPlanCSVReport fieldWorkPlanCSVReport = new FieldWorkPlanCSVReport();
                string fileName = String.Empty;

                fileName = ProjectController.GetInstance()
                    .GetExportFolderName() + FieldWorkPlanController.DAWACOFILENAME + "_" +
                    ProjectController.GetInstance().TempProject.ProjectName + "_" +
                    System.DateTime.Now.ToFileTime().ToString() + "." + fieldWorkPlanCSVReport.FileExtensionName;

                StringBuilder sb = new StringBuilder();
                string[] strArray = new string[] { "Locatiecode",
                    "Meetpunt",
                  "Tijdstip handmeting",                  
                    "Handmeting",
                    "Eenhied van handmeting",
                    "Tijdstip Diver-meting",
                    "Diver-druk meetwaarde",
                    "Eenheid Diver-druk",
                    "Baro-druk meetwaarde",
                    "Eenheid Baro-druk" };

                foreach (string header in strArray)
                {
                    sb.Append(header + fieldWorkPlanCSVReport.DataSeparator);
                }
                sb.Append("\r\n");

                if (m_fieldWorkPlan != null)
                {
                    foreach (FieldWorkPlanLocation fieldWorkPlanLocation in m_fieldWorkPlan.LocationList)
                    {
                        string locationName = fieldWorkPlanLocation.LocationName;
                        foreach (FieldWorkPlanMonitoringPoint monitoringPoint in fieldWorkPlanLocation.MonitoringPointList)
                        {
                            string MonitoringPointName = monitoringPoint.MonitoringPoint;
                            string manulMeasurementValue = fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator;
                            string diverDataPressureValue = fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator + fieldWorkPlanCSVReport.DataSeparator;
                            string baroMeasurementValue = string.Empty;
                            foreach (Action action in monitoringPoint.Actions)
                            {
                                if (action.ActionName.Equals(FieldWorkPlanAction.ManualMeasurement))
                                {
                                    ActionParameter actionParameterManualMeasurement = action.GetActionParameterByParameterName(ActionParameterName.ManualMeasurement) as ActionParameter;
                                    ActionParameter actionParameterBarometric = action.GetActionParameterByParameterName(ActionParameterName.Barometric) as ActionParameter;
                                    string manualMeasurement = actionParameterManualMeasurement.ParameterValue;
                                    if (!NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(actionParameterManualMeasurement.Seperator))
                                    {
                                        manualMeasurement = manualMeasurement.Replace(actionParameterManualMeasurement.Seperator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    }
                                    string baroMeasurement = actionParameterBarometric.ParameterValue;
                                    if (!NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(actionParameterBarometric.Seperator))
                                    {
                                        baroMeasurement = baroMeasurement.Replace(actionParameterBarometric.Seperator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    }
                                    // "dd-MM-yyyy HH:mm:ss" gives two-digit day and month and a
                                    // four-digit year joined by literal hyphens, which, unlike
                                    // "/", are not replaced by the culture's separator, so the
                                    // date part does not vary with culture.
                                    string manualMeasureTime = action.ActionDateTime.ToString("dd-MM-yyyy" + @" " + ExportTimeFormatString);
                                    // Same blanking rule as the other export: only when the manual
                                    // and barometric values are both blank.
                                    if (actionParameterManualMeasurement.ParameterValue.Trim().Equals(string.Empty) && actionParameterBarometric.ParameterValue.Trim().Equals(string.Empty))
                                    {
                                        manualMeasureTime = "";
                                    }
                                    manulMeasurementValue = manualMeasureTime + fieldWorkPlanCSVReport.DataSeparator + manualMeasurement + fieldWorkPlanCSVReport.DataSeparator
                                        + actionParameterManualMeasurement.ParamterUnit + fieldWorkPlanCSVReport.DataSeparator;
                                    baroMeasurementValue = baroMeasurement + fieldWorkPlanCSVReport.DataSeparator + actionParameterBarometric.ParamterUnit;
                                }
                                if (action.ActionName.Equals(FieldWorkPlanAction.DiverData))
                                {
                                    ActionParameter actionParameterActualPressure = action.GetActionParameterByParameterName(ActionParameterName.ActualPress) as ActionParameter;
                                    string acutalPressure = actionParameterActualPressure.ParameterValue;
                                    if (!NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Equals(actionParameterActualPressure.Seperator))
                                    {
                                        acutalPressure = acutalPressure.Replace(actionParameterActualPressure.Seperator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                    }
                                    string diverPressureTime = action.ActionDateTime.ToString("dd-MM-yyyy" + @" " + ExportTimeFormatString);
                                    if (actionParameterActualPressure.ParameterValue.Trim().Equals(string.Empty))
                                    {
                                        diverPressureTime = "";
                                    }
                                    diverDataPressureValue = diverPressureTime + fieldWorkPlanCSVReport.DataSeparator
                                        + acutalPressure + fieldWorkPlanCSVReport.DataSeparator
                                        + actionParameterActualPressure.ParamterUnit + fieldWorkPlanCSVReport.DataSeparator;
                                }
                            }
                            // Gives the same ten-field layout as the header when every fragment is
                            // filled.
                            sb.Append(locationName + fieldWorkPlanCSVReport.DataSeparator + MonitoringPointName + fieldWorkPlanCSVReport.DataSeparator + manulMeasurementValue + diverDataPressureValue + baroMeasurementValue + "\r\n");
                        }

                    }
                }
                result = DeviceInfoController.WriteFile(fileName, sb.ToString());
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Appends a line of the form [&lt;appMsgStringDiver&gt; (&lt;serial&gt;) &lt;operation&gt;
        /// @ &lt;project time&gt;] to the note parameter of the named point's field-notes action.
        /// It also copies the full note text to the point's Note, stamps the parameter and action
        /// with the project time and saves the plan file. It returns true whenever no exception
        /// occurs, even when the feature is off, no plan file exists or no point matches, so true
        /// does not mean a note was added.
        /// </summary>
        public bool AddStartStopNote(string operationString, string monitoringpoint, string serialNumber)
        {
            bool result = false;
            try
            {
                // Nothing changes unless field work plans are supported and a plan file exists in
                // the temporary project folder.
                if (ApplicationController.IsSupportFieldWorkPlan)
                {
                    if (Instance().ExistFieldWorkPlan)
                    {
                        // ExistFieldWorkPlan checks the file on disk, while this lookup searches
                        // the loaded plan and returns null when none is loaded.
                        FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = Instance().GetMonitoringPointByName(monitoringpoint) as FieldWorkPlanMonitoringPoint;
                        if (fieldWorkPlanMonitoringPoint != null)
                        {
                            // The timestamp comes from the project clock and uses the same date
                            // and time patterns as ExportCSVReport.
                            string note = "[" + AppStrings.appMsgStringDiver + " (" + serialNumber + ") " + operationString + " @ " +
                                ProjectController.GetInstance().GetProjectTime().ToString(this.ExportDateFormatString + " " + this.ExportTimeFormatString)
                                + "]";
                            Action action = fieldWorkPlanMonitoringPoint.GetActionByActionName(AppStrings.appFWPAcionFieldNotes) as Action;
                            if (action != null)
                            {
                                ActionParameter actionParameterNote = action.GetActionParameterByParameterName(ActionParameterName.Note) as ActionParameter;
                                if (actionParameterNote != null)
                                {
                                    // New text goes after a CRLF, so an empty note parameter ends
                                    // up starting with a line break followed by the bracketed
                                    // note.
                                    actionParameterNote.ParameterValue = actionParameterNote.ParameterValue + "\r\n" + note;
                                    fieldWorkPlanMonitoringPoint.Note = actionParameterNote.ParameterValue;

                                    // The project clock is read again here, so the stored time can
                                    // differ slightly from the one written into the note text.
                                    DateTime actionTime = ProjectController.GetInstance().GetProjectTime();
                                    actionParameterNote.TakenTime = actionTime;
                                    action.ActionDateTime = actionParameterNote.TakenTime;
                                    if (actionParameterNote.ParameterValue.Trim().Equals(string.Empty))
                                    {
                                        actionParameterNote.Status = false;
                                    }
                                    else
                                    {
                                        actionParameterNote.Status = true;
                                    }
                                }
                            }
                            // Saves the whole plan whenever the point was found, even if it has no
                            // field-notes action and nothing changed.
                            Instance().RefreshCurrentFieldWorkPlan();
                        }
                    }
                }
                result = true;
            }
            catch (Exception exp)
            {
                // Unlike the exports, failures here reach the caller.
                throw exp;
            }
            return result;
        }
    }
}
