/*
 * Type 16 logger with the G28 two-value download, a one-character low-battery flag, blank
 * 16-character altitude replies and M20 access to a cluster byte block and a display name. Writes
 * put their payload after a colon-terminated prefix and return whether the logger's echoed pure
 * data matches the payload. Reads send the same prefix without the colon and return the pure data.
 * Every exchange builds its command in cmd first and then takes offsets and lengths from cmd.
 */
using System;

namespace DiverPocket.BL
{
    public class LoggerImp16 : LoggerImp
    {

        public LoggerImp16(ILoggerConnection connection)
            : base(connection)
        {
            typeID = 16;
            capacity = 48000;
        }

        /// <summary>
        /// A minus sign at character 4 of the pure data means low voltage, and anything else means
        /// not low; the slice must be at least 5 characters long.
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

            // The last 20 characters are the timestamp, and characters 0–9 and 10–19 are the two
            // values stamped with it.
            string dateTimeString = loggerRawDataString2.Substring(loggerRawDataString2.Length - 20);
            DateTime loggerDateTime = Utility.GetDateTimeFromString(dateTimeString);

            ActualValueCollection actualValueCollection = new ActualValueCollection(2);

            ParameterActualValue tempActualValue = ReadLoggerParameterActualData("I14", "V10", loggerRawDataString2.Substring(0, 10), loggerDateTime);

            actualValueCollection[0] = tempActualValue;
            actualValueCollection[1] = ReadLoggerParameterActualData("i14", "v10", loggerRawDataString2.Substring(10, 10), loggerDateTime);

            return actualValueCollection;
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
            String strData = "3DE00:";
            // Sends the cluster bytes after the prefix and succeeds only if the returned pure data
            // matches them byte for byte.
            cmd.Construct(strCommand, strData, byteValues);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            byte[] byteResponseData = new byte[cmd.PureDataLength];
            // Copies cmd.PureDataLength bytes from the reply, a length that comes from the command
            // and not from the size of byteValues.
            Array.Copy(logeData, cmd.PureDataOffset, byteResponseData, 0, cmd.PureDataLength);

            return Utility.CompareArray(byteResponseData, byteValues);
        }

        public override bool ReadNewSamplingMethodClusters(out byte[] byteClusters)
        {
            string strCommand = "M20";
            String strData = "3DE00";
            cmd.Construct(strCommand, strData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            // The pure data bytes are returned as received, and the result is always true.
            byteClusters = new byte[cmd.PureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteClusters, 0, cmd.PureDataLength);

            return true;
        }

        public override bool WriteNewSamplingMethodDisplayName(string strDisplayName)
        {
            string strCommand = "M20";
            String strData = "3DC00:";

            // Names longer than the command's pure data length are cut to it, and shorter ones are
            // filled with trailing spaces, so every write sends the same number of bytes.
            int nPureDataLength = LoggerCommand.GetPureDataLength(strCommand);
            if (strDisplayName.Length > nPureDataLength)
                strDisplayName = strDisplayName.Substring(0, nPureDataLength);

            strDisplayName = strDisplayName.PadRight(nPureDataLength, ' ');

            byte[] byteData = new byte[nPureDataLength];
            for (int nIndex = 0; nIndex < nPureDataLength; nIndex++)
            {
                // Convert.ToByte(char) throws OverflowException for any character whose code is
                // above 255.
                byteData[nIndex] = Convert.ToByte(strDisplayName[nIndex]);
            }

            cmd.Construct(strCommand, strData, byteData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            byte[] byteResponseData = new byte[nPureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteResponseData, 0, cmd.PureDataLength);

            // Succeeds only when the echo equals the padded name bytes, trailing spaces included.
            return Utility.CompareArray(byteResponseData, byteData);
        }

        public override bool ReadNewSamplingMethodDisplayName(out string strDisplayName)
        {
            string strCommand = "M20";
            String strData = "3DC00";
            cmd.Construct(strCommand, strData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            strDisplayName = "";

            for (int nIndex = 0; nIndex < cmd.PureDataLength; nIndex++)
            {
                // Bytes map straight to chars of the same code, and trailing spaces are not
                // trimmed.
                strDisplayName += Convert.ToChar(logeData[cmd.PureDataOffset + nIndex]);
            }

            return true;
        }
    }
}
