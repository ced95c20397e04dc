using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DiverPocket.BL;
using Xunit;

namespace DiverPocket.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The program started as the README starts it, from a fresh copy of its folder: the
        /// database is created beside it, and the main form's Load ran (it writes the device id
        /// through the coredll stand-in after the controllers were built).
        /// </summary>
        [Fact]
        public void ProgramStartsOnAFreshFolderAndCreatesItsDatabase()
        {
            string folder = Path.Combine(Path.GetTempPath(), "start" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(DeviceInfoController.GetAppPath()))
            {
                string name = Path.GetFileName(file);
                if (name != "TELNETIA.sdf" && name != DeviceInfoController.UUIDFile)
                {
                    File.Copy(file, Path.Combine(folder, name));
                }
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", "DiverPocket.exe");
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            string uuid = Path.Combine(folder, DeviceInfoController.UUIDFile);
            using (Process program = Process.Start(start))
            {
                for (int i = 0; i < 300 && !File.Exists(uuid) && !program.HasExited; i++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(500);
                Assert.False(program.HasExited);
                program.Kill();
            }
            Assert.True(File.Exists(Path.Combine(folder, "TELNETIA.sdf")));
            Assert.Equal(40, File.ReadAllText(uuid).Trim().Length);
            Directory.Delete(folder, true);
        }
    }
}
