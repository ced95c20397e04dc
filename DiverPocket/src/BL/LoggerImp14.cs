/*
 * Type 14 logger whose actual data come from one G28 reply holding two 10-character values and a
 * trailing 20-character timestamp. The low-battery check reads a single flag character from the
 * logger, while both altitude members return 16 spaces without contacting it.
 */
using System;

namespace DiverPocket.BL
{
    public class LoggerImp14 : LoggerImp
    {
        public LoggerImp14(ILoggerConnection connection) : base(connection)
        {
            typeID = 14;
            capacity = 24000;
        }

        /// <summary>
        /// Reports low voltage when character 4 of the pure data is a minus sign; any other
        /// character, a space included, gives false. The pure data must be at least 5 characters
        /// long.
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
            string strCommand = "G28";
            this.cmd.Construct(strCommand);
            this.conn.SendAndReceive(this.cmd.ConstructedCommand, this.cmd.PureDataOffset, this.cmd.ExpectedDataLength, out loggerRawDataString1);
            loggerRawDataString2 = loggerRawDataString1.Substring(this.cmd.PureDataOffset, this.cmd.PureDataLength);

            // Characters 0–9 and 10–19 of the pure data hold the two values, and the timestamp
            // taken from the last 20 characters applies to both.
            string dateTimeString = loggerRawDataString2.Substring(loggerRawDataString2.Length - 20);
            DateTime loggerDateTime = Utility.GetDateTimeFromString(dateTimeString);

            ActualValueCollection actualValueCollection = new ActualValueCollection(2);

            ParameterActualValue tempActualValue = ReadLoggerParameterActualData("I14", "V10", loggerRawDataString2.Substring(0, 10), loggerDateTime);

            actualValueCollection[0] = tempActualValue;
            actualValueCollection[1] = ReadLoggerParameterActualData("i14", "v10", loggerRawDataString2.Substring(10, 10), loggerDateTime);

            return actualValueCollection;
        }

        /// <summary>
        /// Returns a blank 16-character string, so callers that cut a 10-character number and a
        /// 6-character unit still find the positions they expect.
        /// </summary>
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
    }
}
