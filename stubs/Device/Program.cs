// Stand-in for the devices DiverPocket talks to over a serial line, which do not exist here. Mode
// "diver" plays one Diver on the cable; mode "dongle" plays the radio dongle with one or more
// Divers behind it (one data file each; -key gives the radio key they all start with, default
// empty, padded with spaces to 16 characters as the program pads its password). socat joins the
// program's standard input and output to the pseudo-terminal that the program under test opens
// as its COM port, e.g.
//   socat pty,link=$DIR/COM5,raw,echo=0 EXEC:"mono DeviceStandIn.exe diver examples/mini-diver.txt"
// What the Diver is and holds comes from the data file (see DiverData.cs and examples/).
using System;
using System.Collections.Generic;
using System.IO;

namespace DeviceStandIn
{
    class Program
    {
        static int Main(string[] args)
        {
            StreamWriter log = new StreamWriter(Console.OpenStandardError());
            log.AutoFlush = true;
            if (args.Length < 1)
            {
                return Usage(log);
            }

            Stream input = Console.OpenStandardInput();
            Stream output = Console.OpenStandardOutput();
            try
            {
                switch (args[0])
                {
                    case "diver":
                        if (args.Length != 2)
                        {
                            return Usage(log);
                        }
                        Diver diver = new Diver(DiverData.Load(args[1]));
                        log.WriteLine("diver stand-in: type " + diver.Data.TypeId + ", serial " + diver.Data.SerialNumber
                            + ", " + diver.Data.Records.Count + " records");
                        new CableLink(diver, input, output, log).Run();
                        return 0;
                    case "dongle":
                        int first = 1;
                        string key = "";
                        if (args.Length > 2 && args[1] == "-key")
                        {
                            key = args[2];
                            first = 3;
                        }
                        if (args.Length <= first)
                        {
                            return Usage(log);
                        }
                        byte[] radioKey = DiverFrame.Latin1(key.PadRight(RadioDiver.KEYLENGTH).Substring(0, RadioDiver.KEYLENGTH));
                        List<RadioDiver> divers = new List<RadioDiver>();
                        for (int i = first; i < args.Length; i++)
                        {
                            RadioDiver radioDiver = new RadioDiver(new Diver(DiverData.Load(args[i])), divers.Count, radioKey);
                            divers.Add(radioDiver);
                            log.WriteLine("dongle stand-in: Diver type " + radioDiver.Diver.Data.TypeId + ", serial " + radioDiver.Diver.Data.SerialNumber
                                + ", radio address " + radioDiver.AddressText + ", link quality " + radioDiver.LinkQuality);
                        }
                        new DongleLink(divers, input, output, log).Run();
                        return 0;
                    default:
                        return Usage(log);
                }
            }
            catch (DataFileException ex)
            {
                log.WriteLine("device stand-in: " + ex.Message);
                return 2;
            }
        }

        private static int Usage(TextWriter log)
        {
            log.WriteLine("usage: DeviceStandIn.exe diver DATAFILE   (talks on standard input/output)");
            log.WriteLine("       DeviceStandIn.exe dongle [-key KEY] DATAFILE...");
            return 1;
        }
    }
}
