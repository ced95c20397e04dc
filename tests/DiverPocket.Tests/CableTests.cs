using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DiverPocket.BL;
using DiverPocket.Gui;
using Microsoft.Win32;
using Telnetia.Exceptions.BL;
using Xunit;

namespace DiverPocket.Tests
{
    public class CableTests : IDisposable
    {
        /// <summary>
        /// Holds the out values of one ReadSettings call so the asserts can name them. They are
        /// fields and not properties because C# can pass only fields and locals as out arguments.
        /// </summary>
        private class Settings
        {
            public string TypeName, SerialNo, Location, RateValue, Method, Percent, Memory, AltitudeUnit, RangeUnit, FastRateValue;
            public int RateUnitIndex, Altitude, Battery, FastRateUnitIndex;
            public LoggerStatus Status;
            public double Range;
            public bool LowBattery;
        }

        public CableTests()
        {
            // Called only so the application singleton exists before the logger controller is
            // used; its result is dropped.
            ApplicationController.GetInstance();
            StandInDevice.SeedPort();
        }

        public void Dispose()
        {
            StandInDevice.RemovePort();
        }

        private static Settings ReadSettings()
        {
            Settings s = new Settings();
            LoggerController.GetInstance().ReadSettings(out s.TypeName, out s.SerialNo, out s.Location, out s.RateUnitIndex,
                out s.RateValue, out s.Method, out s.Percent, out s.Status, out s.Memory, out s.Altitude, out s.AltitudeUnit,
                out s.Range, out s.RangeUnit, out s.Battery, out s.LowBattery, out s.FastRateUnitIndex, out s.FastRateValue);
            return s;
        }

        /// <summary>
        /// Expected values go through the same conversion as the program's, so the asserts hold
        /// whatever unit the application is set to.
        /// </summary>
        private static ValueUnit InApplicationUnit(double value, string unit, ParameterType type)
        {
            return UnitConvertWrapper.ConvertValueUnitToApplicationUnit(value, unit, type);
        }

        [Fact]
        public void ReadSettingsShowsWhatTwoDiverTypesReport()
        {
            Settings mini, td;
            using (StandInDevice.Diver(Path.Combine("examples", "mini-diver.txt")))
            {
                mini = ReadSettings();
            }
            // TypeID is read after the using block has closed, so the controller keeps the type of
            // the Diver it read last.
            Assert.Equal(14, LoggerController.GetInstance().TypeID);
            Assert.Equal(LoggerController.GetInstance().GetLoggerNameByType(14), mini.TypeName);
            Assert.Equal("41207", mini.SerialNo);
            Assert.Equal("WELL-NORTH-01", mini.Location);
            Assert.Equal((int)LoggerSampleRateUnit.Minute, mini.RateUnitIndex);
            Assert.Equal("15", mini.RateValue);
            // The sampling method is compared as the padded four-character code.
            Assert.Equal("T   ", mini.Method);
            Assert.Equal(LoggerStatus.Stopped, mini.Status);
            Assert.Equal("023976", mini.Memory);
            Assert.Equal(85, mini.Battery);
            Assert.False(mini.LowBattery);
            // Types 14-16 report the range plus 750: 1750 cmH2O is shown as 1000 cmH2O.
            ValueUnit range = InApplicationUnit(1000.0, "cmH2O", ParameterType.DiverPressure);
            // The last argument compares the two doubles rounded to six decimal places, which
            // absorbs conversion rounding.
            Assert.Equal(range.Value, mini.Range, 6);
            Assert.Equal(range.GuiUnit, mini.RangeUnit);

            using (StandInDevice.Diver(Path.Combine("examples", "td-diver.txt")))
            {
                td = ReadSettings();
            }
            Assert.Equal(10, LoggerController.GetInstance().TypeID);
            Assert.Equal("07310", td.SerialNo);
            Assert.Equal("PIEZO-SOUTH-7", td.Location);
            Assert.Equal((int)LoggerSampleRateUnit.Hour, td.RateUnitIndex);
            Assert.Equal("01", td.RateValue);
            Assert.Equal(LoggerStatus.Started, td.Status);
            Assert.Equal("023970", td.Memory);
            Assert.Equal(60, td.Battery);
            ValueUnit altitude = InApplicationUnit(25.0, "m", ParameterType.Length);
            // Altitude comes back as an int, so the converted expected value is rounded first: 25
            // m gives 25 when the application unit is metres.
            Assert.Equal((int)Math.Round(altitude.Value), td.Altitude);
            Assert.Equal(altitude.GuiUnit, td.AltitudeUnit);
            // Type 10 reports its range as it is. Its file states 1000 cmH2O, so it must match the
            // 1000 cmH2O the mini-Diver shows after the 750 is taken off.
            Assert.Equal(range.Value, td.Range, 6);
        }

        /// <summary>Picks a port on the communication-port form and presses OK.</summary>
        private static void ChoosePort(string port)
        {
            using (FormCommunication form = new FormCommunication())
            {
                // The form is shown first because PerformClick raises Click only when the button
                // can be selected, which needs it to be visible.
                form.Show();
                ((ComboBox)form.Controls["comboBoxPort"]).SelectedItem = port;
                ((Button)form.Controls["buttonOk"]).PerformClick();
            }
        }

        [Fact]
        public void TheCableOpensThePortChosenOnTheCommunicationForm()
        {
            using (StandInDevice.Diver(Path.Combine("examples", "mini-diver.txt")))
            {
                // Nothing answers on the radio port: the cable opened it, not the Diver's adapter.
                ChoosePort(StandInDevice.RadioPort);
                Assert.True(Assert.Throws<CommunicationException>(() => ReadSettings()).InvalidPort);
                // Choosing the USB adapter again makes the same Diver answer with its serial
                // number.
                ChoosePort(AppStrings.appCommunicationUSB);
                Assert.Equal("41207", ReadSettings().SerialNo);
            }
        }

        [Fact]
        public void AnImplausibleRangeIsReplacedByTheOneTheUserPicks()
        {
            // A copy of the type-10 example is written with the stated range changed from 1000 to
            // 1234 cmH2O, the value the program must reject.
            string dataFile = Path.Combine(Path.GetTempPath(), "diverpocket-test-implausible.txt");
            File.WriteAllText(dataFile, File.ReadAllText(Path.Combine(StandInDevice.RepoRoot(), "stubs", "Device", "examples", "td-diver.txt"))
                .Replace("pressure-range = 1000.000 cmH2O", "pressure-range = 1234.000 cmH2O"));
            IncompleteDataController incomplete = IncompleteDataController.GetInstance();
            int asked = 0;
            // Stands in for the range dialog: it counts how often it is asked and answers 20 mH2O,
            // with the choice not cancelled.
            IncompleteDataController.DoAskForTypeIdEvent pick = delegate
            {
                asked++;
                incomplete.CurrentRequestData.PressureRange = 20;
                incomplete.CurrentRequestData.PressureUnit = "mH2O";
                incomplete.UserCancelSelection = false;
            };
            incomplete.AskForTypeId += pick;
            try
            {
                Settings td;
                using (StandInDevice.Diver(dataFile))
                {
                    td = ReadSettings();
                }
                Assert.Equal(1, asked);
                // The range read must be the picked 20 mH2O in the application unit, not the 1234
                // cmH2O the file states.
                Assert.Equal(InApplicationUnit(20.0, "mH2O", ParameterType.DiverPressure).Value, td.Range, 6);
            }
            finally
            {
                // The controller is a singleton, so the handler is removed in finally; otherwise
                // it would answer the questions of later tests.
                incomplete.AskForTypeId -= pick;
                File.Delete(dataFile);
            }
        }

        [Fact]
        public void ReadSettingsWithoutADeviceOnThePortReportsAnInvalidPort()
        {
            // With the port file gone, nothing is on the port; Dispose still runs RemovePort
            // afterwards.
            File.Delete(StandInDevice.PortFile());
            CommunicationException ex = Assert.Throws<CommunicationException>(() => ReadSettings());
            Assert.True(ex.InvalidPort);
        }

        [Fact]
        public void AReplyThatDoesNotEchoTheCommandIsACommunicationError()
        {
            // Reads the 7-byte C14 command, then answers 27 bytes that are not its echo.
            using (StandInDevice.Shell("head -c 7 >/dev/null; printf XXXXXXXXXXXXXXXXXXXXXXXXXXX; sleep 2"))
            {
                CommunicationException ex = Assert.Throws<CommunicationException>(() => ReadSettings());
                // A reply of the right length with the wrong content must not be reported as a
                // timeout.
                Assert.False(ex.Timeout);
            }
        }

        [Fact]
        public void AReplyThatStaysShortTimesOut()
        {
            // cat sends the 7-byte command back: a right echo, but 20 bytes short.
            using (StandInDevice.Shell("cat"))
            {
                CommunicationException ex = Assert.Throws<CommunicationException>(() => ReadSettings());
                // Here the error must be flagged as a timeout, unlike the wrong-echo case above.
                Assert.True(ex.Timeout);
            }
        }
    }
}
