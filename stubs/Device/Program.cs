// Stand-in for the devices DiverPocket talks to over a serial line, which do not exist here. Mode
// "diver" plays one Diver on the cable. socat joins the program's standard input and output to
// the pseudo-terminal that the program under test opens as its COM port, e.g.
//   socat pty,link=$DIR/COM5,raw,echo=0 EXEC:"mono DeviceStandIn.exe diver examples/mini-diver.txt"
// What the Diver is and holds comes from the data file (see DiverData.cs and examples/). Another
// link (e.g. the radio dongle, with the Divers behind it answering through Diver.Answer) is added
// as another mode here.
using System;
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
            return 1;
        }
    }
}
