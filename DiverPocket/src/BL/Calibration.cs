/*
 * Maps each of four calibration solutions to a fixed text string and a column id, and supplies
 * constant row ids, one for writing and one for reading; none of the methods keeps state.
 */
namespace DiverPocket.BL
{
    class Calibration
    {
        public static string GetStartString(CalibrationSolution calibrationSolution)
        {
            // Stays empty when the value matches none of the four cases, so any other solution
            // value yields an empty string.
            string sCal = "";

            switch (calibrationSolution)
            {
                case CalibrationSolution.Solution1Point413:
                    // The digit before "+T" in each string matches the column id GetColumnID
                    // returns for the same solution, for example 2 for Solution1Point413.
                    sCal = "1.413     2+T   ";
                    break;
                case CalibrationSolution.Solution5Point000:
                    sCal = "5.000     3+T   ";
                    break;
                case CalibrationSolution.Solution12Point88:
                    sCal = "12.88     4+T   ";
                    break;
                case CalibrationSolution.Solution80Point00:
                    sCal = "80.00     5+T   ";
                    break;
            }

            return sCal;
        }

        /// <summary>
        /// Writing always uses row 2, whatever the solution; reading uses row 1.
        /// </summary>
        public static int GetRowID4Writting()
        {
            return 2;
        }

        public static int GetRowID4Reading()
        {
            return 1;
        }

        public static int GetColumnID(CalibrationSolution calibrationSolution)
        {
            int columnId = 0;
            switch (calibrationSolution)
            {
                case CalibrationSolution.Solution1Point413:
                    columnId = 2;
                    break;
                case CalibrationSolution.Solution5Point000:
                    columnId = 3;
                    break;
                case CalibrationSolution.Solution12Point88:
                    columnId = 4;
                    break;
                case CalibrationSolution.Solution80Point00:
                    columnId = 5;
                    break;
                // Any other value yields 0, which no listed solution uses.
                default:
                    columnId = 0;
                    break;
            }

            return columnId;
        }
    }
}
