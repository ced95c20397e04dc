/*
 * Imports logger .DAT files into the database and writes .DAT export files. ReadDatFileAndSaveToDB
 * reads the file in chunks of up to BUFFERSIZE bytes and takes series settings and parameters from
 * the first chunk. It registers the logger, series, file and parameters through the controller
 * singletons, then decodes the data body into a Blob stored with the series, raising Downloading
 * as the percentage changes. ReadDatFileAndSaveToDBForMultiDownloading has the same body, and
 * SaveToDB calls only the first of the two. The export side shares the single fs field:
 * ExportFileBegin creates the file, ExportDatWriteData appends to it and ExportFileEnd closes it,
 * so they must be called in that order.
 */
using System;
using System.IO;
using DiverPocket.BL;

namespace DiverPocket.BL
{
	/// <summary>
	/// Besides the event delegate, the only state is fs. An import opens and closes it within one
	/// call, while an export keeps it open across ExportFileBegin, ExportDatWriteData and
	/// ExportFileEnd.
	/// </summary>
	public class Export
	{
		#region Constants

		/// <summary>
		/// This is the size of every fs.Read. The header must lie in the first chunk, because
		/// settings and parameters are parsed from that buffer before any further read.
		/// </summary>
		private const int BUFFERSIZE = 200000;
		/// <summary>
		/// These values are written over the file's temperature settings: reference -20 and range
		/// 100, both in Celsius. TEMPERATURE_RANGE is also the 100 multiplier in the progress
		/// percentage.
		/// </summary>
		private const int TEMPERATURE_REFERENCE = -20;
		private const int TEMPERATURE_RANGE = 100;
        
		#endregion /* Constants */

        #region Events

        /// <summary>
        /// This is the backing delegate for Downloading. The import calls it directly, with a
        /// ProcessEventArgs whose Percent has just changed.
        /// </summary>
        private DownloadEventHandler downloadingHandler;		// Used for "event Downloading"
        public event DownloadEventHandler Downloading
        {
            // Add and remove lock on the instance so that two threads subscribing at once cannot
            // lose a delegate combination.
            add
            {
                lock (this)
                {
                    downloadingHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    downloadingHandler -= value;
                }
            }
        }

        #endregion /* Events */

		#region Attributes

        /// <summary>
        /// Holds a read-only handle during an import, or the created export file between
        /// ExportFileBegin and ExportFileEnd.
        /// </summary>
        private FileStream fs;

		#endregion /* Attributes */
		
		#region Methods

		#region Constructor

		public Export()
		{

		}
		
		#endregion /* Constructor */
        
        /// <summary>
        /// Reads the relevant information from a .Dat file and saves 
        /// the information into the database files. The following information 
        /// is read from the .Dat file: DataSeriesProjectID, DataSessionSettings, LoggerParameter,
        /// and LoggerData.
        /// </summary>
        public void ReadDatFileAndSaveToDB(string strFileName, ref int nDataSeriesID)
        {
            string  datFileName;
            // One buffer is reused for every chunk, and each later Read overwrites it from index
            // 0.
            byte[]  datBuffer = new byte[BUFFERSIZE];
            datFileName = strFileName;
           
            try
            {
                // FileShare.Read lets other readers keep the file open during the import. The
                // finally block closes fs even if parsing throws.
                fs = File.Open(datFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                
			    int nBytesInBuffer, nTotalFileByteSize;
				// nTotalFileByteSize holds the length of the current chunk, not of the whole file,
				// and every later Read replaces it. nBytesInBuffer adds up all the chunks read.
				nBytesInBuffer = nTotalFileByteSize = fs.Read(datBuffer, 0, BUFFERSIZE);
                // When IsLoggerDataFileEmpty accepts the byte count, the method returns before any
                // database call, and nDataSeriesID keeps the value the caller passed.
                if (LoggerDataFile.IsLoggerDataFileEmpty(nBytesInBuffer))
                    return;

				DataSeriesSettings dataSeriesSettings = LoggerDataFile.ReadDataSeriesSettingInDatFile(datBuffer);
				// If the parameterless check fails, the overload is called with LoggerController's
				// current TypeID, and its result is not used.
				if (!dataSeriesSettings.CheckTypeIdInSerialInformation())
				{
					dataSeriesSettings.CheckTypeIdInSerialInformation(LoggerController.GetInstance().TypeID);
				}

                // The settings decide which logger the series belongs to. That logger's LoggerID
                // and TypeID drive the series row and the parameter typing below.
                Logger logger = LoggerController.GetInstance().GetLoggerIfExistOtherwiseAddAndGet(dataSeriesSettings.SerialInformation, dataSeriesSettings.Location);

                DataSeriesCollection dataSeriesCollection = DataSeriesCollection.GetInstance();
                // The out argument writes straight into the ref parameter, so the caller holds the
                // new series id even if a later step throws.
                dataSeriesCollection.AddDataSeriesSettings(out nDataSeriesID, logger.LoggerID, dataSeriesSettings);

                dataSeriesCollection.AddDATFiles(datFileName, nDataSeriesID, ProjectController.GetInstance().GetCurrentProjectID());

                LoggerParameter[] loggerParameters = new LoggerParameter[dataSeriesSettings.NumberOfLoggerParameters];
                int nLoggerParaID; // returning ID from the database

                IncompleteDataController incompDataController = IncompleteDataController.GetInstance();
                int nNumParameters, i;
                // First pass: each parameter's settings are read from the header, then units or
                // values are overridden by the type that Logger.GetParameterType gives for this
                // logger type and index.
                for (nNumParameters = dataSeriesSettings.NumberOfLoggerParameters, i = 0; i < nNumParameters; i++)
                {
                    loggerParameters[i] = LoggerDataFile.ReadLoggerParameterSettingsInDatFile(i, datBuffer);
                    ParameterType paraType = Logger.GetParameterType(logger.TypeID, i);
                    if (paraType == ParameterType.Temperature)
                    {
                        // The temperature reference and range are static
                        loggerParameters[i].Range.Value = TEMPERATURE_RANGE;
                        loggerParameters[i].Range.ExportUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
                        loggerParameters[i].Range.GuiUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
                        loggerParameters[i].Reference.Value = TEMPERATURE_REFERENCE;
                        loggerParameters[i].Reference.ExportUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
                        loggerParameters[i].Reference.GuiUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
                    }
                    if (paraType == ParameterType.Conductivity)
                    {
                        // The conductivity export unit is static
						loggerParameters[i].Range.GuiUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
						loggerParameters[i].Range.ExportUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
						loggerParameters[i].Reference.GuiUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
						loggerParameters[i].Reference.ExportUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
                    }
                    if (paraType == ParameterType.DiverPressure)
                    {
                        // A pressure parameter keeps its file values only when its export unit is
                        // a valid pressure unit and ValidateReferenceRange accepts the range. The
                        // range check runs only after the unit passes.
                        bool bUnitValid = Telnetia.Ms.Units.UnitConverter.Pressure.IsValidUnit(loggerParameters[i].Range.ExportUnit);
                        bool bRangeValid = bUnitValid && incompDataController.ValidateReferenceRange(loggerParameters[i].Range,
                                        logger.TypeID, 1, "range");
                        if (!bUnitValid || !bRangeValid)
                        {
                            // Even if the pressure unit and range are valid, if the Diver hasn't been configured 
                            // when it was downloaded, then we need to validate again to make sure the device 
                            // that it's downloaded is the device being configured.
                            if (incompDataController.AskedForData)
                            {
                                // The replacement range, reference and unit come from the pending
                                // request. When AskedForData is false, the values read from the
                                // file stay in place.
                                loggerParameters[i].Range.Value = incompDataController.CurrentRequestData.PressureRange;
                                loggerParameters[i].Range.ExportUnit = incompDataController.CurrentRequestData.PressureUnit;
								loggerParameters[i].Range.GuiUnit = incompDataController.CurrentRequestData.PressureUnit;
                                loggerParameters[i].Reference.Value = incompDataController.CurrentRequestData.PressureReference;
                                loggerParameters[i].Reference.ExportUnit = incompDataController.CurrentRequestData.PressureUnit;
								loggerParameters[i].Reference.GuiUnit = incompDataController.CurrentRequestData.PressureUnit; 
                            }
                        }
                    }
                }

                // Second pass: parameters are inserted only after all overrides are done. Each
                // database id is stored back, because the records and the axis choice use it.
                for (i = 0; i < dataSeriesSettings.NumberOfLoggerParameters; i++)
                {
                    dataSeriesCollection.AddParameters(out nLoggerParaID, nDataSeriesID, loggerParameters[i]);
                    loggerParameters[i].LoggerParameterID = nLoggerParaID;
                }

                // With two or more parameters, the one with the largest Range plus Reference goes
                // on the right axis. For example, 100 + (-20) = 80 beats 50 + 0 = 50, and a tie
                // keeps the earlier parameter because the comparison is strict.
                if (dataSeriesSettings.NumberOfLoggerParameters > 1)
                {
                    double max_r_rv = loggerParameters[0].Range.Value + loggerParameters[0].Reference.Value;
                    int nMaxRangeIndex = loggerParameters[0].LoggerParameterID;
                    
                    for (int j = 1; j < dataSeriesSettings.NumberOfLoggerParameters; j++)
                    {
                        //	5-28-2007
                        //	The only two supported parameters are 4206 Diver for pressure (kPa etc.) and 4306 Conductivity Diver for mS/cm.	
                        //	So the left axis is pressure and the right axis is conductivity.
                        
                        if (max_r_rv < loggerParameters[j].Range.Value + loggerParameters[j].Reference.Value)
                        {
                            max_r_rv = loggerParameters[j].Range.Value + loggerParameters[j].Reference.Value;
                            nMaxRangeIndex = loggerParameters[j].LoggerParameterID;
                        }
                    }
                    // Only the winning parameter is updated here. The others keep whatever axis
                    // AddParameters gave them.
                    dataSeriesCollection.UpdateParameterAxis(nMaxRangeIndex, ChartAxis.Right);
                }

                //created a blob. now it just needs to load the data into the blob
                int nStartOffsetOfDataBody = LoggerDataFile.GetStartOffsetOfDataBody(dataSeriesSettings.NumberOfLoggerParameters);
                int nBlobByteSize = 0;


                // Capacity is estimated from the first chunk only, minus the header offset and one
                // byte. Without gaps, 1000 bytes with a 100-byte offset leave 899, which reserve
                // 449 records times Blob.NumberOfBytesPerRecord. With gaps and two parameters, a
                // set is 1 + 2*2 = 5 bytes, so 899/5 = 179 sets of two records.
                if (! dataSeriesSettings.HasGap()) 
                {
                    //this is the worst case scenario for the blob size. since, the time value is greated than 256, each record will have 4 bytes (timegap(0)), (value)
                    nBlobByteSize = ((nTotalFileByteSize - (nStartOffsetOfDataBody + 1))*Blob.NumberOfBytesPerRecord)/2; 
                }
                else
                {
                    //all the datasets have considered 3 bytes (timegap(n), msb, lsb)
                    int nNumberOfRecordSets = (nTotalFileByteSize - (nStartOffsetOfDataBody + 1))/(dataSeriesSettings.NumberOfLoggerParameters*2 + 1);
                    nBlobByteSize = nNumberOfRecordSets * (dataSeriesSettings.NumberOfLoggerParameters * Blob.NumberOfBytesPerRecord);
                }
                
                

                // After decoding, ShrinkBlob trims this capacity to the bytes actually used.
                Blob dataBlob = new Blob(nBlobByteSize);
                
                int nDataOffset = nStartOffsetOfDataBody;
                double value;

                // This is true unless Logger.IsNewTDDiver or Logger.IsFlowManOrRainMan accepts the
                // type id. It turns on the relative-to-absolute conversion of the first
                // parameter's values.
                bool bBasedOnTypeID = ContainsPressureParameterAndPressureInRelativeBasedOnTypeID(logger.TypeID);

                //prepare to catch every data set
                ProcessEventArgs processArgs = new ProcessEventArgs();
                int nPercent;

                // DateTime.Now serves as a sentinel. If no record is decoded, both times still
                // equal it and the series times are left alone.
                DateTime defaultDate = DateTime.Now;
                DateTime firstDataTime = defaultDate;
                DateTime lastDataTime = defaultDate;
                bool bFirstDataSetTime = true;
                while (true)
                {
                    // Progress is the offset within the current chunk times 100, divided by that
                    // chunk's length. For example, offset 50000 in a 200000-byte chunk gives 25,
                    // and the event fires only when this integer changes.
                    nPercent = nDataOffset * TEMPERATURE_RANGE / nTotalFileByteSize;
                    //to update the process downloading window
                    if (nPercent != processArgs.Percent)
                    {
                        processArgs.Percent = nPercent;
                        if (downloadingHandler != null)
                            downloadingHandler(this, processArgs);
                    }

                    // Reaching the end of the chunk at the start of a record set reads the next
                    // chunk and restarts at index 0.
                    if (nTotalFileByteSize <= nDataOffset) 
                    {
                        nTotalFileByteSize = fs.Read(datBuffer,0,BUFFERSIZE); 
                        nBytesInBuffer += nTotalFileByteSize;
                        nDataOffset = 0;
                    }

                    // The loop has no other break. Decoding stops only at a record set whose first
                    // byte equals DataEndByte.
                    if (datBuffer[nDataOffset] == LoggerCommand.DataEndByte)
                        break;

                    int nGap;
                    // With gaps, each record set begins with one gap byte, and a gap of 0 is
                    // treated as 1, so 0 and 1 give the same step.
                    if (dataSeriesSettings.HasGap())
                    {
                        nGap = datBuffer[nDataOffset];
                        if (nGap == 0) 
                            nGap = 1;	
                        nDataOffset++;
                    }
                    else
                    {
                        nGap = 1;
                    }

                    // One timestamp is shared by the whole set: every parameter value in it is
                    // recorded with nextTime.
                    DateTime nextTime = dataSeriesSettings.GetNextTime(nGap);
                    i = 0;
                    while (i < dataSeriesSettings.NumberOfLoggerParameters)
                    {
                        // Each parameter value takes two bytes. When the second byte lies past the
                        // end of the chunk, the next chunk is read before that byte is used.
                        byte firstByte = datBuffer[nDataOffset];
                        if (nTotalFileByteSize <= nDataOffset + 1)
                        {
                            nTotalFileByteSize = fs.Read(datBuffer,0,BUFFERSIZE);
                            nBytesInBuffer += nTotalFileByteSize;
                            // Setting -1 makes datBuffer[nDataOffset+1] read index 0 of the new
                            // chunk. The two increments below then leave the offset at 1, the next
                            // unread byte.
                            nDataOffset = -1;
                        }
                        value = LoggerDataFile.CalculateRecordValues(firstByte,datBuffer[nDataOffset+1], loggerParameters[i]);
                    
                        // Only the value at parameter index 0 is converted, and only when
                        // bBasedOnTypeID is true.
                        if (i == 0)
                        {
                            if (bBasedOnTypeID)
                            {
                                value = ConvertPressureFromRelativeToAbsolute(value, loggerParameters[i]);
                            }
                        }
                        nDataOffset++;
                        nDataOffset++;
                        
                        dataBlob.AddRecord(loggerParameters[i].LoggerParameterID,value,nextTime);
                        
                        // firstDataTime comes from the first decoded value and lastDataTime from
                        // the latest one, so together they span all decoded records.
                        if (bFirstDataSetTime)
                        {
                            firstDataTime = nextTime;
                            bFirstDataSetTime = false;
                        }
                        lastDataTime = nextTime;
                        // A value that ends exactly at the chunk end loads the next chunk before
                        // the following value or record set is read.
                        if (nTotalFileByteSize <= nDataOffset) // need to read 
                        {
                            nTotalFileByteSize = fs.Read(datBuffer,0,BUFFERSIZE);
                            nBytesInBuffer += nTotalFileByteSize;
                            nDataOffset = 0;
                        }
                        
                        i++;
                    }
                }
               
                //shrink the blob to the exact number bytes of records 
                dataBlob.ShrinkBlob();

                // CurrentPointer is passed as the byte count of the stored records.
                dataSeriesCollection.UpdateDataSeriesBlob(nDataSeriesID, dataBlob.BlobBuffer, dataBlob.CurrentPointer);

                // The decoded times replace the header's start and end times, both in the database
                // and in the settings object.
                if (!firstDataTime.Equals(defaultDate) 
                    && !lastDataTime.Equals(defaultDate) )  // only when there data 
                {
                    DateTime startTime = dataSeriesSettings.StartTime;
                    DateTime endTime = dataSeriesSettings.EndTime;
                    if (!startTime.Equals(firstDataTime) || !endTime.Equals(lastDataTime)) // only if they're different
                    {
                        dataSeriesCollection.UpdateDataSeriesStartAndEndTime(nDataSeriesID, firstDataTime, lastDataTime);
                        dataSeriesSettings.StartTime = firstDataTime;
                        dataSeriesSettings.EndTime = lastDataTime;
                    }
                }
            }
            finally
            {
                // fs is closed on every path, including the early return for an empty file and any
                // exception.
                if(fs != null)
                    fs.Close();
            }
		}

		/// <summary>
        /// Reads the relevant information from a .Dat file and saves 
        /// the information into the database files. The following information 
        /// is read from the .Dat file: DataSeriesProjectID, DataSessionSettings, LoggerParameter,
        /// and LoggerData.
		/// </summary>
		public void ReadDatFileAndSaveToDBForMultiDownloading(string strFileName, ref int nDataSeriesID)
		{
			// The body matches ReadDatFileAndSaveToDB step for step, so a change to either import
			// path has to be repeated in the other.
			string  datFileName;
			byte[]  datBuffer = new byte[BUFFERSIZE];
			datFileName = strFileName;
           
			try
			{
				fs = File.Open(datFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                
				int nBytesInBuffer, nTotalFileByteSize;
				// As in the single-file import, this first chunk supplies the header, and
				// nTotalFileByteSize afterwards means the current chunk length.
				nBytesInBuffer = nTotalFileByteSize = fs.Read(datBuffer, 0, BUFFERSIZE);
				if (LoggerDataFile.IsLoggerDataFileEmpty(nBytesInBuffer))
					return;

				DataSeriesSettings dataSeriesSettings = LoggerDataFile.ReadDataSeriesSettingInDatFile(datBuffer);
				if (!dataSeriesSettings.CheckTypeIdInSerialInformation())
				{
					dataSeriesSettings.CheckTypeIdInSerialInformation(LoggerController.GetInstance().TypeID);
				}

				Logger logger = LoggerController.GetInstance().GetLoggerIfExistOtherwiseAddAndGet(dataSeriesSettings.SerialInformation, dataSeriesSettings.Location);

				DataSeriesCollection dataSeriesCollection = DataSeriesCollection.GetInstance();
				dataSeriesCollection.AddDataSeriesSettings(out nDataSeriesID, logger.LoggerID, dataSeriesSettings);

				dataSeriesCollection.AddDATFiles(datFileName, nDataSeriesID, ProjectController.GetInstance().GetCurrentProjectID());

				LoggerParameter[] loggerParameters = new LoggerParameter[dataSeriesSettings.NumberOfLoggerParameters];
				int nLoggerParaID; // returning ID from the database

				IncompleteDataController incompDataController = IncompleteDataController.GetInstance();
				int nNumParameters, i;
				for (nNumParameters = dataSeriesSettings.NumberOfLoggerParameters, i = 0; i < nNumParameters; i++)
				{
					loggerParameters[i] = LoggerDataFile.ReadLoggerParameterSettingsInDatFile(i, datBuffer);
					ParameterType paraType = Logger.GetParameterType(logger.TypeID, i);
					if (paraType == ParameterType.Temperature)
					{
						// The temperature reference and range are static
						loggerParameters[i].Range.Value = TEMPERATURE_RANGE;
						loggerParameters[i].Range.ExportUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
						loggerParameters[i].Range.GuiUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
						loggerParameters[i].Reference.Value = TEMPERATURE_REFERENCE;
						loggerParameters[i].Reference.ExportUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
						loggerParameters[i].Reference.GuiUnit = Telnetia.Ms.Units.UnitConverter.Temperature.Celsius;
					}
					if (paraType == ParameterType.Conductivity)
					{
						// The conductivity export unit is static
						loggerParameters[i].Range.GuiUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
						loggerParameters[i].Range.ExportUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
						loggerParameters[i].Reference.GuiUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
						loggerParameters[i].Reference.ExportUnit = Telnetia.Ms.Units.UnitConverter.Conductivity.mScm;
					}
					if (paraType == ParameterType.DiverPressure)
					{
						bool bUnitValid = Telnetia.Ms.Units.UnitConverter.Pressure.IsValidUnit(loggerParameters[i].Range.ExportUnit);
						bool bRangeValid = bUnitValid && incompDataController.ValidateReferenceRange(loggerParameters[i].Range,
							logger.TypeID, 1, "range");
						if (!bUnitValid || !bRangeValid)
						{
							// Even if the pressure unit and range are valid, if the Diver hasn't been configured 
							// when it was downloaded, then we need to validate again to make sure the device 
							// that it's downloaded is the device being configured.
							if (incompDataController.AskedForData)
							{
								loggerParameters[i].Range.Value = incompDataController.CurrentRequestData.PressureRange;
								loggerParameters[i].Range.ExportUnit = incompDataController.CurrentRequestData.PressureUnit;
								loggerParameters[i].Range.GuiUnit = incompDataController.CurrentRequestData.PressureUnit;
								loggerParameters[i].Reference.Value = incompDataController.CurrentRequestData.PressureReference;
								loggerParameters[i].Reference.ExportUnit = incompDataController.CurrentRequestData.PressureUnit;
								loggerParameters[i].Reference.GuiUnit = incompDataController.CurrentRequestData.PressureUnit; 
							}
						}
					}
				}

				for (i = 0; i < dataSeriesSettings.NumberOfLoggerParameters; i++)
				{
					dataSeriesCollection.AddParameters(out nLoggerParaID, nDataSeriesID, loggerParameters[i]);
					loggerParameters[i].LoggerParameterID = nLoggerParaID;
				}

				if (dataSeriesSettings.NumberOfLoggerParameters > 1)
				{
					double max_r_rv = loggerParameters[0].Range.Value + loggerParameters[0].Reference.Value;
					int nMaxRangeIndex = loggerParameters[0].LoggerParameterID;
                    
					for (int j = 1; j < dataSeriesSettings.NumberOfLoggerParameters; j++)
					{
						//	5-28-2007
						//	The only two supported parameters are 4206 Diver for pressure (kPa etc.) and 4306 Conductivity Diver for mS/cm.	
						//	So the left axis is pressure and the right axis is conductivity.
                        
						if (max_r_rv < loggerParameters[j].Range.Value + loggerParameters[j].Reference.Value)
						{
							max_r_rv = loggerParameters[j].Range.Value + loggerParameters[j].Reference.Value;
							nMaxRangeIndex = loggerParameters[j].LoggerParameterID;
						}
					}
					dataSeriesCollection.UpdateParameterAxis(nMaxRangeIndex, ChartAxis.Right);
				}

				//created a blob. now it just needs to load the data into the blob
				int nStartOffsetOfDataBody = LoggerDataFile.GetStartOffsetOfDataBody(dataSeriesSettings.NumberOfLoggerParameters);
				int nBlobByteSize = 0;


				// The blob capacity is estimated from the first chunk in the same way as in
				// ReadDatFileAndSaveToDB.
				if (!dataSeriesSettings.HasGap()) 
				{
					//this is the worst case scenario for the blob size. since, the time value is greated than 256, each record will have 4 bytes (timegap(0)), (value)
					nBlobByteSize = ((nTotalFileByteSize - (nStartOffsetOfDataBody + 1))*Blob.NumberOfBytesPerRecord)/2; 
				}
				else
				{
					//all the datasets have considered 3 bytes (timegap(n), msb, lsb)
					int nNumberOfRecordSets = (nTotalFileByteSize - (nStartOffsetOfDataBody + 1))/(dataSeriesSettings.NumberOfLoggerParameters*2 + 1);
					nBlobByteSize = nNumberOfRecordSets * (dataSeriesSettings.NumberOfLoggerParameters * Blob.NumberOfBytesPerRecord);
				}
                
                

				Blob dataBlob = new Blob(nBlobByteSize);
                
				int nDataOffset = nStartOffsetOfDataBody;
				double value;

				bool bBasedOnTypeID = ContainsPressureParameterAndPressureInRelativeBasedOnTypeID(logger.TypeID);

				//prepare to catch every data set
				ProcessEventArgs processArgs = new ProcessEventArgs();
				int nPercent;

				DateTime defaultDate = DateTime.Now;
				DateTime firstDataTime = defaultDate;
				DateTime lastDataTime = defaultDate;
				bool bFirstDataSetTime = true;
				while (true)
				{
					// The percentage is relative to the current chunk, because nTotalFileByteSize
					// changes on each read.
					nPercent = nDataOffset * TEMPERATURE_RANGE / nTotalFileByteSize;
					//to update the process downloading window
					if (nPercent != processArgs.Percent)
					{
						processArgs.Percent = nPercent;
						if (downloadingHandler != null)
							downloadingHandler(this, processArgs);
					}

					if (nTotalFileByteSize <= nDataOffset) 
					{
						nTotalFileByteSize = fs.Read(datBuffer,0,BUFFERSIZE); 
						nBytesInBuffer += nTotalFileByteSize;
						nDataOffset = 0;
					}

					if (datBuffer[nDataOffset] == LoggerCommand.DataEndByte)
						break;

					int nGap;
					if (dataSeriesSettings.HasGap())
					{
						nGap = datBuffer[nDataOffset];
						if (nGap == 0) 
							nGap = 1;	
						nDataOffset++;
					}
					else
					{
						nGap = 1;
					}

					DateTime nextTime = dataSeriesSettings.GetNextTime(nGap);
					i = 0;
					while (i < dataSeriesSettings.NumberOfLoggerParameters)
					{
						// Each parameter value takes two bytes. When the second byte lies past the
						// end of the chunk, the next chunk is read before that byte is used.
						byte firstByte = datBuffer[nDataOffset];
						if (nTotalFileByteSize <= nDataOffset + 1)
						{
							nTotalFileByteSize = fs.Read(datBuffer,0,BUFFERSIZE);
							nBytesInBuffer += nTotalFileByteSize;
							// The -1 lets the following +1 index reach the first byte of the
							// freshly read chunk.
							nDataOffset = -1;
						}
						value = LoggerDataFile.CalculateRecordValues(firstByte,datBuffer[nDataOffset+1], loggerParameters[i]);
                    
						if (i == 0)
						{
							if (bBasedOnTypeID)
							{
								value = ConvertPressureFromRelativeToAbsolute(value, loggerParameters[i]);
							}
						}
						nDataOffset++;
						nDataOffset++;
                        
						dataBlob.AddRecord(loggerParameters[i].LoggerParameterID,value,nextTime);
                        
						if (bFirstDataSetTime)
						{
							firstDataTime = nextTime;
							bFirstDataSetTime = false;
						}
						lastDataTime = nextTime;
						if (nTotalFileByteSize <= nDataOffset) // need to read 
						{
							nTotalFileByteSize = fs.Read(datBuffer,0,BUFFERSIZE);
							nBytesInBuffer += nTotalFileByteSize;
							nDataOffset = 0;
						}
                        
						i++;
					}
				}
               
				//shrink the blob to the exact number bytes of records 
				dataBlob.ShrinkBlob();

				dataSeriesCollection.UpdateDataSeriesBlob(nDataSeriesID, dataBlob.BlobBuffer, dataBlob.CurrentPointer);

				// As in the single-file import, the series times are rewritten only from decoded
				// records.
				if (!firstDataTime.Equals(defaultDate) 
					&& !lastDataTime.Equals(defaultDate) )  // only when there data 
				{
					DateTime startTime = dataSeriesSettings.StartTime;
					DateTime endTime = dataSeriesSettings.EndTime;
					if (!startTime.Equals(firstDataTime) || !endTime.Equals(lastDataTime)) // only if they're different
					{
						dataSeriesCollection.UpdateDataSeriesStartAndEndTime(nDataSeriesID, firstDataTime, lastDataTime);
						dataSeriesSettings.StartTime = firstDataTime;
						dataSeriesSettings.EndTime = lastDataTime;
					}
				}
			}
			finally
			{
				if(fs != null)
					fs.Close();
			}
		}

		/// <summary>
		/// The conversion uses the parameter's reference export unit together with its altitude
		/// value and altitude unit.
		/// </summary>
		private double ConvertPressureFromRelativeToAbsolute(double nRelativePressure, LoggerParameter loggerParameter)
		{
			
			return Utility.ConvertPressureFromRelativeToAbsolute(nRelativePressure,
				loggerParameter.Reference.ExportUnit, loggerParameter.Altitude.Value, loggerParameter.Altitude.ExportUnit);
		}
		
		/// <summary>
		/// Returns false for type ids accepted by Logger.IsNewTDDiver or Logger.IsFlowManOrRainMan,
		/// and true for every other id, unknown ones included.
		/// </summary>
		private bool ContainsPressureParameterAndPressureInRelativeBasedOnTypeID(int loggerTypeID)
		{
			if ( (Logger.IsNewTDDiver(loggerTypeID)) ||
				(Logger.IsFlowManOrRainMan(loggerTypeID)) )
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// This calls the single-file import only; the multi-downloading variant is not reached
        /// from here.
        /// </summary>
        public void SaveToDB(string strFileName, ref int nDataSeriesID)
        {
            ReadDatFileAndSaveToDB(strFileName, ref nDataSeriesID);
        }

        /// <summary>
        /// Closes the export stream if one exists and always returns true. fs keeps its reference
        /// after it is closed.
        /// </summary>
        public bool ExportFileEnd() 
        {
            if (fs != null)
                fs.Close();
            return true;
        }
        
        public bool ExportDatWriteData(byte[] datData, int nSize)
        {
            // This needs an ExportFileBegin call that succeeded first. While fs is null the call
            // throws NullReferenceException, and write errors propagate because nothing is caught.
            fs.Write(datData, 0, nSize);
            return true;
        }

        public  string ExportFileBegin(string strFolderName, string strFileName, ExportFileType eftExportFileTypeID)
		{
			bool bAbleToOpenFile = false;
			String strFileExtention, strPath, strFullPath;
			int nCounter;
            // Every file type, listed or not, gets the DAT extension.
            switch (eftExportFileTypeID)
            {
                default:
                    strFileExtention = "DAT";// unable to change extensions > "Data Pocket Files";
                    break;
                case ExportFileType.DAT:
                    strFileExtention = "DAT";// unable to change extensions > "Data Pocket PC Native Files";
                    break;
            }
            // strFolderName must end with a path separator because it is joined directly. For
            // example, folder \Storage\ and name log give \Storage\DAT\log.DAT.
            strPath = strFolderName + strFileExtention + @"\";
            strFullPath = strPath + strFileName + "." + strFileExtention;
			try 
			{
				if(!Directory.Exists(strPath))
                    Directory.CreateDirectory(strPath);

                nCounter = 1;
                // An existing file is not overwritten: log.DAT becomes log_1.DAT, then log_2.DAT,
                // and so on until a free name is found.
                while (File.Exists(strFullPath))
                {
                    strFullPath = strPath + strFileName + "_" + nCounter + "." + strFileExtention;
                    nCounter++;
                }
				
				fs = File.Create(strFullPath);
				bAbleToOpenFile = true;
			}
			catch (Exception err)
			{
				// Exceptions from directory or file creation stop here, so the method still
				// returns normally.
				string s = err.Message;
			}
			finally
			{
				// On failure fs is closed, and this includes a stream left over from an earlier
				// call.
				if (!bAbleToOpenFile)
				{
					if (fs != null)
						fs.Close();
				}
			}

			// The candidate path is returned on failure as well as on success.
			return strFullPath;
		}

		#endregion /* Methods */
	}
}
