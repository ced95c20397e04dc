// Stand-in for the Diver's cable link (device side): reads command frames from the line, lets
// the Diver answer and writes the reply frame back. A command the Diver does not know gets no
// reply, so the program under test runs into its time-out.
using System.IO;

namespace DeviceStandIn
{
    class CableLink
    {
        private readonly Diver diver;
        private readonly Stream input;
        private readonly Stream output;
        private readonly TextWriter log;

        public CableLink(Diver diver, Stream input, Stream output, TextWriter log)
        {
            this.diver = diver;
            this.input = input;
            this.output = output;
            this.log = log;
        }

        /// <summary>
        /// Serves commands until the line closes.
        /// </summary>
        public void Run()
        {
            DiverFrame frame = new DiverFrame();
            byte[] chunk = new byte[512];
            int length;
            while ((length = input.Read(chunk, 0, chunk.Length)) > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    if (!frame.Add(chunk[i]))
                    {
                        continue;
                    }
                    byte[] pure = diver.Answer(frame.Code, frame.Data);
                    if (pure == null)
                    {
                        log.WriteLine("<- " + frame.Code + " (" + frame.Data.Length + " data bytes): not answered");
                        continue;
                    }
                    byte[] reply = DiverFrame.Build(frame.Code, pure);
                    output.Write(reply, 0, reply.Length);
                    output.Flush();
                    log.WriteLine("<- " + frame.Code + " (" + frame.Data.Length + " data bytes) -> " + pure.Length + " bytes");
                }
            }
        }
    }
}
