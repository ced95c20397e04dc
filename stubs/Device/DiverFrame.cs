// Stand-in for the Diver's serial protocol framing (device side), written from how DiverPocket's
// LoggerCommand.cs and Telnetia.ZigBee's Dongle.cs build commands: SOH, command code, STX, data,
// ETX, and a checksum that is the byte sum of everything before it. A reply has the same frame with
// the pure data in place of the command data.
using System.Collections.Generic;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// Builds reply frames and assembles command frames byte by byte.
    /// </summary>
    class DiverFrame
    {
        public const byte SOH = 0x01;
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        // A frame that grows past this without a valid end is dropped.
        private const int MAXFRAMELENGTH = 1024;

        private readonly List<byte> frame = new List<byte>();
        private int stxIndex = -1;

        public string Code { get; private set; }
        public byte[] Data { get; private set; }

        /// <summary>
        /// SOH, code, STX, pure data, ETX, checksum.
        /// </summary>
        public static byte[] Build(string code, byte[] pure)
        {
            List<byte> reply = new List<byte>();
            reply.Add(SOH);
            reply.AddRange(Latin1(code));
            reply.Add(STX);
            reply.AddRange(pure);
            reply.Add(ETX);
            reply.Add(Sum(reply, reply.Count));
            return reply.ToArray();
        }

        /// <summary>
        /// Adds one received byte; true when it completes a command, whose code and data are then
        /// in Code and Data. Bytes before an SOH are skipped. Because binary data may hold an ETX,
        /// the frame ends only at an ETX followed by the right checksum.
        /// </summary>
        public bool Add(byte b)
        {
            if (frame.Count == 0 && b != SOH)
            {
                return false;
            }
            frame.Add(b);
            if (stxIndex < 0)
            {
                if (b == STX)
                {
                    stxIndex = frame.Count - 1;
                }
            }
            else if (frame.Count >= stxIndex + 3 && frame[frame.Count - 2] == ETX
                && Sum(frame, frame.Count - 1) == b)
            {
                Code = Encoding.GetEncoding(28591).GetString(frame.GetRange(1, stxIndex - 1).ToArray());
                Data = frame.GetRange(stxIndex + 1, frame.Count - stxIndex - 3).ToArray();
                Reset();
                return true;
            }
            if (frame.Count > MAXFRAMELENGTH)
            {
                Reset();
            }
            return false;
        }

        private void Reset()
        {
            frame.Clear();
            stxIndex = -1;
        }

        public static byte[] Latin1(string text)
        {
            return Encoding.GetEncoding(28591).GetBytes(text);
        }

        private static byte Sum(List<byte> bytes, int count)
        {
            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += bytes[i];
            }
            return sum;
        }
    }
}
