// Stand-in for a Diver with its radio module, behind the radio dongle, written from what
// Telnetia.ZigBee's Dongle.cs sends in a data request (sequence number, fragment control, module
// command, data) and what Telnetia.ZigBee's Message.cs takes from a data indication (the module's
// reply code, then its data). The module passes a Diver command (SOH code STX data ETX checksum) to
// the Diver, which answers through the same Diver.Answer as on the cable; it also answers the ping
// and the reads and writes of its configuration block, which holds the radio key.
using System;
using System.Globalization;

namespace DeviceStandIn
{
    class RadioDiver
    {
        // Module commands (the first byte after the fragment control) and their replies, as in
        // Telnetia.ZigBee's CONSTDef.cs: each reply code is the request code plus 0x10.
        public const byte CMD_DATA_REQ = 0x00;
        public const byte CMD_GET_CFG_REQ = 0x03;
        public const byte CMD_SET_CFG_REQ = 0x04;
        public const byte CMD_PING_REQ = 0x05;
        private const byte RSPOFFSET = 0x10;
        private const byte STATUS_SUCCESS = 0x00;
        private const byte STATUS_INVALID_PARAMETER = 0xE8;

        // The configuration block as Telnetia.ZigBee's Message.GetRFModuleSettings reads it and
        // Dongle.WriteCFG writes it: own address (8), coordinator address (8), sleep duration, scan
        // duration, association channel, keep-alive time-out, retry sleep duration, sync retries,
        // use encryption, default key (16), backup key (16), time sync interval, long sleep
        // duration (2), begin of day (2), end of day (2), minutes (2), seconds.
        public const int CONFIGLENGTH = 65;
        private const int ADDRESSLENGTH = 8;
        private const int COORDINATOROFFSET = 8;
        private const int KEYOFFSET = 23;
        private const int BACKUPKEYOFFSET = 39;
        public const int KEYLENGTH = 16;
        // The module's address is the radio OUI of Telnetia.ZigBee's CONSTDef.VE_OUI plus the
        // Diver's serial number.
        private const ulong RADIOOUI = 0x0102030000000000;

        public readonly Diver Diver;
        public readonly byte[] Address;
        /// <summary>The link quality the dongle reports with each frame from this Diver.</summary>
        public readonly byte LinkQuality;
        public bool Associated;
        /// <summary>Set when the dongle's associate response asks for the backup key (0x03).</summary>
        public bool UsesBackupKey;
        /// <summary>When the module next asks to join (it keeps asking until it is associated).</summary>
        public DateTime? JoinDue;

        private readonly byte[] config = new byte[CONFIGLENGTH];
        private readonly DiverFrame frame = new DiverFrame();
        private byte txSequenceNumber;

        /// <summary>
        /// The index orders the Divers: the first is heard best.
        /// </summary>
        public RadioDiver(Diver diver, int index, byte[] key)
        {
            Diver = diver;
            ulong serial;
            if (!ulong.TryParse(diver.Data.SerialNumber, NumberStyles.None, CultureInfo.InvariantCulture, out serial))
            {
                serial = (ulong)index + 2;
            }
            Address = BitConverter.GetBytes(RADIOOUI + serial);
            LinkQuality = (byte)Math.Max(30, 230 - 80 * index);

            Array.Copy(Address, 0, config, 0, ADDRESSLENGTH);
            byte[] settings = new byte[] { 10, 3, 0x15, 30, 5, 3, 1 };
            Array.Copy(settings, 0, config, 2 * ADDRESSLENGTH, settings.Length);
            Array.Copy(key, 0, config, KEYOFFSET, KEYLENGTH);
            Array.Copy(key, 0, config, BACKUPKEYOFFSET, KEYLENGTH);
            byte[] times = new byte[] { 0, 0x3C, 0x00, 0x00, 0x00, 0xA0, 0x05, 0x00, 0x00, 0x00 };
            Array.Copy(times, 0, config, BACKUPKEYOFFSET + KEYLENGTH, times.Length);
        }

        /// <summary>
        /// The address in the Telnetia.ZigBee library's notation (bytes in reverse order, hex,
        /// colons).
        /// </summary>
        public string AddressText
        {
            get
            {
                string text = "";
                for (int i = Address.Length - 1; i >= 0; i--)
                {
                    text += Address[i].ToString("X2") + (i > 0 ? ":" : "");
                }
                return text;
            }
        }

        /// <summary>
        /// The key this Diver's module uses on the link now: the default key, or the backup key
        /// when the dongle asked for it.
        /// </summary>
        public byte[] SessionKey
        {
            get
            {
                byte[] key = new byte[KEYLENGTH];
                Array.Copy(config, UsesBackupKey ? BACKUPKEYOFFSET : KEYOFFSET, key, 0, KEYLENGTH);
                return key;
            }
        }

        /// <summary>
        /// Notes the coordinator (the dongle) the module joined.
        /// </summary>
        public void SetCoordinator(byte[] coordinatorAddress)
        {
            Array.Copy(coordinatorAddress, 0, config, COORDINATOROFFSET, ADDRESSLENGTH);
        }

        /// <summary>
        /// The next sequence number of a frame this module sends. 0xFF is skipped: the
        /// Telnetia.ZigBee library starts with it as the last number it received.
        /// </summary>
        public byte NextSequenceNumber()
        {
            byte sequence = txSequenceNumber;
            txSequenceNumber = (byte)(txSequenceNumber == 0xFE ? 0 : txSequenceNumber + 1);
            return sequence;
        }

        /// <summary>
        /// The reply (reply code and data) to one module command, or null when there is none.
        /// </summary>
        public byte[] Serve(byte command, byte[] data, out string description)
        {
            switch (command)
            {
                case CMD_DATA_REQ:
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (!frame.Add(data[i]))
                        {
                            continue;
                        }
                        byte[] pure = Diver.Answer(frame.Code, frame.Data);
                        if (pure == null)
                        {
                            description = "Diver command " + frame.Code + ": not answered";
                            return null;
                        }
                        description = "Diver command " + frame.Code + " (" + frame.Data.Length + " data bytes) -> " + pure.Length + " bytes";
                        return Reply(command, DiverFrame.Build(frame.Code, pure));
                    }
                    description = "Diver command incomplete";
                    return null;
                case CMD_GET_CFG_REQ:
                    description = "read configuration";
                    return Reply(command, config);
                case CMD_SET_CFG_REQ:
                    byte status = STATUS_INVALID_PARAMETER;
                    if (data.Length >= CONFIGLENGTH && SameAddress(data, 0, Address))
                    {
                        Array.Copy(data, 0, config, 0, CONFIGLENGTH);
                        status = STATUS_SUCCESS;
                    }
                    description = "write configuration: status " + status.ToString("X2");
                    return Reply(command, new byte[] { status });
                case CMD_PING_REQ:
                    description = "ping";
                    return Reply(command, data);
                default:
                    description = "module command " + command.ToString("X2") + ": not answered";
                    return null;
            }
        }

        private static byte[] Reply(byte command, byte[] data)
        {
            byte[] reply = new byte[1 + data.Length];
            reply[0] = (byte)(command + RSPOFFSET);
            Array.Copy(data, 0, reply, 1, data.Length);
            return reply;
        }

        public static bool SameAddress(byte[] bytes, int offset, byte[] address)
        {
            if (bytes.Length < offset + ADDRESSLENGTH)
            {
                return false;
            }
            for (int i = 0; i < ADDRESSLENGTH; i++)
            {
                if (bytes[offset + i] != address[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
