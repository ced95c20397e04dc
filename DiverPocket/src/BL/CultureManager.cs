/*
 * Lazily builds one shared NumberFormatInfo whose currency decimal separator is a dot, for callers
 * that need number handling independent of the device culture.
 */
using System.Globalization;

namespace DiverPocket.BL
{
    public class CultureManager
    {
        private static NumberFormatInfo nfi;

        private CultureManager()
        {
        }

        public static NumberFormatInfo NumberFormatInfoWithDotAsDecimalDelimiter
        {   
            get
            {
                // Created on first read only, so every later caller gets this same instance.
                if (nfi == null)
                {
                    nfi = new NumberFormatInfo();
                    nfi.CurrencyDecimalSeparator = ".";
                }
                return nfi;
            }
        }

    }
}
