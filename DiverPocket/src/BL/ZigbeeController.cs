/*
 * Single shared controller for the ZigBee dongle and radio, and the coordinator of downloads from
 * several divers at once. It owns one ZigBeeConnection, unpacks diver lists from it for
 * subscribers, and switches LoggerController's connection between ZigBee and serial.
 * DownloadDataFromDivers reads data headers, registers each SelectedDiver's event and queue with
 * the connection, and starts a monitor thread plus one download thread per diver. It then blocks
 * until the monitor sees every diver finish or a manual stop, saves the finished divers, and
 * reports stages through MultiDownloadButtonControl flags. InitializeMultiDownloading must run
 * first, because it creates the send lock.
 */
using System;

using System.Collections.Generic;

using System.Threading;
using System.Windows.Forms;

using Telnetia.DiverPocket.DB;
using Telnetia.ZigBee;


namespace DiverPocket.BL
{

    class ZigBeeController    // Singleton pattern.
    {
        public event UnpackedDiverListeEventHandler DiverListComing;
        public event MultiDownloadFinishEventHandler MultiDownloadFinish;
        public event MultiDownloadButtonControlEventHandler MultiDownloadButtonControl;

        /// <summary>
        /// Created on the first GetInstance call; later calls return the same object.
        /// </summary>
        static private ZigBeeController zigBeeController = null;

        private ZigBeeConnection zigBeeConnection;
        private string m_currentPassword = String.Empty;
        private UnpackedRadioDiverPair selectedUnpackedRadioDiverPair;
        private bool dongleStarted = false;
        private AutoResetEvent m_multiDownloadEvent = new AutoResetEvent(false);
        /// <summary>
        /// Holds SelectedDiver objects, read back with "as" casts.
        /// </summary>
        private System.Collections.ArrayList m_selectedDivers = new System.Collections.ArrayList();
        /// <summary>
        /// Handed to the connection as AutoReceiveMDataEventFromExternal; the monitor thread wakes
        /// on it or after 500 ms.
        /// </summary>
        private volatile AutoResetEvent m_autoReceivedMDataEvent = new AutoResetEvent(false);
        private Thread m_threadOfProcessReturnMData;
        /// <summary>
        /// Null until InitializeMultiDownloading creates it, so the addressed SendAndReceive
        /// overload must not be called before that.
        /// </summary>
        private object m_lockOfSendCommand;
        /// <summary>
        /// Raised by each SelectedDiver thread under its shared static lock and compared with the
        /// diver count by the monitor.
        /// </summary>
        private int m_numberOfFinishDownload;

        private AutoResetEvent m_autoGoStopKeepAliveEvent = new AutoResetEvent(false);
        private AutoResetEvent m_autoManuallyStopEvent = new AutoResetEvent(false);
        private AutoResetEvent m_autoReadHeadEvent = new AutoResetEvent(false);

        private bool m_isMultiDownloading;
        private bool m_manuallyStop;
        private bool m_multiReadHeadRuning;
        private bool m_isSingleReadError;
        private bool m_isMenuItemCommunicationNeeded;

        /// <summary>
        /// Resets all multi-download state and also clears the selected divers, so divers must be
        /// added after this call. It also runs when a download fails.
        /// </summary>
        public void InitializeMultiDownloading()
        {
            m_selectedDivers.Clear();
            m_multiDownloadEvent.Reset();
            m_autoReceivedMDataEvent.Reset();
            m_lockOfSendCommand = new object();
            m_numberOfFinishDownload = 0;

            m_autoGoStopKeepAliveEvent.Reset();
            m_autoManuallyStopEvent.Reset();
            m_isMultiDownloading = false;
            m_manuallyStop = false;
            m_multiReadHeadRuning = false;
            m_autoReadHeadEvent.Reset();
        }

        public static ZigBeeController GetInstance()
        {
            if (zigBeeController == null)
            {
                zigBeeController = new ZigBeeController();
            }
            return zigBeeController;
        }

        /// <summary>
        /// Reads the stored wireless password once, when the single instance is built.
        /// </summary>
        protected ZigBeeController()
        {
            zigBeeConnection = new ZigBeeConnection();
            zigBeeConnection.DiverListComing += new DiverListEventHandler(zigBeeConnection_DiverListComing);
            m_currentPassword = DataDB.GetInstance().ReadWirelessPassword();
        }       

        /// <summary>
        /// Returns early when nobody subscribes, so no unpacking is done.
        /// </summary>
        void zigBeeConnection_DiverListComing(object sender, DiverListEventArgs e)
        {
            if (DiverListComing == null)
                return;

            UnpackedDiverListEventArgs buff = new UnpackedDiverListEventArgs();
            buff.DiverList = UnpackDiverList(e.DiverList);
            DiverListComing(this, buff);
        }

        private void RunMultiDownloadFinish()
        {
            if (MultiDownloadFinish != null)
                MultiDownloadFinish();
        }

        /// <summary>
        /// The flags used here are 0 after the diver threads start, 5 and 6 around saving, and 1
        /// when a run ends without a manual stop.
        /// </summary>
        private void RunMultiDownloadButtonControl(int flag)
        {
            if (MultiDownloadButtonControl != null)
                MultiDownloadButtonControl(flag);
        }

        /// <summary>
        /// True only while LoggerController's connection is a ZigBeeConnection; ConnectRadio sets
        /// that connection and ShutdownDongle replaces it with a serial one.
        /// </summary>
        public bool IsZigBeeInUse()
        {
            if (LoggerController.GetInstance().LoggerConnection is ZigBeeConnection)
                return true;
            else
                return false;
        }

        public UnpackedRadioDiverPair SelectedUnpackedRadioDiverPair
        {
            get { return selectedUnpackedRadioDiverPair; }
            set { selectedUnpackedRadioDiverPair = value; }
        }

        public bool InitializeDongle(string key, bool useBackupKey)
        {
            dongleStarted = zigBeeConnection.InitializeDongle(key, useBackupKey);
            return dongleStarted;
        }

        public bool DongleStarted
        {
            get { return dongleStarted; }
        }

        /// <summary>
        /// Moves LoggerController back to a serial connection before the dongle is shut down.
        /// </summary>
        public void ShutdownDongle()
        {
            LoggerController.GetInstance().LoggerConnection = new SerialConnection();
            zigBeeConnection.ShutdownDongle();
            dongleStarted = false;
        }

        public bool ChangeRadioPassword(string addressIEEE, string newPassword)
        {
            return zigBeeConnection.ChangeRadioPassword(addressIEEE, newPassword);
        }

        public UnpackedRadioDiverPair[] GetDiverList()
        {
            UnpackedRadioDiverPair[] buff;
            LoggerCommand cmd = new LoggerCommand();
            cmd.Construct("L14");
            buff = UnpackDiverList(zigBeeConnection.GetDiverList(cmd.ConstructedCommand));
            return buff;
        }


        /// <summary>
        /// Returns null for null input. Constructing the L14 command sets the offset and length
        /// used to cut each location, and a location is cut only when the reply is strictly longer
        /// than their sum. With offset 3 and length 10, a 14-character reply yields Substring(3,
        /// 10), while a 13-character reply leaves the location empty.
        /// </summary>
        private UnpackedRadioDiverPair[] UnpackDiverList(RadioDiverPair[] packedDiverList)
        {
            if (packedDiverList == null)
                return null;

            UnpackedRadioDiverPair[] buff = new UnpackedRadioDiverPair[packedDiverList.GetLength(0)];
            LoggerCommand cmd = new LoggerCommand();
            cmd.Construct("L14");
            string locationNoData;
            for (int i = 0; i < packedDiverList.GetLength(0); i++)
            {
                locationNoData = "";
                if (packedDiverList[i].LocationOfConnectedLogger.Length > cmd.PureDataLength + cmd.PureDataOffset)
                {
                    locationNoData =
                        packedDiverList[i].LocationOfConnectedLogger.Substring(
                            cmd.PureDataOffset, cmd.PureDataLength);
                }
                buff[i] = new UnpackedRadioDiverPair(
                    packedDiverList[i].AddressIEEE,
                    locationNoData,
                    packedDiverList[i].StrengthOfSignal);
            }
            return buff;
        }

        /// <summary>
        /// Makes this ZigBee connection LoggerController's current connection before connecting, so
        /// later logger commands go over the radio.
        /// </summary>
        public bool ConnectRadio(string addressIEEE)
        {
            LoggerController.GetInstance().LoggerConnection = zigBeeConnection;
            bool buff = zigBeeConnection.ConnectRadio(addressIEEE);
            return buff;
        }

        /// <summary>
        /// If a manual stop is already set, it only sets IsMultiDownloading and returns. Otherwise
        /// it reads headers, starts the threads, waits for the monitor, saves the finished divers,
        /// and signals either completion or the manual-stop event. On any exception, it resets all
        /// multi-download state, restores or stops keep-alive, and rethrows.
        /// </summary>
        public void DownloadDataFromDivers()
        {          
            try
            {
                int size = m_selectedDivers.Count;
                if (!m_manuallyStop)
                {
                    // m_multiReadHeadRuning is true only while the data headers are read.
                    m_multiReadHeadRuning = true;
                    LoggerController.GetInstance().ReadDataFileHeadOnly(m_selectedDivers);
                    ConnectRadio(String.Empty);
                    m_multiReadHeadRuning = false;

                    // Both maps are keyed by IEEE address, so a duplicate address makes Add throw
                    // and the outer catch resets everything.
                    Dictionary<string,AutoResetEvent> autoSelectDiverListEvent = new Dictionary<string,AutoResetEvent>();
                    Dictionary<string, Queue<byte[]>> selectDiverListReturnArray = new Dictionary<string,Queue<byte[]>>();
                    for (int i = 0; i < m_selectedDivers.Count; i++)
                    {
                        autoSelectDiverListEvent.Add((m_selectedDivers[i] as SelectedDiver).IEEEAddr, (m_selectedDivers[i] as SelectedDiver).AutoReceivedMDataEvent);
                        selectDiverListReturnArray.Add((m_selectedDivers[i] as SelectedDiver).IEEEAddr, (m_selectedDivers[i] as SelectedDiver).ReturnedMCommandData);
                    }
                    zigBeeConnection.AutoSelectDiverListEvent = autoSelectDiverListEvent;
                    zigBeeConnection.SelectDiverListReturnArray = selectDiverListReturnArray;


                    m_threadOfProcessReturnMData = new Thread(new ThreadStart(ProcessReturnMData));
                    // Old replies are cleared before the monitor starts, so only this run's data
                    // is seen.
                    zigBeeConnection.ReturnMData.Clear();
                    m_threadOfProcessReturnMData.Start();
                    try
                    {
                        for (int i = 0; i < m_selectedDivers.Count; i++)
                        {
                            // Divers skipped here are never started; IsAllDownloadThreadDone
                            // treats them as done.
                            if (!m_manuallyStop)
                                (m_selectedDivers[i] as SelectedDiver).StartDownloadMData();
                        }
                    }
                    catch
                    {
                        //意図がないので対処しない。ArrayListのsync化の問題。
                    }
                    RunMultiDownloadButtonControl(0);
                    // Keep-alive stays off during the download and is restarted below only without
                    // a manual stop.
                    zigBeeConnection.StopKeepAlive();
                    // Blocks until ProcessReturnMData signals that all divers are done or a manual
                    // stop has completed.
                    m_multiDownloadEvent.WaitOne();
                    zigBeeConnection.IsStartedDownloadFromMultiDivers = false;
                    zigBeeConnection.ConnectRadio(String.Empty);
                    if (!m_manuallyStop)
                    {
                        zigBeeConnection.StartKeepAlive();
                        RunMultiDownloadFinish();
                        RunMultiDownloadButtonControl(5);
                        Exception saveError = null;
                        try
                        {
                            for (int i = 0; i < m_selectedDivers.Count; i++)
                            {
                                // Only divers whose download reached the end byte are written and
                                // saved.
                                if ((m_selectedDivers[i] as SelectedDiver).DataEnd)
                                {
                                    try
                                    {
                                        (m_selectedDivers[i] as SelectedDiver).WriteToDATFileAndSaveToDB();
                                        TimeSeriesSychController.GetInstance().RefreshProjectSettings();
                                    }
                                    catch (Exception ex)
                                    {
                                        // A diver that cannot be saved does not stop the others;
                                        // the first error is raised once the saving ends.
                                        if (saveError == null)
                                            saveError = ex;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            //意図がないので対処しない。ArrayListのsync化の問題。
                        }
                        RunMultiDownloadButtonControl(6);
                        // The first save error is raised only after flag 6 is reported.
                        if (saveError != null)
                            throw saveError;
                    }
                    zigBeeConnection.ReturnMData.Clear();
                    m_isMultiDownloading = false;
                    if (m_manuallyStop)
                    {
                        // Wakes the code waiting for a manual stop to finish.
                        m_autoManuallyStopEvent.Set();
                    }
                    else
                    {
                        RunMultiDownloadButtonControl(1);
                    }
                }
                else
                {
                    m_isMultiDownloading = true;
                }
            }
            catch (Exception e)
            {
                InitializeMultiDownloading();
                if (!m_manuallyStop)
                {
                    zigBeeConnection.StartKeepAlive();
                }
                else
                {
                    zigBeeConnection.StopKeepAlive();
                }
                throw e;
            }
        }

        /// <summary>
        /// Monitor thread. With a manual stop already set, it releases the waiting download at
        /// once. Otherwise it wakes on the event or every 500 ms. It exits when the finish count
        /// equals the diver count, or during a manual stop once every started thread has ended. For
        /// example, with 3 divers it exits when the count reaches 3.
        /// </summary>
        private void ProcessReturnMData()
        {
            if (m_manuallyStop)
            {
                m_multiDownloadEvent.Set();
                return;
            }
            bool isExit = true;
            // The diver count is read once, when the monitor starts.
            int sizeOfSelectedDivers = m_selectedDivers.Count;
            zigBeeConnection.AutoReceiveMDataEventFromExternal = m_autoReceivedMDataEvent;
            // Set here, on the monitor thread, after the event is handed over; it is cleared once
            // the download wait ends.
            zigBeeConnection.IsStartedDownloadFromMultiDivers = true;
            while (isExit)
            {
                m_autoReceivedMDataEvent.WaitOne(500, false);
                if (m_manuallyStop)
                {
                    if (IsAllDownloadThreadDone())
                        isExit = false;
                }
                if (m_numberOfFinishDownload == sizeOfSelectedDivers)
                    isExit = false;
            }
            m_autoReceivedMDataEvent.Reset();
            m_multiDownloadEvent.Set();
        }

        /// <summary>
        /// A diver counts as busy only if its thread started and has not ended, so never-started
        /// divers count as done.
        /// </summary>
        private Boolean IsAllDownloadThreadDone()
        {
            Boolean retVal = true;
            int size = m_selectedDivers.Count;
            for (int i = 0; i < size; i++)
            {
                if ((m_selectedDivers[i] as SelectedDiver).IsStarted && !(m_selectedDivers[i] as SelectedDiver).IsEnd)
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the index of the last match, or -1 when no diver has that address.
        /// </summary>
        public int GetIndexFromSelectedDivers(string ieeeAddr)
        {
            int retVal = -1;
            int size = m_selectedDivers.Count;
            for (int i = 0; i < size; i++)
            {
                if ((m_selectedDivers[i] as SelectedDiver).IEEEAddr.Equals(ieeeAddr))
                {
                    retVal = i;
                }
            }
            return retVal;
        }

        public SelectedDiver GetSelectedDiverFromDivers(string ieeeAddr)
        {           
            int i = GetIndexFromSelectedDivers(ieeeAddr);
            if (i >= 0)
                return m_selectedDivers[i] as SelectedDiver;
            else
                return null;
        }

        public String CurrentPassword
        {
            get { return m_currentPassword; }
            set { m_currentPassword = value; }
        }

        public System.Collections.ArrayList SelectedDivers
        {
            get { return m_selectedDivers; }
            set { m_selectedDivers = value; }
        }

        /// <summary>
        /// Every diver must have both read flags set; an empty list gives true.
        /// </summary>
        public bool IsAllSelectedDiverReady()
        {
            bool retVal = true;
            for (int i = 0; i < m_selectedDivers.Count; i++)
            {
                retVal = retVal && (m_selectedDivers[i] as SelectedDiver).RightForReadLoggerSettings && (m_selectedDivers[i] as SelectedDiver).RightForReadDataHeaderFile;
            }
            return retVal;
        }

        /// <summary>
        /// Unlocked overload that returns the reply bytes directly, as DownloadMDataSingle uses it.
        /// </summary>
        public void SendAndReceive(string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,            
            out byte[] obytesReceived)
        {
            zigBeeConnection.SendAndReceive(strCommand, nLengthOfCommandHeader, nExpectedDataLength, out obytesReceived);
        }

        public void SendAndReceive(string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,           
            string ieeeAddr)
        {
            // Serializes addressed sends from the diver download threads.
            lock (m_lockOfSendCommand)
            {
                zigBeeConnection.SendAndReceive(strCommand, nLengthOfCommandHeader, nExpectedDataLength, ieeeAddr);                
            }
        }

        public void SetSelectedDiversForMultiDownloading(string aIEEEaddr, bool b)
        {
            zigBeeConnection.SetSelectedDiversForMultiDownloading(aIEEEaddr, b);
        }

        public bool IsStartedDownloadFromMultiDivers
        {
            get { return zigBeeConnection.IsStartedDownloadFromMultiDivers; }
        }

        public int NumberOfFinishDownload
        {
            get { return m_numberOfFinishDownload; }
            set { m_numberOfFinishDownload = value; }
        }

        public AutoResetEvent AutoGOStopKeepAliveEvent
        {
            get { return m_autoGoStopKeepAliveEvent; }
        }

        public AutoResetEvent AutoManuallyStopEvent
        {
            get { return m_autoManuallyStopEvent; }
        }

        public bool UpdateWirelesspassword()
        {
            return DataDB.GetInstance().UpdateWirelessPassword(m_currentPassword);
        }

        public void SetSelectedPortNumber(bool useSelectedPortNumber, int selectedPortNumber)
        {
            zigBeeConnection.UseSelectedPortNumber = useSelectedPortNumber;
            zigBeeConnection.SelectedPortNumber = selectedPortNumber;
        }

        public bool IsMultiDownloading
        {
            get { return m_isMultiDownloading; }
            set { m_isMultiDownloading = value; }
        }

        public bool IsSingleReadError
        {
            get { return m_isSingleReadError; }
            set { m_isSingleReadError = value; }
        }

        /// <summary>
        /// The same flag checked throughout DownloadDataFromDivers and ProcessReturnMData.
        /// </summary>
        public bool ManuallyStopForClose
        {
            get { return m_manuallyStop; }
            set { m_manuallyStop = value; }
        }

        public bool MultiReadHeadRunning
        {
            get { return m_multiReadHeadRuning; }
            set { m_multiReadHeadRuning = value; }
        }

        public AutoResetEvent AutoReadHeadEvent
        {
            get { return m_autoReadHeadEvent; }
        }

        public bool MenuItemCommunicationNeeded
        {
            get { return m_isMenuItemCommunicationNeeded; }
            set { m_isMenuItemCommunicationNeeded = value; }
        }
    }
}
