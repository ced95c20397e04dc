using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using DiverPocket.BL;
using Telnetia.DiverPocket.DB;
using Telnetia.Exceptions.BL;
using Xunit;

namespace DiverPocket.Tests
{
    /// <summary>
    /// The radio jobs through ZigBeeController and ZigBeeConnection against the dongle stand-in
    /// with the two example Divers behind it (mini-diver.txt: serial 41207 at WELL-NORTH-01, heard
    /// best; td-diver.txt: serial 07310 at PIEZO-SOUTH-7).
    /// </summary>
    public class RadioTests : IDisposable
    {
        private const string KEY = "radio1";
        private readonly StandInDevice dongle;
        private readonly ZigBeeController zigBee;

        public RadioTests()
        {
            ApplicationController.GetInstance();
            StandInDevice.SeedPort();
            dongle = StandInDevice.Dongle(KEY, Path.Combine("examples", "mini-diver.txt"), Path.Combine("examples", "td-diver.txt"));
            zigBee = ZigBeeController.GetInstance();
        }

        public void Dispose()
        {
            if (zigBee.DongleStarted)
            {
                zigBee.ShutdownDongle();
            }
            dongle.Dispose();
            StandInDevice.RemovePort();
        }

        /// <summary>
        /// Scans as the Search button does, until the expected number of Divers is listed (each
        /// call counts as one look, as the diver-list timer's are).
        /// </summary>
        private UnpackedRadioDiverPair[] Scan(string key, int expected)
        {
            Assert.True(zigBee.InitializeDongle(key, false));
            UnpackedRadioDiverPair[] list = zigBee.GetDiverList();
            for (int i = 0; i < 20 && list.Length < expected; i++)
            {
                Thread.Sleep(1000);
                list = zigBee.GetDiverList();
            }
            return list;
        }

        [Fact]
        public void TheScanListsBothDiversWithLocationAndSignal()
        {
            UnpackedRadioDiverPair[] list = Scan(KEY, 2);

            Assert.Equal(2, list.Length);
            UnpackedRadioDiverPair north = list.Single(d => d.LocationOfConnectedLogger.Trim() == "WELL-NORTH-01");
            UnpackedRadioDiverPair south = list.Single(d => d.LocationOfConnectedLogger.Trim() == "PIEZO-SOUTH-7");
            // Link quality 230 and 150 of 255.
            Assert.Equal(90, north.StrengthOfSignal);
            Assert.Equal(58, south.StrengthOfSignal);
            Assert.NotEqual(north.AddressIEEE, south.AddressIEEE);
        }

        [Fact]
        public void AConnectedDiverGivesItsSettingsOverRadio()
        {
            UnpackedRadioDiverPair north = Scan(KEY, 2).Single(d => d.LocationOfConnectedLogger.Trim() == "WELL-NORTH-01");

            // As the Connect button does with the one checked row, then the Logger tab's Settings.
            zigBee.SelectedUnpackedRadioDiverPair = new UnpackedRadioDiverPair(north.AddressIEEE, north.LocationOfConnectedLogger.Trim(), north.StrengthOfSignal);
            Assert.True(zigBee.ConnectRadio(zigBee.SelectedUnpackedRadioDiverPair.AddressIEEE));
            string serial, location;
            Assert.True(LoggerController.GetInstance().ReadSettings(out _, out serial, out location, out _, out _, out _, out _, out _, out _, out _,
                out _, out _, out _, out _, out _, out _, out _));

            Assert.True(zigBee.IsZigBeeInUse());
            Assert.Equal("41207", serial);
            Assert.Equal("WELL-NORTH-01", location.Trim());
        }
    
        /// <summary>A saved project in a new folder, which the multi-download saves into.</summary>
        private static ProjectController NewProject()
        {
            ProjectController pc = ProjectController.GetInstance();
            pc.CreateProject("radio" + Guid.NewGuid().ToString("N"));
            pc.TempProject.ProjectFolder = Path.Combine(Path.GetTempPath(), "radiotest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pc.TempProject.ProjectFolder);
            Assert.True(pc.Save());
            return pc;
        }

        /// <summary>Selects the Divers for a multi-download, as the form's multi-download button does.</summary>
        private void SelectForMultiDownload(UnpackedRadioDiverPair[] list)
        {
            zigBee.InitializeMultiDownloading();
            foreach (UnpackedRadioDiverPair diver in list)
            {
                SelectedDiver selected = new SelectedDiver();
                selected.IEEEAddr = diver.AddressIEEE;
                selected.LocationCode = diver.LocationOfConnectedLogger.Trim();
                zigBee.SelectedDivers.Add(selected);
            }
            zigBee.IsMultiDownloading = true;
        }

        /// <summary>The names of the data files of the project's stored series.</summary>
        private static string[] DataFileNames(ProjectController pc)
        {
            DataTable series = new DataTable();
            DataDB.GetInstance().GetDataSeriesList(pc.GetCurrentProjectID(), series);
            return series.Rows.Cast<DataRow>().Select(r => Path.GetFileName(DataDB.GetInstance().GetDATFileName(Convert.ToInt32(r[0])))).ToArray();
        }

        [Fact]
        public void AMultiDownloadStoresOneSeriesPerDiver()
        {
            ProjectController pc = NewProject();
            UnpackedRadioDiverPair[] list = Scan(KEY, 2);
            Assert.Equal(2, list.Length);

            SelectForMultiDownload(list);
            zigBee.DownloadDataFromDivers();

            Assert.All(zigBee.SelectedDivers.Cast<SelectedDiver>(), d => Assert.True(d.DataEnd));
            string[] files = DataFileNames(pc);
            Assert.Equal(2, files.Length);
            // Each data file is named after its Diver's location and serial number.
            Assert.Contains(files, f => f.StartsWith("WELL-NORTH-01_") && f.EndsWith("_41207.DAT"));
            Assert.Contains(files, f => f.StartsWith("PIEZO-SOUTH-7_") && f.EndsWith("_07310.DAT"));
            Directory.Delete(pc.TempProject.ProjectFolder, true);
        }
    
        [Fact]
        public void ADiverThatCannotBeSavedIsReportedAndTheOthersAreStillSaved()
        {
            // The '/' in the location puts the data file in a folder that does not exist.
            string dataFile = Path.Combine(Path.GetTempPath(), "radiotest" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(dataFile, File.ReadAllText(Path.Combine(StandInDevice.RepoRoot(), "stubs", "Device", "examples", "mini-diver.txt"))
                .Replace("WELL-NORTH-01", "WELL/NORTH-01"));
            dongle.Dispose();
            ProjectController pc = NewProject();
            using (StandInDevice.Dongle(KEY, dataFile, Path.Combine("examples", "td-diver.txt")))
            {
                SelectForMultiDownload(Scan(KEY, 2));
                Assert.ThrowsAny<Exception>(() => zigBee.DownloadDataFromDivers());
                zigBee.ShutdownDongle();
            }

            Assert.Equal(new[] { "PIEZO-SOUTH-7" }, DataFileNames(pc).Select(f => f.Split('_')[0]).ToArray());
            Directory.Delete(pc.TempProject.ProjectFolder, true);
            File.Delete(dataFile);
        }

        [Fact]
        public void AChangedRadioPasswordOpensThatDiverAndNoLongerTheOldOne()
        {
            UnpackedRadioDiverPair north = Scan(KEY, 2).Single(d => d.LocationOfConnectedLogger.Trim() == "WELL-NORTH-01");

            Assert.True(zigBee.ChangeRadioPassword(north.AddressIEEE, "radio2"));
            zigBee.ShutdownDongle();

            // With the new password only the changed Diver answers; the other keeps the old one.
            UnpackedRadioDiverPair[] list = Scan("radio2", 1);
            Assert.Equal(new string[] { "WELL-NORTH-01" }, list.Select(d => d.LocationOfConnectedLogger.Trim()).ToArray());
        }

        [Fact]
        public void WithoutTheDonglesPortTheStartFailsWithAnInvalidPort()
        {
            dongle.Dispose();

            CommunicationException e = Assert.Throws<CommunicationException>(() => zigBee.InitializeDongle(KEY, false));
            Assert.True(e.InvalidPort);
        }
    }
}
