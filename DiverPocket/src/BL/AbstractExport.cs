/*
 * Writes one DataSeries to a new text file as a report in sections, with subclasses choosing the
 * folder and extension, how values are formatted and what separates them. Export is the only
 * public entry point. CreateFile opens a file under a free name. Then the header, logger settings,
 * channel blocks, series settings, the channel blocks again and the data rows are written in that
 * order through the shared m_textWriter. The private writers read m_dataSeries and m_loggerTypeID,
 * which Export sets before calling any of them. Progress is reported through Downloading while
 * data rows are written.
 */
using System;
using System.IO;
using System.Data;
using System.Globalization;
namespace DiverPocket.BL
{
	/// <summary>
	/// Is base class of MONReport and CSVReport
	/// </summary>
	/// <exception cref="System.IO.IOException"></exception>
	/// <exception cref="Telnetia.Exceptions.BL.DataBLException"></exception>
	/// <exception cref="System.Exception"></exception>
	internal class AbstractExport
	{
		/// <summary>
		/// Must have a handler attached before Export reaches the data rows, since WriteDataSection
		/// raises it directly each time the progress percent changes.
		/// </summary>
		public event DownloadEventHandler Downloading;

		/// <summary>
		/// Standard numeric format with three fixed decimals, used for references, ranges and data
		/// values; 1.5 is written as 1.500, with the current culture's decimal mark unless an
		/// override passes its own format provider.
		/// </summary>
		protected const string SCALE_IN_REPORT = "F3";
		/// <summary>
		/// Width values are right-padded to so the unit after them starts in the same column; a
		/// value longer than 10 characters is not cut and pushes the unit further right.
		/// </summary>
		protected const int NUMBER_OF_SPACES_BEFORE_UNIT = 10;

		public AbstractExport()
		{

		}
		/// <summary>
		/// Writes DataLogger Storage to Text File
		/// at nominated folder before file extension
		/// is redefined.
		/// </summary>
		/// <param name="strFolderName">Export destination.</param>
		/// <param name="strFileName">Name of report file without file extension.</param>
		/// <param name="dataSeries"><see cref="DiverPocket.BL.DataSeries">DiverPocket.BL.DataSeries</see> to be Export.</param>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="Telnetia.Exceptions.BL.DataBLException"></exception>
		/// <exception cref="System.Exception"></exception>
		public void Export(string strFolderName,string strFileName,DataSeries dataSeries)
		{
			// CreateFile also sets m_fileStream, which the writer below wraps; the returned full
			// name is printed in the file header.
			string strFullFileName = CreateFile(strFolderName,strFileName);
			// Encoding.Default is the system's ANSI code page, so how non-ASCII text is stored
			// depends on the device settings.
			m_textWriter = new StreamWriter(m_fileStream, System.Text.Encoding.Default);
			
			m_dataSeries = dataSeries;
			// The logger type is derived from the serial information string and then selects the
			// instrument label, the channel parameter types and the FlowMan branch of the channel
			// blocks.
			LoggerUnchangeableInformation loggerUnchangeableInformation = 
				new LoggerUnchangeableInformation(m_dataSeries.Settings.SerialInformation);
			m_loggerTypeID = loggerUnchangeableInformation.TypeID;
			WriteFileHeader(strFullFileName);
			WriteLoggerSettings();							
			// Channel blocks are written twice with the same content: first under plain headings,
			// then, after the series settings, under 'from data header' headings.
			WriteParametersInExport(false);
			WriteSeriesSettings();			
			WriteParametersInExport(true);
			WriteDataSection();
			// The writer is closed first, then CloseFile closes the FileStream it wrapped.
			m_textWriter.Close();			
			CloseFile();
		}

		#region Abstract /override

		/// <summary>
		/// Text placed before each data value in a row; the empty default joins values directly to
		/// each other and to the timestamp.
		/// </summary>
		protected virtual string DataSeparator
		{
			get{ return "";}
		}

		/// <summary>
		/// Used both as the export subfolder name and as the file extension in CreateFile; the
		/// empty default gives a name ending in a dot.
		/// </summary>
		protected virtual string FileExtensionName
		{
			get{ return "";}
		}

		/// <summary>
		/// Selects the date/time formatting in the series settings and the data rows; a type other
		/// than MON takes the non-MON path.
		/// </summary>
		protected virtual ExportFileType FileType()
		{
			return ExportFileType.MON;
		}

		/// <summary>
		/// The default uses the current culture and general format with no fixed decimals, then
		/// pads to the unit column.
		/// </summary>
		protected virtual string ConvertMasterForSelectedExportType(double value)
		{
			return value.ToString().PadRight( NUMBER_OF_SPACES_BEFORE_UNIT , ' ');
		}

		protected virtual string ConvertReferenceOrRangeForSelectedExportType(double value)
		{
			return value.ToString(SCALE_IN_REPORT).PadRight(NUMBER_OF_SPACES_BEFORE_UNIT , ' ');
		}

		/// <summary>
		/// Data values are not padded by default, so any column alignment comes from DataSeparator.
		/// </summary>
		protected virtual string ConvertRecordForSelectedExportType(double value)
		{
			return value.ToString(SCALE_IN_REPORT);
		}

		/// <summary>
		/// Hook called between the record count line and the first data row; the default writes
		/// nothing.
		/// </summary>
		protected virtual void WriteDataSecionHeader()
		{
		}

		#endregion

		private void WriteFileHeader(string fileName)
		{
			// Local time of the export itself, not the time of the series.
			DateTime dt = DateTime.Now;					
			// D2 sets a minimum of two digits: day 5 and month 3 give 05 and 03, while the year
			// keeps all its digits, so the date is dd/MM/yyyy whatever the culture.
			string strDate = dt.Day.ToString("D2")+"/"+dt.Month.ToString("D2")+"/"+dt.Year.ToString("D2");
			string strTime = dt.Hour.ToString("D2") + ":" + dt.Minute.ToString("D2") + ":" + dt.Second.ToString("D2");

			m_textWriter.WriteLine("Data file for DataLogger.");
			m_textWriter.WriteLine("==============================================================================");
			m_textWriter.WriteLine("COMPANY    : <Company name>");
			m_textWriter.WriteLine("COMP.STATUS: Do");
			m_textWriter.WriteLine("DATE       : " + strDate);
			m_textWriter.WriteLine("TIME       : " + strTime);
			m_textWriter.WriteLine("FILENAME   : " + fileName);
			m_textWriter.WriteLine("CREATED BY : ALTALIX Diver-Pocket " + DiverPocket.BL.ApplicationController.GetInstance().VersionNumber);
			m_textWriter.WriteLine("==========================    BEGINNING OF DATA     ==========================");
		}

		private void WriteLoggerSettings()
		{			
			m_textWriter.WriteLine("[Logger settings]");
			// The instrument label comes from the fixed type-ID table in GetFileType4Export.
			WriteLineInExport("Instrument type", GetFileType4Export(m_loggerTypeID));
			WriteLineInExport("Status", "Started =0");
			WriteLineInExport("Serial number", m_dataSeries.Settings.SerialInformation);
			WriteLineInExport("Instrument number", m_dataSeries.Settings.InstrumentNumber);
      // An empty name gives a line of 26 spaces followed by =0.
      WriteLineInExport("","0");
			WriteLineInExport("Location", m_dataSeries.Settings.Location.ToLower() );
			// Unit T with value 5 is written as T50; any other rate is the unit plus the value
			// padded to two digits, so unit S with value 5 gives S05.
			if (m_dataSeries.Settings.SampleRateUnit == "T" && m_dataSeries.Settings.SampleRateValue == 5)
			{
				WriteLineInExport("Sample period", "T50");
			}
			else
			{
				WriteLineInExport("Sample period", m_dataSeries.Settings.SampleRateUnit + m_dataSeries.Settings.SampleRateValue.ToString("D2"));
			}
			WriteLineInExport("Sample method", m_dataSeries.Settings.SampleMode);
			WriteLineInExport("Number of channels", m_dataSeries.Settings.NumberOfLoggerParameters.ToString());						
		}
		
		/// <summary>
		/// This section writes SampleRate as one string, unlike the unit/value pair used in the
		/// logger section.
		/// </summary>
		private void WriteSeriesSettings()
		{
			m_textWriter.WriteLine("[Series settings]");
			WriteLineInExport("Serial number", m_dataSeries.Settings.SerialInformation);
			WriteLineInExport("Instrument number", m_dataSeries.Settings.InstrumentNumber);
			WriteLineInExport("Location", m_dataSeries.Settings.Location.ToLower());
			WriteLineInExport("Sample period", m_dataSeries.Settings.SampleRate);
			WriteLineInExport("Sample method", m_dataSeries.Settings.SampleMode);
			// Both branches give the pattern ss:mm:HH dd/MM/yy, but the CSV branch formats through
			// the current culture, so its ':' and '/' follow the culture's separators, while the
			// MON branch fixes them.
			if(this.FileType() == ExportFileType.MON )
			{
				WriteLineInExport("Start date / time", this.FixedFormatDateTime(m_dataSeries.Settings.StartTime,true));
				WriteLineInExport("End date / time", this.FixedFormatDateTime(m_dataSeries.Settings.EndTime,true));
			}
			else
			{
				WriteLineInExport("Start date / time", m_dataSeries.Settings.StartTime.ToString("ss:mm:HH dd/MM/yy"));
				WriteLineInExport("End date / time", m_dataSeries.Settings.EndTime.ToString("ss:mm:HH dd/MM/yy"));
			}
		}

		private void WriteDataSection()
		{
			// One event args object is reused for every progress event; only its Percent is
			// changed.
			ProcessEventArgs e = new ProcessEventArgs();
			m_textWriter.WriteLine("[Data]");
			// The record count line comes before the column header that a subclass may write.
			m_textWriter.WriteLine(m_dataSeries.Records.Count.ToString());
			this.WriteDataSecionHeader();
			DateTime dt;		
			string strBuf="";
			LoggerRecord record;
			// Records is walked as an enumerator, with one Reset and one MoveNext per loop pass,
			// so exactly Count records are read.
			m_dataSeries.Records.Reset();  // begin at the first record
			for(int i=0; i<m_dataSeries.Records.Count; i++) 
			{										
				m_dataSeries.Records.MoveNext();
				record = (LoggerRecord)m_dataSeries.Records.Current;							
				// Only the first NumberOfLoggerParameters values of a record are written, each
				// preceded by DataSeparator.
				for(int j=0;j<m_dataSeries.Settings.NumberOfLoggerParameters;j++)
				{				
					strBuf += DataSeparator + ConvertRecordForSelectedExportType(record.GetValue(j));
				}		
				dt = record.RecordTime;					
				// MON rows use the fixed yyyy/MM/dd HH:mm:ss.f layout with a trailing space; other
				// types use the same pattern through the current culture.
				if(this.FileType() == ExportFileType.MON)
				{
					m_textWriter.WriteLine(this.FixedFormatDateTime(dt,false) + strBuf);
				}
				else
				{
					string dateTimeFormat = "yyyy/MM/dd HH:mm:ss.f ";
					if(this.FileType() == ExportFileType.CSV)
					{
						// For CSV the last character of SampleRate decides whether tenths of a
						// second are shown: a digit other than 0 keeps the .f part, while 0, a
						// non-digit or an empty rate (whose failed conversion is ignored) drops
						// it.
						int nInterval = 0;
						try
						{
							nInterval = Convert.ToInt32( m_dataSeries.Settings.SampleRate.Substring(m_dataSeries.Settings.SampleRate.Length-1,1));				
						}
						catch
						{}
						if(nInterval == 0)
						{
							dateTimeFormat = "yyyy/MM/dd HH:mm:ss ";
						}
					}
					m_textWriter.WriteLine(dt.ToString(dateTimeFormat) + strBuf);
				}
				// Clears the row buffer so the next record starts empty.
				strBuf = "";
         
				//Event only if percent has changed
				int newPercent = (i*100) / m_dataSeries.Records.Count;
				if(newPercent != e.Percent)
				{
					e.Percent = newPercent;
					Downloading(this,e);						
				}
        
			}
			m_textWriter.WriteLine("END OF DATA FILE OF DATALOGGER FOR WINDOWS");
		}

		/// <summary>
		/// Builds the two fixed date/time layouts used by MON output: the settings form ss:mm:HH
		/// dd/MM/yy, and the data form yyyy/MM/dd HH:mm:ss.f with a trailing space that separates
		/// the stamp from the values. Time parts use the invariant culture and date parts are
		/// joined with a literal '/'.
		/// </summary>
		private string FixedFormatDateTime(DateTime dateTime , bool isSettingSection)
		{
			string dateStr = string.Empty;
			string yearLongFormat = dateTime.ToString("yyyy");
			string yearShortFormat = dateTime.ToString("yy");
			string monthFormat = dateTime.ToString("MM");
			string dayFormat = dateTime.ToString("dd");
			string normal = dateTime.ToString("HH:mm:ss.f ", CultureInfo.InvariantCulture);

			if( isSettingSection )
			{
				dateStr = dateTime.ToString("ss:mm:HH", CultureInfo.InvariantCulture) + " " + dayFormat + "/" + monthFormat + "/" + yearShortFormat;
			}
			else
			{
				dateStr = yearLongFormat + "/" + monthFormat + "/" + dayFormat + " " + normal;					
			}
			
			return dateStr;
		}
		
		/// <summary>
		/// Writes two spaces and the name, right-padded to 26 characters, then '=' and the value;
		/// 'Location' gets 16 spaces before '='. A name over 24 characters is not cut, so '=' moves
		/// right.
		/// </summary>
		private void WriteLineInExport(string strName, string strValue)
		{
			string spaceBeforeName = "  ";
			int nChar4TheName	=	26; //i.e. 2 spaces (see above) + 24 chars

			string strOutput;
			strOutput = spaceBeforeName + strName;
			strOutput = strOutput.PadRight(nChar4TheName,' ');
			strOutput += "=";
			strOutput += strValue;
			m_textWriter.WriteLine(strOutput);
		}

		/// <summary>
		/// Writes one block per ParameterList entry, numbered from 1, passing the number minus one
		/// to Logger.GetParameterType. Every block has five lines after its heading:
		/// identification, reference and range, then master level and altitude (channel 1),
		/// totalisation factor and a blank line (channel 1 of a FlowMan), or two blank lines (other
		/// channels).
		/// </summary>
		private void WriteParametersInExport(bool writeSectionDataHeader)
		{
			LoggerParameter parameter;
			int nNumberOfChannels = m_dataSeries.Settings.NumberOfLoggerParameters;
			string strBuf;
			int nChannelNumber = 1;

			foreach( object objectParameter in m_dataSeries.ParameterList )
			{
				parameter = (LoggerParameter)objectParameter;
				ParameterType parameterType = Logger.GetParameterType(m_loggerTypeID , nChannelNumber - 1);

				if(!writeSectionDataHeader)
				{
					m_textWriter.WriteLine("[Channel " + nChannelNumber + "]");
				}
				else
				{
					m_textWriter.WriteLine("[Channel " + nChannelNumber + " from data header]");
				}
				WriteLineInExport("Identification", parameter.GetParameterNameToMONFile(parameterType, parameter.IdentificationCode));

				strBuf = ConvertReferenceOrRangeForSelectedExportType(parameter.Reference.Value) + parameter.Reference.ExportUnit;
				WriteLineInExport("Reference level", strBuf);

				strBuf = ConvertReferenceOrRangeForSelectedExportType(parameter.Range.Value) + parameter.Reference.ExportUnit;
				WriteLineInExport("Range", strBuf);

				if (nChannelNumber == 1)
				{
					if (Logger.IsFlowMan(m_loggerTypeID))
					{	 
						WriteLineInExport("Totalisation factor", "1");
						m_textWriter.WriteLine();
					}
					else
					{
						strBuf = ConvertMasterForSelectedExportType(parameter.Master.Value) + parameter.Master.ExportUnit;
						WriteLineInExport("Master level", strBuf);

						// Altitude is cast to int, so 12.7 is written as 12.
						strBuf = ((int)parameter.Altitude.Value).ToString().PadRight(NUMBER_OF_SPACES_BEFORE_UNIT, ' ') + parameter.Altitude.ExportUnit;
						WriteLineInExport("Altitude", strBuf);
					}
				}
				else
				{
					m_textWriter.WriteLine();
					m_textWriter.WriteLine();
				}
				nChannelNumber++;
			}
		}
		
		/// <summary>
		/// Maps the logger type ID to the instrument label written after 'Instrument type'; an ID
		/// not listed gives UnKnown=-1.
		/// </summary>
		private string GetFileType4Export(int nLoggerTypeID)
		{
			string strFileType4Export;

			switch(nLoggerTypeID)
			{
				case(7):	//	DataLogger Old Series + ALTIMETER
					strFileType4Export = "D-Diver Alt=2";
					break;
				case(6):	//	DataLogger Old Series + RAINMAN
					strFileType4Export = "Rainman=9";
					break;
				case(9):	//	DataLogger CTD Series
					strFileType4Export = "CTD-Diver=4";
					break;
				case(10):	//	DataLogger TD Series
					strFileType4Export = "TD-Diver=3";
					break;
				case(12):	//	DataLogger CTD Series + SALINITY
					strFileType4Export = "CTD-Diver=13";
					break;
				case(13):	//	FlowMan
					strFileType4Export = "FlowMan=14";
					break;
				case(14):	//	DataLogger Mini-Diver Series
					strFileType4Export = "Mini-Diver=14";
					break;
				case(15):	//	DataLogger Micro-Diver Series
					strFileType4Export = "Micro-Diver=15";
					break;
				case(16):	//	DataLogger Cera-Diver Series
					strFileType4Export = "Cera-Diver=16";
					break;
				case(17):	//	DataLogger CTD-Mini Series
					strFileType4Export = "CTD-Diver=17";
					break;
				default:	//	UnKnown
					strFileType4Export = "UnKnown=-1";
					break;
			}
			return strFileType4Export;	
		}

		/// <summary>
		/// Close the current file.
		/// <para>Input : None</para>
		/// <para>Output : Always true.</para>
		/// </summary>
		private bool	CloseFile()
		{		
			if (m_fileStream != null)
			{
				m_fileStream.Close();
			}
			return true;
		}

		/// <summary>
		/// Create the file to store the report file.
		///  <para>Input : the file name.</para>
		/// <para>Output : The full name of the created file.</para>
		/// </summary>
		private string CreateFile(string strFolderName,string strFileName)
		{
			bool isSuccess = false;			
			string fileExtensionName = this.FileExtensionName;
			
			// strFolderName is joined directly with the extension name, so it needs its own
			// trailing separator for the extension to become a subfolder: for MON, a folder
			// \Export\ gives \Export\MON\.
			string fileExportLocation = strFolderName + fileExtensionName + "\\";
			string strCompleteFileName = fileExportLocation + strFileName + "." + fileExtensionName;
			// Exceptions from creating the directory or the file stop in the catch below and are
			// not passed to the caller; the computed name is still returned.
			try 
			{
				if(!Directory.Exists(fileExportLocation) )
				{
					Directory.CreateDirectory(fileExportLocation);		
				}
				
				// If name.EXT exists, this tries name_1.EXT, name_2.EXT and so on and takes the
				// first free name, so an existing file is not overwritten.
				int nCounter = 1;
				while(File.Exists(strCompleteFileName))
				{
					strCompleteFileName = fileExportLocation + strFileName + "_" + nCounter + "." + fileExtensionName;
					nCounter++;
				}

				m_fileStream = System.IO.File.Create(strCompleteFileName);
				isSuccess = true;
			} 
			catch(Exception ex) 
			{		
				string message = ex.Message;
			}
			finally
			{
				// On failure, a stream that was opened is closed here.
				if(!isSuccess && m_fileStream != null) 
				{
					m_fileStream.Close();
				}
			}
			return strCompleteFileName;
		}		

		/// <summary>
		/// Owned by the export: set by CreateFile, wrapped by m_textWriter and closed by CloseFile.
		/// </summary>
		private FileStream m_fileStream;	

		/// <summary>
		/// Protected so subclasses, such as the CSV header writer, can write to the report and read
		/// the series; Export sets these before any section is written.
		/// </summary>
		protected TextWriter m_textWriter;		
		protected DataSeries m_dataSeries;
		protected int m_loggerTypeID;

	}
}
