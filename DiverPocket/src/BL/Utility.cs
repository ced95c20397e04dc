using System;
using System.Globalization;
using Telnetia.Ms.Units.UnitConverter;

namespace DiverPocket
{
	/// <summary>
	/// Helpers shared by the logger code: the two date/time layouts the Diver uses, the pressure
	/// correction for Divers that log relative pressure, and checks of entered text.
	/// </summary>
	public partial class Utility
	{
		/// <summary>
		/// Standard atmosphere at sea level, in pascal.
		/// </summary>
		private const double SEALEVELPRESSUREINPASCAL = 101325.0;
		private const string PASCAL = "Pa";

		/// <summary>
		/// Parses the Diver clock layout "yy/MM/dd HH:mm:ss" (the D11 reply, and the time stamp of
		/// the actual values), after trimming; characters after the seconds are not read. The year
		/// is 2000 + yy. Throws FormatException or ArgumentOutOfRangeException for anything else.
		/// </summary>
		public static DateTime GetDateTimeFromString(string strDateTime)
		{
			string strTrimmed = strDateTime.Trim();
			int nYear = Convert.ToInt32(strTrimmed.Substring(0, 2), 10);
			int nMonth = Convert.ToInt32(strTrimmed.Substring(3, 2), 10);
			int nDay = Convert.ToInt32(strTrimmed.Substring(6, 2), 10);
			int nHour = Convert.ToInt32(strTrimmed.Substring(9, 2), 10);
			int nMinute = Convert.ToInt32(strTrimmed.Substring(12, 2), 10);
			int nSecond = Convert.ToInt32(strTrimmed.Substring(15, 2), 10);
			return new DateTime(2000 + nYear, nMonth, nDay, nHour, nMinute, nSecond);
		}

		/// <summary>
		/// Parses the reversed layout "ss:mm:HH dd/MM/yy" of the start and end times in the Diver's
		/// data header (the layout the MON export writes back). The year is 2000 + yy. Throws
		/// FormatException or ArgumentOutOfRangeException for anything else.
		/// </summary>
		public static DateTime GetDateTimeFromStringReverse(string strDateTime)
		{
			string strTrimmed = strDateTime.Trim();
			int nSecond = Convert.ToInt32(strTrimmed.Substring(0, 2), 10);
			int nMinute = Convert.ToInt32(strTrimmed.Substring(3, 2), 10);
			int nHour = Convert.ToInt32(strTrimmed.Substring(6, 2), 10);
			int nDay = Convert.ToInt32(strTrimmed.Substring(9, 2), 10);
			int nMonth = Convert.ToInt32(strTrimmed.Substring(12, 2), 10);
			int nYear = Convert.ToInt32(strTrimmed.Substring(15, 2), 10);
			return new DateTime(2000 + nYear, nMonth, nDay, nHour, nMinute, nSecond);
		}

		/// <summary>
		/// Divers with an altitude setting log pressure relative to the standard atmosphere at that
		/// altitude. This adds that atmosphere back: the barometric formula of the standard
		/// atmosphere, p = 101325 Pa * (1 - 2.25577e-5 * h)^5.25588 with h in metres, converted to
		/// the unit of the pressure. An altitude of 0 counts as sea level whatever its unit (types
		/// without altitude leave the unit blank).
		/// </summary>
		public static double ConvertPressureFromRelativeToAbsolute(double nRelativePressure, string strPressureUnit,
			double nAltitude, string strAltitudeUnit)
		{
			double nAltitudeInMeter = 0.0;
			if (nAltitude != 0.0)
			{
				nAltitudeInMeter = Length.Convert(nAltitude, strAltitudeUnit, Length.Meter);
			}
			double nAtmosphereInPascal = SEALEVELPRESSUREINPASCAL * Math.Pow(1.0 - 2.25577e-5 * nAltitudeInMeter, 5.25588);
			return nRelativePressure + Pressure.Convert(nAtmosphereInPascal, PASCAL, strPressureUnit);
		}

		/// <summary>
		/// True when both arrays have the same length and the same bytes.
		/// </summary>
		public static bool CompareArray(byte[] byteFirst, byte[] byteSecond)
		{
			if (byteFirst.Length != byteSecond.Length)
			{
				return false;
			}
			for (int i = 0; i < byteFirst.Length; i++)
			{
				if (byteFirst[i] != byteSecond[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when the text is a whole number that fits an int (sign and surrounding blanks
		/// allowed), as Convert.ToInt32 reads it afterwards.
		/// </summary>
		public static bool IsInteger(string strValue)
		{
			int nValue;
			return int.TryParse(strValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out nValue);
		}

		/// <summary>
		/// True when nMinimum &lt;= nValue &lt;= nMaximum.
		/// </summary>
		public static bool IsInRange(int nValue, int nMinimum, int nMaximum)
		{
			return nValue >= nMinimum && nValue <= nMaximum;
		}

		/// <summary>
		/// True when the text is a number in the current culture, as Convert.ToDouble reads it
		/// afterwards (decimal separator and thousands separators of that culture).
		/// </summary>
		public static bool IsDecimal(string strValue)
		{
			double nValue;
			return double.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands,
				CultureInfo.CurrentCulture, out nValue);
		}
	}
}
