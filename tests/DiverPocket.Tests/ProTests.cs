/*
 * Runs the Pro jobs through the singleton controllers against a StandInDevice that plays a Diver
 * described by key = value text. Each test gets a new instance, so the constructor seeds the port
 * first and Dispose removes it last. The Diver helper writes the description to this instance's
 * temp file, starts the device and reads its settings. Tests wrap the device in using, so it is
 * released before Dispose removes the port. The controllers are singletons that outlive a test, so
 * event handlers and the culture are put back in finally blocks.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DiverPocket.BL;
using Xunit;

namespace DiverPocket.Tests
{
    /// <summary>
    /// The Pro jobs (program, start/stop, calibration, sampling methods, licence) through their
    /// controllers, against the Diver stand-in (stubs/Device) on a pseudo-terminal made by socat.
    /// </summary>
    public class ProTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits with no dashes, so each test instance writes its
        /// own file.
        /// </summary>
        private readonly string dataFile = Path.Combine(Path.GetTempPath(), "protest" + Guid.NewGuid().ToString("N") + ".txt");

        public ProTests()
        {
            // Called first so the application singleton exists before any other controller is
            // asked for.
            ApplicationController.GetInstance();
            // Must come before any StandInDevice is created; Dispose undoes it with RemovePort.
            StandInDevice.SeedPort();
        }

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so tests that never call Diver still
            // dispose cleanly.
            File.Delete(dataFile);
            StandInDevice.RemovePort();
        }

        /// <summary>The Diver stand-in playing the Diver the data describes, its settings read.</summary>
        private StandInDevice Diver(string data)
        {
            // The description must be on disk before the device is started from it.
            File.WriteAllText(dataFile, data);
            StandInDevice diver = StandInDevice.Diver(dataFile);
            try
            {
                Assert.True(LoggerController.GetInstance().ReadLoggerSettings());
            }
            catch
            {
                // If reading the settings fails, the device is disposed here because the caller
                // never gets it to dispose; the throw keeps the original failure.
                diver.Dispose();
                throw;
            }
            return diver;
        }

        /// <summary>
        /// Rate H01 with two records from 24/02/20 00:00 puts them at 00:00 and 01:00, so the next
        /// slot is 02:00; the method is padded to four characters.
        /// </summary>
        private const string TdDiver =
            "type = 10\nname = TD\nserial = 07310\ninstrument = 07310-0007\ncapacity = 24000\nbattery-used = 40\n"
            + "location = PIEZO-SOUTH-7\nrate = H01\nmethod = T   \nstatus = STOPPED\npressure-range = 1000.000 cmH2O\n"
            + "altitude = 25 m\nstart = 24/02/20 00:00:00\n"
            + "parameter = PRESSURE | 0.000 | cmH2O | 1000.000\nparameter = TEMPERATURE | -20.000 | C | 100.000\n"
            + "record = 990.000 9.800\nrecord = 991.000 9.850\n";

        /// <summary>
        /// Wraps the seventeen-output ReadSettings, asserts it succeeds, and hands back only the
        /// status and the values the tests compare.
        /// </summary>
        private static LoggerStatus ReadBack(out string location, out string rateValue, out int rateUnit,
            out string method, out string percent, out int altitude)
        {
            string type, serial, memory, altitudeUnit, pressureUnit, fastRate;
            LoggerStatus status;
            double pressureRange;
            int battery, fastUnit;
            bool lowBattery;
            Assert.True(LoggerController.GetInstance().ReadSettings(out type, out serial, out location, out rateUnit,
                out rateValue, out method, out percent, out status, out memory, out altitude, out altitudeUnit,
                out pressureRange, out pressureUnit, out battery, out lowBattery, out fastUnit, out fastRate));
            return status;
        }

        [Fact]
        public void ProgrammedSettingsAreReadBackFromTheDiver()
        {
            using (Diver(TdDiver))
            {
                LoggerController lc = LoggerController.GetInstance();
                // In the order of frmPDA.ProgramDiver.
                lc.WriteSampleMethod("L000", "2.5");
                // The rate written as "5" comes back as "05", two digits.
                lc.WriteSampleRate("5", LoggerSampleRateUnit.Minute);
                lc.WriteLocation("WELL-PRO-01");
                lc.WriteAltitude("30", "m");

                string location, rateValue, method, percent;
                int rateUnit, altitude;
                ReadBack(out location, out rateValue, out rateUnit, out method, out percent, out altitude);
                // The location may come back padded, hence the Trim.
                Assert.Equal("WELL-PRO-01", location.Trim());
                Assert.Equal("05", rateValue);
                Assert.Equal((int)LoggerSampleRateUnit.Minute, rateUnit);
                Assert.Equal("L000", method);
                Assert.Equal("2.5", percent);
                Assert.Equal(30, altitude);
            }
        }

        [Fact]
        public void DiverStartsInTheFutureAtProjectTimeAndStops()
        {
            using (Diver(TdDiver))
            {
                LoggerController lc = LoggerController.GetInstance();
                // Two hourly records from 24/02/20 00:00 continue at 02:00.
                Assert.Equal(new DateTime(2024, 2, 20, 2, 0, 0), lc.GetSmartFutureStartTime());

                // As frmStartLogger does: the clock is set to the project time, then the start,
                // on a handheld whose date and time separators are dots.
                DateTime projectTime = ProjectController.GetInstance().GetProjectTime();
                // The culture is saved so it can be restored; the clock and start must be written
                // correctly whatever the handheld's format.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
                try
                {
                    lc.SyncClock(projectTime);
                    // Five seconds covers the time between setting the clock and reading it back.
                    Assert.True(Math.Abs((lc.GetClock() - projectTime).TotalSeconds) < 5);
                    // Two hours after the project time, so the status read below is FutureStart
                    // rather than running.
                    lc.StartLoggerInFuture(projectTime.AddHours(2));
                }
                finally
                {
                    // Restored in finally so a failed write does not leave later tests on this
                    // thread in the Finnish culture.
                    Thread.CurrentThread.CurrentCulture = culture;
                }

                string location, rateValue, method, percent;
                int rateUnit, altitude;
                Assert.Equal(LoggerStatus.FutureStart, ReadBack(out location, out rateValue, out rateUnit, out method, out percent, out altitude));
                // Stopping from FutureStart must succeed, and the next read must show Stopped.
                Assert.True(lc.StopLogger());
                Assert.Equal(LoggerStatus.Stopped, ReadBack(out location, out rateValue, out rateUnit, out method, out percent, out altitude));
            }
        }

        /// <summary>
        /// A 12CTD Diver at 21.5 degrees whose reference row holds the four solutions; its
        /// calibration value is 1.409 in the 1.413 solution and 12.91 when 5.000 is started; its
        /// history table holds two calibrations.
        /// </summary>
        private const string CtdDiver =
            "type = 12\nname = CTD\nserial = 12345\ninstrument = 12345-0001\ncapacity = 16000\nbattery-used = 10\n"
            + "location = CTD-WELL\nrate = M15\nmethod = T   \nstatus = STOPPED\npressure-range = 1000.000 cmH2O\n"
            + "conductivity-range = 120.000 mS/cm\nparameter = PRESSURE | 0.000 | cmH2O | 1000.000\n"
            + "temperature = 21.50\ncalibration-reference = 1.413 5.000 12.88 80.00\ncalibration-reading = 1.409 12.91 12.91 80.04\n"
            + "calibration-history = 24/01/15 10:30:00 | 1.404\ncalibration-history = 24/03/28 14:05:12 | 1.409\n";

        [Fact]
        public void CtdDiverIsCalibratedAndAWrongSolutionIsRefused()
        {
            using (Diver(CtdDiver))
            {
                CalibrationController cc = CalibrationController.GetInstance();
                // Type 12 in CtdDiver makes this a 12CTD.
                Assert.True(cc.Is12CTDDiverOr17CTD());
                CalibrationEventArgs.CalibrationError? reason = null;
                // The controller reports why a step was refused only through the Calibrating
                // event, so the reason is captured here.
                CalibrationEventHandler rejected = delegate(object sender, CalibrationEventArgs e) { reason = e.Reason; };
                cc.Calibrating += rejected;
                try
                {
                    // As frmCalibration runs it: init, the checked solutions in order, the result.
                    Assert.True(cc.InitCalibration());
                    Assert.True(cc.Calibrate(CalibrationSolution.Solution1Point413));
                    // An accepted step raises no refusal.
                    Assert.Null(reason);
                    // The step for the 5.000 solution is refused, and the event names
                    // WrongSolution as the reason.
                    Assert.False(cc.Calibrate(CalibrationSolution.Solution5Point000));
                    Assert.Equal(CalibrationEventArgs.CalibrationError.WrongSolution, reason);
                    Assert.True(cc.WriteResult());
                }
                finally
                {
                    // Removed in finally because the controller singleton would otherwise keep
                    // calling this closure in later tests.
                    cc.Calibrating -= rejected;
                }
                string cell;
                // Reads the cell at the row the controller writes to and the column of the 1.413
                // solution.
                Assert.True(LoggerController.GetInstance().ReadCellInCalibrationReferenceTable(out cell, Calibration.GetRowID4Writting(), Calibration.GetColumnID(CalibrationSolution.Solution1Point413)));
                // The reading 1.409 is what WriteResult stored.
                Assert.Equal("1.409", cell);
            }
        }

        [Fact]
        public void CalibrationHistoryIsReadUpToTheFirstEmptyRow()
        {
            using (Diver(CtdDiver))
            {
                // As frmCalibration.PopulateData builds the table for the chart.
                DataTable dt = new DataTable();
                // Column names and types are the ones GetCalibrationHistory fills.
                dt.Columns.Add("Value", typeof(double));
                dt.Columns.Add("DateAndTime", typeof(DateTime));
                Assert.True(CalibrationHistoryController.GetInstance().GetCalibrationHistory(dt));
                // Both history entries are read.
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal(1.409, (double)dt.Rows[1]["Value"]);
                // "24/03/28 14:05:12" is read day/month/year, giving 28 March 2024 at 14:05:12.
                Assert.Equal(new DateTime(2024, 3, 28, 14, 5, 12), (DateTime)dt.Rows[1]["DateAndTime"]);
            }
        }

        [Fact]
        public void SamplingMethodEditedInTheStepsEditorIsSavedAndLoadedBack()
        {
            SamplingMethodController smc = SamplingMethodController.GetInstance();
            // Starts from an empty method so nothing from an earlier test is saved with it.
            smc.SetTempMethodEmpty();
            // A random eight-character name lets Single below find exactly this method.
            string name = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            smc.TempMethod.DisplayName = name;
            // Five seconds is stored as "S05", as asserted after reloading.
            smc.TempMethod.BaseSampleRate = SamplingMethod.GenerateSampleRateCommandString("5", LoggerSampleRateUnit.Second);

            // Two steps typed into the editor of frmMethodSteps; each box raises the new sum.
            int summary = -1;
            DiverPocket.Gui.Controls.MethodEditor editor = new DiverPocket.Gui.Controls.MethodEditor();
            editor.SummaryOfSamplesChanged += delegate(object sender, DiverPocket.Gui.Controls.MethodEditorEventArgs e) { summary = e.SummaryOfSamples; };
            // The boxes are paired per row as samples then intervals: 40000/1 for cluster 0 and
            // 8000/10 for cluster 1.
            DiverPocket.Gui.Controls.NumericTexBox[] boxes = editor.Controls.OfType<DiverPocket.Gui.Controls.NumericTexBox>().ToArray();
            boxes[0].NumericValue = 40000m;
            boxes[1].NumericValue = 1m;
            boxes[2].NumericValue = 8000m;
            boxes[3].NumericValue = 10m;
            // Only the sample counts are summed: 40000 + 8000 = 48000; intervals do not enter it.
            Assert.Equal(48000, summary);
            // The editor writes into TempMethod, so these checks validate what was typed.
            Assert.True(smc.IsValidClustersEveryRow(smc.TempMethod.MethodClusters));
            Assert.True(smc.IsValidClustersAllRows(smc.TempMethod.MethodClusters));
            Assert.True(smc.IsValidClustersSummary(smc.TempMethod.MethodClusters));
            smc.SaveMethod();

            // The saved method is found in the NewTDEditor list by the unique display name.
            DataRowView saved = smc.LoadMethodList(MethodListCategory.NewTDEditor).Cast<DataRowView>()
                .Single(r => (string)r["display_name"] == name);
            smc.SetTempMethodByShortName((string)saved["short_name"]);
            Assert.Equal("S05", smc.TempMethod.BaseSampleRate.Trim());
            Assert.Equal(8000, smc.TempMethod.MethodClusters.GetSamplingMethodCluster(1).NumberOfSamples);
            Assert.Equal(10, smc.TempMethod.MethodClusters.GetSamplingMethodCluster(1).NumberOfIntervals);
            // The third cluster was never typed into, so it holds no samples.
            Assert.Equal(0, smc.TempMethod.MethodClusters.GetSamplingMethodCluster(2).NumberOfSamples);
            // Deleted so saved methods do not pile up across runs.
            Assert.True(smc.DeleteSamplingMethod((string)saved["short_name"]));
        }

        [Fact]
        public void MethodDisplayNameWrittenToA17CtdIsReadBackAsWritten()
        {
            // Changing the type to 17 makes the same description a 17CTD.
            using (Diver(CtdDiver.Replace("type = 12", "type = 17")))
            {
                // As frmPDA.ProgramDiver writes it and ReadSettings reads it for an unknown method.
                LoggerController.GetInstance().WriteNewSamplingMethodDisplayName("Weekly round");
                string name;
                Assert.True(LoggerController.GetInstance().ReadNewSamplingMethodDisplayName(out name));
                Assert.Equal("Weekly round", name);
            }
        }

        [Fact]
        public void LicenceWithAWrongKeyIsRefused()
        {
            // Name, major version, minor version and edition are right; the key (last five) holds
            // digits, which the key made from the first ten (letters A to Z only) never equals.
            string license = "PD" + ApplicationController.GetInstance().MajorVersionNumber + "0" + "1" + "23456" + "00000";
            // A wrong key is refused even though every other part of the licence is correct.
            Assert.False(LicenseController.GetInstance().ValidateLicenseFromGui(license));
        }
    }
}
