namespace DiverPocket.BL
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Reads the calibration history table of a CTD Diver. The table is read one 64-byte row at
    /// a time with M40; a row holds the date and time of a calibration as "yy/MM/dd HH:mm:ss"
    /// followed by its value in a 10-character field. The first row without a date ends the
    /// table.
    /// </summary>
    public class CalibrationHistoryController
    {
        #region Private constant fields
        /// <summary>
        /// The reply starts with the same 5-character header as the other calibration replies
        /// (see LoggerImp12.ReadCalibrationValue).
        /// </summary>
        private const int HEADERLENGTH = 5;
        /// <summary>
        /// M40 reads 0x40 bytes, so the next row starts 64 bytes further on.
        /// </summary>
        private const int ROWLENGTH = 64;
        private const int DATETIMELENGTH = 17;
        private const int VALUELENGTH = 10;
        private const string DATETIMEFORMAT = "yy/MM/dd HH:mm:ss";
        #endregion

        private static CalibrationHistoryController calibrationHistoryController;

        private LoggerController loggerController;

        protected CalibrationHistoryController()
        {
            loggerController = LoggerController.GetInstance();
        }

        /// <summary>
        /// Get the CalibrationHistoryController instance.
        /// </summary>
        /// <returns>The CalibrationHistoryController instance.</returns>
        public static CalibrationHistoryController GetInstance()
        {
            if (calibrationHistoryController == null)
            {
                calibrationHistoryController = new CalibrationHistoryController();
            }
            return calibrationHistoryController;
        }

        /// <summary>
        /// Adds one row per calibration in the Diver's history to dtHistory, which must have the
        /// columns Value (double) and DateAndTime (DateTime).
        /// </summary>
        /// <param name="dtHistory">The table to fill.</param>
        /// <returns>false if the Diver holds no history or its first row could not be read.</returns>
        public bool GetCalibrationHistory(DataTable dtHistory)
        {
            int nOffset = 0;
            byte[] byteRow;
            while (loggerController.ReadRowInCalibrationHistoryTable(out byteRow, nOffset) &&
                byteRow.Length >= HEADERLENGTH + DATETIMELENGTH + VALUELENGTH)
            {
                DateTime dtCalibration;
                string strDateTime = Encoding.ASCII.GetString(byteRow, HEADERLENGTH, DATETIMELENGTH);
                if (!DateTime.TryParseExact(strDateTime, DATETIMEFORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtCalibration))
                {
                    break;
                }
                string strValue = Encoding.ASCII.GetString(byteRow, HEADERLENGTH + DATETIMELENGTH, VALUELENGTH).Trim();

                DataRow dr = dtHistory.NewRow();
                dr["Value"] = Convert.ToDouble(strValue, CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter);
                dr["DateAndTime"] = dtCalibration;
                dtHistory.Rows.Add(dr);

                nOffset += ROWLENGTH;
            }
            return dtHistory.Rows.Count > 0;
        }
    }
}
