/*
 * Parses the raw byte image of a logger data file and screens it for damage and for readings stuck
 * at the scale limits. The header is made of ASCII fields at fixed offsets: a parameter count in
 * byte 35, one 84-byte block per parameter starting at byte 59, then the sample method, sample
 * rate and start and end times. The body of two-byte readings starts at 112 + 84·n. FriskFilter
 * loads a file from disk and runs ValidateDataFile on the header. Only if the header passes does
 * it join the messages from QAQCFilter and isDataCorrupted. The read helpers all take the same
 * buffer and rely on these same offsets.
 */
using System;
using System.IO;



namespace DiverPocket.BL
{
	/// <summary>
	/// DataFile 关键字避免冲突改为 LoggerDataFile
	/// </summary>
	class LoggerDataFile
	{
		/// <summary>
		/// Upper bound on the bytes FriskFilter loads. A longer file is cut off at this size, and a
		/// shorter one leaves the rest of the array zero.
		/// </summary>
		private const int BUFFERSIZE = 500000;
		/// <summary>
		/// get the count of the parameters.
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		private static int GetNumberOfLoggerParameters(Byte[] buffer)
		{
			// The count is a single ASCII digit at byte 35, so at most 9 parameters can be
			// expressed. A non-digit makes Convert.ToInt32 throw FormatException.
			string str = "";
			str = str +(char)(buffer[35]);
			int nNumberOfLoggerParameters = System.Convert.ToInt32(str, 10);
			return nNumberOfLoggerParameters;
		}
		/// <summary>
		/// get the length of the data header content.
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		public static int GetBufferSizeForDataHeader(Byte[] buffer)
		{
			int nNumberOfLoggerParameters = GetNumberOfLoggerParameters(buffer);
			// The header is 95 fixed bytes, plus 84 per parameter block, plus 17 for the end
			// date/time. For example, '3' at byte 35 gives 95 + 252 + 17 = 364, which is also the
			// offset where the data body starts.
			int nBufferSizeToRead = 95 + nNumberOfLoggerParameters * 84+17;
			return nBufferSizeToRead;
		}
		/// <summary>
		/// A one-byte buffer marks a file with no content. The int overload below also treats zero
		/// or a negative size as empty.
		/// </summary>
		public static bool IsLoggerDataFileEmpty(Byte[] buffer)
		{
			if(buffer.Length == 1)
				return true;
			return false;
		}
		public static bool IsLoggerDataFileEmpty(int nBufferSize)
		{
			if (nBufferSize <= 1)
				return true;
			return false;
		}
		public static int GetStartOffsetOfDataBody(int nNumberOfLoggerParameters)
		{
			// Same formula as GetBufferSizeForDataHeader, for callers that already hold the
			// parameter count.
			return 95 + nNumberOfLoggerParameters * 84 + 17;
		}
		public static  double CalculateRecordValues(Byte byteFirstByte, Byte byteSecondByte, LoggerParameter loggerParameter)
		{
			double recordValue;
			// Two bytes form a raw count as low + 250 × high. For example, bytes 100 and 60 give
			// 100 + 15000 = 15100.
			int nFirstByte = byteFirstByte;
			recordValue = nFirstByte;
			int nSecondByte = byteSecondByte;
			recordValue+=nSecondByte*250;
			// Raw 0 maps to Reference and raw 30000 maps to Reference + Range. With Range 10 and
			// Reference 0, raw 15100 becomes 10 × 15100 / 30000 ≈ 5.033. QAQCFilter flags exactly
			// these two raw values.
			recordValue = (loggerParameter.Range.Value * recordValue / 30000 + loggerParameter.Reference.Value);
			return recordValue;
		}
		public static DataSeriesSettings ReadDataSeriesSettingInDatFile(Byte[] buffer)
		{
			// One exception instance is shared by both date checks. PartOfError tells the caller
			// which field failed, and the original parse exception is dropped.
			FileContentErrorException ex = new FileContentErrorException();
			string strInstrumentSerialNumber = "";
			int i;
			// Bytes 3–22 are read here as the instrument serial number. GetLocationName reads the
			// same 20 bytes as the location.
			for (i = 0; i < 20; i++)
			{
				strInstrumentSerialNumber = strInstrumentSerialNumber + (char)(buffer[3 + i]);
			}
			string strDateOfCalibration = "";
			for (i = 0; i < 16; i++)
			{
				strDateOfCalibration = strDateOfCalibration + (char)(buffer[23 + i]);
			}
			string strUniqueIDCode = "";
			for (i = 0; i < 20; i++)
			{
				strUniqueIDCode = strUniqueIDCode + (char)(buffer[39 + i]);
			}
			string strNumberOfDataSeries = "";
			int nNumberOfDataSeries=0;
			
			// This is the same digit at byte 35 that GetNumberOfLoggerParameters reads. The fields
			// below sit after the n parameter blocks, hence the 84 × n shift in each offset.
			strNumberOfDataSeries = strNumberOfDataSeries + (char)(buffer[35]);
			nNumberOfDataSeries = System.Convert.ToInt32(strNumberOfDataSeries, 10);
			string strSampleRate = "";
			// The 4-byte sample rate is at 72 + 84n. The 13-byte sample method at 59 + 84n comes
			// before it in the file, although it is read second.
			for (i = 0; i < 4; i++)
			{
				strSampleRate = strSampleRate + (char)(buffer[72 + nNumberOfDataSeries * 84 + i]);
			}
 			string strSampleMethod = "";
			for (i = 0; i < 13; i++)
			{
				strSampleMethod = strSampleMethod + (char)(buffer[59 + nNumberOfDataSeries * 84 + i]);
			}
			string strStartDateTime = "";
			for (i = 0; i < 17; i++)
			{
				strStartDateTime = strStartDateTime + (char)(buffer[76 + nNumberOfDataSeries * 84 + i]);
			}
			// Parsing inside try/catch lets a bad date surface as FileContentErrorException naming
			// the field. The string is parsed again when the settings object is built.
			try
			{
				Utility.GetDateTimeFromStringReverse(strStartDateTime);
			}
			catch
			{
				ex.PartOfError = "Start Date/Time";
				throw ex;
			}

			string strEndDateTime = "";
			for (i = 0; i < 17; i++)
			{
				// The 17-byte end date/time ends at 111 + 84n, the last header byte counted by
				// GetBufferSizeForDataHeader.
				strEndDateTime = strEndDateTime + (char)(buffer[95 + nNumberOfDataSeries * 84 + i]);
			}
			try
			{
				Utility.GetDateTimeFromStringReverse(strEndDateTime);
			}
			catch
			{
				ex.PartOfError = "End Date/Time";
				throw ex;
			}

			DataSeriesSettings dataSeriesSettings = new DataSeriesSettings(Utility.GetDateTimeFromStringReverse(strStartDateTime),
					Utility.GetDateTimeFromStringReverse(strEndDateTime),
					strSampleMethod,
					strSampleRate,
					strInstrumentSerialNumber,
					strDateOfCalibration,
					strUniqueIDCode,
					nNumberOfDataSeries);
			
			return dataSeriesSettings;
		}
		/// <summary>
		/// 读取仪器的参数信息
		/// </summary>
		/// <param name="nNthLoggerParameter">参数的序号</param>
		/// <param name="buffer"></param>
		/// <returns></returns>
		public static LoggerParameter ReadLoggerParameterSettingsInDatFile(int nNthLoggerParameter, Byte[] buffer)
		{
			FileContentErrorException ex = new FileContentErrorException();
			string strInstrumentSerialNumber = "";
			int i;
			// Each field read is wrapped so that an index past the end of the buffer becomes
			// FileContentErrorException, with PartOfError set to that field.
			try
			{
				// Bytes 23–38 are taken as the serial number here. ReadDataSeriesSettingInDatFile
				// reads the same 16 bytes as the calibration date.
				for (i = 0; i < 16; i++)
				{
					strInstrumentSerialNumber = strInstrumentSerialNumber + (char)(buffer[23 + i]);
				}
			}
			catch
			{
				ex.PartOfError = "Serial number";
				throw ex;
			}
			string strIdentificationCode = "";
			try
			{
				for (i = 0; i < 20; i++)
				{
					// Parameter k's block starts at 59 + 84k. Within it, identification (20
					// bytes), reference (10), unit (6) and range (10) sit at offsets 0, 20, 30 and
					// 36. For example, k = 1 puts the reference at 79 + 84 = 163.
					strIdentificationCode = strIdentificationCode + (char)(buffer[59 + 84 * nNthLoggerParameter + i]);
				}
			}
			catch
			{
				ex.PartOfError = "Identification Code";
				throw ex;
			}
			string strReference = "";
			try
			{
				for (i = 0; i < 10; i++)
				{
					strReference = strReference + (char)(buffer[79 + 84 * nNthLoggerParameter + i]);
				}
			}
			catch
			{
				ex.PartOfError = "Reference";
				throw ex;
			}
			string strValueUnit = "";
			try
			{
				for (i = 0; i < 6; i++)
				{
					strValueUnit = strValueUnit + (char)(buffer[89 + 84 * nNthLoggerParameter + i]);
				}
			}
			catch
			{
				ex.PartOfError = "Unit";
				throw ex;
			}
			string strRange = "";
			try
			{
				for (i = 0; i < 10; i++)
				{
					strRange = strRange + (char)(buffer[95 + 84 * nNthLoggerParameter + i]);
				}
			}
			catch
			{
				ex.PartOfError = "Range";
				throw ex;
			}
			string strAltitude = "";
			string strAltitudeValueUnit = "";
			string strSurfacePressureRefrence = "";
			string strSurfacePressureRefrenceUnit = "";
			// Only the first parameter block carries altitude (bytes 111–126) and the surface
			// pressure reference (bytes 127–142), both at the tail of that block. Other parameters
			// skip this step and fall through to the defaults below.
			if (nNthLoggerParameter == 0)
			{
				for (i = 0; i < 10; i++)
				{
					strAltitude = strAltitude + (char)(buffer[111 + 84 * nNthLoggerParameter + i]);
				}
				for (i = 0; i < 6; i++)
				{
					strAltitudeValueUnit = strAltitudeValueUnit + (char)(buffer[121 + 84 * nNthLoggerParameter + i]);
				}
				LoggerUnchangeableInformation loggerUnchangeableInformation=new LoggerUnchangeableInformation(strInstrumentSerialNumber);
				// The logger type is derived from the serial number string. For types without
				// altitude support, the reference fields are filled with padded placeholders
				// instead of being read from the file.
				if (Logger.DoesLoggerSupportAltitude(loggerUnchangeableInformation.TypeID))
				{
					for (i = 0; i < 10; i++)
					{
						strSurfacePressureRefrence = strSurfacePressureRefrence + (char)(buffer[127 + 84 * nNthLoggerParameter + i]);
					}
					for (i = 0; i < 6; i++)
					{
						strSurfacePressureRefrenceUnit = strSurfacePressureRefrenceUnit + (char)(buffer[137 + 84 * nNthLoggerParameter + i]);
					}
				}
				else
				{
					strSurfacePressureRefrence = "0         ";
					strSurfacePressureRefrenceUnit = "      ";
				}
			}
			// Blank fields default to "0", and a blank reference unit defaults to meters. So any
			// parameter other than the first gets altitude "0", reference "0", reference unit
			// meters and an empty altitude unit.
			if(strAltitude.Trim()=="")
				strAltitude = "0";
			if (strSurfacePressureRefrence.Trim() == "")
				strSurfacePressureRefrence = "0";
			if (strSurfacePressureRefrenceUnit.Trim() == "")
				strSurfacePressureRefrenceUnit =  UnitConvertWrapper.Meter;
			
			LoggerParameter loggerParameter = new LoggerParameter(
				strIdentificationCode, 
				strReference,
				strRange,
				strValueUnit,
				strAltitude,
				strAltitudeValueUnit,
				strSurfacePressureRefrence,
				strSurfacePressureRefrenceUnit);

			return loggerParameter;
		}
		/// <summary>
		/// validate the header of the data file.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public static bool ValidateDataFile(Byte[] buffer, out string message)
		{
			// Any exception, such as a non-digit parameter count or a header longer than the
			// buffer, lands in the catch below and returns false with message left empty.
			message = string.Empty;
			bool isSelectedFileValidated = true;
			//1.先判断1-3位上是0xFF，是否有损坏
			try
			{
				// The checks run only for a buffer longer than 3 bytes. For anything shorter, the
				// flag stays true.
				if (buffer != null && buffer.Length > 3)
				{
					// Bytes 0–2 must each be 0xFF.
					for (int i = 0; i < 3; i++)
					{
						if (buffer[i] != 0xFF)
						{
							isSelectedFileValidated = false;							
						}
					}


					//2. 判断  header 部分是否有损坏
					int bufferLengt = LoggerDataFile.GetBufferSizeForDataHeader(buffer);
					//空数组和文件被破坏的异常
					byte[] headArray = new byte[bufferLengt];
					System.Array.Copy(buffer, headArray, bufferLengt);
					if (isHeadArrayCorrupted(headArray))
					{
						isSelectedFileValidated = false;						
					}					
				}

				if (!isSelectedFileValidated)
				{
					// The message is built only on failure, from the serial number, type name and
					// location in the header.
					string serialNumber = GetSerialNumber(buffer);
					string diverName = GetDiverType(buffer);
					string location = GetLocationName(buffer).Trim();
					message = diverName + AppStrings.appQAQCWithSerialNo + serialNumber + AppStrings.appQAQCAtLocation + "'" + location + "'"+AppStrings.appQAQCContainsCorruptedData;
				}
				return isSelectedFileValidated;
			}
			catch
			{
				return false;
			}

		}


		/// <summary>
		/// 从Buffer里面得到序列号。
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		private static string GetSerialNumber(Byte[] buffer)
		{
			// Five characters at bytes 28–32, which lie inside the 16-byte field that starts at
			// byte 23.
			char[] filechars = new char[5];
			for (int i = 0; i < 5; i++)
			{
				filechars[i] = (char)buffer[i + 28];
			}
			string serialNumber = new string(filechars);
			return serialNumber;
		}

		
		/// <summary>
		/// 从buffer里面得到diver的名字。
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		private static string GetDiverType(Byte[] buffer)
		{
			// Bytes 36–37 hold a two-digit type code, right after the parameter count at byte 35.
			char[] filechars = new char[2];
			for (int i = 0; i < 2; i++)
			{
				filechars[i] = (char)buffer[i + 36];
			}
			string diverTypeCode =new string(filechars);


			// A code that does not parse or is not known falls back to the controller's current
			// type name. If that call also throws, the unknown-type text is returned.
			try
			{
				return LoggerController.GetInstance().GetLoggerNameByType(int.Parse(diverTypeCode));
			}
			catch
			{
				try
				{
					return LoggerController.GetInstance().GetLoggerTypeName();
				}
				catch
				{
					return AppStrings.appMsgQAQCUnknown;
				}
			
			}
		}


		/// <summary>
		/// 判定头部是否被破坏
		/// </summary>
		/// <param name="array"></param>
		/// <returns></returns>
		private static bool isHeadArrayCorrupted(byte[] array)
		{
			bool bResult = false;
			// Bytes 0xFB–0xFF count as damage only after index 22. This exempts the three 0xFF
			// lead bytes and the location field, which ends at byte 22.
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == 0xFB || array[i] == 0XFC || array[i] == 0XFD || array[i] == 0XFE || array[i] == 0xFF)
				{
					if (i > 22)
					{
						bResult = true;
						break;
					}
				}		
			}
			return bResult;
	
		}



		/// <summary>
		///  判定文件是否被破坏
		/// </summary>
		/// <param name="array"></param>
		/// <returns></returns>
		private static bool isDataArrayCorrupted(byte[] array)
		{
			bool bResult = false;
			// Any byte equal to 0xFB, 0xFC, 0xFE or 0xFF marks the body as damaged. Zero padding
			// never matches.
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == 0xFB || array[i] == 0XFC ||  array[i] == 0XFE || array[i] == 0xFF)
				{					
						bResult = true;
					break;
				}
			}
			return bResult;
	
		}



		/// <summary>
		/// 判定文件头之后的数据中是否有损坏
		/// </summary>
		/// <param name="buffer"> 所取的数据.</param>
		/// <param name="length">文件的长度</param>
		/// <returns></returns>
		public static string isDataCorrupted(byte[] buffer, long length)
		{
			int bufferLength;  //第二部分要的Data 的大小
			byte[] dataArray;  // 第二部分Data的数组。
			string messageCorrupted;  // 字符串，分析结果的消息。        
			try
			{
				// The body is everything in the buffer after the header. Under FriskFilter this
				// includes the zero fill beyond the file's real end in the 500000-byte buffer.
				bufferLength = LoggerDataFile.GetBufferSizeForDataHeader(buffer);
				dataArray = new byte[buffer.Length - bufferLength];
				Array.Copy(buffer, bufferLength, dataArray, 0, dataArray.Length);
				messageCorrupted = string.Empty;
				if (isDataArrayCorrupted(dataArray))
				{
					string serialNumber = GetSerialNumber(buffer);
					string diverName = GetDiverType(buffer);
					string location = GetLocationName(buffer).Trim();
					messageCorrupted = diverName + AppStrings.appQAQCWithSerialNo + serialNumber + AppStrings.appQAQCAtLocation + "'" + location + "'" + AppStrings.appQAQCContainsCorruptedData;	
					
				}
				return messageCorrupted;
			}
			catch
			{
				return string.Empty;
			}
			
		}

		/// <summary>
		/// 后部的所有数据通过循环.
		/// </summary>
		/// <param name="buffer"> 从文件头创建的数组.</param>
		/// <param name="length">文件的长度</param>
		/// <returns></returns>		  
        public static string QAQCFilter(Byte[] buffer, long length)
        {
            int nBufferSizeForHeader = LoggerDataFile.GetBufferSizeForDataHeader(buffer);
            // The body is limited to the real file length, so zero fill past the end is not read
            // as raw 0 readings. A file shorter than its header gives a negative size, and the
            // allocation throws.
            Byte[] bufferForPureData = new Byte[Math.Min(length, buffer.Length) - nBufferSizeForHeader];
            
            Array.Copy(buffer, nBufferSizeForHeader, bufferForPureData, 0, bufferForPureData.Length);
            var recordedValue = 0;
            var message = string.Empty;
			// Index 2k is set when parameter k reaches raw 30000 (full range), and index 2k + 1
			// when it reads raw 0. In the messages below, k = 0, 1, 2 map to pressure, temperature
			// and conductivity.
			var isIncludeParameter = new bool[6];
			
            // Samples interleave the parameters at 2 bytes each, so the stride is 2n and parameter
            // k starts at byte 2k. Counts other than 1–3 set no flag and give an empty message.
            switch ((LoggerDataFile.GetNumberOfLoggerParameters(buffer)))
            {
                case 1:
                    // The bound Length - 1 keeps i + 1 in range when the body has an odd length.
                    // For example, bytes 0 and 120 give 0 + 250 × 120 = 30000, a maximum.
                    for (var i = 0; i < bufferForPureData.Length - 1; i += 2)
                    {
                        recordedValue = bufferForPureData[i] + 250 * bufferForPureData[i + 1];
                        
                        if ((recordedValue == 30000))
                        {
                            isIncludeParameter[0] = true;
                        }
                        else if ((recordedValue == 000))
                        {
                            isIncludeParameter[1] = true;
                        }
                    }
                    break;
			
                case 2:
                    for (var i = 0; i < bufferForPureData.Length - 1; i += 4)
                    {
                        recordedValue = bufferForPureData[i] + 250 * bufferForPureData[i + 1];
                        
                        if ((recordedValue == 30000))
                        {
                            isIncludeParameter[0] = true;
                        }
                        else if ((recordedValue == 000))
                        {
                            isIncludeParameter[1] = true;
                        }
                    }
                    for (var i = 2; i < bufferForPureData.Length - 1; i += 4)
                    {
                        recordedValue = bufferForPureData[i] + 250 * bufferForPureData[i + 1];
                        
                        if ((recordedValue == 30000))
                        {
                            isIncludeParameter[2] = true;
                        }
                        else if ((recordedValue == 000))
                        {
                            isIncludeParameter[3] = true;
                        }
                    }
                    break;
			
                case 3:
                    for (var i = 0; i < bufferForPureData.Length - 1; i += 6)
                    {
                        recordedValue = bufferForPureData[i] + 250 * bufferForPureData[i + 1];
                        
                        if ((recordedValue == 30000))
                        {
                            isIncludeParameter[0] = true;
                        }
                        else if ((recordedValue == 000))
                        {
                            isIncludeParameter[1] = true;
                        }
                    }
                    for (var i = 2; i < bufferForPureData.Length - 1; i += 6)
                    {
                        recordedValue = bufferForPureData[i] + 250 * bufferForPureData[i + 1];
                        
                        if ((recordedValue == 30000))
                        {
                            isIncludeParameter[2] = true;
                        }
                        else if ((recordedValue == 000))
                        {
                            isIncludeParameter[3] = true;
                        }
                    }
                    for (var i = 4; i < bufferForPureData.Length - 1; i += 6)
                    {
                        recordedValue = bufferForPureData[i] + 250 * bufferForPureData[i + 1];
                        
                        if ((recordedValue == 30000))
                        {
                            isIncludeParameter[4] = true;
                        }
                        else if ((recordedValue == 000))
                        {
                            isIncludeParameter[5] = true;
                        }
                    }
                    break;
            }
			
            // Minimum messages are listed before maximum ones, each on its own line.
            if (isIncludeParameter[1])
            {
                message += AppStrings.appQAQCMinPress+ "\r\n";
            }
            if (isIncludeParameter[3])
            {
                message += AppStrings.appQAQCMinTemp +"\r\n";
            }
            if (isIncludeParameter[5])
            {
                message += AppStrings.appQAQCMinCond +"\r\n";
            }
            if (isIncludeParameter[0])
            {
				message += AppStrings.appQAQCMaxPress + "\r\n";
            }
            if (isIncludeParameter[2])
            {
				message += AppStrings.appQAQCMaxTemp + "\r\n";
            }
            if (isIncludeParameter[4])
            {
				message += AppStrings.appQAQCMaxCond + "\r\n";
            }
            // The header prefix is added only when some flag was set, so an empty return means no
            // reading hit either limit.
            if (!(message == ""))
            {
                var serialNumber = GetSerialNumber(buffer);
                var diverName = GetDiverType(buffer);
                var location = GetLocationName(buffer).Trim();
				message = diverName + AppStrings.appQAQCWithSerialNo + serialNumber + AppStrings.appQAQCAtLocation + "'" + location + "':\r\n" + message;
            }
            return message;
        }
		
		public static bool FriskFilter(string filename, out string message)
		{
			Byte[] buffer = new Byte[BUFFERSIZE];
			
			// Opening with FileShare.Read lets other readers keep the file open while it is
			// checked.
			using (FileStream fileStream = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
			// One Read call fills the buffer. The byte count it returns is not used; the body is
			// bounded by fileStream.Length later instead.
			fileStream.Read(buffer, 0, BUFFERSIZE);
			bool blnselectedFileValidated = true;
			string messagevalidate=string.Empty;
			blnselectedFileValidated = ValidateDataFile(buffer,out messagevalidate);
			
			// QAQC and body checks run only after the header passes, and their messages are joined
			// with a line break. The return value reflects the header check alone.
			if(blnselectedFileValidated)
			{
				message = QAQCFilter(buffer,fileStream.Length);
				string messageCorrupted = isDataCorrupted(buffer, fileStream.Length);
				if (messageCorrupted!= string.Empty)
				{
					if(message==string.Empty)
					{
						message =messageCorrupted;
					}
					else
					{
						message =message+"\r\n"+messageCorrupted;
					}
				}
			}
			else
			{
				message = messagevalidate;
			}
			return blnselectedFileValidated;			
			}
		}

		/// <summary>
		/// get location name.
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		public static string GetLocationName(byte[] buffer)
		{
			// Bytes 3–22. Callers trim the result before putting it into messages.
			string locationName = "";
			for (int i = 0; i < 20; i++)
			{
				locationName = locationName + (char)(buffer[3 + i]);
			}
			return locationName;
		}
	}
}
