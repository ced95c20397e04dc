using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DiverPocket.BL;
using Microsoft.Win32;
using Xunit;

namespace DiverPocket.Tests
{
    /// <summary>
    /// A device on a pseudo-terminal made by socat, at the port file the serial-port replacement
    /// opens for the COM port the handheld's registry names: the Diver stand-in on a data file, the
    /// dongle stand-in with Divers behind it, or a shell command.
    /// </summary>
    internal sealed class StandInDevice : IDisposable
    {
        /// <summary>The port the registry names as the radio dongle card.</summary>
        public const string RadioPort = "COM16";
        // Per test process, so test runs side by side do not share ports or registry entries.
        private static readonly string ProcessTag = "diverpocket-test-" + Process.GetCurrentProcess().Id;
        private static readonly string RegistryKeyName = @"Drivers\Active\" + ProcessTag;
        private static readonly string RadioRegistryKeyName = RegistryKeyName + "-radio";

        private readonly Process socat;
        private readonly string link;
        private readonly StreamWriter log;
        // Set when the stand-in has read its data files and reports itself on its error output.
        private readonly ManualResetEvent ready = new ManualResetEvent(false);

        private StandInDevice(string link, string secondAddress)
        {
            this.link = link;
            File.Delete(link);
            ProcessStartInfo psi = new ProcessStartInfo("socat",
                "pty,link=" + link + ",raw,echo=0 \"" + secondAddress + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            socat = Process.Start(psi);
            // What the stand-in tells on its error output goes to PORT.log, as with run.sh.
            log = new StreamWriter(link + ".log");
            log.AutoFlush = true;
            socat.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                if (e.Data != null && (e.Data.StartsWith("diver stand-in:") || e.Data.StartsWith("dongle stand-in:")))
                {
                    ready.Set();
                }
                if (e.Data != null)
                {
                    lock (log)
                    {
                        log.WriteLine(e.Data);
                    }
                }
            };
            socat.BeginErrorReadLine();
            for (int i = 0; i < 50 && !File.Exists(link); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(link), "socat made no port " + link);
        }

        /// <summary>The Diver stand-in with a data file (a path under stubs/Device or absolute).</summary>
        public static StandInDevice Diver(string dataFile)
        {
            return Started(new StandInDevice(PortFile(), "EXEC:mono " + StandInExe() + " diver " + Path.Combine(RepoRoot(), "stubs", "Device", dataFile)));
        }

        /// <summary>
        /// The dongle stand-in at the radio port, with one Diver behind it per data file (paths
        /// under stubs/Device or absolute) and the radio key they start with (no spaces in it).
        /// </summary>
        public static StandInDevice Dongle(string key, params string[] dataFiles)
        {
            string command = "EXEC:mono " + StandInExe() + " dongle" + (key == "" ? "" : " -key " + key);
            foreach (string dataFile in dataFiles)
            {
                command += " " + Path.Combine(RepoRoot(), "stubs", "Device", dataFile);
            }
            return Started(new StandInDevice(Path.Combine(Environment.GetEnvironmentVariable("DIVERPOCKET_PORTS"), RadioPort), command));
        }

        private static StandInDevice Started(StandInDevice device)
        {
            Assert.True(device.ready.WaitOne(20000), "the stand-in did not start");
            return device;
        }

        /// <summary>A shell command talking on the port (no ',' or ':' in it).</summary>
        public static StandInDevice Shell(string command)
        {
            return new StandInDevice(PortFile(), "SYSTEM:" + command);
        }

        private static string StandInExe()
        {
            string exe = Path.Combine(RepoRoot(), "stubs", "Device", "bin", "Debug", "net48", "DeviceStandIn.exe");
            Assert.True(File.Exists(exe), "build the stand-in first: " + exe);
            return exe;
        }

        /// <summary>
        /// Seeds the registry as the start script does: Drivers\Active entries naming COM15 as the
        /// USB cable adapter and COM16 as the radio dongle card, and a ports folder of the test
        /// process's own.
        /// </summary>
        public static void SeedPort()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "diverpocket-test-registry"));
            }
            string ports = Path.Combine(Path.GetTempPath(), ProcessTag + "-ports");
            Directory.CreateDirectory(ports);
            Environment.SetEnvironmentVariable("DIVERPOCKET_PORTS", ports);
            RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryKeyName);
            key.SetValue("Name", "COM15:");
            key.SetValue("Key", @"Drivers\USB\FTDI_DEVICE");
            key.Close();
            key = Registry.LocalMachine.CreateSubKey(RadioRegistryKeyName);
            key.SetValue("Name", RadioPort + ":");
            key.SetValue("Key", @"Drivers\PCMCIA\Fennovik_Water_Services-Diver-DXD-41A1");
            key.Close();
            PDA.GetInstance().USBPortSelected = true;
        }

        public static void RemovePort()
        {
            Registry.LocalMachine.DeleteSubKeyTree(RegistryKeyName, false);
            Registry.LocalMachine.DeleteSubKeyTree(RadioRegistryKeyName, false);
            Directory.Delete(Environment.GetEnvironmentVariable("DIVERPOCKET_PORTS"), true);
        }

        /// <summary>The file of the port the program opens (the first adapter in the registry).</summary>
        public static string PortFile()
        {
            int nPortNumber = -1;
            Assert.True(PDA.GetPortNumber(ref nPortNumber));
            return Path.Combine(Environment.GetEnvironmentVariable("DIVERPOCKET_PORTS"), "COM" + nPortNumber);
        }

        public static string RepoRoot()
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(StandInDevice).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "DiverPocket.slnx")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public void Dispose()
        {
            if (!socat.HasExited)
            {
                socat.Kill();
            }
            socat.WaitForExit();
            lock (log)
            {
                log.Close();
            }
            File.Delete(link);
        }
    }
}
