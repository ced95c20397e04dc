/*
 * Type 13 logger with a single actual value, read through the base helper with the Flowman
 * parameter type rather than from a G command reply. Both altitude members skip the logger and
 * return 16 spaces, and WriteAltitude ignores its argument.
 */
namespace DiverPocket.BL
{
    public class LoggerImp13 : LoggerImp
    {
        public LoggerImp13(ILoggerConnection connection):base(connection)
        {
            typeID = 13;
            capacity = 32000;
        }

        public override ActualValueCollection DownloadActualData()
        {
            ActualValueCollection actualValueCollection = new ActualValueCollection(1);
            actualValueCollection[0] = ReadLoggerParameterActualData("I14", "V10", ParameterType.Flowman);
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
    }
}
