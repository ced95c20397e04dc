/*
 * Type 15 logger whose G28 download, low-battery flag and blank altitude replies follow the same
 * layout as type 14, plus reading and writing of a cluster byte block and a display name through
 * the M20 command. Each write sends its data after a prefix ending in a colon, then compares the
 * echoed pure data with what it sent and returns that result. Each read sends the same prefix
 * without the colon and copies the pure data out. Display names travel as one byte per character,
 * space-padded to the command's pure data length.
 */
using System;

namespace DiverPocket.BL
{
    public class LoggerImp15 : LoggerImp
    {
        public LoggerImp15(ILoggerConnection connection):base(connection)
        {
            typeID = 15;
            capacity = 48000;
        }

        /// <summary>
        /// True when character 4 of the pure data is a minus sign; the pure data must hold at least
        /// 5 characters.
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

            // Two 10-character values, at characters 0–9 and 10–19, share the timestamp taken from
            // the last 20 characters.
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
            // The cluster bytes follow the prefix, and success means the reply's pure data equals
            // byteValues as judged by Utility.CompareArray.
            cmd.Construct(strCommand, strData, byteValues);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            byte[] byteResponseData = new byte[cmd.PureDataLength];
            // The response buffer is sized from cmd.PureDataLength as set by the Construct call
            // above, not from the length of byteValues.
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

            // Hands back the pure data bytes as received; the method never returns false.
            byteClusters = new byte[cmd.PureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteClusters, 0, cmd.PureDataLength);

            return true;
        }

        public override bool WriteNewSamplingMethodDisplayName(string strDisplayName)
        {
            string strCommand = "M20";
            String strData = "3DC00:";

            // The command fixes the name length: longer names are cut and shorter ones padded with
            // spaces, so with a limit of 8 the name Well is sent as Well followed by four spaces.
            int nPureDataLength = LoggerCommand.GetPureDataLength(strCommand);
            if (strDisplayName.Length > nPureDataLength)
                strDisplayName = strDisplayName.Substring(0, nPureDataLength);

            strDisplayName = strDisplayName.PadRight(nPureDataLength, ' ');
            
            byte[] byteData = new byte[nPureDataLength];
            for (int nIndex = 0; nIndex < nPureDataLength; nIndex++)
            {
                // Convert.ToByte on a char throws OverflowException for codes above 255, so names
                // must stay within that range.
                byteData[nIndex] = Convert.ToByte(strDisplayName[nIndex]);
            }

            cmd.Construct(strCommand, strData, byteData);

            byte[] logeData;
            conn.SendAndReceive(cmd.ConstructedCommand, cmd.PureDataOffset, cmd.ExpectedDataLength, out logeData);

            byte[] byteResponseData = new byte[nPureDataLength];
            Array.Copy(logeData, cmd.PureDataOffset, byteResponseData, 0, cmd.PureDataLength);

            // True only when the logger echoes back exactly the padded bytes that were sent.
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
                // Each byte becomes the char with the same code. Padding spaces are kept, so the
                // name comes back at full length.
                strDisplayName += Convert.ToChar(logeData[cmd.PureDataOffset + nIndex]);
            }

            return true;
        }

    }
}
