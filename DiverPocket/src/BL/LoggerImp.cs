/*
 * Declares the exception raised for unreadable data-file fields and the command layer that talks
 * to a logger over a connection. LoggerImp builds each request in one shared LoggerCommand and
 * sends it through ILoggerConnection.SendAndReceive. It then cuts the reply at the command's
 * pure-data offset and length, so each method must read its result before the next Construct
 * overwrites the command. Type-specific subclasses set the type id and memory capacity and
 * override DownloadActualData. That method combines live value, identification and altitude
 * replies with the last measurement time, taken from the stored file header that is fetched in
 * 128-byte M80 blocks.
 */
using System;
namespace DiverPocket.BL
{
	#region 异常类
	/// <summary>
	/// Description of ApplicationException.   
	/// </summary>
	public class FileContentErrorException : ApplicationException
        {
		/// <summary>
		/// Names the header field that failed to parse. LoggerDataFile sets it before throwing.
		/// </summary>
		private string m_partOfError = string.Empty;
		public FileContentErrorException()
		{
		}	
		public FileContentErrorException(string strMessage) : base( strMessage )
		{
		}	
		public FileContentErrorException(string strMessage, Exception inner)
			: base(strMessage, inner)
		{
		}

		public string PartOfError
		{
			get{return m_partOfError;}
			set{m_partOfError = value;}
		}
	}
#endregion

	public abstract class LoggerImp
	{
		/// <summary>
		/// Reused by every command. A reply is sliced with the offsets of whatever Construct ran
		/// last, so Construct must run just before SendAndReceive in the same method.
		/// </summary>
		protected LoggerCommand cmd;
		protected ILoggerConnection conn;
		protected int typeID;
		protected int capacity;
        public LoggerImp(ILoggerConnection connection)
        {
            this.cmd = new LoggerCommand();
            this.conn = connection;
            // Stays -1 until ReadType fills it or a subclass sets its fixed id. 16000 is the
            // default capacity, which subclasses may replace.
            this.typeID = -1;
            this.capacity = 16000;
        }
        public ILoggerConnection LoggerConnection
        {
            get { return conn; }
            set { conn = value; }
        }

		public int TypeID
		{
			get{return typeID;}
			set{typeID=value;}
		}

		public int Capacity
		{
			get
			{
				return capacity;
			}
		}

        public bool ReadDataM80(out byte[] byteLoggerDataM80, int nOffset, out int nActualSize, out bool bDataEnd)
        {
            // The offset is sent as five upper-case hex digits; for example, 128 becomes 00080.
            cmd.Construct("M80", nOffset.ToString("X5"));
            
            byte[] buffer;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
            nActualSize = CheckActualSizeForPureData(buffer, cmd.PureDataOffset, cmd.PureDataLength, out bDataEnd);

            // The result holds only the bytes up to and including the end marker, or the full
            // PureDataLength when no marker is found.
            byteLoggerDataM80 = new Byte[nActualSize];
            Array.Copy(buffer, cmd.PureDataOffset, byteLoggerDataM80, 0, nActualSize);

            return true;
        }

		/// <summary>
		/// M80命令发回的Buffer 中含有数据结束符(偶然)，所以有必要计算出数据的实际长度。
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="nOffsetOfPureData"></param>
		/// <param name="nLengthOfPureData"></param>
		/// <param name="bDataEnd"></param>
		/// <returns></returns>
        private int CheckActualSizeForPureData(Byte[] buffer, int nOffsetOfPureData, int nLengthOfPureData, out bool bDataEnd)
        {
            bDataEnd = false;
            int nActualSize = nLengthOfPureData;
            // The scan stops two bytes short of the buffer end, so a marker in the last two bytes
            // is not detected. For example, pure data at offset 5 and a marker at 20 give a size
            // of 20 - 5 + 1 = 16.
            for (int i = nOffsetOfPureData; i <= buffer.Length - 1 - 2; i++)
            {
                if (buffer[i] == LoggerCommand.DataEndByte)
                {
                    bDataEnd = true;
                    nActualSize = i - nOffsetOfPureData + 1;
                    break;
                }
            }

            return nActualSize;
        }
		


		/// <summary>
		/// The virtual members below default to false or empty outputs. Subclasses that support a
		/// feature override the matching member.
		/// </summary>
		public virtual bool ReadRowInCalibrationHistoryTable(out byte[] byteLoggerDataM40, int nOffset)
		{
			byteLoggerDataM40 = new byte[0];
			return false;		
		}


		public virtual bool ReadCellInCalibrationReferenceTable(out string strCalibrationCell, int nRow, int nColumn)
		{
			strCalibrationCell = "";
			return false;
		}

        public virtual bool WriteCellInCalibrationReferenceTable(string strCalibrationCell, int nRow, int nColumn)
        {
			strCalibrationCell = "";
			return false;
		}



		public virtual bool StartCalibration(string strCalibrationStart)
		{
			return false;
		}
		public virtual bool LowBatterVoltage()
		{
			return false;
		}

		public virtual bool ReadTemperature(out string strTemperature)
		{
			strTemperature = "";
			return false;
		}
		public virtual bool ReadTemperature(out double temperatureValue, out string temperatureUnit)
		{
			temperatureUnit = "";
			temperatureValue = 0;
			return false;
		}
		public virtual bool ReadCalibrationValue(out string strCalibrationValue)
		{
			strCalibrationValue = "";
			return false;	
		}

        public virtual string WriteConductivityRange(string conductivityRange)
        {
            return "";
        }

		/// <summary>
		/// 命令Q10,订正气压高(15D:设定范围 + 施加的基准气压) Setpoint + Pressure Reference
		/// correct the instrument submersion depth.
		/// </summary>
		/// <param name="strAltitude">要订正的海拔高度.</param>
		public virtual string WriteAltitude(string strAltitude)
		{
			// Q10 with an argument writes the altitude correction, and ReadAltitude sends Q10
			// without one to read it back. The pure-data slice of the reply is returned.
			this.cmd.Construct("Q10", strAltitude);
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strAltitudeTemp = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strAltitudeTemp;
		}
		/// <summary>
		/// 命令O10,使刚写入的High in Level Offset 对当前的读数生效。
		/// </summary>
		public virtual string MakeWrittenAltitudeWork()
		{
			// O10 applies the just-written offset to current readings, so it is meant to follow
			// WriteAltitude.
			this.cmd.Construct("O10", "");
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strAltitudeTemp = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strAltitudeTemp;
		}
		/// <summary>
		/// L14 Location 设置的长度都是20
		/// </summary>
		/// <param name="strLocation">要设置的location</param>
		/// <returns>返回的信息.</returns>
		public string WriteLocation(string strLocation)
		{
            // Padded to the 20-character field. PadRight does not shorten input that is already
            // longer.
            cmd.Construct("L14", strLocation.PadRight(20, ' '));
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strLocationset = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strLocationset;
		}
		
        public string WriteSampleRate(string strSampleRate)
		{
			this.cmd.Construct("S3", strSampleRate);
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strSampleRateSet = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strSampleRateSet;
		}
		
        public string WriteSampleMethod(string strSampleMethod)
		{
			// Padded to 4 characters. WriteSampleRate above sends its argument as given.
			this.cmd.Construct("P4", strSampleMethod.PadRight(4,' '));
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strSampleMethodSet = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strSampleMethodSet;
		}
		
		public virtual bool WriteNewSamplingMethodClusters(byte[] byteValues)
		{
			return false;		
		}
		
		public virtual bool ReadNewSamplingMethodClusters(out byte[] byteClusters)
		{
			byteClusters = new byte[0];
			return false;
		}

		
        public virtual bool WriteNewSamplingMethodDisplayName(string strDisplayName)
		{
			return false;
		}
        public virtual bool ReadNewSamplingMethodDisplayName(out string strDisplayName)
		{
			strDisplayName = "";
			return false;		
		}
		
		#region LoggerImp Command
		/// <summary>
		///  this method will let LOGGER start in now.
		/// </summary>
		/// <returns></returns>
		public string Start()
		{
			// Start and Stop return fixed status text and do not inspect the reply.
			this.cmd.Construct("B");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			return "STARTED";
		}
		/// <summary>
		/// this method will let LOGGER start at a given datetime in future.
		/// </summary>
		/// <param name="dtFutureDateTime"></param>
		/// <returns></returns>
		public string StartInFuture(DateTime dtFutureDateTime)
		{
			// The invariant culture keeps '/' and ':' as written, giving a 17-character argument
			// whatever the current culture is.
			string strFutureDateTime = dtFutureDateTime.ToString("yy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			this.cmd.Construct("B11", strFutureDateTime);
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			return "FUTURE START";
		}
		/// <summary>
		/// this method will stop the LOGGER.
		/// </summary>
		/// <returns></returns>
		public string Stop()
		{
			this.cmd.Construct("E");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			return "STOPPED";
		}
		/// <summary>
		/// this method will let LOGGER sync the clock.
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		public string SyncClock(DateTime dateTime)
		{
			// D11 with a date sets the clock. GetClock sends D11 without one to read it.
			this.cmd.Construct("D11", dateTime.ToString("yy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string dateTimeSynced = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return dateTimeSynced;
		}
		
		
        public string GetClock()
		{
			this.cmd.Construct("D11");
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strLoggerDateTime = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strLoggerDateTime;
		}

		/// <summary>
		/// read the calibration pressure range.
		/// </summary>
		/// <returns></returns>
		public string ReadPressureRange()
		{
			this.cmd.Construct("T10");
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strPressureRange = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strPressureRange;
		}
		/// <summary>
		/// Read the calibration Conductivity Range
		/// </summary>
		/// <returns>range 30(ms/cm)</returns>
        public virtual string ReadConductivityRange()
        {
            return "";
        }
		/// <summary>
		/// 命令Q10,读取订正气压高 Setpoint + Pressure Reference
		/// </summary>
		public virtual string ReadAltitude()
		{
			this.cmd.Construct("Q10");
			
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strAltitude = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strAltitude;
		}
		/// <summary>
		/// the method will get the information about the memory.
		/// </summary>
		/// <returns></returns>
		public string ReadStatusAndMemory()
		{
			this.cmd.Construct("#14");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strStatusAndMemory = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strStatusAndMemory;
		}

		/// <summary>
		/// get the current sampleMethod.
		/// </summary>
		/// <returns></returns>
		public string ReadSampleMethod()
		{
			this.cmd.Construct("P4");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strSampleMethod = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strSampleMethod;
		}
		/// <summary>
		/// get the current sampleRate.
		/// </summary>
		/// <returns></returns>
		public string ReadSampleRate()
		{
			this.cmd.Construct("S3");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strSampleRate = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strSampleRate;
		}

		public void ReadType()
		{
			this.cmd.Construct("C14");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			// Only the first two characters hold the type code. A non-digit makes Convert throw
			// FormatException, and typeID keeps its old value.
			string strType = buffer.Substring(cmd.PureDataOffset, 2);
			typeID = Convert.ToInt32(strType, 10);
		}
		/// <summary>
		/// get the current location.
		/// </summary>
		/// <returns></returns>
		public string ReadLocation()
		{
			this.cmd.Construct("L14");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strLocation = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strLocation;
		}
		/// <summary>
		/// get the current serialNumber,battery level and instrument number.
		/// </summary>
		/// <returns></returns>
		public string ReadSerialNumberAndBatteryAndInstrumentNumber()
		{
			this.cmd.Construct("N24");

			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strSerialNumberAndBatteryAndInstrumentNumber = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			return strSerialNumberAndBatteryAndInstrumentNumber;
		}
		#endregion LoggerImp Command
		/// <summary>
		/// get the actual data.
		/// </summary>
		/// <returns></returns>
		public virtual ActualValueCollection DownloadActualData()
		{
			ActualValueCollection actualValueCollection = null;

			// The base returns null. Subclasses build one entry per parameter.
			return actualValueCollection;
		}
		/// <summary>
		/// 读取Logger的实际值.
		/// </summary>
		/// <param name="strCmdIdentification"></param>
		/// <param name="strCmdValueAndUnit"></param>
		/// <param name="parameterType"></param>
		/// <returns></returns>
		protected ParameterActualValue ReadLoggerParameterActualData(string strCmdIdentification, string strCmdValueAndUnit, ParameterType parameterType)
		{
			string buffer, strValueAndUnit, strLoggerIdentification, strDateAndTime;

			string strLoggerDateAndTime = "D11";
			
			// Three round trips run in order: value and unit, identification, then the D11 clock.
			// Each reply is sliced before cmd is reused.
			cmd.Construct(strCmdValueAndUnit);
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			strValueAndUnit = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			
			cmd.Construct(strCmdIdentification);
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			strLoggerIdentification = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			
			cmd.Construct(strLoggerDateAndTime);
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			strDateAndTime = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			DateTime measurementDateTime = Utility.GetDateTimeFromString(strDateAndTime);
			// The value reply holds a 10-character number, parsed with '.' as the decimal
			// separator, followed by a 6-character unit.
			ParameterActualValue parameterActualValue = new ParameterActualValue(strLoggerIdentification.Trim(),
				Convert.ToDouble(strValueAndUnit.Substring(0,10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter),
				strValueAndUnit.Substring(10, 6).Trim(),
				measurementDateTime,
				parameterType);
			return parameterActualValue;
		}

		/// <summary>
		/// 读取Logger实际值
		/// </summary>
		/// <param name="strCmdIdentification"></param>
		/// <param name="strCmdLastValueAndUnit"></param>
		/// <param name="strActualValue"></param>
		/// <param name="dtDateAndTime"></param>
		/// <returns></returns>
		protected ParameterActualValue ReadLoggerParameterActualData(string strCmdIdentification, string strCmdLastValueAndUnit, string strActualValue, DateTime dtDateAndTime)
		{
			cmd.Construct(strCmdLastValueAndUnit);
			string buffer;
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strValueAndUnit = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			
			cmd.Construct(strCmdIdentification);
			this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
			string strLoggerIdentification = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
			
			// Only the unit comes from the logger here. The number and time are supplied by the
			// caller, and the type is Unknown.
			ParameterActualValue parameterActualValue = new ParameterActualValue(strLoggerIdentification.Trim(),
				Convert.ToDouble(strActualValue.Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter),
				strValueAndUnit.Substring(10, 6).Trim(),
				dtDateAndTime, ParameterType.Unknown);
			return parameterActualValue;
		}
		/// <summary>
		/// read the last datetime for old divers.
		/// </summary>
		/// <param name="numberOfLoggerParameters"></param>
		/// <returns></returns>
		protected DateTime ReadLastMeasurementDateTimeForOldDivers(int numberOfLoggerParameters)
		{
			//header size 
			int nBufferSize = 95 + numberOfLoggerParameters * 84 + 17;
			// ReadDataM80's output replaces this array.
			byte[] buffer = new Byte[500];

			int nOffset = 0;
			//数据传送的实际大小以Byte为单位==128Byte
			int nExpectedDataSize=128;

			byte[] bufferToBeDisposed;
			int nActualSize;
			bool bDataEnd;

			ReadDataM80(out buffer,nOffset, out nActualSize, out bDataEnd);

			// Rounds the header size up to whole 128-byte blocks. For example, one parameter gives
			// 196 bytes, so 256 bytes are fetched in two reads at offsets 0 and 128.
			int nActualSizeConcerningLastData = (nBufferSize / nExpectedDataSize) * nExpectedDataSize;
			if (nActualSizeConcerningLastData != nBufferSize)
			{
				nActualSizeConcerningLastData = nActualSizeConcerningLastData + nExpectedDataSize;
			}
			bufferToBeDisposed = new Byte[nActualSizeConcerningLastData];
			Array.Copy(buffer, 0, bufferToBeDisposed, nOffset, nActualSize);
			nOffset = nOffset + nExpectedDataSize;


			// Each block lands at its own offset. A block cut short by the end marker leaves the
			// rest of its slot zero.
			do
			{
				ReadDataM80(out buffer, nOffset, out nActualSize, out bDataEnd);
				Array.Copy(buffer, 0, bufferToBeDisposed, nOffset, nActualSize);
				nOffset = nOffset + nExpectedDataSize;
			}
			while (nOffset < nActualSizeConcerningLastData);

			string LastDateAndTime = "";
			// If the field cannot be read or parsed, the method returns this current time.
			DateTime dtDateAndTime=DateTime.Now;//不让编译器报警
			try
			{
				// The 17 bytes at 95 + 84n are the header's end date/time, used here as the last
				// measurement time.
				for (int i = 0; i < 17; i++)
				{
					LastDateAndTime = LastDateAndTime + (char)(bufferToBeDisposed[95 + numberOfLoggerParameters * 84 + i]);
				}
				dtDateAndTime = Utility.GetDateTimeFromStringReverse(LastDateAndTime);
			}
			catch
			{				
			}
			return dtDateAndTime;
		}
	}

	/// <summary>
	/// 用于没有具体类型的情况
	/// </summary>
	public class LoggerImpDefault : LoggerImp
	{
		public LoggerImpDefault(ILoggerConnection connection)
			: base(connection)
		{
			
		}
    }

    public class LoggerImp06 : LoggerImp
    {
        public LoggerImp06(ILoggerConnection connection)
            : base(connection)
		{
			// Type 6 has one parameter and a capacity of 32000.
			typeID = 6;
            this.capacity = 32000;
		}
        public override ActualValueCollection DownloadActualData()
        {
            ActualValueCollection actualValueCollection = new ActualValueCollection(1);
            actualValueCollection[0] = ReadLoggerParameterActualData("I14", "V10", ParameterType.Unknown);
            // The header end time replaces the clock time that ReadLoggerParameterActualData set.
            actualValueCollection[0].MeasurementDateTime = ReadLastMeasurementDateTimeForOldDivers(1);
            return actualValueCollection;
        }
        public override string ReadAltitude()
        {
            // Altitude is stubbed as 16 spaces, the width of a 10-character value plus a
            // 6-character unit. No command is sent.
            string strAltitude = "";
            strAltitude = strAltitude.PadRight(16, ' ');
            return strAltitude;
        }
        public override string WriteAltitude(string strAltitude)
        {
            string strAltitus = "";
            strAltitus = strAltitus.PadRight(16, ' ');
            return strAltitus;
        }
	}

	public class LoggerImp07 : LoggerImp
	{
		public LoggerImp07(ILoggerConnection connection)
			: base(connection)
		{
			typeID = 7;
		    this.capacity = 16000;
		}
        public override ActualValueCollection DownloadActualData()
        {
            ActualValueCollection actualValueCollection = new ActualValueCollection(1);
            ParameterActualValue newActualValue = ReadLoggerParameterActualData("I14", "V10", ParameterType.DiverPressure);
            // The altitude reply is split into a 10-character value and a 6-character unit, which
            // are used to turn the relative pressure into absolute pressure.
            string strAltitude = ReadAltitude();
            newActualValue.ParameterValueUnit.Value = DiverPocket.Utility.ConvertPressureFromRelativeToAbsolute(
                newActualValue.ParameterValueUnit.Value,
                newActualValue.ParameterValueUnit.ExportUnit,
                Convert.ToDouble(strAltitude.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter),
                strAltitude.Substring(10, 6).Trim());
            newActualValue.MeasurementDateTime = ReadLastMeasurementDateTimeForOldDivers(1);
            actualValueCollection[0] = newActualValue;
            return actualValueCollection;
        }
    }

    public class LoggerImp09 : LoggerImp
    {
        public LoggerImp09(ILoggerConnection connection)
            : base(connection)
		{
			typeID = 9;
            this.capacity = 16000;
		}
        public override ActualValueCollection DownloadActualData()
        {
            ActualValueCollection actualValueCollection = new ActualValueCollection(3);

            ParameterActualValue newActualValue = ReadLoggerParameterActualData("I14", "V10", ParameterType.DiverPressure);
            string strAltitude = ReadAltitude();

            newActualValue.ParameterValueUnit.Value = DiverPocket.Utility.ConvertPressureFromRelativeToAbsolute(
                newActualValue.ParameterValueUnit.Value,
                newActualValue.ParameterValueUnit.ExportUnit,
                Convert.ToDouble(strAltitude.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter),
                strAltitude.Substring(10, 6).Trim());

            actualValueCollection[0] = newActualValue;

            // Temperature uses J14/U10 and conductivity uses the lower-case i14/v10 pair. Neither
            // gets an altitude correction.
            actualValueCollection[1] = ReadLoggerParameterActualData("J14", "U10", ParameterType.Temperature);
            actualValueCollection[2] = ReadLoggerParameterActualData("i14", "v10", ParameterType.Conductivity);

            // All three entries get the header end time, overwriting the clock readings.
            DateTime lastTime = ReadLastMeasurementDateTimeForOldDivers(3);
            foreach (ParameterActualValue actualValue in actualValueCollection)
            {
                actualValue.MeasurementDateTime = lastTime;
            }
            return actualValueCollection;
        }

        public override string ReadConductivityRange()
        {
            // Sends t10, the lower-case counterpart of the T10 command used by ReadPressureRange.
            cmd.Construct("t10");
            string buffer;
            this.conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out buffer);
            string strConductivityRange = buffer.Substring(cmd.PureDataOffset, cmd.PureDataLength);
            return strConductivityRange;
        }

        public override string WriteConductivityRange(string conductivityRange)
        {
            // Echoes the input without sending anything.
            return conductivityRange;
        }
    }

    public class LoggerImp10 : LoggerImp
    {
        public LoggerImp10(ILoggerConnection connection)
            : base(connection)
		{
			typeID = 10;
            this.capacity = 24000;
		}
        public override ActualValueCollection DownloadActualData()
        {
            ActualValueCollection actualValueCollection = new ActualValueCollection(2);

            ParameterActualValue newActualValue = ReadLoggerParameterActualData("I14", "V10", ParameterType.DiverPressure);
            string strAltitude = ReadAltitude();

            newActualValue.ParameterValueUnit.Value = DiverPocket.Utility.ConvertPressureFromRelativeToAbsolute(
                newActualValue.ParameterValueUnit.Value,
                newActualValue.ParameterValueUnit.ExportUnit,
                Convert.ToDouble(strAltitude.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter),
                strAltitude.Substring(10, 6).Trim());

            actualValueCollection[0] = newActualValue;

            // On this type the lower-case i14/v10 pair is read as temperature, while type 9 reads
            // it as conductivity.
            actualValueCollection[1] = ReadLoggerParameterActualData("i14", "v10", ParameterType.Temperature);
            
            // Both entries get the header end time for a two-parameter header.
            DateTime lastTime = ReadLastMeasurementDateTimeForOldDivers(2);
            foreach (ParameterActualValue actualValue in actualValueCollection)
            {
                actualValue.MeasurementDateTime = lastTime;
            }
            return actualValueCollection;
        }
    }
}
