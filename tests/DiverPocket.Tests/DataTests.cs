/*
 * Each test writes a text description of a Diver (header lines, then one line per record) to a
 * temporary file, lets StandInDevice.Diver serve it while LoggerController reads settings and then
 * data or ManualMeasurementController reads actual values, and checks the stored series, exported
 * files, database rows or form controls. Every read in these tests calls ReadSettings before
 * DownloadData or ReadActualValues. The controllers are singletons shared by all tests, so the
 * constructor hooks a report counter onto the logger's Downloading event and seeds the port, and
 * Dispose removes both and clears the cancel flag again.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DiverPocket.BL;
using DiverPocket.Gui;
using Telnetia.DiverPocket.DB;
using Xunit;

namespace DiverPocket.Tests
{
    /// <summary>
    /// The download and Data tab jobs: a series read from the Diver stand-in through
    /// LoggerController into a new project, then listed, exported and deleted through
    /// DataController, and the Data tab's check boxes on the main form.
    /// </summary>
    public class DataTests : IDisposable
    {
        /// <summary>
        /// Matches the "start = 24/05/01 12:00:00" header line that DiverFile writes; record i is
        /// expected at Start plus 10 minutes times i.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0);
        /// <summary>
        /// The singleton outlives each test instance, so anything attached to it here is detached
        /// again in Dispose.
        /// </summary>
        private readonly LoggerController logger = LoggerController.GetInstance();
        private readonly DownloadEventHandler progress;
        /// <summary>
        /// Counts the Downloading reports of the shared logger; the download test asserts it grew.
        /// </summary>
        private int reports;

        public DataTests()
        {
            ApplicationController.GetInstance();
            StandInDevice.SeedPort();
            // The anonymous delegate ignores its parameters and only counts the call.
            progress = delegate { reports++; };
            logger.Downloading += progress;
        }

        public void Dispose()
        {
            logger.Downloading -= progress;
            // The cancelling test sets this flag on the shared logger; without the reset, later
            // downloads in the same run would stop early.
            logger.CancelReadData = false;
            StandInDevice.RemovePort();
        }

        /// <summary>
        /// A Diver of type 14 at WELL-D, serial 52718, every 10 minutes from Start: record i holds
        /// pressure 1050 + 7i cmH2O and temperature 10 + 0.1i C (i counting 0 to 99 over again).
        /// </summary>
        private static string DiverFile(int records)
        {
            // PRESSURE is declared before TEMPERATURE, so each record's first value is the
            // pressure and GetValue(0) and GetValue(1) follow that order.
            StringBuilder text = new StringBuilder("type = 14\nserial = 52718\ninstrument = 52718-0001\ncapacity = 24000\n"
                + "location = WELL-D\nrate = M10\nmethod = FIX\nstatus = STOPPED\npressure-range = 1750.000 cmH2O\n"
                + "start = 24/05/01 12:00:00\nparameter = PRESSURE | 0.000 | cmH2O | 1750.000\n"
                + "parameter = TEMPERATURE | -20.000 | C | 100.000\n");
            for (int i = 0; i < records; i++)
            {
                // Invariant culture keeps a dot as the decimal sign in any culture. For i = 21
                // this writes 1197.000 and 12.100; for i = 105, i % 100 is 5, giving 1085.000 and
                // 10.500.
                text.AppendFormat(CultureInfo.InvariantCulture, "record = {0:F3} {1:F3}\n", 1050 + 7 * (i % 100), 10 + 0.1 * (i % 100));
            }
            // A fresh GUID in the name keeps the files of different calls apart.
            string file = Path.Combine(Path.GetTempPath(), "datatest" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, text.ToString());
            return file;
        }

        /// <summary>A saved project in a new folder; file names are location then serial number.</summary>
        private static string NewProject(ExportFileType fileType)
        {
            ProjectController pc = ProjectController.GetInstance();
            // Unique project name and folder, so stored series and exported files of one test
            // never meet another's.
            pc.CreateProject("data" + Guid.NewGuid().ToString("N"));
            pc.TempProject.ProjectFolder = Path.Combine(Path.GetTempPath(), "datatest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pc.TempProject.ProjectFolder);
            pc.TempProject.FileNameFormat = "000203";
            pc.TempProject.ExportFileTypeID = fileType;
            pc.TempProject.ExportOnDownload = false;
            // Later steps read TempProject.ProjectFolder and the current project ID, so the save
            // must succeed.
            Assert.True(pc.Save());
            return pc.TempProject.ProjectFolder;
        }

        /// <summary>Reads the settings and the data as the Logger tab's Data button does.</summary>
        private string Download(string dataFile)
        {
            using (StandInDevice.Diver(dataFile))
            {
                // The seventeen settings are discarded; only the read itself is needed before the
                // data is downloaded.
                logger.ReadSettings(out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _,
                    out _, out _, out _, out _, out _, out _);
                return logger.DownloadData();
            }
        }

        /// <summary>A series of the given records downloaded and saved in a new project.</summary>
        private int StoredSeries(ExportFileType fileType, int records)
        {
            NewProject(fileType);
            logger.SaveToDB(Download(DiverFile(records)), false);
            // Confirms a series was stored, so DataSeriesID now names it.
            Assert.True(logger.HasDataSeries());
            return logger.DataSeriesID;
        }

        [Fact]
        public void ADownloadStoresTheRecordsTheDiverHolds()
        {
            NewProject(ExportFileType.MON);
            string file = Download(DiverFile(22));
            string report;
            // A clean download passes the check with an empty report.
            Assert.True(LoggerDataFile.FriskFilter(file, out report));
            Assert.Equal(string.Empty, report);
            logger.SaveToDB(file, false);
            // Shows that Downloading fired at least once on the way.
            Assert.True(reports > 0);

            DataSeries series = new DataSeries();
            DataSeriesCollection.GetInstance().GetDataSeries(logger.DataSeriesID, series);
            Assert.Equal(22, series.Records.Count);
            series.Records.Reset();
            // With 22 records i % 100 equals i, so record 21 is expected at 15:30 with 1197 and
            // 12.1, compared to three decimals.
            for (int i = 0; series.Records.MoveNext(); i++)
            {
                LoggerRecord record = (LoggerRecord)series.Records.Current;
                Assert.Equal(Start.AddMinutes(10 * i), record.RecordTime);
                Assert.Equal(1050 + 7 * i, record.GetValue(0), 3);
                Assert.Equal(10 + 0.1 * i, record.GetValue(1), 3);
            }
            // Column 0 of the series list holds the series ID.
            Assert.Contains(DataController.GetInstance().GetDataSeriesList(ProjectController.GetInstance().GetCurrentProjectID())
                .Rows.Cast<DataRow>(), row => (int)row[0] == logger.DataSeriesID);
        }

        [Fact]
        public void CancellingStopsTheDownloadBeforeTheEndOfTheData()
        {
            NewProject(ExportFileType.MON);
            // Sets the cancel flag at the first progress report; the handler is detached in
            // finally so it cannot cancel a later download.
            DownloadEventHandler cancel = delegate { logger.CancelReadData = true; };
            logger.Downloading += cancel;
            string file;
            try
            {
                file = Download(DiverFile(2000));
            }
            finally
            {
                logger.Downloading -= cancel;
            }
            byte[] data = File.ReadAllBytes(file);
            // The bound is the body start plus 4 bytes for each of 2000 records plus one end byte;
            // a shorter file without DataEndByte at its end shows the download stopped early.
            Assert.True(data.Length < LoggerDataFile.GetStartOffsetOfDataBody(2) + 2000 * 4 + 1);
            Assert.NotEqual(LoggerCommand.DataEndByte, data[data.Length - 1]);
        }

        [Fact]
        public void AnEmptyDiverGivesNoSeries()
        {
            NewProject(ExportFileType.MON);
            string file = Download(DiverFile(0));
            // An empty Diver yields a zero-length file, and SaveToDB then stores no series rather
            // than failing.
            Assert.Equal(0, new FileInfo(file).Length);
            logger.SaveToDB(file, false);
            Assert.False(logger.HasDataSeries());
        }

        [Fact]
        public void FriskFilterReportsACorruptRecord()
        {
            NewProject(ExportFileType.MON);
            string file = Download(DiverFile(22));
            byte[] data = File.ReadAllBytes(file);
            // Overwrites a byte of record 5 (4 bytes per record after the body start).
            data[LoggerDataFile.GetStartOffsetOfDataBody(2) + 4 * 5] = 0xFE;
            File.WriteAllBytes(file, data);
            string report;
            LoggerDataFile.FriskFilter(file, out report);
            // The report names the Diver by its serial number and carries the corrupted-data text.
            Assert.Contains("52718", report);
            Assert.Contains(AppStrings.appQAQCContainsCorruptedData, report);
        }

        private static ValueUnit InApplicationUnit(double value, string unit, ParameterType type)
        {
            return UnitConvertWrapper.ConvertValueUnitToApplicationUnit(value, unit, type);
        }

        /// <summary>
        /// The export holds 22 records, the last one (record 21) at lastTime with its values in
        /// the units the application shows, and those units on the channels.
        /// </summary>
        private static void AssertExported(string file, string lastTime, string separator, IFormatProvider format)
        {
            string[] lines = File.ReadAllLines(file);
            // Record 21 is the last of 22: 1050 + 147 = 1197 cmH2O and 10 + 2.1 = 12.1 C,
            // converted as the application shows them.
            ValueUnit pressure = InApplicationUnit(1050 + 7 * 21, "cmH2O", ParameterType.DiverPressure);
            ValueUnit temperature = InApplicationUnit(10 + 0.1 * 21, UnitConvertWrapper.Celsius, ParameterType.Temperature);
            // The line after "[Data]" holds the record count.
            Assert.Equal("22", lines[Array.IndexOf(lines, "[Data]") + 1]);
            // Single requires exactly one line starting with the last time stamp, 12:00 plus 21
            // times 10 minutes.
            string last = lines.Single(l => l.StartsWith(lastTime)).Substring(lastTime.Length);
            // The rest of the line is split on the separator and trimmed, so padding between
            // columns does not matter.
            Assert.Equal(new[] { pressure.Value.ToString("F3", format), temperature.Value.ToString("F3", format) },
                last.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToArray());
            // The channel lines must end with the export units of both parameters.
            Assert.Contains(lines, l => l.StartsWith("  Reference level") && l.EndsWith(pressure.ExportUnit));
            Assert.Contains(lines, l => l.StartsWith("  Reference level") && l.EndsWith(temperature.ExportUnit));
        }

        [Fact]
        public void AStoredSeriesIsExportedToMonAndToCsvUnderTheProjectsNameFormat()
        {
            int id = StoredSeries(ExportFileType.MON, 22);
            string folder = ProjectController.GetInstance().TempProject.ProjectFolder;
            DataController data = DataController.GetInstance();
            DownloadEventHandler ignore = delegate { };
            data.Downloading += ignore;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The MON file's layout stays the same on a handheld whose time separator is a dot.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
                Assert.True(data.ExportDataSeries(id));
                // Restored before the CSV export, so the CSV is written, and later checked, in the
                // test's own culture.
                Thread.CurrentThread.CurrentCulture = culture;
                // Changing the type on TempProject makes the next export write CSV under its own
                // subfolder.
                ProjectController.GetInstance().TempProject.ExportFileTypeID = ExportFileType.CSV;
                Assert.True(data.ExportDataSeries(id));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                data.Downloading -= ignore;
            }
            // The program joins the folder, the type's subfolder and the name with backslashes.
            Assert.Equal(new[] { "WELL-D_52718.MON" }, Directory.GetFiles(Path.Combine(folder, "MON")).Select(Path.GetFileName).ToArray());
            Assert.Equal(new[] { "WELL-D_52718.CSV" }, Directory.GetFiles(Path.Combine(folder, "CSV")).Select(Path.GetFileName).ToArray());
            // MON times carry a tenth of a second and values are space separated with a dot; CSV
            // uses the culture's list separator and number format.
            AssertExported(Path.Combine(folder, "MON", "WELL-D_52718.MON"), "2024/05/01 15:30:00.0 ", " ", CultureInfo.InvariantCulture);
            AssertExported(Path.Combine(folder, "CSV", "WELL-D_52718.CSV"), "2024/05/01 15:30:00 ", CultureInfo.CurrentCulture.TextInfo.ListSeparator,
                CultureInfo.CurrentCulture);
        }

        [Fact]
        public void DeletingASeriesRemovesItWithItsParametersAndFile()
        {
            int id = StoredSeries(ExportFileType.MON, 22);
            // The stored name is trimmed before File.Exists; the file must exist for the deletion
            // check to mean anything.
            string datFile = DataDB.GetInstance().GetDATFileName(id).Trim();
            Assert.True(File.Exists(datFile));

            // Afterwards the series must be gone from the list, its parameters from the database
            // and its data file from disk.
            DataController.GetInstance().DeleteDataSeries(id);

            Assert.DoesNotContain(DataController.GetInstance().GetDataSeriesList(ProjectController.GetInstance().GetCurrentProjectID())
                .Rows.Cast<DataRow>(), row => (int)row[0] == id);
            DataTable parameters = new DataTable();
            DataDB.GetInstance().GetParameterList(id, parameters);
            Assert.Equal(0, parameters.Rows.Count);
            Assert.False(File.Exists(datFile));
        }

        private static T Field<T>(frmPDA form, string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null and
            // the call throw.
            return (T)typeof(frmPDA).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static void Call(frmPDA form, string name)
        {
            // Invokes a private event handler with a null sender and EventArgs.Empty.
            typeof(frmPDA).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void SelectAllChecksEverySeriesAndUncheckingOneClearsIt()
        {
            StoredSeries(ExportFileType.MON, 3);
            // A second download saved into the same project, so the Data tab lists two series.
            logger.SaveToDB(Download(DiverFile(3)), false);
            frmPDA form = new frmPDA();
            try
            {
                // Fills the Data tab's list, as on a project change.
                typeof(frmPDA).GetMethod("ResetTabData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                ListView list = Field<ListView>(form, "lviDataLogger");
                CheckBox selectAll = Field<CheckBox>(form, "ckbDataSelectAll");
                Assert.Equal(2, list.Items.Count);
                // With nothing checked, export is off.
                Assert.False(Field<Button>(form, "btnDataExport").Enabled);

                // Setting Checked does not raise Click, so the handler is called by hand after the
                // box is set.
                selectAll.Checked = true;
                Call(form, "ckbDataSelectAll_Click");
                Assert.True(list.Items.Cast<ListViewItem>().All(item => item.Checked));
                Assert.True(Field<Button>(form, "btnDataExport").Enabled);
                Assert.True(Field<Button>(form, "btnDataDelete").Enabled);
                // With both series checked, plot stays off while export and delete are on.
                Assert.False(Field<Button>(form, "btnDataPlot").Enabled);

                // Unchecking one item goes through the form's own item handling, which clears the
                // select-all box and, with one series checked, turns plot on.
                list.Items[0].Checked = false;
                Assert.False(selectAll.Checked);
                Assert.True(Field<Button>(form, "btnDataPlot").Enabled);
            }
            finally
            {
                ProjectController pc = ProjectController.GetInstance();
                // The form subscribed to events of shared singletons; delegates built for the same
                // form and method compare equal, so these removals detach them and later tests
                // never call into the disposed form.
                foreach (string handler in new[] { "OnProjectChanging_Changed", "OnProjectChanging_New", "OnProjectChanging_Saving" })
                {
                    pc.EventProject -= (ProjectEventHandler)Delegate.CreateDelegate(typeof(ProjectEventHandler), form, handler);
                }
                logger.Downloading -= (DownloadEventHandler)Delegate.CreateDelegate(typeof(DownloadEventHandler), form, "loggerController_EventProcessBar");
                DataController.GetInstance().Downloading -= (DownloadEventHandler)Delegate.CreateDelegate(typeof(DownloadEventHandler), form, "dataController_EventProcessBar");
                form.Dispose();
            }
        }

        [Fact]
        public void ActualValuesOfAnEmptyTypeTenDiverShowAtTheHandheldsTime()
        {
            // With no records the Diver's memory holds only the data end byte, so the header read
            // for the time stamp gets a first block of one byte; the Diver still measures.
            string file = Path.Combine(Path.GetTempPath(), "datatest" + Guid.NewGuid().ToString("N") + ".txt");
            // The example Diver with its record lines dropped and an actual-values line added.
            File.WriteAllLines(file, File.ReadAllLines(Path.Combine(StandInDevice.RepoRoot(), "stubs", "Device", "examples", "td-diver.txt"))
                .Where(l => !l.StartsWith("record")).Concat(new[] { "actual = 180.000 10.800" }));
            ManualMeasurementController manual = ManualMeasurementController.GetInstance();
            // Taken before the read so each time stamp can be checked to lie between this and the
            // moment after.
            DateTime before = DateTime.Now;
            using (StandInDevice.Diver(file))
            {
                logger.ReadSettings(out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _,
                    out _, out _, out _, out _, out _, out _);
                manual.ReadActualValues();
            }

            DataRow[] rows = manual.ActualValues.Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "PRESSURE", "TEMPERATURE" }, rows.Select(r => (string)r[0]).ToArray());
            // Column 3 holds the time of the actual value.
            Assert.All(rows, row => Assert.InRange((DateTime)row[3], before, DateTime.Now));
        }

        [Fact]
        public void ActualValuesOfATypeFourteenDiverShowAndAManualMeasurementIsStored()
        {
            NewProject(ExportFileType.MON);
            string file = DiverFile(22);
            // The actual values are converted by their unit, which must be one the program knows.
            File.WriteAllText(file, File.ReadAllText(file).Replace("| C |", "| °C |") + "clock = 24/05/02 09:30:00\n");
            DateTime clock = new DateTime(2024, 5, 2, 9, 30, 0);
            ManualMeasurementController manual = ManualMeasurementController.GetInstance();
            using (StandInDevice.Diver(file))
            {
                logger.ReadSettings(out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _,
                    out _, out _, out _, out _, out _, out _);
                manual.ReadActualValues();
            }

            // G28 gives the last record's values at the Diver's clock, V10 and v10 their units.
            DataRow[] rows = manual.ActualValues.Rows.Cast<DataRow>().ToArray();
            ValueUnit pressure = InApplicationUnit(1050 + 7 * 21, "cmH2O", ParameterType.DiverPressure);
            ValueUnit temperature = InApplicationUnit(10 + 0.1 * 21, UnitConvertWrapper.Celsius, ParameterType.Temperature);
            // Columns 0 to 2 hold the parameter name, the value rounded to three decimals as a
            // decimal, and the unit shown on screen.
            Assert.Equal(new object[] { "PRESSURE", Convert.ToDecimal(pressure.Value.ToString("F3")), pressure.GuiUnit }, rows[0].ItemArray.Take(3));
            Assert.Equal(new object[] { "TEMPERATURE", Convert.ToDecimal(temperature.Value.ToString("F3")), temperature.GuiUnit }, rows[1].ItemArray.Take(3));
            // The time comes from the Diver's clock line, allowed up to one minute later.
            Assert.All(rows, row => Assert.InRange((DateTime)row[3], clock, clock.AddMinutes(1)));

            // The arguments are expected back in the columns cable_length, barometer, manual_value
            // and logger_value, in that order.
            manual.Save(25.5m, 1013.25m, 4.2m, (decimal)rows[0][1]);
            // The database file lies beside the DataDB assembly; the newest row by ID is the one
            // just saved.
            string db = Path.Combine(Path.GetDirectoryName(typeof(DataDB).Assembly.Location), "TELNETIA.sdf");
            using (Mono.Data.Sqlite.SqliteConnection c = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + db))
            {
                c.Open();
                Mono.Data.Sqlite.SqliteCommand cmd = c.CreateCommand();
                cmd.CommandText = "SELECT cable_length, barometer, manual_value, logger_value FROM ManualMeasurements ORDER BY manual_measurement_id DESC LIMIT 1";
                using (Mono.Data.Sqlite.SqliteDataReader r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // Compared exactly as doubles.
                    Assert.Equal(new[] { 25.5, 1013.25, 4.2, (double)(decimal)rows[0][1] },
                        new[] { r.GetDouble(0), r.GetDouble(1), r.GetDouble(2), r.GetDouble(3) });
                }
            }
        }
    }
}
