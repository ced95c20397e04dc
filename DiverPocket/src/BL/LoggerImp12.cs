/*
 * Talks to a type 12 logger by building a command in the shared cmd object, sending it through
 * conn.SendAndReceive and cutting the reply at fixed positions. DownloadActualData takes one G32
 * reply that holds three 10-character value fields followed by a 20-character timestamp, and turns
 * the first value from relative into absolute pressure using the altitude reply. The calibration
 * members fetch history rows, read and write reference cells, start a calibration and read back
 * values. The conductivity members read or set one range setting. Each method calls Construct
 * first and then reads PureDataOffset, PureDataLength and ExpectedDataLength from cmd to slice
 * what comes back.
 */
using System;

namespace DiverPocket.BL
{
    public class LoggerImp12 : LoggerImp
    {
        public LoggerImp12(ILoggerConnection connection):base(connection)
        {
            typeID = 12;
            capacity = 16000;
        }

        public override ActualValueCollection DownloadActualData()
        {
            String loggerRawDataString1, loggerRawDataString2;
            string strCommand = "G32";
            this.cmd.Construct(strCommand);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out loggerRawDataString1);
            // Keeps only the pure data part of the reply; every field position used below counts
            // from the start of this slice, not from the raw reply.
            loggerRawDataString2 = loggerRawDataString1.Substring(this.cmd.PureDataOffset, this.cmd.PureDataLength);

            // The timestamp is always the last 20 characters, whatever the total length, and all
            // three values share this one time.
            string dateTimeString = loggerRawDataString2.Substring(loggerRawDataString2.Length - 20);
            DateTime loggerDateTime = Utility.GetDateTimeFromString(dateTimeString);

            ActualValueCollection actualValueCollection = new ActualValueCollection(3);

            // Fields are 10 characters each: characters 0–9, 10–19 and 20–29 of the slice feed
            // entries 0, 1 and 2 in that order.
            ParameterActualValue tempActualValue = ReadLoggerParameterActualData("I14", "V10", loggerRawDataString2.Substring(0, 10), loggerDateTime);
            //read the altitude and change the pressure from relative to absolute.
            String altitude = ReadAltitude();
            // The altitude reply must be at least 16 characters long: the first 10 hold a number
            // with a dot as the decimal separator and the next 6 hold a unit, both trimmed before
            // use. Only entry 0 is corrected this way.
            tempActualValue.ParameterValueUnit.Value = Utility.ConvertPressureFromRelativeToAbsolute(
                tempActualValue.ParameterValueUnit.Value,
                tempActualValue.ParameterValueUnit.ExportUnit,
                Convert.ToDouble(altitude.Substring(0, 10).Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter),
                altitude.Substring(10, 6).Trim() );

            actualValueCollection[0] = tempActualValue;
            actualValueCollection[1] = ReadLoggerParameterActualData("J14", "U10", loggerRawDataString2.Substring(10, 10), loggerDateTime);
            actualValueCollection[2] = ReadLoggerParameterActualData("i14", "v10", loggerRawDataString2.Substring(20, 10), loggerDateTime);

            return actualValueCollection;
        }

        /// <summary>
        /// Sending t10 with no data reads the setting; the untrimmed pure data of the reply is
        /// returned.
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
        /// Uses the same command as the read, now carrying the new range, and returns the pure data
        /// of the reply so the caller sees what the logger answered.
        /// </summary>
        public override string WriteConductivityRange(string conductivityRange)
        {
            cmd.Construct("t10", conductivityRange);
            string loggerData;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out loggerData);
            String strConductivityRange = loggerData.Substring(this.cmd.PureDataOffset, this.cmd.PureDataLength);
            return strConductivityRange;
        }

        /// <summary>
        /// The offset goes out as five uppercase hex digits, so 300 becomes 0012C, and values above
        /// 0xFFFFF give more digits. The raw reply bytes are handed back unsliced, and the method
        /// never returns false.
        /// </summary>
        public override bool ReadRowInCalibrationHistoryTable(out byte[] byteLoggerDataM40, int nOffset)
        {
            string strCommand = "M40", strOffset = nOffset.ToString("X5");
            this.cmd.Construct(strCommand, strOffset);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out byteLoggerDataM40);
            return true;
        }

        /// <summary>
        /// The command is % followed by the row and the column with no separator, so row 2 column 3
        /// gives %23. The cell is taken from characters 5 to 9 of the raw reply and trimmed.
        /// </summary>
        public override bool ReadCellInCalibrationReferenceTable(out string strCalibrationCell, int nRow, int nColumn)
        {
            string strCommand = "%" + nRow.ToString() + nColumn.ToString();
            this.cmd.Construct(strCommand);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strCalibrationCell);
            strCalibrationCell = strCalibrationCell.Substring(5, 5);
            strCalibrationCell = strCalibrationCell.Trim();
            return true;
        }

        /// <summary>
        /// The value is padded with spaces to at least 5 characters, and longer values are sent
        /// unchanged. The reply is not inspected.
        /// </summary>
        public override bool WriteCellInCalibrationReferenceTable(string strCalibrationCell, int nRow, int nColumn)
        {
            strCalibrationCell = strCalibrationCell.PadRight(5, ' ');
            string strCommand = "%" + nRow.ToString() + nColumn.ToString();
            this.cmd.Construct(strCommand, strCalibrationCell);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            return true;
        }

        /// <summary>
        /// The reply is written into the by-value parameter, so the caller never sees it, and the
        /// result is always true.
        /// </summary>
        public override bool StartCalibration(string strCalibrationStart)
        {
            string strCommand = "k10";
            this.cmd.Construct(strCommand, strCalibrationStart);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strCalibrationStart);
            return true;
        }

        /// <summary>
        /// Returns characters 5 to 14 of the raw reply, trimmed. The offset is fixed and not taken
        /// from cmd.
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

        /// <summary>
        /// Reads the same fixed 10-character window as ReadTemperature, starting at character 5 of
        /// the raw reply.
        /// </summary>
        public override bool ReadCalibrationValue(out string strCalibrationValue)
        {
            string strCommand = "y10";
            this.cmd.Construct(strCommand);
            string strDataLogger;
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out strDataLogger);
            strCalibrationValue = strDataLogger.Substring(5, 10);
            strCalibrationValue = strCalibrationValue.Trim();
            return true;
        }
    }
}
