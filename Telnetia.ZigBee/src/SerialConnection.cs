/*
 * Talks to a radio dongle over a serial port by moving framed byte commands between callers and
 * the port. SendCommand frames each command with a 0x02 head byte and an 8-bit additive checksum
 * and queues it, and a writer thread (Port_Write) drains that queue to the port. In the other
 * direction, port_OnRead queues raw chunks and a reader thread (AssembleReadData) rebuilds frames
 * in a ring buffer, passing each frame whose checksum matches to the Message object.
 * InitializeDongle must run first: it opens the port, starts both threads and the timers, and
 * waits for the setup event. SendAndReceive blocks on autoEventSendAndReceive, which is exposed as
 * EventSendAndReceive, and makes up to four attempts; ExitNetWork tears everything down by raising
 * the abort flag and waking both threads.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.IO;
using System.Xml.Serialization;
using SerialNET;
using Telnetia.Exceptions.BL;
using System.Threading;

using Telnetia.Exceptions.BL;
using System.Security;


namespace Telnetia.ZigBee
{
    /// <summary>
    /// Pairs a one-byte handle with an IEEE address string; the address starts as an empty string,
    /// not null.
    /// </summary>
    public class MsduHandle
    {
        private byte m_msduHandle;
        public byte Handle
        {
            get
            {
                return this.m_msduHandle;
            }
            set
            {
                this.m_msduHandle = value;
            }
        }
        public string IEEEAddress
        {
            get
            {
                return this.strIEEEAddress;
            }
            set
            {
                this.strIEEEAddress = value;
            }
        }
        private string strIEEEAddress = string.Empty;
    }
    /// <summary>
    /// Owns the serial port, the two worker threads with their queues, and the wait events, and
    /// shares them with a Message and a Dongle that the constructor links back to this instance.
    /// </summary>
    class SerialConnection
    {
        private const int TIMESOFRETRY = 5;
        /// <summary>
        /// Largest chunk taken per DataReceived read, and also the size of the single-frame buffer;
        /// the largest frame is a 255 length byte plus 3, which is 258 bytes and fits.
        /// </summary>
        private const int READBUFFERSIZE = 512;
        /// <summary>
        /// Size of the receive ring buffer; every head and tail index into it wraps modulo this
        /// value.
        /// </summary>
        private const int MSGBUFFERSIZE = 4096;
        private const int TIMEOUTINMILLISECONDS = 5000;
        /// <summary>
        /// Start byte that opens every frame, both outgoing and incoming.
        /// </summary>
        private const byte HEADOFMESSAGE = 2;
        /// <summary>
        /// Milliseconds that ChangeRadioKey waits for the read-config and write-config responses.
        /// </summary>
        private const int TIMEOUTREADCFG = 3000;
        private const int TIMEOUTWRITECFG = 3000;
        /// <summary>
        /// Milliseconds that InitializeDongle waits for autoEventSetup before giving up and calling
        /// ExitNetWork.
        /// </summary>
        private const int TIMEOUTDONGLESETUP = 10000;
        /// <summary>
        /// Milliseconds allowed per attempt in SendAndReceive; four timed-out attempts take about 6
        /// s plus the retry pauses.
        /// </summary>
        private const int TIMEOUTSENDANDRECEIVE = 1500;
        private bool m_isStartedDownloadFromMultiDivers = false;

        /// <summary>
        /// Cleared to 0 before a write-config command is sent and read once autoEventWriteCFG
        /// fires; it is set from outside through SetCFGStatus, and 0 means success.
        /// </summary>
        private byte byteSetCFGStatus;

        private Message m_Message;
        private Dongle m_Dongle;

        private ZigBee mZigBee;

        /// <summary>
        /// Created stopped (Infinite due time) in InitializeDongle; when it fires, TimeoutTookplace
        /// marks the pending SendAndReceive as timed out.
        /// </summary>
        private System.Threading.Timer timeoutSendAndReceive;
        private System.Threading.Timer timeoutReturnDiverInfo;
        /// <summary>
        /// Signaled when a response for SendAndReceive is ready, or by TimeoutTookplace.
        /// </summary>
        private AutoResetEvent autoEventSendAndReceive = new AutoResetEvent(false);

        /// <summary>
        /// True when the current SendAndReceive attempt ended without a response; ThrowException
        /// checks it first.
        /// </summary>
        private bool timeoutReadWrite = false;

        private bool bconnected;
        private string errorMessage;
        /// <summary>
        /// True while SendAndReceive is inside its retry loop; IsSendAndReceive reads and writes it
        /// under lockOfSendAndReceive.
        /// </summary>
        private volatile bool bIsSendAndReceive;
        private object lockOfSendAndReceive;
        private AutoResetEvent autoEventReadCFG = new AutoResetEvent(false);
        private AutoResetEvent autoEventWriteCFG = new AutoResetEvent(false);
        private AutoResetEvent autoEventSetup = new AutoResetEvent(false);
        private AutoResetEvent autoEventGetDiverList = new AutoResetEvent(false);
        private Random rnd = new Random();

        private SerialPort port;
        // the total cmd without cmdheader is unnecessary
        // it is just used to check the received data has the same cmdheader
        private int nSizeOfSentCmdHeader;
        /// <summary>
        /// Holds one complete frame copied out of msgBuffer while it is checksummed and handed to
        /// HandleMessage; it is cleared after each frame.
        /// </summary>
        private byte[] byteTotalReceived = new byte[READBUFFERSIZE];
        private byte[] readBuffer = new byte[READBUFFERSIZE];
        /// <summary>
        /// Ring buffer that AssembleReadData uses to rebuild frames that arrive split across
        /// several reads.
        /// </summary>
        private byte[] msgBuffer = new byte[MSGBUFFERSIZE];
        private System.Threading.Thread ThreadOfAssembleData;
        /// <summary>
        /// Set by ExitNetWork and StopWorkerThreads just before they signal the threads' events, so
        /// each thread checks it right after waking and leaves its loop.
        /// </summary>
        private volatile bool abortThreadAfterExitNetwork = false;
        /// <summary>
        /// Starts true and becomes false after a failed write, a serial error event or a forced
        /// close; while false, SendCommand returns null and SendAndReceive returns an empty array.
        /// </summary>
        private bool bPortStatus = true;

        private System.Threading.Thread ThreadOfSendCmd;
        /// <summary>
        /// Raw read chunks going from port_OnRead to AssembleReadData; guarded by
        /// lockerOfMessageQueue.
        /// </summary>
        private Queue<byte[]> messageQueue;
        /// <summary>
        /// Framed commands going from SendCommand to Port_Write; guarded by lockerOfCommandQueue.
        /// </summary>
        private Queue<byte[]> commandQueue;

        /// <summary>
        /// Cleared at the start of every InitializeDongle.
        /// </summary>
        private Dictionary<byte, string> m_msduDictionary;

        /// <summary>
        /// When true, InitializePortSettings uses m_selectedPortNumber instead of probing, and
        /// ExitNetWork aborts the writer thread instead of joining it.
        /// </summary>
        private bool m_useSelectedPortNumber = false;
        private int m_selectedPortNumber=-1;

        // Indicate the current command that is sending and waiting for receiving response
        private string strCurrentSentCmd = string.Empty;

        /// <summary>
        /// Wakes AssembleReadData when data has been queued or when shutdown is requested.
        /// </summary>
        private System.Threading.AutoResetEvent portReadEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Wakes Port_Write when a command has been queued or when shutdown is requested.
        /// </summary>
        private System.Threading.AutoResetEvent autoEventThreadSendCmd = new System.Threading.AutoResetEvent(false);        
        private object lockerOfCommandQueue = new object();
        private object lockerOfMessageQueue = new object();

        /// <summary>
        /// Links the Message and the Dongle back to this connection and to each other before any
        /// command can flow, and registers an AppDomain unhandled-exception handler for each
        /// instance created.
        /// </summary>
        public SerialConnection()
        {
            m_Message = new Message();
            m_Dongle = new Dongle();

            m_Message.m_SerialConnection = this;
            m_Message.m_Dongle = m_Dongle;
            m_Dongle.m_SerialConn = this;
            lockOfSendAndReceive = new object();
            messageQueue = new Queue<byte[]>();
            commandQueue = new Queue<byte[]>();
            m_msduDictionary = new Dictionary<byte, string>();

            AppDomain.CurrentDomain.UnhandledException +=
                   new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        /// <summary>
        /// Records the text of any unhandled exception in the process in errorMessage.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            errorMessage = e.ExceptionObject.ToString();
            CommunicationException ex = new CommunicationException(errorMessage);
        }

        private void timeoutGetDiverList_Handle(Object state)
        {
            this.autoEventGetDiverList.Set();
        }

        /// <summary>
        /// The flag is set before the event so the woken waiter sees the timeout.
        /// </summary>
        private void TimeoutTookplace(object state)
        {
            //Other threads from SerialPort.OnRead event will interrupt it
            //But the SendAndReceive method only recieve one message, and the response message has been
            //handled in OnRead event
            timeoutReadWrite = true;
            autoEventSendAndReceive.Set();
        }

        /// <summary>
        /// Timer callback that pushes a freshly computed diver list to mZigBee; every tick also
        /// counts toward marking silent divers out of range, because ReturnCurrentDiverList updates
        /// the counters.
        /// </summary>
        private void TimeoutDiverInfo(object state)
        {
            mZigBee.IFireDiverListEvent(this.ReturnCurrentDiverList());
        }
        /// <summary>
        /// To calculate the cmd's checksum, package it with 0x02 and checksum,
        /// and send to port
        /// </summary>
        /// <param name="bytecmd"></param>
        public byte[] SendCommand(byte[] bytecmd)
        {
            try
            {
                if (this.bPortStatus == false)
                    return null;
                if (bytecmd == null)
                    return null;

                int length = 0;
                length = bytecmd.Length;
                if (length <= 0)
                    return null;
                // The checksum covers only the command bytes, not the 0x02 head byte.
                byte checksum = 0;
                for (int i = 0; i < length; i++)
                {
                    byte byteCmd = bytecmd[i];
                    checksum += byteCmd;
                }
                byte[] cmd = new byte[length + 2];
                cmd[0] = HEADOFMESSAGE;
                cmd[length + 1] = checksum;
                for (int i = 0; i < length; i++)
                {
                    //the first byte is header
                    cmd[i + 1] = bytecmd[i];
                }

                // Caller threads and the writer thread share this queue.
                lock (lockerOfCommandQueue)
                {
                    commandQueue.Enqueue(cmd);
                }
                this.autoEventThreadSendCmd.Set();
                return cmd;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message holds the original
                // exception text.
                throw new Exception("SendCommand:\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Writer thread loop. Several Set calls made before WaitOne give only one wake-up, so each
        /// wake drains the whole queue and not just one command.
        /// </summary>
        private void Port_Write()
        {
            try
            {
                while (true)
                {
                    autoEventThreadSendCmd.WaitOne();
                    // ExitNetWork and StopWorkerThreads set this flag and then signal the event,
                    // so the check must come right after waking.
                    if (abortThreadAfterExitNetwork == true) break;

                    byte[] cmd;
                    do
                    {
                        cmd = null;
                        lock (lockerOfCommandQueue)
                        {
                            if (commandQueue.Count > 0)
                            {
                                cmd = commandQueue.Dequeue();
                            }
                        }                        
                        try
                        {
                            if (cmd != null)
                            {
                                // Once the port is flagged as failed, the drain stops and the rest
                                // of the queue stays where it is.
                                if (bPortStatus)
                                    port.Write(cmd, 0, cmd.Length);
                                else
                                    break;
                            }
                        }
                        catch
                        {
                            // A failed write marks the port as broken and tears down from this
                            // thread. ExitNetWork does not join the current thread, and when
                            // m_useSelectedPortNumber is set it aborts this thread instead, which
                            // ends in the ThreadAbortException catch below.
                            this.bPortStatus = false;
                            ExitNetWork();
                            break;
                        }
                    } while (cmd != null);
                }
            }
            catch (ThreadAbortException) { }

        }

        /// <summary>
        /// Stores the location command on the dongle and then builds the list. Each call advances
        /// the no-signal counters once.
        /// </summary>
        public RadioDiverPair[] GetDiverList(string locationCommand)
        {
            try
            {                
                m_Dongle.strLocationCommand = locationCommand;
                return ReturnCurrentDiverList();
            }
            catch(Exception ex)
            { throw ex; }
        }

        //1.Open COM Port
        //2.Initialize dongle
        public bool InitializeDongle(string key, bool useBackupKey)
        {
            try
            {
                m_Dongle.IsDiverConnected = false;
                m_Dongle.IsDongleSetup = false;
                m_Dongle.UseBackupKey = useBackupKey;
                m_msduDictionary.Clear();

                // A port that has failed while still marked connected is refused; ExitNetWork has
                // to run first.
                if (this.bPortStatus == false && this.bconnected == true)
                    return false;

                if (this.bconnected == false)
                {
                    // Any threads from an earlier session are stopped before the new ones start;
                    // on the first call both thread fields are null and are skipped.
                    StopWorkerThreads();
                    InitializePortSettings();
                    this.m_Dongle.m_Divers.ClearAll();
                    timeoutSendAndReceive = new Timer(new TimerCallback(TimeoutTookplace), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    timeoutReturnDiverInfo = new Timer(new TimerCallback(TimeoutDiverInfo), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    // The flag is cleared before the threads start, or they would quit on their
                    // first wake-up.
                    abortThreadAfterExitNetwork = false;
                    ThreadOfAssembleData = new System.Threading.Thread(new System.Threading.ThreadStart(this.AssembleReadData));
                    ThreadOfAssembleData.Start();
                    ThreadOfSendCmd = new System.Threading.Thread(new System.Threading.ThreadStart(this.Port_Write));
                    ThreadOfSendCmd.Start();

                    this.m_Dongle.InitTimeoutKeepAlive();

                }
                else
                {
                    this.m_Dongle.m_Divers.ClearAll();
                    if (this.m_Dongle.KeepAliveIsStarted)
                        this.m_Dongle.StopKeepAlive();
                    // The pauses give the writer thread time to send the reset before the next
                    // command is queued.
                    System.Threading.Thread.Sleep(100);
                    this.SendCommand(m_Dongle.MLME_RESET_REQUEST(0));
                    System.Threading.Thread.Sleep(100);
                }

                this.m_Dongle.SetDefaultSecurityMaterial(key);
                SendCommand(m_Dongle.Connect_tel());

                //await until dongle setup exchange done
                //if no response from dongle in 10sec, disconnect
                bool bWaitSucc = autoEventSetup.WaitOne(TIMEOUTDONGLESETUP, false);

                // Fails only when the wait timed out and the dongle is still not set up; if
                // IsDongleSetup became true without a signal, the call still succeeds.
                if (bWaitSucc == false && this.m_Dongle.IsDongleSetup == false)
                {
                    ExitNetWork();
                    return false;
                }

                // Clears any signal that is still pending so the next setup wait starts
                // unsignaled.
                autoEventSetup.Reset();
                return true;
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Reads the diver's configuration, sets the new key on the diver entry, writes the
        /// configuration back and, on status 0, disassociates the diver and removes it from the
        /// list. Returns false for an unknown address, a null or empty key, a read or write
        /// timeout, or a nonzero status.
        /// </summary>
        public bool ChangeRadioKey(string IEEEAddress, string key)
        {
            int index =  m_Dongle.m_Divers.GetIndex(IEEEAddress);
            if(index < 0)
                return false;
            if(key==null)
                return false;
            if(key.Length<=0)
                return false;

            byte[] sourceAddr = m_Dongle.m_Divers[index].IEEEAddress;
            SendCommand(m_Dongle.ReadCFG(sourceAddr));
            bool bWaitSucc = this.autoEventReadCFG.WaitOne(TIMEOUTREADCFG, false);
            if (bWaitSucc == false)
                return false;



            this.m_Dongle.m_Divers[index].SetDefaultKey(key);

            // If nothing updates the status before the write event fires, it stays 0 and counts as
            // success.
            byteSetCFGStatus = 0;
            byte[] writeCFGCmd = this.m_Dongle.WriteCFG(sourceAddr);

            SendCommand(writeCFGCmd);
            bWaitSucc = this.autoEventWriteCFG.WaitOne(TIMEOUTWRITECFG, false);
            if (bWaitSucc == false)
                return false;

            if (byteSetCFGStatus == 0)
            {
                //write key is successful, should be also disconnect current connecting
                int currentIndex = this.m_Dongle.m_Divers.GetIndex(IEEEAddress);                
                this.SendCommand(this.m_Dongle.MLME_DISASSOCIATE_REQUEST(this.m_Dongle.m_Divers[currentIndex].IEEEAddress));
                this.m_Dongle.m_Divers.RemoveAt(index);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first pass updates the range state and counts the divers to report; the second pass
        /// fills an array of exactly that size using the same condition. A diver whose LQI reads 0
        /// on three calls reaches NoSignalTimes 3 and is marked OutOfRange; the next call with LQI
        /// above 0 clears both.
        /// </summary>
        public RadioDiverPair[] ReturnCurrentDiverList()
        {
            try
            {
                // tot indicate the number of divers that have location
                int totaldivers = 0;

                //check NoSignalTimes and if OutOfRange or not
                for (int i = 0; i < this.m_Dongle.m_Divers.Length; i++)
                {
                    // The counter goes up once per call, so how often the list is requested
                    // decides how quickly a silent diver drops out.
                    if (this.m_Dongle.m_Divers[i].LQI == 0)
                        this.m_Dongle.m_Divers[i].NoSignalTimes = this.m_Dongle.m_Divers[i].NoSignalTimes + 1;

                    if (this.m_Dongle.m_Divers[i].NoSignalTimes >= 3)
                        this.m_Dongle.m_Divers[i].OutOfRange = true;
                    if (this.m_Dongle.m_Divers[i].OutOfRange && this.m_Dongle.m_Divers[i].LQI > 0)
                    {
                        this.m_Dongle.m_Divers[i].OutOfRange = false;
                        this.m_Dongle.m_Divers[i].NoSignalTimes = 0;
                    }
                    if (this.m_Dongle.m_Divers[i].HasLocationCode && !this.m_Dongle.m_Divers[i].OutOfRange)
                        totaldivers++;
                }

                // Sized from the first pass, so a diver with no location code, or one that is out
                // of range, takes no slot.
                RadioDiverPair[] drpList = new RadioDiverPair[totaldivers];
                for (int i = 0; i < drpList.Length; i++)
                {
                    drpList[i] = new RadioDiverPair();
                }

                int index = 0;
                for (int i = 0; i < this.m_Dongle.m_Divers.Length; i++)
                {
                    if (this.m_Dongle.m_Divers[i].HasLocationCode && !this.m_Dongle.m_Divers[i].OutOfRange)
                    {
                        drpList[index].AddressIEEE = this.m_Dongle.m_Divers[i].sIEEEAddress;
                        drpList[index].LocationOfConnectedLogger = this.m_Dongle.m_Divers[i].LocationCode;
                        int lqi = (int)this.m_Dongle.m_Divers[i].LQI;
                        // Scales LQI 0–255 to a percentage that is truncated: LQI 128 gives 12800
                        // / 255 = 50.19, stored as 50; LQI 255 gives 100.
                        drpList[index].StrengthOfSignal = (int)(lqi * 100 / 255.0);
                        index++;
                    }

                }
                return drpList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only on radio copies the current connection, don't connect with radio twice
        /// </summary>
        /// <param name="sIEEEAddress"></param>        
        public bool ConnectDiver(string sIEEEAddress)
        {
            if (sIEEEAddress.Equals(string.Empty))
            {
                this.m_Dongle.IsDiverConnected = false;
                return this.m_Dongle.m_Divers.SelectDiver(sIEEEAddress);
            }

            int index = this.m_Dongle.m_Divers.GetIndex(sIEEEAddress);
            if (index == -1)
                return false;

            bool bSelected = this.m_Dongle.m_Divers.SelectDiver(sIEEEAddress);
            if (bSelected == true)
            {
                if (!this.m_Dongle.KeepAliveIsStarted)
                    this.m_Dongle.StartKeepAlive();
                this.m_Dongle.IsDiverConnected = true;
            }

            return bSelected;
        }

        /// <summary>
        /// Only off copycard copies the former selected connection
        /// </summary>
        public void DisconnectDiver()
        {
            this.m_Dongle.m_Divers.ClearAllSelectedDiver();
            this.m_Dongle.IsDiverConnected = false;
            //Stop keep alive
            if (this.m_Dongle.KeepAliveIsStarted)
                this.m_Dongle.StopKeepAlive();
        }

        /// <summary>
        /// When connected, it disassociates the divers (only if the port still works), discards
        /// queued commands, disposes the timers, sends Reset_tel, stops both threads and finally
        /// closes the port. When not connected, it only stops any leftover threads. IOExceptions
        /// are only recorded in errorMessage; any other error is wrapped in a
        /// CommunicationException, and the port is closed either way.
        /// </summary>
        public void ExitNetWork()
        {
            try
            {
                try
                {
                    if (this.bconnected == true)
                    {
                        if (this.bPortStatus == true)
                        {
                            this.m_Dongle.DisassociateDivers();
                            // Gives the writer thread one second to send the disassociate
                            // commands.
                            System.Threading.Thread.Sleep(1000);
                        }

                        lock (this.lockerOfCommandQueue)
                        {
                            // Anything still queued after that pause is discarded.
                            this.commandQueue.Clear();
                        }

                        DisconnectDiver();
                        this.m_Dongle.IsDiverConnected = false;
                        this.timeoutSendAndReceive.Dispose();
                        this.m_Dongle.TimerKeepAlive.Dispose();
                        this.timeoutReturnDiverInfo.Dispose();

                        if (this.bPortStatus == true)
                        {
                            SendCommand(this.m_Dongle.Reset_tel());
                            // Reset_tel is queued after the clear, and this pause lets the writer
                            // send it before the threads are stopped.
                            System.Threading.Thread.Sleep(300);
                        }

                        this.m_Dongle.IsDongleSetup = false;

                        // Flag first, then both events, so each thread wakes, sees the flag and
                        // leaves its loop.
                        abortThreadAfterExitNetwork = true;
                        //Stop ThreadOfAssembleData
                        this.portReadEvent.Set();
                        //Stop ThreadOfSendCmd
                        this.autoEventThreadSendCmd.Set();

                        ThreadOfAssembleData.Join();
                        if (this.m_useSelectedPortNumber)
                            ThreadOfSendCmd.Abort();
                        else if (Thread.CurrentThread != ThreadOfSendCmd)
                            ThreadOfSendCmd.Join();
                    }
                    else
                    {
                        StopWorkerThreads();
                    }
                    this.bconnected = false;
                }
                catch (IOException ex)
                {
                    errorMessage += "Disconnect()" + "\n" + ex.Message;
                }

                catch (Exception ex)
                {
                    errorMessage += "Disconnect()" + "\n" + ex.Message;
                    CommunicationException cex = new CommunicationException(errorMessage, ex);
                    throw cex;
                }
            }
            finally
            {
                // The port is released even when teardown threw.
                if (port != null)
                {
                    port.Close();
                    port.Dispose();
                    port = null;
                }
            }
        }

        /// <summary>
        /// Signals both threads to quit and waits for them. It skips threads that were never
        /// created and does not join the calling thread.
        /// </summary>
        private void StopWorkerThreads()
        {
            abortThreadAfterExitNetwork = true;
            this.portReadEvent.Set();
            this.autoEventThreadSendCmd.Set();
            if (ThreadOfAssembleData != null && Thread.CurrentThread != ThreadOfAssembleData)
                ThreadOfAssembleData.Join();
            if (ThreadOfSendCmd != null && Thread.CurrentThread != ThreadOfSendCmd)
                ThreadOfSendCmd.Join();
        }

        /// <summary>
        /// Always throws, checking in this order: a timeout (and clears the flag), then a failed
        /// port, then a reply the diver rejected. errorMessage keeps growing, so each message
        /// includes the earlier text.
        /// </summary>
        private void ThrowException()
        {
            if (this.timeoutReadWrite == true)
            {
                timeoutReadWrite = false;
                errorMessage += "ReceiveResponse() " + "\n" + " TimeOut";
                CommunicationException cex = new CommunicationException(errorMessage);
                cex.Timeout = true;
                throw cex;
            }
            if (this.bPortStatus == false)
            {
                errorMessage += "COM Port Error " + "\n" + " Please Restart application";
                CommunicationException cex = new CommunicationException(errorMessage);
                cex.Timeout = true;
                throw cex;
            }
            else
            {
                errorMessage += "ReceiveResponse() " + "\n" + " Error Message From Diver";
                throw new CommunicationException(errorMessage);
            }
        }
        /// <summary>
        /// add header to the command, and convert this cmd into b when plus 0x02 
        /// and check sum
        /// </summary>
        /// <param name="bytecommand"></param>
        /// <param name="aReceive"></param>
        public void SendAndReceive(byte[] bytecommand, int nLengthOfCommandHeader, out byte[] aReceive)
        {
            if (this.bPortStatus == false)
            {
                aReceive = new byte[0];
                return;
            }

            try
            {
                while (this.m_Dongle.IsReadyForKeepingAlive == true)
                {
                    System.Threading.Thread.Sleep(100);
                }
                lock (this.m_Dongle.LockOfKeepAlive)
                {
                    this.m_Dongle.StopKeepAlive();

                    this.bIsSendAndReceive = true;
                    // The header text is saved so that CompareDataWithCommand can match the
                    // response against it.
                    strCurrentSentCmd = Util.ToStr(bytecommand, 0, nLengthOfCommandHeader);
                    nSizeOfSentCmdHeader = nLengthOfCommandHeader;
                    int nTimeForRetry = 0;
                    bool bisReTery;                    
                    do
                    {
                        bisReTery = false;
                        byte[] reqCommand = this.m_Dongle.MCPS_DATA_REQUEST(bytecommand);

                        aReceive = null;
                        // A null request with no connected diver clears the command queue and the
                        // port's output buffer, then throws ZigBeeDownloadException. A null
                        // request while a diver is connected goes on, and SendCommand returns null
                        // for it without queuing anything.
                        if (reqCommand == null)//not connect to diver
                        {
                            if (this.m_Dongle.CheckIfExistDiverConnected() == false)
                            {
                                this.bIsSendAndReceive = false;
                                commandQueue.Clear();
                                port.DiscardOutBuffer();
                                throw new ZigBeeDownloadException();
                            }
                        }

                        // Short pause before each retry.
                        if (nTimeForRetry > 0)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                        aReceive = null;
                        if (this.bPortStatus == false)
                        {
                            break;
                        }
                        SendCommand(reqCommand);
                        this.timeoutReadWrite = false;

                        bool bWaitSucc = this.autoEventSendAndReceive.WaitOne(TIMEOUTSENDANDRECEIVE, false);
                        if (bWaitSucc == false)
                        {
                            this.timeoutReadWrite = true;
                        }

                        //m_Message.arrayResponseData[0] has the length of response command with cmdheader
                        //the cmdheader is the same with the command header from the request cmd

                        if (this.timeoutReadWrite)
                        {
                            bisReTery = true;
                            //wait for preceding downloading
                            if (nTimeForRetry == 2)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }

                            // Drops a response signal that may have arrived after the wait gave
                            // up, so it cannot satisfy the next attempt.
                            autoEventSendAndReceive.Reset();
                        }
                        else
                        {
                            // arrayResponseData[0] holds the response length and the response
                            // bytes follow from index 1.
                            byte byteLength = m_Message.arrayResponseData[0];
                            if (byteLength == 0)
                            {
                                aReceive = new byte[0];
                                bisReTery = true;
                            }
                            else
                            {
                                aReceive = new byte[byteLength];
                                Util.ArrayCopy(this.m_Message.arrayResponseData, 1, ref aReceive, 0, byteLength);

                                // Only a response that begins with the same header as the sent
                                // command ends the loop.
                                if (CompareDataWithCommand(aReceive) == true)
                                {
                                    bisReTery = false;
                                }
                                else
                                {
                                    Util.ClearByteArray(ref aReceive);
                                    bisReTery = true;
                                }
                            }
                        }
                        nTimeForRetry++;
                        //re-send it when spending more than timeoutinmilliseconds
                        //and re-send it when receiving no response
                    }
                    while ((bisReTery && (nTimeForRetry < 4) && bPortStatus == true));

                    this.bIsSendAndReceive = false;
                    strCurrentSentCmd = string.Empty;

                    // Restarted before any of the throws below, so a failed exchange does not
                    // leave keep-alive stopped.
                    this.m_Dongle.StartKeepAlive();

                    if (this.bPortStatus == false)
                    {
                        ThrowException();
                    }

                    if (this.timeoutReadWrite)
                    {
                        ThrowException();
                    }

                    // Still wanting a retry here means the last response was empty or did not
                    // match; ThrowException reports it as an error from the diver.
                    if (bisReTery)
                    {
                        ThrowException();
                    }
                }
            }
            catch(ZigBeeDownloadException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                this.bIsSendAndReceive = false;
                strCurrentSentCmd = string.Empty;
                this.timeoutSendAndReceive.Change(-1, -1);//Timeout.Infinite
                this.m_Dongle.StartKeepAlive();
                throw ex;
            }
        }

        //Send zbllsndr command to the selected diver
        public void SendAndReceive(byte[] bytecommand, int nLengthOfCommandHeader, string sIEEEAddress)
        {
            //Stop keep alive
            this.m_Dongle.StopKeepAlive();

            if (!this.m_Dongle.m_Divers.SelectDiver(sIEEEAddress))
                return;

            byte[] reqCommand = this.m_Dongle.MCPS_DATA_REQUEST(bytecommand);
            SendCommand(reqCommand);
        }

        /// <summary>
        /// Copy MData from m_Message for User get aync data.
        /// </summary>
        /// <param name="returnMData"></param>
        public void ReturnMData(ReturnMCommandData returnMData)
        {
            this.mZigBee.ReturnMData.Enqueue(returnMData);
        }

        /// <summary>
        /// Marks the connection as down and always throws with LostConnection set.
        /// </summary>
        private void ProcessIOError(IOException exIO)
        {
            this.bconnected = false;

            CommunicationException cex = new CommunicationException(errorMessage, exIO);
            cex.LostConnection = true;
            throw cex;
        }
        /// <summary>
        /// Runs on the serial port's event thread. It reads at most 512 bytes, copies exactly the
        /// number of bytes read into a new array, queues it and wakes the reader thread. Events
        /// that are not character data are ignored. Errors are reported through mZigBee's exception
        /// event rather than thrown, and timeouts are only recorded.
        /// </summary>
        void port_OnRead(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (e.EventType != SerialData.Chars)
                    return;

                int length = port.Read(readBuffer, 0, READBUFFERSIZE);
                byte[] bytemsg = new byte[length];
                Util.ArrayCopy(readBuffer, 0, ref bytemsg, 0, length);
                lock (this.lockerOfMessageQueue)
                {
                    this.messageQueue.Enqueue(bytemsg);
                }              
                this.portReadEvent.Set();
            }
            catch (System.TimeoutException ex)
            {
                errorMessage += "port_OnRead()" + "\n" + ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage += "port_OnRead()" + "\n" + ex.Message;
                CommunicationException cex = new CommunicationException(errorMessage, ex);
                if (this.mZigBee != null)
                    this.mZigBee.IFireExceptionEvent(cex);
            }

        }

        /// <summary>
        /// Reader thread. nHead marks the oldest unprocessed byte in msgBuffer and nTail the next
        /// free slot. A frame is 0x02, a length byte L, L payload bytes and a checksum byte, so L +
        /// 3 bytes in all. Complete frames are copied out, the ring slots are zeroed, and each
        /// frame is passed to HandleMessage only when its checksum matches; a frame that fails is
        /// dropped silently.
        /// </summary>
        private void AssembleReadData()
        {
            try
            {
                int nHead = 0, nTail = 0;

                bool bReadSomeData = false;
                bool bFoundOneMsg = false;
                Array.Clear(msgBuffer, 0, MSGBUFFERSIZE);

                // Discards data left over from an earlier session.
                messageQueue.Clear();
                while (true)
                {
                    this.portReadEvent.WaitOne();
                    if (this.abortThreadAfterExitNetwork == true) break;

                    int totalCountOfMessage = 0;

                    lock (this.lockerOfMessageQueue)
                    {
                        // Only the chunks counted now are processed; chunks that arrive later
                        // signal the event again and are handled on the next wake.
                        totalCountOfMessage = messageQueue.Count;                        
                    }

                    bReadSomeData = false;

                    // these numbers indicated the trace of messages from port
                    while (totalCountOfMessage-- > 0)
                    {
                        byte[] bytemessage = null;
                        lock (this.lockerOfMessageQueue)
                        {
                            bytemessage = messageQueue.Dequeue();
                        }
                        int length = bytemessage.Length;

                        //copy from messageQueue to msgBuffer                        
                        for (int j = 0; j < length; j++)
                        {
                            // Writes wrap around the ring: with nTail at 4094, a 5-byte chunk
                            // fills 4094, 4095, 0, 1, 2 and leaves nTail at 3.
                            msgBuffer[(j + nTail) % MSGBUFFERSIZE] = bytemessage[j];
                        }

                        nTail = (nTail + length) % MSGBUFFERSIZE;
                        bReadSomeData = true;
                    }

                    //From head to tail in msgBuffer array
                    while (nHead != nTail && msgBuffer[nHead] != HEADOFMESSAGE)
                    {
                        msgBuffer[nHead] = 0;
                        nHead = (nHead + 1) % MSGBUFFERSIZE;
                    }
                    if (msgBuffer[nHead] == HEADOFMESSAGE)
                    {
                        //to find if there is more than one command in msgBuffer
                        while (true)
                        {
                            //If fewer than 3 bytes are in msgBuffer, the command is not finished.
                            //wait for getting other data
                            int sizeOfData = nTail >= nHead ? nTail - nHead : nTail + MSGBUFFERSIZE - nHead;
                            if (sizeOfData < 3)
                                break;

                            // Both flags are cleared after every pass, so an incomplete frame with
                            // no new data ends the loop instead of spinning; a frame found on the
                            // previous pass keeps it going to look for another.
                            if (bFoundOneMsg == false && bReadSomeData == false)
                                break;

                            //the second byte is the length of this command
                            int nLengthOfCmd = msgBuffer[(nHead + 1) % MSGBUFFERSIZE];
                            //if message is ended from port, there is more data in port
                            //go to port and get it, or use it right now
                            int totalSizeOfMsgBuffer = nTail > nHead ? nTail - nHead : nTail + MSGBUFFERSIZE - nHead;
                            bReadSomeData = false;
                            bFoundOneMsg = false;

                            // nHead+nLengthOfCmd is less than the buffer, it means that
                            // current command buffer in msgBuffer has finished 
                            // there may have more command buffers need to be used in msgBuffer ahead
                            // 3 means: 0x02, checkSum, length of this cmd
                            if (nLengthOfCmd + 3 <= totalSizeOfMsgBuffer)
                            {
                                // copy msgBuffer to byteTotalReceived
                                for (int i = 0; i < nLengthOfCmd + 3; i++)
                                {
                                    byteTotalReceived[i] = msgBuffer[(i + nHead) % MSGBUFFERSIZE];
                                    //all data is used, clear it
                                    msgBuffer[(i + nHead) % MSGBUFFERSIZE] = 0;
                                }

                                //move to next command buffer
                                nHead = (nHead + nLengthOfCmd + 3) % MSGBUFFERSIZE;

                                bFoundOneMsg = true;

                                int length = byteTotalReceived[1];
                                // Util.GetCheckSum is called with 1 and length + 1, and its result
                                // is compared with the byte at length + 2, the last byte of the
                                // frame.
                                byte checkSum = Util.GetCheckSum(byteTotalReceived, 1, length + 1);
                                if (checkSum == byteTotalReceived[length + 2])
                                {
                                    this.m_Message.HandleMessage(byteTotalReceived);
                                }
                                Util.ClearByteArray(ref byteTotalReceived);
                            }
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException ex1)
            {
                throw new Exception("threadAbortException errors from AssembleReadData method:\n" + ex1.ToString());
            }
            catch (Exception ex2)
            {
                throw new Exception("AssembleReadData errors:\n" + ex2.ToString());
            }
        }


        /// <summary>
        /// Marks both the connection and the port as failed, so SendCommand returns null from then
        /// on, and reports a CommunicationException with Timeout set through mZigBee if it is set.
        /// </summary>
        void port_OnError(object sender, SerialErrorReceivedEventArgs e)
        {
            errorMessage += "COM Port " + "\n" + "Lost Connection " + "\n" + "Please ExitNetwork, then Restart application";
            this.bconnected = false;
            this.bPortStatus = false;
            CommunicationException cex = new CommunicationException(errorMessage);
            cex.Timeout = true;
            if (this.mZigBee != null)
                this.mZigBee.IFireExceptionEvent(cex);
        }

        // find a proper port
        // communicate with this port
        private void InitializePortSettings()
        {
            errorMessage = "Communication: ";
            this.bconnected = false;
            try
            {
                port = new SerialPort();
                port.DataReceived += new SerialDataReceivedEventHandler(port_OnRead);
                port.ErrorReceived += new SerialErrorReceivedEventHandler(port_OnError);

                int nPortNumber = -1;

                if (!this.m_useSelectedPortNumber)
                    nPortNumber = this.GetPortNumber();
                else
                    nPortNumber = this.m_selectedPortNumber;

                // The name is set before the −1 check so that the catch can tell, by the name
                // "COM-1", that no port number was found.
                port.PortName = "COM" + nPortNumber.ToString();
                if (nPortNumber == -1)
                    throw new Exception();

                port.BaudRate = Convert.ToInt32(WirelessPort.StanderdRate.R38400);
                port.Parity = Parity.None;
                port.DataBits = 8;
                port.StopBits = StopBits.One;

                RTSDTR();
                port.Close();
                port.Open();


                this.bconnected = true;
                this.bPortStatus = true;
            }
            catch (Exception ex)
            {
                if (port.PortName.Equals("COM-1"))
                {
                    errorMessage += "Valid COM Port number can not be found." + ex.Message;
                }
                else
                {
                    errorMessage += "InitSettings()" + "\n" + ex.Message;
                }
                //When throw an exception, close the port first
                if (port != null)
                {
                    port.Close();
                    port.Dispose();
                    port = null;
                }
                CommunicationException cex = new CommunicationException(errorMessage, ex);
                cex.InvalidPort = true;
                throw cex;
            }
        }

        /// <summary>
        /// Converts a string chunk to bytes through SerialNET.Port.StringToByteArray and queues it
        /// like the event handler above; the length comes from the string, and every exception is
        /// swallowed.
        /// </summary>
        private void port_OnRead(string Data)
        {
            try
            {
                if (Data == null) return;
                readBuffer = SerialNET.Port.StringToByteArray(Data);
                int length = Data.Length;
                byte[] bytemsg = new byte[length];
                Util.ArrayCopy(readBuffer, 0, ref bytemsg, 0, length);
                lock (this.lockerOfMessageQueue)
                {
                    this.messageQueue.Enqueue(bytemsg);
                }
                this.portReadEvent.Set();
            }
            catch { }
        }

        /// <summary>
        /// The port is flagged as failed before ExitNetWork, so teardown skips sending the
        /// disassociate and reset commands; the caller is then notified with LostConnection and
        /// InvalidPort set.
        /// </summary>
        private void port_OnForceClose(int ErrorCode)
        {
            errorMessage += "port_OnForceClose() " + "\n" + "Lost Connection" + "\n";
            this.bPortStatus = false;
            this.ExitNetWork();
            errorMessage += "COM Port " + "\n" + "Lost Connection " + "\n" + "Please ExitNetwork, then Restart application";
            CommunicationException cex = new CommunicationException(errorMessage);
            cex.LostConnection = true;
            cex.InvalidPort = true;
            this.mZigBee.IFireExceptionEvent(cex);
        }

        /// <summary>
        /// Returns −1 unless WirelessPort.GetPortNumber writes a number into the ref argument.
        /// </summary>
        private int GetPortNumber()
        {
            int nPortNumber = -1;
            WirelessPort.GetPortNumber(ref nPortNumber);

            return nPortNumber;
        }

        /// <summary>
        /// Drops RTS and DTR, waits 3 ms, then raises DTR again before the port is opened.
        /// </summary>
        private void RTSDTR()
        {
            port.RtsEnable = false;
            port.DtrEnable = false;

            System.Threading.Thread.Sleep(3);
            port.DtrEnable = true;
        }

        /// <summary>
        /// Compares the first nSizeOfSentCmdHeader bytes of the response, as a string, with the
        /// saved header; any exception in the conversion returns false.
        /// </summary>
        public bool CompareDataWithCommand(byte[] ReturnedData)
        {
            try
            {
                //strCurrentSentCmd indicates the command which sent is the current command
                // if this field is string.Empty, it means no sent to compare
                string curReceivedCmd = Util.ToStr(ReturnedData, 0, nSizeOfSentCmdHeader);
                return strCurrentSentCmd.Equals(curReceivedCmd);
            }
            catch { return false; }
        }

        //To judge if it is m80 command
        public bool CompareDataWithM80Command(byte[] ReturnedData)
        {
            try
            {
                string curReceivedCmd = Util.ToStr(ReturnedData, 0, nSizeOfSentCmdHeader);
                string strM80 = "M80";
                if (curReceivedCmd.IndexOf(strM80) >= 0)
                    return true;
                else
                    return false;
            }
            catch { return false; }
        }

        //If selected diver for downloading, bDownloading should be true, else should be false
        public void SetSelectedDiversForMultiDownloading(string aIEEEaddr, bool b)
        {
            int index = this.m_Dongle.m_Divers.GetIndex(aIEEEaddr);
            if (index >= 0)
                this.m_Dongle.m_Divers[index].Downloading = b;
        }

        public void StartKeepAlive()
        {
            this.m_Dongle.StartKeepAlive();
        }

        public void StopKeepAlive()
        {
            this.m_Dongle.StopKeepAlive();
        }


        /// <summary>
        /// Exposed so that the response side can signal the end of dongle setup to
        /// InitializeDongle.
        /// </summary>
        public AutoResetEvent EventSetup
        {
            get
            {
                return this.autoEventSetup;
            }
        }
        /// <summary>
        /// Write-only; it must be set before any exception, diver-list or M-data path reaches
        /// mZigBee.
        /// </summary>
        public ZigBee m_ZigBee
        {
            set
            {
                this.mZigBee = value;
            }
        }
        public Timer TimerSendAndReceive
        {
            get
            {
                return this.timeoutSendAndReceive;
            }
        }
        public Timer TimerReturnDiverInfo
        {
            get
            {
                return this.timeoutReturnDiverInfo;
            }
        }
        public AutoResetEvent EventSendAndReceive
        {
            get
            {
                return this.autoEventSendAndReceive;
            }
        }
        public AutoResetEvent EventReadCFG
        {
            get
            {
                return this.autoEventReadCFG;
            }
        }
        public AutoResetEvent EventWriteCFG
        {
            get
            {
                return this.autoEventWriteCFG;
            }
        }
        public bool Connected
        {
            get
            {
                return this.bconnected;
            }
            set
            {
                this.bconnected = value;
            }
        }
        public bool IsSendAndReceive
        {
            get
            {
                bool bisSendAndReceive;
                lock (this.lockOfSendAndReceive)
                {
                    bisSendAndReceive = this.bIsSendAndReceive;
                    return bisSendAndReceive;                    
                }
            }
            set
            {
                lock (this.lockOfSendAndReceive)
                {
                    this.bIsSendAndReceive = value;
                }
            }
        }

        public string CurrentSentCmd
        {
            get
            {
                return this.strCurrentSentCmd;
            }
            set
            {
                this.strCurrentSentCmd = value;
            }
        }

        public int SizeOfSentCmdHeader
        {
            get
            {
                return this.nSizeOfSentCmdHeader;
            }
            set
            {
                this.nSizeOfSentCmdHeader = value;
            }
        }

        //write cfg command set status to zero means successfully
        public byte SetCFGStatus
        {
            get
            {
                return this.byteSetCFGStatus;
            }
            set
            {
                this.byteSetCFGStatus = value;
            }
        }

        public bool PortStatus
        {
            get
            {
                return this.bPortStatus;
            }
        }

        public Dictionary<byte, string> MsduDictionay
        {
            get
            {
                return this.m_msduDictionary;
            }
        }
        /// <summary>
        /// Forwards to mZigBee, so reading it before m_ZigBee is set throws.
        /// </summary>
        public bool IsStartedDownloadFromMultiDivers
        {
            get
            {
                return this.mZigBee.IsStartedDownloadFromMultiDivers;
            }
        }
        public AutoResetEvent AutoReceiveMDataEventFromExternal
        {
            get
            {
                return this.mZigBee.AutoReceiveMDataEventFromExternal;
            }
        }

        public Dictionary<string, AutoResetEvent> AutoSelectDiverListEvent
        {
            get
            {
                return this.mZigBee.SelectDiverListEvent;
            }
        }

        public Dictionary<string, Queue<byte[]>> SelectDiverReturnArray
        {
            get
            {
                return this.mZigBee.SelectDiverListReturnArray;
            }
        }

        /// <summary>
        /// Read by InitializePortSettings to choose the port number and by ExitNetWork to choose
        /// between aborting and joining the writer thread.
        /// </summary>
        public bool UseSelectedPortNumber
        {
            get
            {
                return this.m_useSelectedPortNumber;
            }
            set
            {
                this.m_useSelectedPortNumber = value;
            }
        }
        public int SelectedPortNumber
        {
            get
            {
                return this.m_selectedPortNumber;
            }
            set
            {
                this.m_selectedPortNumber=value;
            }
        }
    }
}
