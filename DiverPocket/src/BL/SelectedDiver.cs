/*
 * Downloads recorded data from one diver by sending repeated "M80" commands that carry a hex
 * offset. Each reply is cut at the data-end byte, and the chunks are held in paired queues until
 * they are written to a DAT export file and saved to the database. DownloadMData runs on its own
 * thread during multi downloading and waits on an event that is signalled after replies land in
 * ReturnedMCommandData. DownloadMDataSingle reads each reply synchronously and saves at once.
 * Offset, Percent, DataEnd, IsStarted and IsEnd are read by the controller, and
 * WriteToDATFileAndSaveToDB drains the same queues after the download thread ends.
 */
using System;

using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace DiverPocket.BL
{
    public class SelectedDiver  //class SelectedDiver
    {
        /// <summary>
        /// Divisor in the percent calculation, so it must be nonzero before any reply is processed.
        /// </summary>
        private int m_totalBytes;
        /// <summary>
        /// Logger memory offset of the next chunk. It is sent as five uppercase hex digits in each
        /// M80 command and grows by 128 after each chunk that lacks the end byte, giving 00000,
        /// 00080, 00100 and so on.
        /// </summary>
        private int m_offset;
        private string m_ieeeAddr = String.Empty;
        private string m_locationCode = String.Empty;
        private string m_serialNumber = String.Empty;
        /// <summary>
        /// Name returned by ExportFileBegin; SaveToDB receives this name after the file is closed.
        /// </summary>
        private String m_fileName;
        private bool m_rightForReadLoggerSettings;
        private bool m_rightForReadDataHeaderFile;

        Logger m_logger = new Logger();
        Queue<string> m_commandQ = new Queue<string>();
        Export m_export;
        LoggerCommand m_cmd;
        /// <summary>
        /// Filled by the ZigBee library through SelectDiverListReturnArray; it is drained by the
        /// download thread after the matching event is signalled. Both sides lock the queue.
        /// </summary>
        private volatile Queue<byte[]> m_returnMCommandData = new Queue<byte[]>();
        /// <summary>
        /// Lengths of the chunks in m_returnMCommandDataCollection, in the same order; the two
        /// queues are always dequeued in pairs when writing.
        /// </summary>
        private Queue<int> m_returnMCommandDataSize = new Queue<int>();
        private Queue<byte[]> m_returnMCommandDataCollection = new Queue<byte[]>(); 
        /// <summary>
        /// Set through the out parameter of CheckActualSizeForPureData once a reply holds the end
        /// byte. Both download loops stop on it, and the controller saves only divers whose DataEnd
        /// is set.
        /// </summary>
        bool bDataEnd = false;
        ZigBeeController m_zigBeeController;
        private Thread m_threadOfDownload;
       
        /// <summary>
        /// Registered with the connection under this diver's IEEE address, so it is signalled when
        /// replies for this diver are queued.
        /// </summary>
        private AutoResetEvent m_autoReceivedMDataEvent = new AutoResetEvent(false);
        private AutoResetEvent m_autoEndThread = new AutoResetEvent(false);
        
        /// <summary>
        /// IsStarted is set only after the thread passes its flag check, and IsEnd only when its
        /// loop finishes. The controller reads both to decide when a manual stop is complete.
        /// </summary>
        private volatile bool m_isEnd;
        private volatile bool m_isStarted;

        /// <summary>
        /// Counts M80 commands resent after a 1500 ms wait with no reply.
        /// </summary>
        private int m_repeatCount;
        private int m_percent;
        /// <summary>
        /// Counts M80 commands sent by the threaded download.
        /// </summary>
        private int m_numberOfCommand;

        private bool m_manuallyStop;
        /// <summary>
        /// Static, so every diver's thread shares one lock when raising the controller's finish
        /// count.
        /// </summary>
        private static readonly object s_finishCountLock = new object();

        public SelectedDiver()
        {
            m_export = new Export();
            m_cmd = new LoggerCommand();            
            m_zigBeeController =  ZigBeeController.GetInstance();
        }
        public string IEEEAddr
        {
            get { return m_ieeeAddr; }
            set { m_ieeeAddr = value; }
        }
        public int TotalBytes
        {
            get { return m_totalBytes; }
            set { m_totalBytes = value; }
        }
        public Queue<string> CommandQ
        {
            get { return m_commandQ; }
            set { m_commandQ = value; }
        }
        public String LocationCode
        {
            get { return m_locationCode; }
            set { m_locationCode = value; }
        }
        public String SerialNumber
        {
            get { return m_serialNumber; }
            set { m_serialNumber = value; }
        }
        public bool RightForReadLoggerSettings
        {
            get { return m_rightForReadLoggerSettings; }
            set { m_rightForReadLoggerSettings = value; }
        }
        public bool RightForReadDataHeaderFile
        {
            get { return m_rightForReadDataHeaderFile; }
            set { m_rightForReadDataHeaderFile = value; }
        }
        public int Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }
        public String FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        public Logger LoggerInfo
        {
            get { return m_logger; }
        }

        public Export ExportHandle
        {
            get { return m_export; }
        }

        public LoggerCommand CMD
        {
            get { return m_cmd; }
        }

        public bool DataEnd
        {
            get { return bDataEnd; }
        }

        public void SetTotalBytes(int totalBytes)
        {
            m_totalBytes = totalBytes;
        }

        public void SetOffset(int offset)
        {
            m_offset = offset;
        }

        public AutoResetEvent AutoReceivedMDataEvent
        {
            get { return m_autoReceivedMDataEvent; }
        }

        public Queue<byte[]> ReturnedMCommandData
        {
            get { return m_returnMCommandData; }
        }

        public bool IsEnd
        {
            get { return m_isEnd; }
        }

        public bool IsStarted
        {
            get { return m_isStarted; }
        }

        public int Percent
        {
            get { return m_percent; }
        }

        public AutoResetEvent AutoEndThread
        {
            get { return m_autoEndThread; }
        }

        public bool ManuallyStop
        {
            get { return m_manuallyStop; }
            set { m_manuallyStop = value; }
        }

        /// <summary>
        /// Opens a DAT file in the project's export folder, named from the trimmed location code
        /// and the serial number. The returned name is kept for SaveToDB.
        /// </summary>
        public void CreateExportFile()
        {
            ProjectController projectController = ProjectController.GetInstance();
            String exportFolder = projectController.GetExportFolderName();
            String fileName =
                projectController.GetExportFileName(
                    m_locationCode.Trim(), m_serialNumber);
            m_fileName = m_export.ExportFileBegin(exportFolder, fileName, ExportFileType.DAT);     
        }
        
        /// <summary>
        /// Scans from the data start for LoggerCommand.DataEndByte and never looks at the buffer's
        /// last two bytes. On a hit, the returned length includes the end byte: with data start 3
        /// and the byte at index 10, it returns 8 and sets bDataEnd. Without a hit, it returns
        /// nLengthOfPureData and clears bDataEnd.
        /// </summary>
        private int CheckActualSizeForPureData(byte[] buffer,
            int nOffsetOfPureData, int nLengthOfPureData, out bool bDataEnd)
        {
            bDataEnd = false;
            int retVal = nLengthOfPureData;
            for (int i = nOffsetOfPureData; i <= buffer.Length - 1 - 2; i++)
            {
                if (buffer[i] == LoggerCommand.DataEndByte)
                {
                    bDataEnd = true;
                    retVal = i - nOffsetOfPureData + 1;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Trims one threaded reply, queues its data and length, and updates the offset and
        /// percent. DownloadMData calls it before building the next M80 command, so that command
        /// asks for the new offset.
        /// </summary>
        public void ReturnedMData(byte[] loggerDataM80)   // delegate
        {
            int realLength =
                CheckActualSizeForPureData(
                loggerDataM80,
                m_cmd.PureDataOffset,
                m_cmd.PureDataLength,
                out bDataEnd);
            byte[] realPureData = new byte[realLength];
            Array.Copy(loggerDataM80,
                m_cmd.PureDataOffset,
                realPureData, 0, realLength);

            // The offset stays put on the last chunk, so percent is forced to 100 below instead.
            if (!bDataEnd)
                m_offset = m_offset + 128;

            m_returnMCommandDataCollection.Enqueue(realPureData);
            m_returnMCommandDataSize.Enqueue(realLength);
            // Computed after the offset moves, in integer arithmetic. With TotalBytes 1024, the
            // first full chunk gives offset 128 and percent 12, and the second gives 256 and 25.
            m_percent = m_offset * 100 / TotalBytes;
            if (bDataEnd)
                m_percent = 100;
        }
        
        /// <summary>
        /// Thread body for multi downloading. When both read flags are true, it marks this diver
        /// for multi downloading, sends the first M80 and loops until the end byte arrives or a
        /// manual stop is set. When either flag is false, it returns without setting IsStarted,
        /// IsEnd or the finish count.
        /// </summary>
        private void DownloadMData()   // Thread
        {
            try
            {
                if (m_rightForReadDataHeaderFile && m_rightForReadLoggerSettings)
                {
                    m_isStarted = true;
                    m_zigBeeController.SetSelectedDiversForMultiDownloading(m_ieeeAddr, true);
                    bool retVal;
                    byte[] loggerResult;

                    m_cmd.Construct(
                        "M80",
                        Offset.ToString("X5"));
                    m_zigBeeController.SendAndReceive(m_cmd.ConstructedCommand, m_cmd.PureDataOffset, m_cmd.ExpectedDataLength, m_ieeeAddr);
                    m_numberOfCommand++;

                    while (!bDataEnd && !m_manuallyStop)  
                    {                        
                        // Waits at most 1500 ms for the connection to signal queued replies for
                        // this diver.
                        retVal = m_autoReceivedMDataEvent.WaitOne(1500, false);
                        if (retVal)
                        {
                            // Drains every queued reply; each one is processed and then answered
                            // with an M80 for the updated offset.
                            while (m_returnMCommandData.Count > 0)
                            {
                                lock (m_returnMCommandData)
                                {
                                    loggerResult = m_returnMCommandData.Dequeue();
                                }
                                ReturnedMData(loggerResult);
                                m_cmd.Construct(
                                    "M80",
                                    Offset.ToString("X5"));
                                m_zigBeeController.SendAndReceive(m_cmd.ConstructedCommand,
                                    m_cmd.PureDataOffset, m_cmd.ExpectedDataLength, m_ieeeAddr);
                                m_numberOfCommand++;
                            }
                        }
                        else
                        {
                            // On timeout, the last constructed command is resent unchanged and
                            // asks again for the same offset.
                            m_zigBeeController.SendAndReceive(m_cmd.ConstructedCommand,
                                m_cmd.PureDataOffset, m_cmd.ExpectedDataLength, m_ieeeAddr);
                            m_repeatCount++;
                        }
                    }
                    // Removes the diver from multi downloading and clears any leftover signal
                    // before IsEnd is set.
                    m_zigBeeController.SetSelectedDiversForMultiDownloading(m_ieeeAddr, false);
                    m_autoReceivedMDataEvent.Reset();
                    m_isEnd = true;
                    // The controller's monitor counts this increment to know that every diver is
                    // done. It is serialized across diver threads by a shared lock.
                    lock (s_finishCountLock)
                    {
                        m_zigBeeController.NumberOfFinishDownload++;
                    }
                }
            }
            catch (ThreadAbortException e)
            {
                throw e;
            }  
        }

        /// <summary>
        /// Synchronous variant. It connects the radio to this diver and reads each M80 reply
        /// directly. Once the end byte arrives, it writes the DAT file and saves it, without using
        /// the reply queue, the events or the finish count.
        /// </summary>
        private void DownloadMDataSingle()   // Thread
        {
            if (m_rightForReadDataHeaderFile && m_rightForReadLoggerSettings)
            {
                m_zigBeeController.SetSelectedDiversForMultiDownloading(m_ieeeAddr, true);
                m_zigBeeController.ConnectRadio(m_ieeeAddr);
                byte[] loggerResult;

                while (!bDataEnd)  // Loop for one M80 command
                {
                    m_cmd.Construct(
                        "M80",
                        Offset.ToString("X5"));
                    m_zigBeeController.SendAndReceive(m_cmd.ConstructedCommand, m_cmd.PureDataOffset, m_cmd.ExpectedDataLength, out loggerResult);

                    int realLength =
                        CheckActualSizeForPureData(
                        loggerResult,
                        m_cmd.PureDataOffset,
                        m_cmd.PureDataLength,
                        out bDataEnd);
                    byte[] realPureData = new byte[realLength];
                    Array.Copy(loggerResult,
                        m_cmd.PureDataOffset,
                        realPureData, 0, realLength);

                    if (!bDataEnd)
                        m_offset = m_offset + 128;
                    m_returnMCommandDataCollection.Enqueue(realPureData);
                    m_returnMCommandDataSize.Enqueue(realLength);
                    m_percent = m_offset * 100 / TotalBytes;
                    if (bDataEnd)
                        m_percent = 100;
                }
                m_zigBeeController.SetSelectedDiversForMultiDownloading(m_ieeeAddr, false);

                CreateExportFile();
                // The count is taken once, so every collected chunk is written in order with its
                // own length.
                int size = m_returnMCommandDataCollection.Count;
                for (int i = 0; i < size; i++)
                    m_export.ExportDatWriteData(m_returnMCommandDataCollection.Dequeue(), m_returnMCommandDataSize.Dequeue());
                m_export.ExportFileEnd();
                LoggerController.GetInstance().SaveToDB(m_fileName, true);
                m_isEnd = true;
            }
        }

        /// <summary>
        /// Starts DownloadMData on a new thread and returns at once; progress is read through
        /// Percent, IsStarted and IsEnd.
        /// </summary>
        public void StartDownloadMData()
        {
            try
            {
                m_threadOfDownload = new Thread(new ThreadStart(DownloadMData));
                m_threadOfDownload.Start();
            }
            catch (ThreadAbortException e)
            {
                MessageBox.Show("threadAbortException " + e.Message);
            }
        }

        /// <summary>
        /// After multi downloading, write data to DAT file, and save to database.
        /// </summary>
        public void WriteToDATFileAndSaveToDB()
        {
            CreateExportFile();
            // The count is captured into i before the queues shrink, so each stored chunk and its
            // length are written exactly once.
            for (int i = m_returnMCommandDataCollection.Count, j = 0; j < i; j++)
            {
                m_export.ExportDatWriteData(m_returnMCommandDataCollection.Dequeue(), m_returnMCommandDataSize.Dequeue());
            }
            m_export.ExportFileEnd();
            LoggerController.GetInstance().SaveToDB(m_fileName, true);
        }
    }
}
