using System;
using System.Windows.Forms;
using Telnetia.Exceptions.BL;
using System.Collections;
using System.Collections.Generic;
using Telnetia.Ms.Units.UnitConverter;

namespace DiverPocket.BL
{
    /// <summary>
    /// LoggerController
    /// </summary>
    public class LoggerController
    {
        #region Private constant fields
        /// <summary>
        /// Invalid id 
        /// </summary>
        private const int INVALIDID = -1;
        #endregion

        #region Private fields
        #region Singleton
        /// <summary>
        /// LoggerController object.
        /// </summary>
        private static LoggerController loggerController;
        #endregion

        /// <summary>
        /// Logger object
        /// </summary>
        private Logger m_logger;
        /// <summary>
        /// LoggerCollection object
        /// </summary>
        private LoggerCollection loggerCollection;
        /// <summary>
        /// The ID of data series
        /// </summary>
        private int dataSeriesID;
        /// <summary>
        /// ApplicationUnitController object
        /// </summary>
        private ApplicationUnitController applicationUnitController;
        /// <summary>
        /// A flag which indicates if need cancel the downloading or not.
        /// </summary>
        private bool m_cancelReadData;
        #endregion

        #region Public event
        /// <summary>
        /// Download event
        /// </summary>
        public event DownloadEventHandler Downloading;
        #endregion

        #region Constructor
        protected LoggerController()
        {
            loggerCollection = LoggerCollection.GetInstance();
            m_logger = new Logger();
            dataSeriesID = INVALIDID;
            applicationUnitController = ApplicationUnitController.GetInstance();
        }
        #endregion

        #region Methods
        #region Singleton GetInstance
        /// <summary>
        /// Get the LoggerController instance.
        /// </summary>
        /// <returns>The LoggerController instance.</returns>
        public static LoggerController GetInstance()
        {
            // Lazy singleton without locking; on the Compact Framework UI thread, creation happens
            // once per process.
            if (loggerController == null)
            {
                loggerController = new LoggerController();
            }
            return loggerController;
        }
        #endregion

        /// <summary>
        /// The connection to Diver.
        /// </summary>
        public ILoggerConnection LoggerConnection
        {
            get
            {
                return m_logger.LoggerConnection;
            }
            set
            {
                m_logger.LoggerConnection = value;
            }
        }

        /// <summary>
        /// Get ID of the Logger which is connected on BL layer.
        /// </summary>
        public int LoggerID
        {
            get
            {
                return m_logger.LoggerID;
            }
        }

        /// <summary>
        /// Get ID of the Type which is connected on BL layer.
        /// </summary>
        public int TypeID
        {
            get
            {
                return m_logger.TypeID;
            }
        }

        /// <summary>
        /// Get dataSeriesID
        /// </summary>
        public int DataSeriesID
        {
            get
            {
                return dataSeriesID;
            }
        }

        /// <summary>
        /// Check if it has downloaded data or not. The dataSeriesID is set to 
        /// INVALIDID in the begining of SaveToDB function. 
        /// If nothing downloaded, the dataSeriesID is not changed, and should
        /// be INVALIDID. 
        /// </summary>
        /// <returns>true : if it has downloaded.</returns>
        public bool HasDataSeries()
        {
            if (dataSeriesID == INVALIDID)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets if it cancels the downloading.
        /// </summary>
        public bool CancelReadData
        {
            get
            {
                return m_cancelReadData;
            }
            set
            {
                m_cancelReadData = value;
            }
        }

        /// <summary>
        /// Save to database.
        /// </summary>
        /// <param name="strFileName">Name of the file.</param>
        /// <param name="multi">Multi have download.</param>
        public void SaveToDB(string strFileName, bool multi)
        {
            // set dataSeriesID invalid
            this.dataSeriesID = INVALIDID;

            Export export = new Export();
            // In multi-download mode progress is not forwarded, so Downloading is raised only for
            // a single download.
            if (!multi)
            {
                export.Downloading += new DownloadEventHandler(saveToDB_Downloading);
            }
            // dataSeriesID is passed by ref and stays INVALIDID when nothing is saved, which is
            // what HasDataSeries relies on.
            export.SaveToDB(strFileName, ref this.dataSeriesID);

            // The field work plan is refreshed only when ZigBee is off, plans are supported, and
            // the data-file parameter was updated for this location.
            if (!ZigBeeController.GetInstance().IsZigBeeInUse() &&
            ApplicationController.IsSupportFieldWorkPlan &&
            FieldWorkPlanController.Instance().UpdateParameterValueByMonitoringPoint(
                m_logger.Location,
                FieldWorkPlanAction.DiverData,
                ActionParameterName.DataFile,
                strFileName))
            {
                FieldWorkPlanController.Instance().RefreshCurrentFieldWorkPlan();
            }
        }

        /// <summary>
        /// Handle the Downloading event by raising the event.
        /// </summary>
        /// <param name="sender">The object that raise the event.</param>
        /// <param name="e">Event.</param>
        private void saveToDB_Downloading(object sender, ProcessEventArgs e)
        {
            // This throws if no handler is attached to Downloading.
            Downloading(this, e);
        }

        /// <summary>
        /// Get Logger Status.
        /// </summary>
        /// <returns>LoggerStatus</returns>
        public LoggerStatus GetLoggerStatus()
        {
            return m_logger.Status;
        }

        /// <summary>
        /// Start the Logger.
        /// </summary>
        /// <returns>Weather Logger is connected.</returns>
        public bool StartLogger()
        {
            // Each device call opens its own connection and always disconnects in finally. Errors
            // propagate, so a true return only means no exception occurred.
            try
            {
                m_logger.Connect();
                m_logger.Start();
            }
            finally
            {
                m_logger.Disconnect();
            }
            return true;
        }

        /// <summary>
        /// Start Logger in future
        /// </summary>
        /// <param name="dtFutureDateTime">Future date and time used to start Logger</param>
        /// <returns>Whether succeed or not</returns>
        public bool StartLoggerInFuture(DateTime dtFutureDateTime)
        {
            try
            {
                m_logger.Connect();
                m_logger.StartInFuture(dtFutureDateTime);
            }
            finally
            {
                m_logger.Disconnect();
            }
            return true;
        }

        /// <summary>
        /// Stop the Logger.
        /// </summary>
        /// <returns>Weather Logger is connected.</returns>
        public bool StopLogger()
        {
            bool ret = true;
            try
            {
                m_logger.Connect();
                m_logger.Stop();
            }
            catch
            {
                ret = false;
            }
            finally
            {
                m_logger.Disconnect();
            }
            return ret;
        }

        /// <summary>
        /// SyncClock
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public bool SyncClock(DateTime dateTime)
        {
            try
            {
                m_logger.Connect();
                m_logger.SyncClock(dateTime);
            }
            finally
            {
                m_logger.Disconnect();
            }
            return true;
        }
        /// <summary>
        /// GetClock
        /// </summary>
        /// <returns></returns>
        public DateTime GetClock()
        {
            try
            {
                m_logger.Connect();
                return Utility.GetDateTimeFromString(m_logger.GetClock());
            }
            finally
            {
                m_logger.Disconnect();
            }
        }
        /// <summary>
        /// CheckLogger
        /// </summary>
        /// <returns></returns>
        public bool CheckLogger()
        {
            try
            {
                m_logger.Connect();
                m_logger.CheckLogger();
            }
            finally
            {
                m_logger.Disconnect();
            }
            return true;
        }

        /// <summary>
        /// Download the actual value.
        /// </summary>
        /// <returns>The actual value that the diver has downloaded.</returns>
        public ActualValueCollection DownloadActualData()
        {
            ActualValueCollection actualValueCollection;

            try
            {
                m_logger.Connect();
                // Settings are read first so that the download uses the device's unit system.
                m_logger.ReadSettings();  // get the UnitSystem of the device.
                actualValueCollection = m_logger.DownloadActualData();
                actualValueCollection.MonitorintPoint = m_logger.Location;
            }
            finally
            {
                m_logger.Disconnect();
            }
            return actualValueCollection;
        }

        /// <summary>
        /// Read row in calibration history table
        /// </summary>
        /// <param name="byteCalibrationRow">calibration row bytes</param>
        /// <param name="nOffset">offset</param>
        /// <returns>result</returns>
        public bool ReadRowInCalibrationHistoryTable(out byte[] byteCalibrationRow, int nOffset)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadRowInCalibrationHistoryTable(out byteCalibrationRow, nOffset);
                return true;
            }
            catch
            {
                // Calibration and sampling readers turn any failure into false with empty out
                // values, so the caller cannot tell which error happened.
                byteCalibrationRow = new byte[0];
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Read cell in calibration reference table
        /// </summary>
        /// <param name="strCalibrationCell">Calibration cell string</param>
        /// <param name="nRow">row</param>
        /// <param name="nColumn">column</param>
        /// <returns>result</returns>
        public bool ReadCellInCalibrationReferenceTable(out string strCalibrationCell, int nRow, int nColumn)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadCellInCalibrationReferenceTable(out strCalibrationCell, nRow, nColumn);
                return true;
            }
            catch
            {
                strCalibrationCell = "";
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Write cell in calibration reference table
        /// </summary>
        /// <param name="strCalibrationCell">Calibration cell</param>
        /// <param name="nRow">row</param>
        /// <param name="nColumn">column</param>
        /// <returns>result</returns>
        public bool WriteCellInCalibrationReferenceTable(string strCalibrationCell, int nRow, int nColumn)
        {
            try
            {
                m_logger.Connect();
                m_logger.WriteCellInCalibrationReferenceTable(strCalibrationCell, nRow, nColumn);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Start calibration
        /// </summary>
        /// <param name="strCalibrationStart">
        /// start cailbration information : 
        /// 2Byte(0xFF, 0xFF) + value(temperature / conductivity 1 / conductivity 2)
        /// FF : invalid field --> not use this field
        /// Temperature : 2Bytes
        /// conductivity 1 (unit:uS) : 4Bytes
        /// conductivity 2 (unit:uS) : 4Bytes
        /// </param>
        /// <returns>result</returns>
        public bool StartCalibration(string strCalibrationStart)
        {
            try
            {
                m_logger.Connect();
                m_logger.StartCalibration(strCalibrationStart);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// ReadTemperature: 2B
        /// </summary>
        /// <param name="strTemperature"></param>
        /// <returns></returns>
        public bool ReadTemperature(out string strTemperature)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadTemperature(out strTemperature);
                return true;
            }
            catch
            {
                strTemperature = "";
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Read temperature
        /// </summary>
        /// <param name="temperatureValue">Temperature value</param>
        /// <param name="temperatureUnit">Temperature unit</param>
        /// <returns></returns>
        public bool ReadTemperature(out double temperatureValue, out string temperatureUnit)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadTemperature(out temperatureValue, out temperatureUnit);
                return true;
            }
            catch
            {
                temperatureValue = 0;
                temperatureUnit = "";
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Read calibration value
        /// </summary>
        /// <param name="strCalibrationValue">calibration value string</param>
        /// <returns>result</returns>
        public bool ReadCalibrationValue(out string strCalibrationValue)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadCalibrationValue(out strCalibrationValue);
                return true;
            }
            catch
            {
                strCalibrationValue = "";
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Read new sampling method clusters
        /// </summary>
        /// <param name="byteClusters">clusters sample values</param>
        /// <returns></returns>
        public bool ReadNewSamplingMethodClusters(out byte[] byteClusters)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadNewSamplingMethodClusters(out byteClusters);
                return true;
            }
            catch
            {
                byteClusters = new byte[0];
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Read new sampling method display name
        /// </summary>
        /// <param name="strDisplayName">display name</param>
        /// <returns></returns>
        public bool ReadNewSamplingMethodDisplayName(out string strDisplayName)
        {
            try
            {
                m_logger.Connect();
                m_logger.ReadNewSamplingMethodDisplayName(out strDisplayName);
                return true;
            }
            catch
            {
                strDisplayName = "";
                return false;
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Get the smart future start time
        /// </summary>
        /// <returns>If succeeds, return the smart future time; Otherwise, return current time</returns>
        public DateTime GetSmartFutureStartTime()
        {
            byte[] bytesHeader;
            bool isHeaderFileEmpty = ReadDataFileHeaderOnly(out bytesHeader);
            // ReadDataFileHeaderOnly returns false when the logger holds no data, so with nothing
            // logged the current time is the fallback.
            if(!isHeaderFileEmpty)
            {
                return DateTime.Now;
            }

            DataSeriesSettings dataSeriesSetting = LoggerDataFile.ReadDataSeriesSettingInDatFile(bytesHeader);
            // MemoryLeft comes from the last ReadSettings and is parsed as decimal after trimming.
            // Used memory is capacity minus free memory, in the logger's own units.
            int nMemoryLeft = Convert.ToInt32(m_logger.MemoryLeft.Trim(), 10);
            int nMemoryUsed = m_logger.Capacity - nMemoryLeft;
            return dataSeriesSetting.GetSmartFutureStartTime(nMemoryUsed);
        }

        /// <summary>
        /// Read data file header only
        /// </summary>
        /// <param name="bytesHeaderBuffer">data file header</param>
        /// <returns>Whether there are logged data bytes or not(true:there is no logged data bytes,false:there are logged data bytes).</returns>
        private bool ReadDataFileHeaderOnly(out byte[] bytesHeaderBuffer)
        {
            // Starts as an empty array so callers always get a non-null buffer, even when the
            // logger holds no data and the method returns early.
            bytesHeaderBuffer = new byte[0];
            byte[] bytesLoggerDataM80BufferOuter;
            int nLogAddrOnBigEndianOuter = 0;
            // Block size of one GetLoggerDataM80 read; each request advances the logger address by
            // this many bytes.
            int nBytes = 128;
            try
            {
                m_logger.Connect();
                int nRxLengthOuter;
                bool bRespItAgainOuter;
                // First read at address 0 fetches the first block, which is used both to test for
                // an empty data file and to learn the header size.
                m_logger.GetLoggerDataM80(out bytesLoggerDataM80BufferOuter, nLogAddrOnBigEndianOuter, out nRxLengthOuter, out bRespItAgainOuter);
                if (LoggerDataFile.IsLoggerDataFileEmpty(bytesLoggerDataM80BufferOuter))
                {
                    // The return value is inverted against its name: false means no logged data,
                    // true means a header was read.
                    return false;
                }
                int nHeaderSize = LoggerDataFile.GetBufferSizeForDataHeader(bytesLoggerDataM80BufferOuter);
                // Round the header size up to a whole number of blocks. Example: a 300-byte header
                // gives 300/128*128 = 256, which is not 300, so it becomes 384.
                int nBufferSizeForHeader = nHeaderSize / nBytes * nBytes;
                if (nBufferSizeForHeader != nHeaderSize)
                {
                    nBufferSizeForHeader += nBytes;
                }
                bytesHeaderBuffer = new byte[nBufferSizeForHeader];
                // The first block is copied whole. The rounding above makes the buffer at least
                // one block long, provided the header size is positive.
                Array.Copy(bytesLoggerDataM80BufferOuter, 0, bytesHeaderBuffer, nLogAddrOnBigEndianOuter, nBytes);
                nLogAddrOnBigEndianOuter += nBytes;

                // Reads the remaining header blocks until the rounded size is covered. When the
                // header fits in one block, no further block is requested.
                while (nLogAddrOnBigEndianOuter < nBufferSizeForHeader)
                {
                    m_logger.GetLoggerDataM80(out bytesLoggerDataM80BufferOuter, nLogAddrOnBigEndianOuter, out nRxLengthOuter, out bRespItAgainOuter);
                    // Copies only the bytes actually received, but the address still advances by a
                    // full block, so a short reply leaves zeros in that part of the buffer.
                    Array.Copy(bytesLoggerDataM80BufferOuter, 0, bytesHeaderBuffer, nLogAddrOnBigEndianOuter, nRxLengthOuter);
                    nLogAddrOnBigEndianOuter += nBytes;
                }
            }
            finally
            {
                m_logger.Disconnect();
            }
            return true;
        }

        /// <summary>
        /// Download data. On a communication error while ZigBee is in use the
        /// download is aborted with a ZigBeeDownloadException; otherwise the
        /// failed block is requested again.
        /// This method should be used by non-multiple downloading.
        /// </summary>
        /// <returns>Return file name</returns>
        public string DownloadData()
        {
            ProjectController projectController = ProjectController.GetInstance();
            string strExportFolderName = projectController.GetExportFolderName();
            string strExportFileName =
                projectController.GetExportFileName(m_logger.Location, m_logger.SerialNumber);

            Export export = new Export();
            byte[] bytesLoggerDataM80Buffer, bytesHeaderBuffer;
            int nLogAddrOnBigEndian = 0;
            int nBytes = 128;
            int nRxLength;
            bool bRespItAgain = false;
            bool ok = true;
            try
            {
                // Read file header. An empty logger has none: its data file stays empty, which
                // saving treats as no data.
                if (!this.ReadDataFileHeaderOnly(out bytesHeaderBuffer))
                {
                    return export.ExportFileBegin(strExportFolderName, strExportFileName, ExportFileType.DAT);
                }
                DataSeriesSettings dataSeriesSetting =
                    LoggerDataFile.ReadDataSeriesSettingInDatFile(bytesHeaderBuffer);
                dataSeriesSetting.CheckTypeIdInSerialInformation(m_logger.TypeID);
                int nVarietiesOfLoggerData;
                // Bytes per sample are taken as two per parameter, plus one extra when the series
                // has a gap. Example: 3 parameters without a gap give 6, with a gap 7.
                if (!dataSeriesSetting.HasGap())
                {
                    nVarietiesOfLoggerData = dataSeriesSetting.NumberOfLoggerParameters * 2;
                }
                else
                {
                    nVarietiesOfLoggerData = dataSeriesSetting.NumberOfLoggerParameters * 2 + 1;
                }
                int nMemoryLeft = Convert.ToInt32(m_logger.MemoryLeft.Trim(), 10);
                int nMemoryUsed = m_logger.Capacity - nMemoryLeft;
                // The total is only an estimate for the progress bar: data bytes plus header plus
                // one ACK byte. Example: 6 bytes x 1000 samples + 256 header + 1 = 6257.
                int nTotalBytes = nVarietiesOfLoggerData * nMemoryUsed;
                nTotalBytes += bytesHeaderBuffer.Length;
                nTotalBytes += 1; // ACK
                // ReadDataFileHeaderOnly disconnects in its finally block, so the download has to
                // connect again before streaming blocks.
                m_logger.Connect();
                // ExportFileBegin may return a different name than the one requested, and that
                // returned name is what the caller receives.
                strExportFileName = export.ExportFileBegin(strExportFolderName, strExportFileName, ExportFileType.DAT);

                ProcessEventArgs e = new ProcessEventArgs();
                do
                {
                    try
                    {
                        // Every block is requested by address. On a failed read the address is not
                        // advanced, so the same block is asked for again on the next pass unless
                        // ZigBee is in use.
                        m_logger.GetLoggerDataM80(out bytesLoggerDataM80Buffer, nLogAddrOnBigEndian, out nRxLength, out bRespItAgain);
                        nLogAddrOnBigEndian += nBytes;
                        export.ExportDatWriteData(bytesLoggerDataM80Buffer, nRxLength);
                    }
                    catch (CommunicationException ex)
                    {
                        // Over ZigBee a communication error ends the whole download with a
                        // ZigBeeDownloadException. On other links the error is swallowed and the
                        // loop retries.
                        if (ZigBeeController.GetInstance().IsZigBeeInUse())
                        {
                            ok = false;
                            ZigBeeDownloadException newEx = new ZigBeeDownloadException(ex.Message);
                            throw newEx;
                        }
                    }
                    if (!ok)
                    {
                        break;
                    }
                    // The estimate can be smaller than the addresses actually read, so values
                    // above 100 are dropped instead of being reported.
                    int nProgress = nLogAddrOnBigEndian * 100 / nTotalBytes;
                    if (nProgress <= 100)
                    {
                        // The event is raised only when the whole percent changes, so the form is
                        // not flooded with repeats. Downloading must have a subscriber or this
                        // call throws.
                        if (e.Percent != nProgress)
                        {
                            e.Percent = nProgress;
                            // call Downloading Event to notify PocketDivers Form
                            Downloading(this, e);
                        }
                    }
                }
                while (!bRespItAgain && !m_cancelReadData);
            }
            finally
            {
                // The export file is closed and the logger disconnected even on cancel or
                // exception, so a partial DAT file can remain on disk.
                export.ExportFileEnd();
                m_logger.Disconnect();
            }
            return strExportFileName;
        }

        /// <summary>
        /// Download data from multiple divers. Does nothing.
        /// </summary>
        /// <param name="selectedDivers">selected divers</param>
        public void DownloadDataFromMultipleDivers(Dictionary<string, SelectedDiver>selectedDivers)
        {
        }

        /// <summary>
        /// Before downloading data from multiple divers, developer should call this function to read
        /// the header of divers, so that developer know how many bytes each diver will download. Developer
        /// also need to call this function to make sure the divers are ready to download. Only the divers
        /// could pass this function are the divers that are available to download, if one or more divers
        /// didn't pass this function, should ask the user to check the divers.
        /// </summary>
        /// <param name="selectDivers">selected divers</param>
        public void ReadDataFileHeadOnly(ArrayList selectDivers)
        {
            byte[] bytesHeaderBuffer;
            for (int i = 0; i < selectDivers.Count; ++i)
            {
                // Each diver's radio is connected in turn, and everything below works on the
                // singleton m_logger state of that diver.
                ZigBeeController.GetInstance().ConnectRadio((selectDivers[i] as SelectedDiver).IEEEAddr);
                // ReadLoggerSettings either returns true or throws, so a failing diver aborts the
                // loop for every diver after it.
                if (ReadLoggerSettings())
                {
                    (selectDivers[i] as SelectedDiver).RightForReadLoggerSettings = true;
                    (selectDivers[i] as SelectedDiver).SerialNumber = m_logger.SerialNumber;
                    // The header is read after ReadSettings so that TypeID, MemoryLeft and
                    // Capacity belong to the diver just connected.
                    this.ReadDataFileHeaderOnly(out bytesHeaderBuffer);
                    DataSeriesSettings dataSeriesSetting =
                        LoggerDataFile.ReadDataSeriesSettingInDatFile(bytesHeaderBuffer);
                    dataSeriesSetting.CheckTypeIdInSerialInformation(m_logger.TypeID);
                    int varietiesOfLoggerData;
                    if (!dataSeriesSetting.HasGap())
                    {
                        varietiesOfLoggerData = dataSeriesSetting.NumberOfLoggerParameters * 2;
                    }
                    else
                    {
                        varietiesOfLoggerData = dataSeriesSetting.NumberOfLoggerParameters * 2 + 1;
                    }
                    int memoryLeft = Convert.ToInt32(m_logger.MemoryLeft.Trim(), 10);
                    int memoryUsed = m_logger.Capacity - memoryLeft;
                    // Same byte estimate as in DownloadData: bytes per sample times used memory,
                    // plus header, plus one ACK byte.
                    int totalBytes = varietiesOfLoggerData * memoryUsed;
                    totalBytes += bytesHeaderBuffer.Length;
                    totalBytes += 1; // ACK
                    (selectDivers[i] as SelectedDiver).SetTotalBytes(totalBytes);
                    // The logger is left connected here, unlike elsewhere, so the following
                    // download can reuse the connection.
                    m_logger.Connect();
                    (selectDivers[i] as SelectedDiver).RightForReadDataHeaderFile = true;
                }
            }
        }

        /// <summary>
        /// Read loggerSettings
        /// </summary>
        /// <returns></returns>
        public bool ReadLoggerSettings()
        {
            string strLoggerModel, strLoggerSerialNo, strLocation;
            int nLoggerRateUnitIndex;
            string strLoggerRateValue, strLoggerMethod, strLoggerPercent;
            LoggerStatus enumLoggerStatus;
            string strLoggerMemory;
            int nLoggerAltitudeValue, nLoggerBatteryAvailable;
            string strLoggerAltitudeUnit;
            double nLoggerPressureRangeValue;
            string strLoggerPressureRangeUnit;
            bool bLowBattery;
            // add fast sampling method.
            int nFastSampleRateUnitIndex;
            string strFastSampleRateValue;

            bool ok = false;
            try
            {
                LoggerController controller = LoggerController.GetInstance();
                ok = controller.ReadSettings(out strLoggerModel, out strLoggerSerialNo, out strLocation, out nLoggerRateUnitIndex,
                    out strLoggerRateValue, out strLoggerMethod, out strLoggerPercent, out enumLoggerStatus, out strLoggerMemory,
                    out nLoggerAltitudeValue, out strLoggerAltitudeUnit,
                    out nLoggerPressureRangeValue, out strLoggerPressureRangeUnit, out nLoggerBatteryAvailable, out bLowBattery,
                    out nFastSampleRateUnitIndex, out strFastSampleRateValue);
                // Forces true whatever ReadSettings returned; any failure only shows up as an
                // exception, which is rethrown.
                ok = true;// continue anyway...
            }
            catch (Exception ex)
            {
                ok = false;
                throw ex;
            }
            return ok;
        }

        /// <summary>
        /// Get the method for current divers, earlist, fastest, average, fixed need the default
        /// display name. 
        /// If it is currently an Micro or Cera or Compact, the category is all
        /// else if it is a 17CTD, the category will include CTD and standard
        /// else if it is an old TD,the category will includedate fixed and increasing
        /// else if it is a mini, the category will be fixed and average
        /// otherwise return not TD, will not show method list.
        /// </summary>
        public MethodListCategory GetMethodCategory()
        {
            // Order matters: the first matching family wins, so a type matching several checks
            // gets the earliest category.
            if (IsMicroOrCeraDiver())
            {
                return MethodListCategory.All;
            }
            else if (Is17CTDDiver())
            {
                return MethodListCategory.CTD17;
            }
            else if (IsOldTDDiver())
            {
                return MethodListCategory.OldTD;
            }
            else if (IsMiniDiver())
            {
                return MethodListCategory.FixedAndAverage;
            }
            else
            {
                return MethodListCategory.NotTD;
            }
        }

        /// <summary>
        /// Read sample method and sample rate
        /// </summary>
        /// <param name="strSampleMethod">sample method string.</param>
        /// <param name="strSampleRate">sample rate string.</param>
        /// <returns>result</returns>
        public bool ReadSampleMethodAndRate(out string strSampleMethod, out string strSampleRate)
        {
            bool ok = false;
            try
            {
                m_logger.Connect();
                m_logger.ReadSettings();
                strSampleRate = m_logger.SampleRate;
                strSampleMethod = m_logger.SampleMethod;
                ok = true;
            }
            finally
            {
                m_logger.Disconnect();
            }
            return ok;
        }

        /// <summary>
        /// GetLoggerName By Current TypeID
        /// </summary>
        /// <returns> current logger name.</returns>
        public string GetLoggerTypeName()
        {
            return GetLoggerNameByType(this.TypeID);
        }
        /// <summary>
        /// Get Logger Name by type.
        /// </summary>
        /// <param name="loggerTypeId">Logger type to be found</param>
        /// <returns>Logger type</returns>
        public string GetLoggerNameByType(int loggerTypeId)
        {
            return loggerCollection.GetLoggerNameByType(loggerTypeId, AppStrings.appMsgQAQCUnknown);
        }
        /// <summary>
        /// Check the finded type is supported
        /// </summary>
        /// <param name="loggerTypeId">Type ID to be found</param>
        /// <returns>true if supported otherwise false</returns>
        public bool IsLoggerSupported(int loggerTypeId)
        {
            return loggerCollection.IsLoggerTypeSupported(loggerTypeId);
        }
        /// <summary>
        /// Check type id of current logger controller if supported
        /// </summary>
        /// <returns>true if supported otherwise false</returns>
        public bool IsLoggerSupported()
        {
            return loggerCollection.IsLoggerTypeSupported(m_logger.TypeID);
        }
        /// <summary>
        /// Read setting information from Diver
        /// </summary>
        /// <remarks>
        /// The value and unit returned are server value and unit. 
        /// User need to convert them into GUI value and unit.
        /// </remarks>
        /// <returns>true:succeed otherwise false.</returns>
        public bool ReadSettings(out string strLoggerTypeName, out string strLoggerSerialNo, out string strLocation,
            out int nLoggerRateUnitIndex, out string strLoggerRateValue, out string strLoggerMethod, out string strLoggerPercent,
            out LoggerStatus enumLoggerStatus, out string strLoggerMemory,
            out int nLoggerAltitudeValue, out string strLoggerAltitudeUnit,
            out double nLoggerPressureRangeValue, out string strLoggerPressureRangeUnit,
            out int nLoggerBatteryAvailable, out bool bLowBattery, out int fastSampleRateUnitIndex, out string fastSampleRateValue)
        {
            bool ok = false;
            try
            {
                m_logger.Connect();

                m_logger.ReadSettings();

                // If the Diver is not supported, then throw an exception
                if (!IsLoggerSupported())
                {
                    throw new CustomBLExpcetion(AppStrings.appMsgDiverNotSupported);
                }

                ok = true;
                bLowBattery = m_logger.LowBattery;
                strLoggerTypeName = m_logger.LoggerTypeName;
                strLoggerSerialNo = m_logger.SerialNumber;
                strLocation = m_logger.Location;

                strLoggerRateValue = "";
                LoggerSampleRateUnit enumLoggerSampleRateUnit = LoggerSampleRateUnit.Minute;
                // return strLoggerRateValue and enumLoggerSampleRateUnit
                SamplingMethod.GetUnitAndValueFromSampleRate(m_logger.SampleRate, ref enumLoggerSampleRateUnit,
                    ref strLoggerRateValue);
                nLoggerRateUnitIndex = (int)enumLoggerSampleRateUnit;
                strLoggerMethod = m_logger.SampleMethod;

                fastSampleRateUnitIndex = 1;
                fastSampleRateValue = "";
                // An averaging method string carries the fast rate after its first character. That
                // tail is split into value and unit, and the method is replaced by the averaging
                // short name.
                if (SamplingMethodController.GetInstance().IsAveragingSampleMethod(strLoggerMethod))
                {
                    string strLoggerFastSampleMethod = strLoggerMethod.Substring(1);
                    fastSampleRateValue = "";
                    LoggerSampleRateUnit enumLoggerFastSampleRateUnit = LoggerSampleRateUnit.Minute;
                    SamplingMethod.GetUnitAndValueFromSampleRate(strLoggerFastSampleMethod, ref enumLoggerFastSampleRateUnit, ref fastSampleRateValue);
                    fastSampleRateUnitIndex = (int)enumLoggerFastSampleRateUnit;
                    strLoggerMethod = SamplingMethodController.GetAveragingShortName();
                }
                // if new sample method in logger, then add it into database.
                InsertMethodIfNotInDatabase(strLoggerMethod);
                // The raw method string is tested here, but the percent is taken from the already
                // normalised strLoggerMethod.
                if (SamplingMethodController.IsEventBase(m_logger.SampleMethod))
                {
                    strLoggerPercent = SamplingMethodController.GetEventBasedPercent(strLoggerMethod);
                    strLoggerMethod = SamplingMethodController.GetEventBaseShortName();
                }
                else
                {
                    strLoggerPercent = "";
                }

                strLoggerMemory = m_logger.MemoryLeft.Trim();
                nLoggerAltitudeValue = 0;
                strLoggerAltitudeUnit = "";
                // The altitude is converted to application units and rounded to a whole number.
                // Types without altitude report 0 and an empty unit.
                if (Logger.HasAltitude(m_logger.TypeID))
                {
                    ValueUnit vu = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(m_logger.AltitudeValue, m_logger.AltitudeUnit, ParameterType.Length);
                    nLoggerAltitudeValue = (int)Math.Round(vu.Value);
                    strLoggerAltitudeUnit = vu.GuiUnit;
                }
                if (!IsOtherDiver())
                {
                    IncompleteDataController incompleteDataController = IncompleteDataController.GetInstance();
                    incompleteDataController.CurrentRequestData.TypeId = m_logger.TypeID;
                    incompleteDataController.CurrentRequestData.Location = m_logger.Location;
                    // need to check if pressure unit is valid or not.
                    ValueUnit currentDiverPressure = new ValueUnit(m_logger.PressureRangeValue, m_logger.PressureRangeUnit);
                    // The pressure range must have a known unit and pass the reference-range
                    // check, index 1. For CTD divers the conductivity range, index 3, must pass
                    // too.
                    bool isValidReferenceRangeForDiverPressure = Pressure.IsValidUnit(m_logger.PressureRangeUnit)
                        && incompleteDataController.ValidateReferenceRange(currentDiverPressure, m_logger.TypeID, 1, "range");

                    if (m_logger.IsCTDDiver())
                    {
                        // An unknown conductivity unit is replaced with mS/cm before validation,
                        // and this change stays on m_logger.
                        if (!Telnetia.Ms.Units.UnitConverter.Conductivity.IsValidUnit(m_logger.ConductivityRangeUnit))
                        {
                            m_logger.ConductivityRangeUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
                        }
                        ValueUnit currentDiverConductivity = new ValueUnit(m_logger.ConductivityRange, m_logger.ConductivityRangeUnit);
                        isValidReferenceRangeForDiverPressure = isValidReferenceRangeForDiverPressure
                            && incompleteDataController.ValidateReferenceRange(currentDiverConductivity, m_logger.TypeID, 3, "range");
                    }
                    if (!isValidReferenceRangeForDiverPressure)
                    {
                        incompleteDataController.InformationFromDiver = AppStrings.appParameterPressureName
                            + ": " + m_logger.PressureRangeValue + " " + m_logger.PressureRangeUnit;
                        if (m_logger.IsCTDDiver())
                        {
                            incompleteDataController.InformationFromDiver = incompleteDataController.InformationFromDiver
                            +"\n"+ AppStrings.appParameterConductivityName
                            + ": " + m_logger.ConductivityRange + " " + m_logger.ConductivityRangeUnit;
                        }
                        // With ranges that fail the check, the user is asked to choose the type.
                        // The chosen pressure range replaces the logger's values, and cancelling
                        // aborts with an exception.
                        incompleteDataController.RunAskForTypeId();
                        if (!incompleteDataController.UserCancelSelection)
                        {
                            m_logger.PressureRangeUnit = incompleteDataController.CurrentRequestData.PressureUnit;
                            m_logger.PressureRangeValue = incompleteDataController.CurrentRequestData.PressureRange;
                        }
                        else
                        {
                            throw new CustomBLExpcetion(AppStrings.appErrDiverHasWrongInformation);
                        }
                    }
                    ValueUnit vuPressure = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(
                        m_logger.PressureRangeValue, m_logger.PressureRangeUnit, ParameterType.DiverPressure);
                    nLoggerPressureRangeValue = vuPressure.Value;
                    strLoggerPressureRangeUnit = vuPressure.GuiUnit;
                }
                else
                {
                    nLoggerPressureRangeValue = m_logger.PressureRangeValue;
                    strLoggerPressureRangeUnit = m_logger.PressureRangeUnit;
                }
                enumLoggerStatus = m_logger.Status;

                // Battery left is the complement of the used percentage. Example: 35 used gives
                // 65.
                nLoggerBatteryAvailable = 100 - m_logger.BatteryUsed;


                // If the logger is not running and sample method is average, check if it's future start
                if (enumLoggerStatus == LoggerStatus.Stopped &&
                    SamplingMethodController.GetInstance().IsAveragingSampleMethod(m_logger.SampleMethod))
                {
                    // Disconnect firstly
                    m_logger.Disconnect();

                    DateTime loggerStartTime = GetStartTime();
                    DateTime loggerCurrentTime = GetClock();

                    // A stopped logger running an averaging method whose start time is later than
                    // its clock is reported as FutureStart rather than Stopped.
                    if (loggerStartTime.CompareTo(loggerCurrentTime) > 0)
                    {
                        // This means future start
                        enumLoggerStatus = LoggerStatus.FutureStart;
                    }
                }

                ok = true;
            }
            catch (Telnetia.Ms.Units.UnitConverter.UnitConvertException ex)
            {
                ok = false;
                throw new CustomBLExpcetion(ex.Message, ex);
            }
            catch (CommunicationException ex)
            {
                ok = false;
                throw ex;
            }
            catch (Exception ex)
            {
                ok = false;
                throw ex;
            }
            finally
            {
                m_logger.Disconnect();
            }
            return ok;
        }

        /// <summary>
        /// Insert Method If Not In Database
        /// </summary>
        /// <param name="strMethodName"></param>
        private void InsertMethodIfNotInDatabase(string strMethodName)
        {
            SamplingMethodController smc = SamplingMethodController.GetInstance();
            bool doesMethodExist = smc.DoesMethodExist(strMethodName);
            if (!doesMethodExist)
            {
                string strNewSamplingMethodDisplayName;
                // These are called on m_logger directly, inside the connection ReadSettings
                // already opened, not through the controller wrappers that connect themselves.
                m_logger.ReadNewSamplingMethodDisplayName(out strNewSamplingMethodDisplayName);
                byte[] byteNewSamplingMethodClusters;
                m_logger.ReadNewSamplingMethodClusters(out byteNewSamplingMethodClusters);
                SamplingMethod samplingMethod = new SamplingMethod();
                samplingMethod.DisplayName = strNewSamplingMethodDisplayName.Trim(); // Displayname
                samplingMethod.ShortName = strMethodName;
                samplingMethod.BaseSampleRate = m_logger.SampleRate;
                samplingMethod.MethodClusters.Values = byteNewSamplingMethodClusters;
                samplingMethod.Description = "";

                smc.SaveNewMethod(samplingMethod);
            }
        }

        /// <summary>
        /// Get a logger
        /// </summary>
        /// <param name="serialInformation">serial information</param>
        /// <param name="location">location</param>
        /// <returns>If the logger not exit, then add it and return</returns>
        public Logger GetLoggerIfExistOtherwiseAddAndGet(string serialInformation, string location)
        {
            LoggerUnchangeableInformation loggerUnchangeableInformation = new LoggerUnchangeableInformation(serialInformation);

            Logger logger = new Logger();
            logger.ProjectID = ProjectController.GetInstance().GetCurrentProjectID();
            logger.Location = location.Trim();
            logger.TypeID = loggerUnchangeableInformation.TypeID;
            logger.SerialNumber = loggerUnchangeableInformation.SerialNumber;
            int nLoggerId;
            // A logger is matched on serial number, trimmed location and current project together.
            // A new location or project creates a new record.
            if (loggerCollection.DoesLoggerExist(logger.SerialNumber, logger.Location, logger.ProjectID, out nLoggerId))
            {
                logger.LoggerID = nLoggerId;
            }
            else
            {
                AddLogger(logger);
            }
            return logger;
        }

        /// <summary>
        /// Add a logger to database
        /// </summary>
        /// <param name="logger">logger instance</param>
        /// <returns>result</returns>
        private bool AddLogger(Logger logger)
        {
            int nLoggerId;
            loggerCollection.AddLogger(logger, out nLoggerId);
            logger.LoggerID = nLoggerId;

            return true;
        }

        /// <summary>
        /// Write location
        /// </summary>
        /// <param name="strLocation">location required to write</param>
        public void WriteLocation(string strLocation)
        {
            // The incoming location is trimmed but the stored one is not, and the unchanged case
            // skips the connect and write entirely.
            if (strLocation.Trim() == m_logger.Location)
            {
                return;
            }
            try
            {
                m_logger.Connect();
                m_logger.WriteLocation(strLocation);
            }
            finally
            {
                m_logger.Disconnect();
            }

        }

        /// <summary>
        /// Write sample method
        /// </summary>
        /// <param name="strSampleMethod">sample method required to write</param>
        public void WriteSampleMethod(string strSampleMethod)
        {
            try
            {
                m_logger.Connect();
                m_logger.WriteSampleMethod(strSampleMethod);
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Write sample rate
        /// </summary>
        /// <param name="strSampleRate">sample rate required to write</param>
        public void WriteSampleRate(string strSampleRate)
        {
            try
            {
                m_logger.Connect();
                m_logger.WriteSampleRate(strSampleRate);
            }
            finally
            {
                m_logger.Disconnect();
            }
        }
        /// <summary>
        /// Write sample method
        /// f,xx
        /// xx: 00~18
        /// 00:2 sec, 01:5 sec, 02:10 sec, 03:15 sec, 04:30 sec, 05:1 min, 06:2 min, 07:5 min, 08:10 min,
        /// 09:15 min, 10:30 min, 11:1 hour, 12:2 hour, 13:3 hour, 14:4 hour, 15:6 hour, 16:8 hour, 17:12 hour
        /// 18:24 hour
        /// </summary>
        /// <param name="strLoggerMethod">logger method</param>
        /// <param name="strLoggerFastRateValue">logger fast rate value</param>
        /// <param name="enumLoggerFastSampleRateUnit">fast sample rate unit</param>
        ///<remarks>
        /// NOTE: This function is only for Average sample method
        /// </remarks>
        public void WriteSampleMethod(string strLoggerMethod, string strLoggerFastRateValue, 
            LoggerSampleRateUnit enumLoggerFastSampleRateUnit)
        {
            // Only the first character of the method is kept, then the encoded fast rate is
            // appended. This matches the Substring(1) split in ReadSettings.
            string strSampleMethod = strLoggerMethod.Substring(0, 1);// "f"            
            strSampleMethod += SamplingMethod.GenerateSampleRateCommandString(strLoggerFastRateValue, enumLoggerFastSampleRateUnit);
            WriteSampleMethod(strSampleMethod);
        }

        /// <summary>
        /// Write Sample Method
        /// Generate the sample method from current method and rate
        /// </summary>
        /// <param name="strLoggerMethod"></param>
        /// <param name="strLoggerPercent"></param>
        public void WriteSampleMethod(string strLoggerMethod, string strLoggerPercent)
        {
            string strSampleMethod = SamplingMethodController.CreateSampleMethodCommand(strLoggerMethod, strLoggerPercent);
            // The command is not sent when it equals the method last read from the logger, which
            // depends on ReadSettings having run before.
            if (strSampleMethod == m_logger.SampleMethod)
            {
                return;
            }
            WriteSampleMethod(strSampleMethod);
        }

        /// <summary>
        /// IsValidLocation
        /// 
        /// Checks '\' and other characters invalid in file names.
        /// </summary>
        /// <param name="strLocation"></param>
        /// <returns></returns>
        public bool IsValidLocation(string strLocation)
        {
            if (strLocation.IndexOf('\\') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('/') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf(':') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('*') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('?') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('"') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('<') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('>') != -1)
            {
                return false;
            }
            if (strLocation.IndexOf('|') != -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// WriteSampleRate
        /// </summary>
        /// <param name="strLoggerRateValue"></param>
        /// <param name="enumLoggerSampleRateUnit"></param>
        /// <return>
        /// No exception has been thrown in this method.
        /// </return>
        public void WriteSampleRate(string strLoggerRateValue, LoggerSampleRateUnit enumLoggerSampleRateUnit)
        {
            #region generate sample rate
            string strSampleRate = string.Empty;
            strSampleRate = SamplingMethod.GenerateSampleRateCommandString(strLoggerRateValue, enumLoggerSampleRateUnit);

            #endregion
            // The rate is compared as the encoded command string, so equal rates in different
            // units may still be written.
            if (m_logger.SampleRate == strSampleRate)
            {
                return;
            }
            WriteSampleRate(strSampleRate);

        }

        /// <summary>
        /// Check if LoggerRate valid
        /// </summary>
        /// <param name="strLoggerRateValue">logger rate value</param>
        /// <param name="enumLoggerRateUnit">logger rate unit</param>
        /// <returns>true:valid, false:invalid</returns>
        public bool IsValidSampleRate(string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
        {
            return SamplingMethod.IsValidSampleRate(strLoggerRateValue, enumLoggerRateUnit);
        }

        /// <summary>
        /// Check if fast LoggerRate valid
        /// </summary>
        /// <param name="strLoggerFastRateValue"></param>
        /// <param name="enumLoggerFastRateUnit"></param>
        /// <param name="strLoggerRateValue"></param>
        /// <param name="enumLoggerRateUnit"></param>
        /// <returns>""-OK,MessageString-Not valid</returns>
        public string IsValidFastSampleRate(string strLoggerFastRateValue, LoggerSampleRateUnit enumLoggerFastRateUnit,
            string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
        {
            return SamplingMethod.IsValidFastSampleRate(strLoggerFastRateValue, enumLoggerFastRateUnit, strLoggerRateValue, enumLoggerRateUnit);
        }

        /// <summary>
        /// CheckSetValueAltitude
        /// </summary>
        /// <param name="strAltitudeValue"></param>
        /// <param name="strAltitudeUnit"></param>
        /// <returns></returns>
        public bool IsValidAltitude(string strAltitudeValue, string strAltitudeUnit)
        {
            if (!Logger.HasAltitude(m_logger.TypeID))
            {
                return true;
            }
            int nLoggerAltitudeMax = 0;
            int nLoggerAltitudeMin = 0;
            string strValue = strAltitudeValue;
            // Limits depend on the application length unit: -300 to 3000 in metres, -984 to 9842
            // in feet. Any other unit is rejected.
            if (applicationUnitController.CurrentApplicationUnits.LengthUnit.UnitName == "appUnitsLengthMeter")
            {//M
                nLoggerAltitudeMax = 3000;
                nLoggerAltitudeMin = -300;
            }
            else if (applicationUnitController.CurrentApplicationUnits.LengthUnit.UnitName == "appUnitsLengthFeet")
            {//FT
                nLoggerAltitudeMax = 9842;
                nLoggerAltitudeMin = -984;
            }
            else
            {
                return false;
            }
            // Accepts one to five characters: a leading minus or digit, then digits only, so it
            // fits Convert.ToInt32. A lone "-" is rejected.
            if (strValue.Length <= 5 && strValue.Length >= 1)
            {
                ////First char is "-" or number
                if (strValue == "-" || ((strValue.Substring(0, 1) != "-") && (!Char.IsNumber(strValue, 0))))
                {
                    return false;
                }
                for (int i = 1; i < strValue.Length; ++i)
                {
                    ////Other chars must all be numbers 
                    if (!Char.IsNumber(strValue, i))
                    {
                        return false;
                    }
                }
                int newValueAltitude = Convert.ToInt32(strValue);
                if (newValueAltitude >= nLoggerAltitudeMin && newValueAltitude <= nLoggerAltitudeMax)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// WriteSetValueAltitud
        /// </summary>
        /// <param name="strAltitudeValue"></param>
        /// <param name="strAltitudeUnit"></param>
        /// <return>
        /// No exception has been thrown.
        /// </return>
        public void WriteAltitude(string strAltitudeValue, string strAltitudeUnit)
        {
            ////FT
            if (!Logger.HasAltitude(m_logger.TypeID))
            {
                return;
            }
            // The logger's altitude in feet, rounded, is compared against the GUI value. The write
            // is skipped only when the value also matches in application units.
            int nLoggerAltitudeValue = (int)Math.Round(UnitConvertWrapper.ConvertLengthToFT(m_logger.AltitudeValue, m_logger.AltitudeUnit));
            int nAltitudeValue = Convert.ToInt32(strAltitudeValue, 10);
            if (nAltitudeValue == nLoggerAltitudeValue)
            {//The value of the diver and the GUI is the same.
                // also compare the value in the diver.
                if (nAltitudeValue == (int)UnitConvertWrapper.ConvertValueUnitToApplicationUnit(
                    m_logger.AltitudeValue, m_logger.AltitudeUnit, ParameterType.Length).Value)
                {
                    return;
                }
            }
            // The logger always gets the altitude in whole feet, converted from the application
            // length unit.
            string strLoggerAltitudeValue = ((int)Math.Round(UnitConvertWrapper.ConvertLengthToFT(nAltitudeValue,
                applicationUnitController.CurrentApplicationUnits.LengthUnit.ExportName))).ToString().Trim();
            try
            {
                m_logger.Connect();
                m_logger.WriteAltitude(strLoggerAltitudeValue, UnitConvertWrapper.Feet);
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// write new sampling method display name
        /// </summary>
        /// <param name="strDisplayName">display name</param>
        public void WriteNewSamplingMethodDisplayName(string strDisplayName)
        {
            try
            {
                m_logger.Connect();
                m_logger.WriteNewSamplingMethodDisplayName(strDisplayName);
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Write new sampling method clusters.
        /// </summary>
        /// <param name="byteValues">sample values</param>
        public void WriteNewSamplingMethodClusters(byte[] byteValues)
        {
            try
            {
                m_logger.Connect();
                m_logger.WriteNewSamplingMethodClusters(byteValues);
            }
            finally
            {
                m_logger.Disconnect();
            }
        }

        /// <summary>
        /// Check if type id is old TD type
        /// </summary>
        /// <returns>true:is old TD otherwise false</returns>
        public bool IsOldTDDiver()
        {
            return m_logger.IsOldTDDiver();
        }

        /// <summary>
        /// Check type id is new TD type
        /// </summary>
        /// <returns>true yieds new TD otherwise false</returns>
        public bool IsNewTDDiver()
        {
            return m_logger.IsNewTDDiver();
        }

        /// <summary>
        /// Check type id is Micro or Cera type
        /// </summary>
        /// <returns>true yieds Micro or Cera TD otherwise false</returns>
        public bool IsMicroOrCeraDiver()
        {
            return m_logger.IsMicroOrCeraDiver();
        }

        /// <summary>
        /// Check type id is 17CTD type.
        /// </summary>
        /// <returns>true:is 17CTD otherwise false</returns>
        public bool Is17CTDDiver()
        {
            return m_logger.Is17CTD();
        }
        /// <summary>
        /// Check type id is 12CTD type.
        /// </summary>
        /// <returns>true:is 12CTD otherwise false</returns>
        public bool Is12CTDDiver()
        {
            return m_logger.Is12CTD();
        }

        /// <summary>
        /// Check type id is CTD type.
        /// </summary>
        /// <returns>true:is CTD otherwise false</returns>
        public bool IsCTDDiver()
        {
            return m_logger.IsCTDDiver();
        }
        /// <summary>
        /// Check type id is Mini type.
        /// </summary>
        /// <returns>true:is Mini otherwise false</returns>
        private bool IsMiniDiver()
        {
            return m_logger.IsMiniDiver();
        }

        /// <summary>
        /// Chech if it is FlowMan or RainMan
        /// </summary>
        /// <returns>yes it's, else no</returns>
        public bool IsFlowManOrRainMan()
        {
            return this.m_logger.IsFlowManOrRainMan(); ;
        }

        /// <summary>
        /// Check This device support averaging sample method or not
        /// </summary>
        /// <returns>True means support otherwise false</returns>
        public bool DoesDiverSupportAveragingSampleMethod()
        {
            return this.m_logger.DoesDiverSupportAveragingSampleMethod();
        }

        /// <summary>
        /// check if type id is other type
        /// </summary>
        /// <returns>true for yes</returns>
        public bool IsOtherDiver()
        {
            // Any type that is not old TD, new TD or CTD counts as other. Such types skip range
            // validation and unit conversion in ReadSettings.
            if (IsOldTDDiver())
            {
                return false;
            }
            if (IsNewTDDiver())
            {
                return false;
            }
            if (IsCTDDiver())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the device has a sensor for sense of altitude
        /// </summary>
        /// <returns>true if yes (EEc seires,PRc series,PTc series,PTc6M86 diver), otherwise false</returns>
        public bool HasAltitude()
        {
            return Logger.HasAltitude(m_logger.TypeID);
        }

        /// <summary>
        /// Check logger status if stopped is current status.
        /// </summary>
        /// <returns>true:stopped otherwise false</returns>
        public bool IsLoggerStopped()
        {
            if (m_logger.Status == LoggerStatus.Stopped)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// GetTypeIDLoggerUnchangableInfoAndInitialLoggerConnection
        /// </summary>
        /// <returns></returns>
        public bool GetTypeIDLoggerUnchangableInfoAndInitialLoggerConnection()
        {
            try
            {
                m_logger.Connect();
                m_logger.CheckLogger();
            }
            finally
            {
                m_logger.Disconnect();
            }
            return true;
        }

        /// <summary>
        /// Get logger serial number
        /// </summary>
        /// <returns>serial number</returns>
        public string GetSerialNumber()
        {
            // There is no try/finally here, so if the read throws, the connection is left open.
            m_logger.Connect();
            string strSerialNumber = m_logger.GetSerialNumber();
            m_logger.Disconnect();
            return strSerialNumber;
        }

        /// <summary>
        /// Ge the sample rate of current logger.
        /// </summary>
        public string SampleRate
        {
            get
            {
                return m_logger.SampleRate;
            }
        }
        /// <summary>
        /// Get Start Time
        /// </summary>
        /// <returns></returns>
        public DateTime GetStartTime()
        {
            byte[] bytesHeader;
            bool isHeaderFileEmpty = ReadDataFileHeaderOnly(out bytesHeader);
            // Same inverted flag as in GetSmartFutureStartTime: with no logged data the current
            // handheld time is returned, not a start time.
            if (!isHeaderFileEmpty)
            {
                return DateTime.Now;
            }

            DataSeriesSettings dataSeriesSetting = LoggerDataFile.ReadDataSeriesSettingInDatFile(bytesHeader);
            return dataSeriesSetting.StartTime;
        }
        /// <summary>
        /// Check is the range unit is valid unit, if is not return default unit for Actual Data.
        /// </summary>
        /// <param name="strUnit"></param>
        /// <param name="parameterType"></param>
        /// <returns></returns>
        public string GetValidRangeUnitForActualData(string strUnit, ParameterType parameterType)
        {
            if (parameterType == ParameterType.DiverPressure)
            {
                // The logger's own range unit is used only when the given unit is invalid and the
                // logger's unit is valid. Otherwise the input is returned as it is.
                if (!Pressure.IsValidUnit(strUnit) &&
                    Pressure.IsValidUnit(m_logger.PressureRangeUnit))
                {
                    strUnit = m_logger.PressureRangeUnit;
                }
            }
            else if (parameterType == ParameterType.Conductivity)
            {
                if (!Telnetia.Ms.Units.UnitConverter.Conductivity.IsValidUnit(strUnit) &&
                    Telnetia.Ms.Units.UnitConverter.Conductivity.IsValidUnit(m_logger.ConductivityRangeUnit))
                {
                    strUnit = m_logger.ConductivityRangeUnit;
                }
            }
            else if (parameterType == ParameterType.Temperature)
            {
                // Temperature falls back to Celsius rather than to any unit stored on the logger.
                if (!Telnetia.Ms.Units.UnitConverter.Temperature.IsValidUnit(strUnit))
                {
                    strUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
                }
            }
            return strUnit;
        }
        #endregion
    }
}
