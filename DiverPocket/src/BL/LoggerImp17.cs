/*
 * Type 17 logger combining a three-value G32 download, the calibration and conductivity commands,
 * temperature reads and the M20 cluster and display-name blocks. Its download keeps the first
 * value as reported without an altitude correction, and both altitude members return 16 spaces.
 * The display name is stored as UTF-8 in a fixed 32-byte zero-filled buffer: writing shortens the
 * name one character at a time until it fits, and reading strips the trailing zeros. Each exchange
 * builds its command in cmd first and then slices the reply using the offsets and lengths cmd
 * reports.
 */
using System;
using System.Text;

namespace DiverPocket.BL
{
    public class LoggerImp17 : LoggerImp
    {
        public LoggerImp17(ILoggerConnection connection) 
            : base(connection)
        {
            typeID = 17;
            capacity = 48000;
        }

        /// <summary>
        /// True when character 4 of the pure data is a minus sign; at least 5 pure data characters
        /// are needed.
        /// </summary>
        public override bool LowBatterVoltage()
        {
            string strCommand = "!5";
            this.cmd.Construct(strCommand);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            String strTemp = strDataLogger.Substring(cmd.PureDataOffset, cmd.PureDataLength);
            if (strTemp.Substring(4, 1) == "-")
                return true;
            else
                return false;
        }

        public override ActualValueCollection DownloadActualData()
        {
            String loggerRawDataString1, loggerRawDataString2;
            string strCommand = "G32";
            this.cmd.Construct(strCommand);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out loggerRawDataString1);
            loggerRawDataString2 = loggerRawDataString1.Substring(this.cmd.PureDataOffset, this.cmd.PureDataLength);

            // The timestamp is the last 20 characters of the pure data and is shared by all three
            // values.
            string dateTimeString = loggerRawDataString2.Substring(loggerRawDataString2.Length - 20);
            DateTime loggerDateTime = Utility.GetDateTimeFromString(dateTimeString);

            // Three entries come from characters 0–9, 10–19 and 20–29, and the values are kept
            // without any pressure conversion.
            ActualValueCollection actualValueCollection = new ActualValueCollection(3);

            ParameterActualValue tempActualValue = ReadLoggerParameterActualData("I14", "V10", loggerRawDataString2.Substring(0, 10), loggerDateTime);

            actualValueCollection[0] = tempActualValue;
            actualValueCollection[1] = ReadLoggerParameterActualData("J14", "U10", loggerRawDataString2.Substring(10, 10), loggerDateTime);
            actualValueCollection[2] = ReadLoggerParameterActualData("i14", "v10", loggerRawDataString2.Substring(20, 10), loggerDateTime);

            return actualValueCollection;
        }

        public override bool ReadRowInCalibrationHistoryTable(out byte[] byteLoggerDataM40, int nOffset)
        {
            // The offset is sent as at least five uppercase hex digits, so 300 becomes 0012C. The
            // raw reply is returned unsliced.
            string strCommand = "M40", strOffset = nOffset.ToString("X5");
            this.cmd.Construct(strCommand, strOffset);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out byteLoggerDataM40);
            return true;
        }

        public override bool ReadCellInCalibrationReferenceTable(out string strCalibrationCell, int nRow, int nColumn)
        {
            // Row and column are joined after % with no separator, so row 2 column 3 gives %23.
            // The cell is read from characters 5 to 9 of the raw reply and trimmed.
            string strCommand = "%" + nRow.ToString() + nColumn.ToString();
            this.cmd.Construct(strCommand);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strCalibrationCell);
            strCalibrationCell = strCalibrationCell.Substring(5, 5);
            strCalibrationCell = strCalibrationCell.Trim();
            return true;
        }

        public override bool WriteCellInCalibrationReferenceTable(string strCalibrationCell, int nRow, int nColumn)
        {
            // Pads to at least 5 characters with spaces, and the reply is not checked.
            strCalibrationCell = strCalibrationCell.PadRight(5, ' ');
            string strCommand = "%" + nRow.ToString() + nColumn.ToString();
            this.cmd.Construct(strCommand, strCalibrationCell);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            return true;
        }

        public override bool StartCalibration(string strCalibrationStart)
        {
            string strCommand = "k10";
            // The reply lands in the by-value parameter and is discarded, and true is always
            // returned.
            this.cmd.Construct(strCommand, strCalibrationStart);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strCalibrationStart);
            return true;
        }

        public override bool ReadCalibrationValue(out string strCalibrationValue)
        {
            string strCommand = "y10";
            this.cmd.Construct(strCommand);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            // Characters 5 to 14 of the raw reply are taken at a fixed position, not through
            // cmd.PureDataOffset.
            strCalibrationValue = strDataLogger.Substring(5, 10);
            strCalibrationValue = strCalibrationValue.Trim();
            return true;
        }

        /// <summary>
        /// This overload returns characters 5 to 14 of the raw reply as text, while the overload
        /// below parses the pure data slice into a number and a unit.
        /// </summary>
        public override bool ReadTemperature(out string strTemperature)
        {
            string strCommand = "U10";
            this.cmd.Construct(strCommand);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            strTemperature = strDataLogger.Substring(5, 10);
            strTemperature = strTemperature.Trim();
            return true;
        }

        public override bool ReadTemperature(out double temperatureValue, out string temperatureUnit)
        {
            string strCommand = "U10";
            this.cmd.Construct(strCommand);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            String strTemperature = strDataLogger.Substring(cmd.PureDataOffset, cmd.PureDataLength);
            temperatureValue = Convert.ToDouble(strTemperature.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter);
            temperatureUnit = strTemperature.Substring(10,6).Trim();
            return true;
        }

        /// <summary>
        /// Sending t10 without data reads the range, and the untrimmed pure data is returned.
        /// </summary>
        public override string ReadConductivityRange()
        {
            cmd.Construct("t10");
            string loggerData;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out loggerData);
            String strConductivityRange = loggerData.Substring(cmd.PureDataOffset, cmd.PureDataLength);
            return strConductivityRange;
        }

        /// <summary>
        /// Sends the new range with t10 and returns the pure data of the reply.
        /// </summary>
        public override string WriteConductivityRange(string conductivityRange)
        {
            cmd.Construct("t10", conductivityRange);
            string loggerData;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out loggerData);
            String strConductivityRange = loggerData.Substring(this.cmd.PureDataOffset, this.cmd.PureDataLength);
            return strConductivityRange;
        }

        public override string ReadAltitude()
        {
            string strTemp = "";
            strTemp = strTemp.PadRight(16, ' ');
            return strTemp;
        }

        public override string WriteAltitude(string strAltitude)
        {
            string strTemp = "";
            strTemp = strTemp.PadRight(16, ' ');
            return strTemp;
        }

        public override bool WriteNewSamplingMethodClusters(byte[] byteValues)
        {
            string strCommand = "M20";
            String strData = "77E00:";
            // Sends the cluster bytes after the prefix; the result is Utility.CompareArray of the
            // echoed pure data against byteValues.
            cmd.Construct(strCommand, strData, byteValues);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            byte[] byteResponseData = new byte[cmd.PureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteResponseData, 0, cmd.PureDataLength);

            return Utility.CompareArray(byteResponseData, byteValues);
        }

        public override bool ReadNewSamplingMethodClusters(out byte[] byteClusters)
        {
            string strCommand = "M20";
            String strData = "77E00";
            cmd.Construct(strCommand, strData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            // Returns the pure data bytes unchanged, and the result is always true.
            byteClusters = new byte[cmd.PureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteClusters, 0, cmd.PureDataLength);

            return true;
        }

        public override bool WriteNewSamplingMethodDisplayName(string strDisplayName)
        {
            string strCommand = "M20";
            String strData = "77C00:";
            
            // The buffer is always 32 bytes. Unused bytes stay zero, and the read side trims them.
            byte[] byteData = new byte[32];
            byte[] byteDataValue = UnicodeEncoding.UTF8.GetBytes(strDisplayName);
            // Characters are dropped from the end until the UTF-8 form fits, so 40 ASCII letters
            // keep the first 32 and 20 two-byte characters keep 16.
            while (byteDataValue.Length > 32)
            {
                strDisplayName = strDisplayName.Substring(0, strDisplayName.Length - 1);
                byteDataValue = UnicodeEncoding.UTF8.GetBytes(strDisplayName);
            }
            Array.Copy(byteDataValue, byteData, byteDataValue.Length);

            // Used only to size the response buffer; the number of bytes copied into it comes from
            // cmd.PureDataLength.
            int nPureDataLength = LoggerCommand.GetPureDataLength(strCommand);

            cmd.Construct(strCommand, strData, byteData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            byte[] byteResponseData = new byte[nPureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteResponseData, 0, cmd.PureDataLength);

            // True only when the echoed pure data matches the 32-byte buffer that was sent, zero
            // padding included.
            return Utility.CompareArray(byteResponseData, byteData);
        }

        /// <summary>
        /// Bytes are decoded as UTF-8, matching the write above, and the zero padding is removed.
        /// </summary>
        public override bool ReadNewSamplingMethodDisplayName(out string strDisplayName)
        {
            string strCommand = "M20";
            String strData = "77C00";
            cmd.Construct(strCommand, strData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            // Only trailing zero bytes are removed. A name that filled all 32 bytes comes back
            // whole.
            strDisplayName = UnicodeEncoding.UTF8.GetString(logeData, cmd.PureDataOffset, cmd.PureDataLength).TrimEnd('\0');
            return true;
        }

    }
}
