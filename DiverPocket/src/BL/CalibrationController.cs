namespace DiverPocket.BL
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    /// <summary>
    /// Calibrates the conductivity sensor of a 12CTD or 17CTD Diver against reference solutions.
    /// InitCalibration reads the reference row of the Diver's calibration reference table,
    /// Calibrate measures one solution until the readings settle, and WriteResult writes the
    /// settled values into the result row. A rejected step raises Calibrating with its reason;
    /// the readings of a step are reported through Processing.
    /// </summary>
    public class CalibrationController
    {
        #region Private constant fields
        /// <summary>
        /// The reference solutions are specified at 25 degrees Celsius; the Diver's temperature
        /// compensation ("+T" in the start string) is trusted within 10 degrees of that.
        /// </summary>
        private const double MINTEMPERATURE = 15.0;
        private const double MAXTEMPERATURE = 35.0;
        /// <summary>
        /// At most 20 readings, one a second, are taken for one solution.
        /// </summary>
        private const int MAXREADINGS = 20;
        private const int READINGINTERVAL = 1000;
        /// <summary>
        /// The measurement is stable when the last 3 readings lie within 0.5% of the last one.
        /// </summary>
        private const int STABLEREADINGS = 3;
        private const double STABLETOLERANCE = 0.005;
        /// <summary>
        /// A settled value more than 30% away from the reference value of its column comes from
        /// another solution; neighbouring solutions differ by a factor of 2.5 or more.
        /// </summary>
        private const double SOLUTIONTOLERANCE = 0.3;
        #endregion

        #region Private fields
        private static CalibrationController calibrationController;

        private LoggerController loggerController;
        /// <summary>
        /// The cells of the reference row, read by InitCalibration, by solution.
        /// </summary>
        private Dictionary<CalibrationSolution, string> referenceValues;
        /// <summary>
        /// The settled values of the solutions calibrated since InitCalibration, as they are
        /// written into the result row.
        /// </summary>
        private Dictionary<CalibrationSolution, string> results;
        #endregion

        #region Public events
        /// <summary>
        /// Raised when a calibration step is rejected.
        /// </summary>
        public event CalibrationEventHandler Calibrating;
        /// <summary>
        /// Raised after each reading of a calibration step.
        /// </summary>
        public event CalibrationProcessEventHandler Processing;
        #endregion

        protected CalibrationController()
        {
            loggerController = LoggerController.GetInstance();
            referenceValues = new Dictionary<CalibrationSolution, string>();
            results = new Dictionary<CalibrationSolution, string>();
        }

        /// <summary>
        /// Get the CalibrationController instance.
        /// </summary>
        /// <returns>The CalibrationController instance.</returns>
        public static CalibrationController GetInstance()
        {
            if (calibrationController == null)
            {
                calibrationController = new CalibrationController();
            }
            return calibrationController;
        }

        /// <summary>
        /// Only 12CTD and 17CTD Divers can be calibrated. The type is the one of the last settings
        /// read from the Diver.
        /// </summary>
        /// <returns>true if the connected Diver is a 12CTD or a 17CTD.</returns>
        public bool Is12CTDDiverOr17CTD()
        {
            return loggerController.Is12CTDDiver() || loggerController.Is17CTDDiver();
        }

        /// <summary>
        /// Starts a new calibration: forgets the values of an earlier one and reads the reference
        /// row of every solution's column.
        /// </summary>
        /// <returns>false if a reference cell could not be read.</returns>
        public bool InitCalibration()
        {
            referenceValues.Clear();
            results.Clear();

            foreach (CalibrationSolution solution in Enum.GetValues(typeof(CalibrationSolution)))
            {
                string strCell;
                if (!loggerController.ReadCellInCalibrationReferenceTable(out strCell, Calibration.GetRowID4Reading(), Calibration.GetColumnID(solution)))
                {
                    return false;
                }
                referenceValues[solution] = strCell;
            }
            return true;
        }

        /// <summary>
        /// Measures one solution: checks the temperature, starts the calibration with the
        /// solution's start string and reads the calibration value once a second until the last
        /// readings agree. The settled value must lie near the reference value of the solution's
        /// column, unless that cell is empty. It is kept for WriteResult.
        /// </summary>
        /// <param name="calibrationSolution">The solution the Diver is immersed in.</param>
        /// <returns>false if the step is rejected (Calibrating is raised) or the Diver did not
        /// answer.</returns>
        public bool Calibrate(CalibrationSolution calibrationSolution)
        {
            NumberFormatInfo dot = CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter;

            string strTemperature;
            if (!loggerController.ReadTemperature(out strTemperature))
            {
                return false;
            }
            double dTemperature = Convert.ToDouble(strTemperature, dot);
            if (dTemperature < MINTEMPERATURE || dTemperature > MAXTEMPERATURE)
            {
                OnCalibrating(CalibrationEventArgs.CalibrationError.TemperatureOutOfRange);
                return false;
            }

            if (!loggerController.StartCalibration(Calibration.GetStartString(calibrationSolution)))
            {
                return false;
            }

            ProcessEventArgs e = new ProcessEventArgs();
            double[] readings = new double[MAXREADINGS];
            int nReadings = 0;
            bool bStable = false;
            while (!bStable && nReadings < MAXREADINGS)
            {
                Thread.Sleep(READINGINTERVAL);
                string strValue;
                if (!loggerController.ReadCalibrationValue(out strValue))
                {
                    return false;
                }
                readings[nReadings] = Convert.ToDouble(strValue, dot);
                nReadings++;
                bStable = IsStable(readings, nReadings);

                // A settled measurement fills the bar; otherwise it shows the share of the
                // readings used so far.
                e.Percent = bStable ? 100 : nReadings * 100 / MAXREADINGS;
                OnProcessing(e);
            }

            if (!bStable)
            {
                OnCalibrating(CalibrationEventArgs.CalibrationError.MeasurementNotStable);
                return false;
            }

            double dValue = readings[nReadings - 1];
            double dReference;
            if (double.TryParse(referenceValues[calibrationSolution], NumberStyles.Float, dot, out dReference) &&
                Math.Abs(dValue - dReference) > dReference * SOLUTIONTOLERANCE)
            {
                OnCalibrating(CalibrationEventArgs.CalibrationError.WrongSolution);
                return false;
            }

            results[calibrationSolution] = FormatCell(dValue);
            return true;
        }

        /// <summary>
        /// Writes the settled value of every solution calibrated since InitCalibration into its
        /// column of the result row.
        /// </summary>
        /// <returns>false if a cell could not be written.</returns>
        public bool WriteResult()
        {
            foreach (KeyValuePair<CalibrationSolution, string> result in results)
            {
                if (!loggerController.WriteCellInCalibrationReferenceTable(result.Value, Calibration.GetRowID4Writting(), Calibration.GetColumnID(result.Key)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when at least STABLEREADINGS readings were taken and the last STABLEREADINGS of
        /// them lie within STABLETOLERANCE of the last one.
        /// </summary>
        private static bool IsStable(double[] readings, int nReadings)
        {
            if (nReadings < STABLEREADINGS)
            {
                return false;
            }
            double dLast = readings[nReadings - 1];
            for (int i = nReadings - STABLEREADINGS; i < nReadings; i++)
            {
                if (Math.Abs(readings[i] - dLast) > Math.Abs(dLast) * STABLETOLERANCE)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A reference cell holds five characters, so the value keeps four digits: 1.409 gives
        /// "1.409", 12.912 gives "12.91" and 80.004 gives "80.00".
        /// </summary>
        private static string FormatCell(double dValue)
        {
            string strFormat;
            if (dValue < 10)
            {
                strFormat = "0.000";
            }
            else if (dValue < 100)
            {
                strFormat = "0.00";
            }
            else
            {
                strFormat = "0.0";
            }
            return dValue.ToString(strFormat, CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter);
        }

        private void OnCalibrating(CalibrationEventArgs.CalibrationError reason)
        {
            if (Calibrating != null)
            {
                Calibrating(this, new CalibrationEventArgs(reason));
            }
        }

        private void OnProcessing(ProcessEventArgs e)
        {
            if (Processing != null)
            {
                Processing(this, e);
            }
        }
    }
}
