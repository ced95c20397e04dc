// Stand-in for the radio dongle (the PC card with the radio coordinator) on its serial line,
// written from Telnetia.ZigBee's Dongle.cs (the requests it builds), Message.cs (the confirms and
// indications it parses) and SerialConnection.cs (framing: 0x02, a length byte, the primitive, its
// parameters, then a checksum that is the byte sum of the length byte and the primitive). It
// answers the connect request with its address, each attribute write with a set confirm and the
// start request with a start confirm; then the Divers behind it ask to join (associate indication)
// until the program answers, and get a communication status indication when it did. A data request
// gets a data confirm and goes to its Diver, whose reply comes back as data indications of at most
// 95 data bytes each, with the Diver's link quality. A Diver whose key differs from the dongle's
// (attribute 0x74) cannot read secured frames and stays silent. Disassociating a Diver is confirmed
// and reported; the Diver then asks to join again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DeviceStandIn
{
    class DongleLink
    {
        private const byte HEAD = 0x02;
        // Primitive codes, as in Telnetia.ZigBee's CONSTDef.cs.
        private const byte USER_DEFINED_REQUEST = 0x30;
        private const byte USER_DEFINED_CONFIRM = 0x31;
        private const byte CONNECT_REQUEST = 0x20;
        private const byte DISCONNECT_REQUEST = 0x22;
        private const byte RESET_REQUEST = 0x24;
        private const byte MCPS_DATA_REQUEST = 0x40;
        private const byte MCPS_DATA_CONFIRM = 0x41;
        private const byte MCPS_DATA_INDICATION = 0x42;
        private const byte MCPS_PURGE_REQUEST = 0x43;
        private const byte MCPS_PURGE_CONFIRM = 0x44;
        private const byte MLME_ASSOCIATE_INDICATION = 0x47;
        private const byte MLME_ASSOCIATE_RESPONSE = 0x48;
        private const byte MLME_DISASSOCIATE_REQUEST = 0x49;
        private const byte MLME_DISASSOCIATE_CONFIRM = 0x4A;
        private const byte MLME_DISASSOCIATE_INDICATION = 0x4B;
        private const byte MLME_RESET_REQUEST = 0x54;
        private const byte MLME_RESET_CONFIRM = 0x55;
        private const byte MLME_COMM_STATUS_INDICATION = 0x5A;
        private const byte MLME_SET_REQUEST = 0x5B;
        private const byte MLME_SET_CONFIRM = 0x5C;
        private const byte MLME_START_REQUEST = 0x5D;
        private const byte MLME_START_CONFIRM = 0x5E;
        private const byte SUCCESS = 0x00;
        private const byte NO_ACK = 0xE9;
        private const byte IEEEADDRESSMODE = 0x03;
        private const byte ATTRIBUTE_IEEEADDRESS = 0x6F;
        private const byte ATTRIBUTE_SECURITYMATERIAL = 0x74;
        // Associate response status 0x03: the Diver is to use its backup key.
        private const byte ASSOCIATE_BACKUPKEY = 0x03;
        // Transmit option bit of a secured frame.
        private const byte SECURITYENABLEDTRANSMISSION = 0x08;
        private const byte DISASSOCIATE_DEVICEWISHESTOLEAVE = 0x02;
        private const int MAXDATABYTESPERFRAGMENT = 95;
        private const int MAXFRAGMENTS = 7;
        // The dongle's own address: the radio OUI of Telnetia.ZigBee's CONSTDef.VE_OUI with serial
        // 1.
        private const ulong DONGLEADDRESS = 0x0102030000000001;
        // The first Diver asks to join this long after the start, each further one this much later;
        // a Diver that got no answer or was disassociated asks again after JOINRETRY.
        private static readonly TimeSpan FIRSTJOIN = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan JOINRETRY = TimeSpan.FromSeconds(3);

        private readonly List<RadioDiver> divers;
        private readonly Stream input;
        private readonly Stream output;
        private readonly TextWriter log;
        // Everything below is used by the reading thread and the join thread together.
        private readonly object sync = new object();
        private byte[] address = BitConverter.GetBytes(DONGLEADDRESS);
        private readonly byte[] panId = new byte[2];
        private byte[] key = new byte[RadioDiver.KEYLENGTH];
        private bool started;
        private volatile bool lineOpen = true;

        public DongleLink(List<RadioDiver> divers, Stream input, Stream output, TextWriter log)
        {
            this.divers = divers;
            this.input = input;
            this.output = output;
            this.log = log;
        }

        /// <summary>
        /// Serves the program until the line closes.
        /// </summary>
        public void Run()
        {
            Thread joins = new Thread(new ThreadStart(AskToJoin));
            joins.IsBackground = true;
            joins.Start();

            List<byte> frame = new List<byte>();
            byte[] chunk = new byte[512];
            int length;
            while ((length = input.Read(chunk, 0, chunk.Length)) > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    if (frame.Count == 0 && chunk[i] != HEAD)
                    {
                        continue;
                    }
                    frame.Add(chunk[i]);
                    if (frame.Count < 2 || frame.Count < frame[1] + 3)
                    {
                        continue;
                    }
                    byte sum = 0;
                    for (int k = 1; k < frame.Count - 1; k++)
                    {
                        sum += frame[k];
                    }
                    byte[] primitive = frame.GetRange(2, frame[1]).ToArray();
                    byte checksum = frame[frame.Count - 1];
                    frame.Clear();
                    if (sum != checksum || primitive.Length == 0)
                    {
                        log.WriteLine("<- frame with a bad checksum or no primitive: dropped");
                        continue;
                    }
                    lock (sync)
                    {
                        Handle(primitive);
                    }
                }
            }
            lineOpen = false;
        }

        private void Handle(byte[] p)
        {
            switch (p[0])
            {
                case USER_DEFINED_REQUEST:
                    HandleControl(p);
                    break;
                case MLME_SET_REQUEST:
                    if (p.Length < 2)
                    {
                        break;
                    }
                    byte[] value = new byte[p.Length - 2];
                    Array.Copy(p, 2, value, 0, value.Length);
                    if (p[1] == ATTRIBUTE_IEEEADDRESS && value.Length == address.Length)
                    {
                        address = value;
                    }
                    else if (p[1] == ATTRIBUTE_SECURITYMATERIAL && value.Length >= key.Length)
                    {
                        Array.Copy(value, 0, key, 0, key.Length);
                    }
                    log.WriteLine("<- set attribute " + p[1].ToString("X2") + " (" + value.Length + " bytes)");
                    Send(MLME_SET_CONFIRM, SUCCESS, p[1]);
                    break;
                case MLME_START_REQUEST:
                    if (p.Length >= 3)
                    {
                        panId[0] = p[1];
                        panId[1] = p[2];
                    }
                    started = true;
                    DateTime join = DateTime.Now;
                    foreach (RadioDiver diver in divers)
                    {
                        join += FIRSTJOIN;
                        diver.JoinDue = join;
                    }
                    log.WriteLine("<- start: network " + panId[1].ToString("X2") + panId[0].ToString("X2") + " started");
                    Send(MLME_START_CONFIRM, SUCCESS);
                    break;
                case MLME_RESET_REQUEST:
                    Stop();
                    log.WriteLine("<- MAC reset");
                    Send(MLME_RESET_CONFIRM, SUCCESS);
                    break;
                case MLME_ASSOCIATE_RESPONSE:
                    HandleAssociateResponse(p);
                    break;
                case MLME_DISASSOCIATE_REQUEST:
                    HandleDisassociate(p);
                    break;
                case MCPS_DATA_REQUEST:
                    HandleDataRequest(p);
                    break;
                case MCPS_PURGE_REQUEST:
                    if (p.Length >= 2)
                    {
                        Send(MCPS_PURGE_CONFIRM, p[1], SUCCESS);
                    }
                    break;
                default:
                    log.WriteLine("<- primitive " + p[0].ToString("X2") + ": not answered");
                    break;
            }
        }

        /// <summary>
        /// The control requests of Telnetia.ZigBee's Dongle.Connect_tel, Disconnect_tel and
        /// Reset_tel; the confirm of a connect carries the dongle's address.
        /// </summary>
        private void HandleControl(byte[] p)
        {
            if (p.Length < 2)
            {
                return;
            }
            switch (p[1])
            {
                case CONNECT_REQUEST:
                    log.WriteLine("<- connect");
                    byte[] confirm = new byte[3 + address.Length];
                    confirm[0] = USER_DEFINED_CONFIRM;
                    confirm[1] = (byte)(CONNECT_REQUEST + 1);
                    confirm[2] = SUCCESS;
                    Array.Copy(address, 0, confirm, 3, address.Length);
                    Send(confirm);
                    break;
                case DISCONNECT_REQUEST:
                case RESET_REQUEST:
                    Stop();
                    log.WriteLine(p[1] == RESET_REQUEST ? "<- reset" : "<- disconnect");
                    Send(USER_DEFINED_CONFIRM, (byte)(p[1] + 1), SUCCESS);
                    break;
                default:
                    log.WriteLine("<- control request " + p[1].ToString("X2") + ": not answered");
                    break;
            }
        }

        /// <summary>
        /// The network goes down: no Diver is associated and none asks to join.
        /// </summary>
        private void Stop()
        {
            started = false;
            foreach (RadioDiver diver in divers)
            {
                diver.Associated = false;
                diver.JoinDue = null;
            }
        }

        /// <summary>
        /// Address (8), short address (2), status, security use. Status 0x00 or 0x03 (backup key)
        /// lets the Diver in; the communication status indication reports the response delivered.
        /// </summary>
        private void HandleAssociateResponse(byte[] p)
        {
            RadioDiver diver = Find(p, 1);
            if (diver == null || p.Length < 12 || diver.Associated)
            {
                log.WriteLine("<- associate response for no Diver asking to join");
                return;
            }
            byte status = p[11];
            if (status != SUCCESS && status != ASSOCIATE_BACKUPKEY)
            {
                log.WriteLine("<- associate response: " + diver.AddressText + " refused (" + status.ToString("X2") + ")");
                return;
            }
            diver.Associated = true;
            diver.UsesBackupKey = status == ASSOCIATE_BACKUPKEY;
            diver.JoinDue = null;
            diver.SetCoordinator(address);
            log.WriteLine("<- associate response: " + diver.AddressText + " (serial " + diver.Diver.Data.SerialNumber + ") joined"
                + (diver.UsesBackupKey ? " with its backup key" : ""));
            List<byte> indication = new List<byte>();
            indication.Add(MLME_COMM_STATUS_INDICATION);
            indication.AddRange(panId);
            indication.Add(IEEEADDRESSMODE);
            indication.AddRange(address);
            indication.Add(IEEEADDRESSMODE);
            indication.AddRange(diver.Address);
            indication.Add(SUCCESS);
            Send(indication.ToArray());
        }

        /// <summary>
        /// Address (8), reason, security use. The confirm is followed by the Diver's own
        /// disassociation, which Telnetia.ZigBee's Dongle.DisassociateDivers waits for.
        /// </summary>
        private void HandleDisassociate(byte[] p)
        {
            RadioDiver diver = Find(p, 1);
            if (diver == null || !diver.Associated)
            {
                Send(MLME_DISASSOCIATE_CONFIRM, NO_ACK);
                log.WriteLine("<- disassociate: no such Diver in the network");
                return;
            }
            diver.Associated = false;
            diver.UsesBackupKey = false;
            diver.JoinDue = started ? DateTime.Now + JOINRETRY : (DateTime?)null;
            log.WriteLine("<- disassociate: " + diver.AddressText + " left");
            Send(MLME_DISASSOCIATE_CONFIRM, SUCCESS);
            List<byte> indication = new List<byte>();
            indication.Add(MLME_DISASSOCIATE_INDICATION);
            indication.AddRange(diver.Address);
            indication.Add(DISASSOCIATE_DEVICEWISHESTOLEAVE);
            indication.Add(0x00);
            Send(indication.ToArray());
        }

        /// <summary>
        /// Source mode, PAN, source address, destination mode, PAN, destination address (the
        /// Diver), MSDU length, MSDU (sequence number, fragment control, module command, data),
        /// handle, transmit options.
        /// </summary>
        private void HandleDataRequest(byte[] p)
        {
            const int DESTINATIONOFFSET = 15;
            const int MSDULENGTHOFFSET = 23;
            if (p.Length < MSDULENGTHOFFSET + 1 || p.Length < MSDULENGTHOFFSET + 1 + p[MSDULENGTHOFFSET] + 2)
            {
                log.WriteLine("<- data request too short: dropped");
                return;
            }
            int msduLength = p[MSDULENGTHOFFSET];
            byte handle = p[MSDULENGTHOFFSET + 1 + msduLength];
            byte options = p[MSDULENGTHOFFSET + 2 + msduLength];
            RadioDiver diver = Find(p, DESTINATIONOFFSET);
            if (diver == null || !diver.Associated)
            {
                Send(MCPS_DATA_CONFIRM, handle, NO_ACK);
                log.WriteLine("<- data request to a Diver not in the network: no acknowledgement");
                return;
            }
            Send(MCPS_DATA_CONFIRM, handle, SUCCESS);
            if (msduLength < 3)
            {
                return;
            }
            if ((options & SECURITYENABLEDTRANSMISSION) != 0 && !SameKey(diver.SessionKey, key))
            {
                log.WriteLine("<- data request to " + diver.AddressText + ": its key differs, the Diver cannot read it");
                return;
            }
            byte command = p[MSDULENGTHOFFSET + 3];
            byte[] data = new byte[msduLength - 3];
            Array.Copy(p, MSDULENGTHOFFSET + 4, data, 0, data.Length);
            string description;
            byte[] reply = diver.Serve(command, data, out description);
            log.WriteLine("<- " + diver.AddressText + ": " + description);
            if (reply != null)
            {
                SendReply(diver, reply);
            }
        }

        /// <summary>
        /// One frame from the Diver as data indications, split into fragments of at most 95 data
        /// bytes; the fragment control holds the number of fragments (high nibble) and the
        /// fragment's number from 1 (low nibble).
        /// </summary>
        private void SendReply(RadioDiver diver, byte[] reply)
        {
            int fragments = (reply.Length + MAXDATABYTESPERFRAGMENT - 1) / MAXDATABYTESPERFRAGMENT;
            if (fragments > MAXFRAGMENTS)
            {
                log.WriteLine("-> reply of " + reply.Length + " bytes is longer than one radio frame: dropped");
                return;
            }
            byte sequence = diver.NextSequenceNumber();
            for (int k = 0; k < fragments; k++)
            {
                int offset = k * MAXDATABYTESPERFRAGMENT;
                int count = Math.Min(MAXDATABYTESPERFRAGMENT, reply.Length - offset);
                List<byte> indication = new List<byte>();
                indication.Add(MCPS_DATA_INDICATION);
                indication.Add(IEEEADDRESSMODE);
                indication.AddRange(panId);
                indication.AddRange(diver.Address);
                indication.Add(IEEEADDRESSMODE);
                indication.AddRange(panId);
                indication.AddRange(address);
                indication.Add((byte)(2 + count));
                indication.Add(sequence);
                indication.Add((byte)((fragments << 4) | (k + 1)));
                for (int i = 0; i < count; i++)
                {
                    indication.Add(reply[offset + i]);
                }
                indication.Add(diver.LinkQuality);
                Send(indication.ToArray());
            }
        }

        /// <summary>
        /// Join thread: while the network is up, each Diver not in it asks to join when due, and
        /// again later if no answer came.
        /// </summary>
        private void AskToJoin()
        {
            while (lineOpen)
            {
                Thread.Sleep(100);
                lock (sync)
                {
                    if (!started)
                    {
                        continue;
                    }
                    foreach (RadioDiver diver in divers)
                    {
                        if (diver.Associated || diver.JoinDue == null || diver.JoinDue.Value > DateTime.Now)
                        {
                            continue;
                        }
                        diver.JoinDue = DateTime.Now + JOINRETRY;
                        List<byte> indication = new List<byte>();
                        indication.Add(MLME_ASSOCIATE_INDICATION);
                        indication.AddRange(diver.Address);
                        // Capability information, security use, ACL entry.
                        indication.Add(0x80);
                        indication.Add(0x00);
                        indication.Add(0x00);
                        log.WriteLine("-> " + diver.AddressText + " (serial " + diver.Diver.Data.SerialNumber + ") asks to join");
                        Send(indication.ToArray());
                    }
                }
            }
        }

        private RadioDiver Find(byte[] p, int offset)
        {
            foreach (RadioDiver diver in divers)
            {
                if (RadioDiver.SameAddress(p, offset, diver.Address))
                {
                    return diver;
                }
            }
            return null;
        }

        private static bool SameKey(byte[] a, byte[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Frames one primitive: 0x02, length, primitive, checksum.
        /// </summary>
        private void Send(params byte[] primitive)
        {
            byte[] frame = new byte[primitive.Length + 3];
            frame[0] = HEAD;
            frame[1] = (byte)primitive.Length;
            byte sum = frame[1];
            for (int i = 0; i < primitive.Length; i++)
            {
                frame[2 + i] = primitive[i];
                sum += primitive[i];
            }
            frame[frame.Length - 1] = sum;
            try
            {
                output.Write(frame, 0, frame.Length);
                output.Flush();
            }
            catch (IOException)
            {
                lineOpen = false;
            }
        }
    }
}
