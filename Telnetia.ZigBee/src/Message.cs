/*
 * Decodes frames arriving from a serial link to a dongle and acts on them. HandleMessage checks
 * each frame's length, switches on the type byte at index 2, updates the diver records held by the
 * Dongle, and sends follow-up commands through the SerialConnection. Data indications go to
 * HandleDataIndication, which reassembles fragmented payloads per diver. It then passes each
 * complete payload to EvalFrame and to the send-and-receive or multi-diver download paths, through
 * a shared response buffer and wait handles. The m_Dongle and m_SerialConnection properties must
 * both be assigned before HandleMessage is called, since the handlers dereference them.
 */
#region NameSpaces
using System;
using System.Collections.Generic;

#endregion

namespace Telnetia.ZigBee
{
    /// <summary>
    /// This class contains methods to handle received message
    /// </summary>
    internal class Message
    {

        #region fields
        /// <summary>
        /// Holds the diver list and the setup and keep-alive flags that the handlers read and
        /// change. It is assigned only through the write-only m_Dongle property, so it stays null
        /// until then.
        /// </summary>
        private Dongle mDongle;
        /// <summary>
        /// Used to send follow-up commands and to reach the shared dictionaries, flags and wait
        /// handles that other threads block on.
        /// </summary>
        private SerialConnection mSerialConn;
        /// <summary>
        /// Reply buffer of 512 bytes. Byte 0 holds the payload length and the payload itself starts
        /// at byte 1, so a reply of nNum bytes needs nNum + 1 bytes here.
        /// </summary>
        private byte[] aResponseData = new byte[512];
        private byte[] aResponsedIEEEAddr = new byte[8];
        /// <summary>
        /// Counts the frames handled by the cases that increment it. Being a byte, it goes back to
        /// zero after 255 in the default unchecked context. It is read through ConfirmHandle.
        /// </summary>
        private byte ReceivedConfirmHandle;


        #endregion

        #region constructor
        /// <summary>
        /// Leaves both collaborators null; the properties must be set before any frame is handled.
        /// </summary>
        public Message()
        {
        }

        #endregion

        #region methods
        /// <summary>
        /// This method handles the received message
        /// </summary>
        /// <param name="msg"></param>
        public void HandleMessage(byte[] msg)
        {
            // Any exception raised during dispatch is rethrown as a new exception carrying a fixed
            // prefix and the full text of the inner exception.
            try
            {
                if (msg == null) return;
                // The type byte is read at index 2, so frames of two bytes or fewer cannot be
                // dispatched and are dropped.
                if (msg.Length <= 2)
                    return;    
                int n = Convert.ToInt32(msg[1]);
                // A frame whose byte at index 1 is zero is also dropped before dispatch.
                if ((msg[1] == 0))
                    return;    
                switch (msg[2])
                {
                    case 0x31:
                        ReceivedConfirmHandle++;
                        // When the subtype is 0x21, the eight bytes msg[5] through msg[12] become
                        // the dongle's IEEE address. The dongle setup command is sent right away,
                        // so setup always follows learning the address.
                        if (msg[3] == 0x21)
                        {
                            byte[] bIEEEAddr = new byte[8];
                            for (int i = 0; i < 8; i++)
                            {
                                bIEEEAddr[i] = msg[i + 5];
                            }
                            mDongle.SetDongleIEEEAddress(bIEEEAddr);
                            mSerialConn.SendCommand(mDongle.DongleSetup());
                        }
                        break;
                    case 0x41:
                        ReceivedConfirmHandle++;
                        // The status byte msg[4] is copied into DataConfirmStatus only while a
                        // send-and-receive exchange is in progress.
                        if (mSerialConn.IsSendAndReceive)
                            mDongle.DataConfirmStatus = msg[4];
                        if ((msg[4] != 0))
                        {
                        }
                        // Any exception raised by the lookup or update below is caught here, and
                        // the case ends without rethrowing.
                        try
                        {
                            int i = mSerialConn.MsduDictionay.Count;
                            if (i > 0)
                            {
                                // msg[3] is the key under which a diver's IEEE string was stored,
                                // and that string is used to find the diver in the list.
                                string s = mSerialConn.MsduDictionay[msg[3]];
                                if (!(s.Equals(string.Empty)))
                                {

                                    int nIndex = 0;

                                    nIndex = mDongle.m_Divers.GetIndex(s);
                                    // A zero status resets the diver's failure count. Each
                                    // non-zero status adds one, so three failures in a row (0, 1,
                                    // 2, 3) remove the diver. The dictionary entry is removed in
                                    // both cases.
                                    if (msg[4] == 0)
                                        mDongle.m_Divers[nIndex].DataConfirm = 0;
                                    else
                                    {
                                        mDongle.m_Divers[nIndex].DataConfirm += 1;
                                        if (mDongle.m_Divers[nIndex].DataConfirm >= 3)
                                            mDongle.m_Divers.RemoveAt(nIndex);

                                    }
                                    mSerialConn.MsduDictionay.Remove(msg[3]);


                                }
                            }


                        }
                        catch (Exception) { }

                        break;
                    // Errors thrown while parsing a data indication are caught here, so a
                    // malformed frame does not reach the outer handler.
                    case 0x42:
                        try
                        {
                            HandleDataIndication(msg);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case 0x47://Associate.indication register
                        // The associating device's IEEE address is read from msg[3] through
                        // msg[10].
                        byte[] byteIEEEAddress = new byte[8];
                        int f0;
                        for (f0 = 0; f0 < byteIEEEAddress.Length; f0++)
                        {
                            byteIEEEAddress[f0] = msg[3 + f0];
                        }
                        string IEEE = Diver.ByteArrayToIEEEString(byteIEEEAddress);
                        // While a diver is connected, the address of the selected diver is looked
                        // up; if several are selected, the last one wins. The case then ends
                        // whether or not the addresses match, so no associate response is sent
                        // while a diver is connected.
                        if (mDongle.IsDiverConnected)
                        {
                            string s = string.Empty;
                            for (int i = 0; i < mDongle.m_Divers.Length;i++ )
                            {
                                if (mDongle.m_Divers[i].Selected == true)
                                {
                                    s = mDongle.m_Divers[i].sIEEEAddress;                                   
                                }
                            }
                            if (!(IEEE.Equals(s)) && !mSerialConn.IsSendAndReceive 
                                && !mDongle.IsReadyForKeepingAlive && mSerialConn.IsStartedDownloadFromMultiDivers)
                            {                                
                                break;
                            }                                                                                    
                        }
                        else
                        {
                            // With no diver connected, the device is added to the list and marked
                            // not communicating. An associate response with its short address is
                            // sent only once IsDongleSetup is true, which happens in the 0x5E
                            // case.
                            mDongle.m_Divers.AddDiver(byteIEEEAddress);
                            int index = mDongle.m_Divers.GetIndex(byteIEEEAddress);
                            mDongle.m_Divers[index].CommStatus = false;
                            bool IsDiverConnected = mDongle.IsDiverConnected;
                            if (mDongle.IsDongleSetup)
                            {
                                mSerialConn.SendCommand(mDongle.AssociateResponse(byteIEEEAddress,
                                    mDongle.m_Divers[index].ShortAddress));
                            }
                        }
                        break;
                    case 0x46://Associate.Confirm register
                        if (msg[5] != 0)
                        {
                            break;
                        }
                        break;
                    case 0x4A: //MLME_RESET_SETUP
                        ReceivedConfirmHandle++;
                        if (msg[3] == 0) break;
                        break;
                    case 0x4B://MLME_DISASSOCIATE.indication receive
                        // The address is read from msg[3] through msg[10], and addresses not in
                        // the list are ignored. For a known diver, CommStatus is cleared and, if a
                        // disassociate is running, EventDisassociate is set so the waiting thread
                        // can go on.
                        byte[] byteDisassociateAddress = new byte[8];
                        Util.ArrayCopy(msg, 3, ref byteDisassociateAddress, 0, 8);
                        int iIndex = mDongle.m_Divers.GetIndex(byteDisassociateAddress);
                        if (iIndex >= 0)
                        {
                            mDongle.m_Divers[iIndex].CommStatus = false;
                            if (mDongle.IsDisassociateRunning)
                                mDongle.EventDisassociate.Set();
                        }
                        break;
                    case 0x5E:
                        ReceivedConfirmHandle++;
                        // IsDongleSetup becomes true only when the status byte msg[3] is zero.
                        if (msg[3] == 0)
                        {
                            mDongle.IsDongleSetup = true;
                        }
                        // EventSetup is set whatever the status, so a waiter wakes on failure too
                        // and has to check IsDongleSetup itself.
                        mSerialConn.EventSetup.Set();
                        break;
                    case 0x5C:
                        ReceivedConfirmHandle++;
                        // A non-zero status throws; the outer catch in this method wraps that
                        // exception and rethrows it.
                        if (msg[3] != 0)
                            throw new Exception(
                                "Set request is not successfully");
                        // On success, the attribute byte decides which exploration step is sent
                        // next.
                        HandleMessageOfAttribute(msg);
                        break;
                    case 0x5A:

                        ReceivedConfirmHandle++;
                        byte[] sourceaddress = new byte[8];

                        // The source IEEE address is read from msg[15] through msg[22].
                        Util.ArrayCopy(msg, 15, ref sourceaddress, 0, 8);
                        string sAddress = Diver.ByteArrayToIEEEString(sourceaddress);
                        int nIndexDiver = mDongle.m_Divers.GetIndex(sourceaddress);
                        // A known diver is marked as communicating, and keep-alive is started only
                        // if it is not already running.
                        if (nIndexDiver >= 0)
                        {
                            mDongle.m_Divers[nIndexDiver].CommStatus = true;
                            if (!mDongle.KeepAliveIsStarted)
                            {
                                mDongle.StartKeepAlive();
                            }
                        }
                        break;
                    case 0x4E:
                        ReceivedConfirmHandle++;
                        break;
                    case 0x55:
                        ReceivedConfirmHandle++;
                        if (msg[3] != 0)
                        {
                        }
                        break;
                    case 0x44: //PURGE.Confirm
                        ReceivedConfirmHandle++;
                        byte stat = msg[4];
                        break;
                    case 0xFF:
                        break;
                    default:
                        break;
                }                
            }
            catch (Exception ex)
            {
                throw new Exception("HandleMessage exception in Message class!" + ex.ToString());
            }

        }
        /// <summary>
        /// This method handles the received mesage of attribut set request
        /// </summary>
        /// <param name="msg"></param>
        private void HandleMessageOfAttribute(byte[] msg)
        {
            // The status is checked again here, so the method does nothing for a failed set
            // request.
            if (msg[3] != 0)
                return;
            // Maps the attribute byte msg[4] to a StartExploration step: for example, 0x00 sends
            // step 1 and 0x53 sends step 2, while 0x41 and 0x50 both send step 3. 0x4A, 0x51,
            // 0x54, 0x70, 0x71 and any unlisted value send nothing.
            switch (msg[4])
            {
                case 0x00:
                    mSerialConn.SendCommand(mDongle.StartExploration(1));
                    break;
                case 0x41:
                    mSerialConn.SendCommand(mDongle.StartExploration(3));
                    break;
                case 0x53:
                    mSerialConn.SendCommand(mDongle.StartExploration(2));
                    break;
                case 0x50:
                    mSerialConn.SendCommand(mDongle.StartExploration(3));
                    break;
                case 0x52:
                    mSerialConn.SendCommand(mDongle.StartExploration(4));
                    break;
                case 0x6F:
                    mSerialConn.SendCommand(mDongle.StartExploration(0));
                    break;
                case 0x72:
                    mSerialConn.SendCommand(mDongle.StartExploration(5));
                    break;
                case 0x73:
                    mSerialConn.SendCommand(mDongle.StartExploration(6));
                    break;
                case 0x74:
                    mSerialConn.SendCommand(mDongle.StartExploration(7));
                    break;
                case 0x75:
                    mSerialConn.SendCommand(mDongle.StartExploration(8));
                    break;
                case 0x76:
                    mSerialConn.SendCommand(mDongle.StartExploration(9));
                    break;
                case 0x55:
                    mSerialConn.SendCommand(mDongle.StartExploration(10));
                    break;
                case 0x4A:
                case 0x51:
                case 0x54:
                case 0x70:
                case 0x71:
                default:
                    break;
            }
        }
        /// <summary>
        /// This method handles the indication packet
        /// </summary>
        /// <param name="msg"></param>
        private void HandleDataIndication(byte[] msg)
        {
            try
            {
                // Frame layout from index 3: destination mode, 2-byte destination PAN ID, a
                // destination address of 0, 2 or 8 bytes, then the same three fields for the
                // source, an MSDU length byte, the MSDU and a link-quality byte. With both modes
                // 0x03, the destination address is msg[6..13], the source address msg[17..24], the
                // length msg[25] and the MSDU starts at msg[26].
                const int INDEXDESTINATION = 3;
                int index = INDEXDESTINATION;
                byte destination = msg[index++];
                byte[] destPanID = new byte[2];
                Util.ArrayCopy(msg, index, ref destPanID, 0, 2);
                index += 2;
                int destAddressLength = GetAddressLength(destination);
                byte[] destAddress = new byte[destAddressLength];
                Util.ArrayCopy(msg, index, ref destAddress, 0, destAddressLength);
                index += destAddressLength;
                // The diver is found by the destination address, not the source. Frames for an
                // address not in the list are dropped before the rest is parsed.
                int nIndex = mDongle.m_Divers.GetIndex(destAddress);
                if (nIndex < 0)
                    return;
                byte source = msg[index++];
                byte[] sourcePanID = new byte[2];
                Util.ArrayCopy(msg, index, ref sourcePanID, 0, 2);
                index += 2;
                int sourceAddressLength = GetAddressLength(source);
                byte[] sourceAddress = new byte[sourceAddressLength];
                Util.ArrayCopy(msg, index, ref sourceAddress, 0, sourceAddressLength);
                index += sourceAddressLength;
                byte msdulength = msg[index++];
                // The MSDU must hold at least the sequence and fragment-control bytes, and its
                // stated length must fit inside msg. Frames that fail either check are dropped.
                if (msdulength == 0 || msdulength == 1)
                    return;
                if (index + msdulength > msg.Length)
                    return;
                byte[] MSDU = new byte[msdulength];
                Util.ArrayCopy(msg, index, ref MSDU, 0, msdulength);
                index += msdulength;
                // The link-quality byte that follows the MSDU is stored on the diver for every
                // accepted fragment.
                byte MpduLinkQuality = msg[index++];
                mDongle.m_Divers[nIndex].LQI = MpduLinkQuality;
                // MSDU[0] is the sequence number. The low nibble of MSDU[1] is this fragment's
                // number and the high nibble the total expected, so 0x31 means fragment 1 of 3.
                byte nSequenceNumber = MSDU[0];
                byte nFragmentControl = MSDU[1];
                byte nFragment = (byte)(nFragmentControl & 0x0F);
                // A new sequence number starts reassembly only when it arrives with fragment 1.
                // The expected count is recorded, the offset and payload are reset and the
                // sequence is stored. Later fragments of an unseen sequence are dropped.
                if (nSequenceNumber != mDongle.m_Divers[nIndex].RxSequenceNumber)
                {
                    if (nFragment == 1)
                    {
                        mDongle.m_Divers[nIndex].FragmentExpected = (byte)(nFragmentControl >> 4);
                        mDongle.m_Divers[nIndex].FragmentDataOffset = 0;
                        mDongle.m_Divers[nIndex].ClearDataPayLoad();
                        mDongle.m_Divers[nIndex].RxSequenceNumber = nSequenceNumber;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (nFragment != mDongle.m_Divers[nIndex].LastFragment + 1)
                {
                    return;
                }
                // Before copying, the fragment's data (the MSDU minus its two header bytes) must
                // fit at the current offset of an existing payload buffer; if the buffer is null
                // this check is skipped.
                if (mDongle.m_Divers[nIndex].DataPayLoad != null &&
                    (mDongle.m_Divers[nIndex].FragmentDataOffset < 0 ||
                     mDongle.m_Divers[nIndex].FragmentDataOffset + (msdulength - 2) >
                     mDongle.m_Divers[nIndex].DataPayLoad.Length))
                {
                    return;
                }
                // Appends the fragment data after the running offset. Three fragments with MSDU
                // lengths 20, 20 and 10 add 18 + 18 + 8 bytes, leaving the offset at 44.
                Util.ArrayCopy(MSDU, 2, ref mDongle.m_Divers[nIndex].DataPayLoad, mDongle.m_Divers[nIndex].FragmentDataOffset,
                    msdulength - 2);
                mDongle.m_Divers[nIndex].FragmentDataOffset += msdulength - 2;
                // Only the fragment whose number equals the expected count completes the payload;
                // earlier fragments just record LastFragment so that the next fragment can be
                // checked.
                if (nFragment == mDongle.m_Divers[nIndex].FragmentExpected)
                {
                    // EvalFrame runs for every complete payload, before the 0x15 filter below.
                    EvalFrame(mDongle.m_Divers[nIndex]);
                    try
                    {
                        // Payloads whose first byte is 0x15 skip the location and response
                        // handling.
                        if (mDongle.m_Divers[nIndex].DataPayLoad[0] != 0x15)
                        {

                            Util.FindPosition(mDongle.m_Divers[nIndex].DataPayLoad, 1);
                            Util.FindPosition(mDongle.m_Divers[nIndex].DataPayLoad, 2);
                            Util.FindPosition(mDongle.m_Divers[nIndex].DataPayLoad, 3);
                            Util.FindPositonVerse(mDongle.m_Divers[nIndex].DataPayLoad, 3);

                            // The reassembled length minus the leading type byte, so a 44-byte
                            // payload gives nNum = 43 bytes from index 1 onward.
                            int nNum = mDongle.m_Divers[nIndex].FragmentDataOffset - 1;
                            //查询位置码返回值
                            #region

                            if (mDongle.LocationCommand != null)
                            {
                                // If payload byte 2 matches byte 1 of the pending location
                                // command, the diver is flagged and its location code is built by
                                // Util.ToStr from payload index 1 with nNum.
                                if (mDongle.m_Divers[nIndex].DataPayLoad[2] == mDongle.LocationCommand[1])
                                {
                                    mDongle.m_Divers[nIndex].HasLocationCode = true;
                                    mDongle.m_Divers[nIndex].LocationCode = Util.ToStr(mDongle.m_Divers[nIndex].DataPayLoad, 1,
                                        nNum);
                                }
                            }
                         #endregion
                            // During a multi-diver download, a 0x10 payload's first
                            // SizeOfSentCmdHeader bytes after the type byte are compared with the
                            // sent command. aResponseData is cleared whether or not they match.
                            if (mSerialConn.IsStartedDownloadFromMultiDivers && mDongle.m_Divers[nIndex].DataPayLoad[0] == 0x10)
                            {
                                int nNum1 = mSerialConn.SizeOfSentCmdHeader;
                                byte[] commandReturn = new byte[nNum1];
                                Util.ArrayCopy(mDongle.m_Divers[nIndex].DataPayLoad, 1, ref commandReturn, 0, nNum1);
                                bool bReturn = mSerialConn.CompareDataWithM80Command(commandReturn);
                                Util.ClearByteArray(ref aResponseData);
                                if (bReturn)
                                {
                                    // On a match, the reply is staged in aResponseData and then
                                    // copied into a new array, so each queued entry is independent
                                    // of the shared buffer.
                                    aResponseData[0] = (byte)nNum;
                                    Util.ArrayCopy(mDongle.m_Divers[nIndex].DataPayLoad, 1, ref aResponseData, 1, nNum);
                                    byte[] byteD80Data = new byte[nNum];
                                    Util.ArrayCopy(aResponseData,1,ref byteD80Data,0,nNum);
                                    // The queue and the event are both looked up by the diver's
                                    // IEEE string. Enqueueing happens under a lock on that queue,
                                    // and the event is set only afterwards, so a woken reader
                                    // finds the data already queued.
                                    Queue<byte[]> returnArray = mSerialConn.SelectDiverReturnArray[mDongle.m_Divers[nIndex].sIEEEAddress];
                                    lock (returnArray)
                                    {
                                        returnArray.Enqueue(byteD80Data);
                                    }
                                    mSerialConn.AutoSelectDiverListEvent[mDongle.m_Divers[nIndex].sIEEEAddress].Set();
                                }
                            }
                            if (!mSerialConn.IsStartedDownloadFromMultiDivers)
                            {
                                // Outside multi-diver download, only a 0x10 payload from the
                                // selected diver is checked, using the single-command comparison.
                                if (mSerialConn.IsSendAndReceive && mDongle.m_Divers[nIndex].DataPayLoad[0] == 0x10 &&
                                    mDongle.m_Divers[nIndex].Selected)
                                {
                                    int nNum1 = mSerialConn.SizeOfSentCmdHeader;
                                    byte[] commandReturn = new byte[nNum1];
                                    Util.ArrayCopy(mDongle.m_Divers[nIndex].DataPayLoad, 1, ref commandReturn, 0, nNum1);
                                    bool bReturn = mSerialConn.CompareDataWithCommand(commandReturn);
                                    Util.ClearByteArray(ref aResponseData);
                                    if (bReturn)
                                    {
                                        // The length and payload are written to the shared buffer
                                        // before EventSendAndReceive is set, so the woken caller
                                        // reads a complete reply through arrayResponseData.
                                        aResponseData[0] = (byte)nNum;
                                        Util.ArrayCopy(mDongle.m_Divers[nIndex].DataPayLoad, 1, ref aResponseData, 1, nNum);
                                        mSerialConn.EventSendAndReceive.Set();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exSendAndReceive)
                    {
                        // The outer handler below wraps this exception again, so its message
                        // carries both prefixes.
                        throw new Exception("return SendAndReceive Error!" + exSendAndReceive.ToString());
                    }
                }
                else
                {
                    // The fragment is not the last one, so its number is stored for the sequence
                    // check on the next fragment.
                    mDongle.m_Divers[nIndex].LastFragment = nFragment;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("HandleDataIndication:\n" + ex.ToString());
            }
        }
        /// <summary>
        /// This method evaluates Response Frame from the Mission Controller
        /// </summary>
        /// <param name="mDiver"></param>
        private void EvalFrame(Diver mDiver)
        {
            try
            {
                // 0x13 parses module settings, then sets EventReadCFG even when parsing fails.
                // 0x14 stores payload byte 1 as the write status, then sets EventWriteCFG. The
                // other listed codes do nothing here.
                switch (mDiver.DataPayLoad[0])
                {
                    case 0x13://Read module setting
                        GetRFModuleSettings(mDiver.DataPayLoad);
                        mSerialConn.EventReadCFG.Set();
                        break;
                    case 0x14://write module setting
                        mSerialConn.SetCFGStatus = mDiver.DataPayLoad[1];
                        mSerialConn.EventWriteCFG.Set();
                        break;
                    case 0x01://multiple fragment data respaonse
                        break;
                    case 0x10:
                        break;
                    case 0x11:
                        break;
                    case 0x12:
                        break;
                    case 0x15:
                        break;
                    case 0x16:
                        break;
                    case 0x17:
                        break;
                    case 0x18:
                        break;
                    case 0x19:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Address mode 0x03 gives 8 bytes and 0x02 gives 2. Any other mode gives 0, so no address
        /// bytes are read and the parse index does not move.
        /// </summary>
        private byte GetAddressLength(byte nAddressMode)
        {
            if (nAddressMode == 0x03)
                return 8;
            else if (nAddressMode == 0x02)
                return 2;
            else return 0;
        }
        /// <summary>
        /// Layout after the type byte: diver IEEE at 1..8, coordinator OUI at 9..16, seven
        /// single-byte settings at 17..23, two 16-byte keys at 24..39 and 40..55, the time-sync
        /// interval at 56, four 2-byte fields at 57..64 and the seconds value at 65, so 66 bytes
        /// are needed. Returns false on a null payload, an unknown diver or any exception, such as
        /// a short payload. Fields already set before a failure keep their new values.
        /// </summary>
        private bool GetRFModuleSettings(byte[] DataPayLoad)
        {
            try
            {
                if (DataPayLoad == null)
                    return false;
                const int InitIndex = 0;
                int index = InitIndex;
                index++;
                byte[] byteIEEEAddress = new byte[8];
                Util.ArrayCopy(DataPayLoad, index, ref byteIEEEAddress, 0, 8);
                index += 8;
                int i = mDongle.m_Divers.GetIndex(byteIEEEAddress);
                if (i < 0) return false;
                byte[] byteCoordOUI = new byte[8];
                Util.ArrayCopy(DataPayLoad, index, ref byteCoordOUI, 0, 8);
                mDongle.m_Divers[i].SetCoordOUI(byteCoordOUI);
                index += 8;
                mDongle.m_Divers[i].SleepDuration = DataPayLoad[index++];
                mDongle.m_Divers[i].ScanDuration = DataPayLoad[index++];
                mDongle.m_Divers[i].AssociationChannel = DataPayLoad[index++];
                mDongle.m_Divers[i].KeepAliveTimeout = DataPayLoad[index++];
                mDongle.m_Divers[i].RetrySleepDuration = DataPayLoad[index++];
                mDongle.m_Divers[i].SyncRetrys = DataPayLoad[index++];
                mDongle.m_Divers[i].UseEncryption = DataPayLoad[index++];
                byte[] byteKeyPrimary = new byte[16];
                Util.ArrayCopy(DataPayLoad, index, ref byteKeyPrimary, 0, 16);
                mDongle.m_Divers[i].SetDefaultKey(byteKeyPrimary);
                index += 16;
                byte[] byteKeySecondary = new byte[16];
                Util.ArrayCopy(DataPayLoad, index, ref byteKeySecondary, 0, 16);
                mDongle.m_Divers[i].SetBackUpKey(byteKeySecondary);
                index += 16;
                mDongle.m_Divers[i].TimeSynchInterval = DataPayLoad[index++];
                byte[] byLongSleepDuration = new byte[2];//2Bytes
                Util.ArrayCopy(DataPayLoad, index, ref byLongSleepDuration, 0, 2);
                mDongle.m_Divers[i].SetLongSleepDuration(byLongSleepDuration);
                index += 2;
                byte[] bBeginOfDay = new byte[2];//2Bytes
                Util.ArrayCopy(DataPayLoad, index, ref bBeginOfDay, 0, 2);
                mDongle.m_Divers[i].SetBeginOfDay(bBeginOfDay);
                index += 2;
                byte[] bEndOfDay = new byte[2];
                Util.ArrayCopy(DataPayLoad, index, ref bEndOfDay, 0, 2);
                mDongle.m_Divers[i].SetEndOfDay(bEndOfDay);
                index += 2;
                byte[] bMinutes = new byte[2];
                Util.ArrayCopy(DataPayLoad, index, ref bMinutes, 0, 2);
                mDongle.m_Divers[i].SetMinutes(bMinutes);
                index += 2;
                mDongle.m_Divers[i].Seconds = DataPayLoad[index++];
                string s = Util.ValueToStr(byteIEEEAddress);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Set and Get the property of m_SerialConnection
        /// </summary>
        public SerialConnection m_SerialConnection
        {
            // Gives access to the serial connection used for all outgoing commands and shared wait
            // handles.
            get { return mSerialConn; }
            set { mSerialConn = value; }
        }
        /// <summary>
        /// Set the property of m_Dongle
        /// </summary>
        public Dongle m_Dongle
        {
            // Write-only; it must be assigned before frames arrive, because the handlers
            // dereference the dongle directly.
            set { mDongle = value; }
        }
        /// <summary>
        /// Get and Set the response data
        /// </summary>
        public byte[] arrayResponseData
        {
            // Returns the buffer that HandleDataIndication fills. A caller should read it after
            // EventSendAndReceive is set and before the next matching reply overwrites it.
            get { return aResponseData; }
            // A replacement buffer must be at least nNum + 1 bytes long for the longest expected
            // reply.
            set { aResponseData = value; }

        }
        /// <summary>
        /// Get the property of m_ReceivedConfirmHandle
        /// </summary>
        public byte ConfirmHandle
        {
            // Read-only view of the count of handled frames, which wraps at byte size.
            get { return ReceivedConfirmHandle; }
        }
        #endregion
    }
}
