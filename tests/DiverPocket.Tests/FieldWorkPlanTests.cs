/*
 * Builds a fieldwork plan as XML from small string helpers, writes it as FieldWorkPlan.xml into a
 * new folder made the current project's folder, and lets FieldWorkPlanController read it. The
 * tests then record parameter values on MP1 through the controller. They check the location list
 * and its status images, what is saved to the file and read back, and the CSV and DAWACO exports.
 * The file lists L2 before L1 with sequences 2 and 1, so list order shows sorting by sequence
 * while export order shows file order. The controller and ProjectController are shared singletons,
 * so every test starts by loading its own plan.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DiverPocket.BL;
using Xunit;

namespace DiverPocket.Tests
{
    /// <summary>
    /// The fieldwork-plan jobs through FieldWorkPlanController, on a plan file written into a new
    /// project folder (two locations, one monitoring point each, with the three planned actions).
    /// </summary>
    public class FieldWorkPlanTests
    {
        /// <summary>
        /// Every action gets this one fixed time, so the exported times can be compared as exact
        /// text.
        /// </summary>
        private const string When = "2024-03-05T14:07:09";

        /// <summary>
        /// The manual and Diver actions are kept as values so points can be built with only one of
        /// them; the manual one carries the barometer parameter.
        /// </summary>
        private static readonly string ManualAction = PlanAction(FieldWorkPlanAction.ManualMeasurement, Parameter("manualmeasurement", "m") + Parameter("barometer", "cmH2O"));
        private static readonly string DiverAction = PlanAction(FieldWorkPlanAction.DiverData, Parameter("datafile", "") + Parameter("pressure", "cmH2O"));

        private static string Point(string name)
        {
            return Point(name, ManualAction + DiverAction + PlanAction(FieldWorkPlanAction.FieldNotes, Parameter("note", "")));
        }

        private static string Point(string name, string actions)
        {
            // The point's name sits in an inner element of the same name as the outer one.
            return "<MonitoringPoint><MonitoringPoint>" + name + "</MonitoringPoint><ActionsList>" + actions + "</ActionsList></MonitoringPoint>";
        }

        private static string PlanAction(string name, string parameters)
        {
            return "<Action><ActionName>" + name + "</ActionName><ActionDateTime>" + When + "</ActionDateTime>"
                + "<ActionParametersList>" + parameters + "</ActionParametersList></Action>";
        }

        private static string Parameter(string name, string unit)
        {
            return "<ActionParameter><ParameterName>" + name + "</ParameterName><ParamterUnit>" + unit
                + "</ParamterUnit><Seperator>.</Seperator></ActionParameter>";
        }

        /// <summary>
        /// Makes a project folder holding the plan, makes it the current project's folder and lets
        /// the controller read it as the main form does. Returns the folder's parent.
        /// </summary>
        private static string LoadPlan()
        {
            return LoadPlan(Point("MP1"), Point("MP2"));
        }

        private static string LoadPlan(string pointOfL1, string pointOfL2)
        {
            // The root is returned, not the project folder, because the exports are searched for
            // under the whole root.
            string root = Path.Combine(Path.GetTempPath(), "fwp" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, "proj");
            Directory.CreateDirectory(folder);
            ProjectController.GetInstance().TempProject.ProjectFolder = folder;
            ProjectController.GetInstance().TempProject.ProjectName = "P";
            // The file name is joined with a backslash, the same way the Export comment says the
            // code builds its paths.
            File.WriteAllText(folder + "\\FieldWorkPlan.xml", "<FieldWorkPlan><LocationsList>"
                + "<Location><LocationName>L2</LocationName><Sequence>2</Sequence><MonitoringPointList>" + pointOfL2 + "</MonitoringPointList></Location>"
                + "<Location><LocationName>L1</LocationName><Sequence>1</Sequence><MonitoringPointList>" + pointOfL1 + "</MonitoringPointList></Location>"
                + "</LocationsList></FieldWorkPlan>");
            FieldWorkPlanController.Instance().ReadFieldWorkPlan();
            return root;
        }

        private static void Record(string actionName, string parameterName, string value)
        {
            // Values are always recorded on MP1, the only point of L1; the assert requires the
            // controller to accept the update.
            Assert.True(FieldWorkPlanController.Instance().UpdateParameterValueByMonitoringPoint("MP1", actionName, parameterName, value));
        }

        /// <summary>
        /// Fills the two parameters of the manual action and the two of the Diver action; the note
        /// is left empty.
        /// </summary>
        private static void RecordAllMeasurements()
        {
            Record(FieldWorkPlanAction.ManualMeasurement, ActionParameterName.ManualMeasurement, "1.5");
            Record(FieldWorkPlanAction.ManualMeasurement, ActionParameterName.Barometric, "1010.1");
            Record(FieldWorkPlanAction.DiverData, ActionParameterName.DataFile, "MP1.MON");
            Record(FieldWorkPlanAction.DiverData, ActionParameterName.ActualPress, "1013.2");
        }

        private static int[] ListedStatus()
        {
            ListView listView = new ListView();
            // A new ListView is filled on each call; each item's ImageIndex carries its location's
            // status, in list order with L1 first.
            FieldWorkPlanController.Instance().PopulateLocationOfFieldWorkPlan(listView, new ImageList());
            return listView.Items.Cast<ListViewItem>().Select(item => item.ImageIndex).ToArray();
        }

        private static string[] Export(string root, Func<bool> export, string prefix)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The export runs under en-US so numbers and times are formatted as the expected
            // strings. finally restores the culture even when the export fails.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.True(export());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The file name ends with the export time; the code joins folder and name with a
            // backslash, so the file is looked for under the whole temporary root.
            string file = Directory.GetFiles(root, "*", SearchOption.AllDirectories).Single(f => Path.GetFileName(f).Contains(prefix + "_P_"));
            return File.ReadAllText(file).Split(new string[] { "\r\n" }, StringSplitOptions.None);
        }

        [Fact]
        public void ReadPlanListsItsLocationsBySequenceWithTheirStatus()
        {
            LoadPlan();
            ListView listView = new ListView();
            FieldWorkPlanController.Instance().PopulateLocationOfFieldWorkPlan(listView, new ImageList());

            // L1 comes first although the file lists L2 first, because the list follows the
            // sequence numbers.
            Assert.Equal(new[] { "L1", "L2" }, listView.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
            Assert.Equal(new[] { (int)MonitoringPointStatus.NotVisited, (int)MonitoringPointStatus.NotVisited }, ListedStatus());
            Assert.True(listView.Items[0].Selected);
        }

        [Fact]
        public void RecordedActionsChangeTheStatusOfTheSelectedLocationAndAreSaved()
        {
            LoadPlan();
            FieldWorkPlanController.Instance().CurrentFieldWorkPlan.SelectLocation("L1");
            Assert.Equal("L1", FieldWorkPlanController.Instance().GetSelectedLocation().LocationName);

            Record(FieldWorkPlanAction.DiverData, ActionParameterName.DataFile, "MP1.MON");
            // With only the data file recorded, the location needs more information.
            Assert.Equal((int)MonitoringPointStatus.InformationRequired, ListedStatus()[0]);

            RecordAllMeasurements();
            // All four measurements make L1 completed even with the note still empty.
            Assert.Equal((int)MonitoringPointStatus.Completed, ListedStatus()[0]);

            FieldWorkPlanController.Instance().RefreshCurrentFieldWorkPlan();
            // Reading the plan again from the file proves the statuses were saved; L2 must still
            // be unvisited.
            FieldWorkPlanController.Instance().ReadFieldWorkPlan();
            FieldWorkPlanMonitoringPoint mp = FieldWorkPlanController.Instance().GetMonitoringPointByName("MP1") as FieldWorkPlanMonitoringPoint;
            Assert.Equal((int)MonitoringPointStatus.Completed, mp.Status);
            Assert.Equal((int)MonitoringPointStatus.NotVisited, ListedStatus()[1]);
        }

        [Fact]
        public void SavedNoteIsReadBackWithItsLineBreaks()
        {
            LoadPlan();
            // The note holds a CR LF pair, which must survive the write to XML and the read back.
            Record(FieldWorkPlanAction.FieldNotes, ActionParameterName.Note, "well cap loose\r\nrefitted");
            FieldWorkPlanController.Instance().RefreshCurrentFieldWorkPlan();
            FieldWorkPlanController.Instance().ReadFieldWorkPlan();

            FieldWorkPlanMonitoringPoint mp = FieldWorkPlanController.Instance().GetMonitoringPointByName("MP1") as FieldWorkPlanMonitoringPoint;
            // BL.Action is written out because System.Action is also in scope through using
            // System.
            ActionParameter note = (mp.GetActionByActionName(FieldWorkPlanAction.FieldNotes) as BL.Action).GetActionParameterByParameterName(ActionParameterName.Note) as ActionParameter;
            Assert.Equal("well cap loose\r\nrefitted", note.ParameterValue);
            Assert.True(note.Status);
        }

        [Fact]
        public void CsvExportHasTheHeaderAndOneRowPerMonitoringPoint()
        {
            string root = LoadPlan();
            RecordAllMeasurements();
            string[] lines = Export(root, FieldWorkPlanController.Instance().ExportCSVReport, "FieldWorkPlan");

            Assert.Equal("Location Code,Monitoring Point,Time of Manual Measurement,Manual Measurement,Unit of Manual Measurement,"
                + "Time of Diver-measurement,Diver pressure measurement,Unit of Diver pressure,Baro pressure measurement,Unit of Baro pressure measurement,", lines[0]);
            // Rows follow the file order, L2 first. An unvisited point still shows the units from
            // its plan: m as the fifth field, cmH2O as the eighth and tenth.
            Assert.Equal("L2,MP2,,,m,,,cmH2O,,cmH2O", lines[1]);
            // The header ends with a comma but the data rows do not.
            Assert.Equal("L1,MP1,05/Mar/2024 14:07:09,1.5,m,05/Mar/2024 14:07:09,1013.2,cmH2O,1010.1,cmH2O", lines[2]);
        }

        [Fact]
        public void CsvExportKeepsEachValueUnderItsHeaderWhenAPointLacksAnAction()
        {
            string root = LoadPlan(Point("MP1", DiverAction), Point("MP2", ManualAction));
            string[] lines = Export(root, FieldWorkPlanController.Instance().ExportCSVReport, "FieldWorkPlan");

            // MP2 has only the manual action, so its units land in the fifth field, Unit of Manual
            // Measurement, and the tenth, Unit of Baro pressure measurement.
            Assert.Equal("L2,MP2,,,m,,,,,cmH2O", lines[1]);
            // MP1 has only the Diver action, so its cmH2O is the eighth field, under Unit of Diver
            // pressure.
            Assert.Equal("L1,MP1,,,,,,cmH2O,", lines[2]);
        }

        [Fact]
        public void DawacoExportHasDutchHeadersAndDayMonthYearTimes()
        {
            string root = LoadPlan();
            RecordAllMeasurements();
            string[] lines = Export(root, FieldWorkPlanController.Instance().ExportDAWACOReport, "FieldWorkPlanDW");

            Assert.StartsWith("Locatiecode,Meetpunt,Tijdstip handmeting,Handmeting,", lines[0]);
            // The same values as the CSV row for L1, but with the time written as day-month-year
            // with dashes.
            Assert.Equal("L1,MP1,05-03-2024 14:07:09,1.5,m,05-03-2024 14:07:09,1013.2,cmH2O,1010.1,cmH2O", lines[2]);
        }
    }
}
