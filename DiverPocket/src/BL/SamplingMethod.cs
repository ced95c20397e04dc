/*
 * Holds one sampling method's record and offers static helpers for the logger's sample-rate
 * strings. A rate string is a unit letter (T, S, M or H) followed by a two-digit value, and half
 * second is fixed as T50. The helpers split such strings into unit and value, build them back,
 * convert a rate to seconds and check a fast rate against a regular one. A new method has ten
 * empty clusters and an empty short name, and IsNew treats that empty short name as unsaved.
 */
using System;

namespace DiverPocket.BL
{
	internal class SamplingMethod
	{
		private const int NUMBEROFCLUSTERS = 10;
		private const string NEWSHORTNAME = "";
		private const int SECONDSFOR1HOUR = 3600;
		private const int SECONDSFOR1MINUTE = 60;
		/// <summary>
		/// Upper bound for the regular interval divided by the fast interval, checked in
		/// IsFastSampleRateRatioCompatible.
		/// </summary>
		private const double MAXFASTSAMPLERATERATIO = 65535;

		private string baseSampleRate;
		private string shortName;
		private string description;
		private string displayName;
		private SamplingMethodClusterCollection methodClusters;

		public SamplingMethod()
		{
			baseSampleRate = "";
			shortName = NEWSHORTNAME;
			description = "";
			displayName = "";
			methodClusters = new SamplingMethodClusterCollection(NUMBEROFCLUSTERS);
		}

		public bool IsNew()
		{
			if (shortName == NEWSHORTNAME)
			{
				return true;
			}

			return false;
		}

		public SamplingMethodClusterCollection MethodClusters
		{
			get
			{
				return methodClusters;
			}
			set
			{
				methodClusters = value;
			}
		}

		public string BaseSampleRate
		{
			get
			{
				return baseSampleRate;
			}
			set
			{
				baseSampleRate = value;
			}
		}

		public string ShortName
		{
			get
			{
				return shortName;
			}
			set
			{
				shortName = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}

		public string Description 
		{
			get
			{
				return description;
			}
			set 
			{
				description = value;
			}
		}
		
		/// <summary>
		/// Rejects empty and whitespace-only names.
		/// </summary>
		public static bool IsValidDisplayName(string strDisplayName)
		{
			if (strDisplayName.Trim() != "")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Maps the unit letter of a rate string; any other letter, including an empty string,
		/// falls back to Hour.
		/// </summary>
		public static LoggerSampleRateUnit GetSampleRateUnitEnum(string strSampleRateUnit)
		{
			LoggerSampleRateUnit enumSampleRateUnit;
			switch (strSampleRateUnit)
			{
				case "T":
					enumSampleRateUnit = LoggerSampleRateUnit.HalfSecond;
					break;
				case "S":
					enumSampleRateUnit = LoggerSampleRateUnit.Second;
					break;
				case "M":
					enumSampleRateUnit = LoggerSampleRateUnit.Minute;
					break;
				case "H":
					enumSampleRateUnit = LoggerSampleRateUnit.Hour;
					break;
				default:
					enumSampleRateUnit = LoggerSampleRateUnit.Hour;
					break;
			}

			return enumSampleRateUnit;
		}

		/// <summary>
		/// Gives the unit letter plus the value padded to at least two digits, so 5 minutes gives
		/// M05 and 120 seconds gives S120. Half second ignores the value and always yields T50. Any
		/// other value must parse as a base-10 integer.
		/// </summary>
		public static string GenerateSampleRateCommandString(string strLoggerRateValue, LoggerSampleRateUnit enumLoggerSampleRateUnit)
		{
			string retVal;
			switch (enumLoggerSampleRateUnit)
			{
				case LoggerSampleRateUnit.Hour:
					retVal = "H";
					break;
				case LoggerSampleRateUnit.Minute:
					retVal = "M";
					break;
				case LoggerSampleRateUnit.Second:
					retVal = "S";
					break;
				case LoggerSampleRateUnit.HalfSecond:
					retVal = "T";
					break;
				default:
					retVal = "H";
					break;
			}

			if (retVal == "T")
			{
				retVal = "T50"; // CTD half second is a static rate of T50
			}
			else 
			{
				retVal += (Convert.ToInt32(strLoggerRateValue, 10)).ToString("D2");
			}

			return retVal;
		}

		/// <summary>
		/// Splits a rate string of at least three characters, so M05 gives Minute and 05. For T50
		/// the value becomes empty, which IsValidSampleRate and ConvertSampleRateToSeconds treat as
		/// half second.
		/// </summary>
		public static void GetUnitAndValueFromSampleRate(string strSampleRate, ref LoggerSampleRateUnit enumSampleRateUnit, ref string strSampleRateValue)
		{
			enumSampleRateUnit = GetSampleRateUnitEnum(strSampleRate.Substring(0, 1));
			strSampleRateValue = strSampleRate.Substring(1, 2);

			if (enumSampleRateUnit == LoggerSampleRateUnit.HalfSecond)
			{
				strSampleRateValue = "";
			}
		}

		/// <summary>
		/// Gives a display unit and a number, so M05 gives the minute label and 5. Half second
		/// reports the seconds label with 0.5 in place of the 50 parsed from T50.
		/// </summary>
		public static void GetUnitAndValueFromSampleRate(string strSampleRate, ref string strSampleRateUnit, ref double nSampleRateValue)
		{
			LoggerSampleRateUnit enumSampleRateUnit = GetSampleRateUnitEnum(strSampleRate.Substring(0, 1));

			switch (enumSampleRateUnit)
			{
				case LoggerSampleRateUnit.Hour:
					strSampleRateUnit = AppStrings.appSampleRateUnitHour;
					break;
				case LoggerSampleRateUnit.Minute:
					strSampleRateUnit = AppStrings.appSampleRateUnitMinute;
					break;
				case LoggerSampleRateUnit.Second:
					strSampleRateUnit = AppStrings.appSampleRateUnitSecond;
					break;
				case LoggerSampleRateUnit.HalfSecond:
					strSampleRateUnit = AppStrings.appSampleRateUnitSecond;
					break;
				default:
					strSampleRateUnit = AppStrings.appSampleRateUnitSecond;
					break;
			}

			nSampleRateValue = Convert.ToDouble(strSampleRate.Substring(1, 2));
			if (enumSampleRateUnit == LoggerSampleRateUnit.HalfSecond)
			{
				nSampleRateValue = 0.5;
			}
		}

		/// <summary>
		/// Returns an empty string when the fast rate is acceptable; otherwise it returns the
		/// message for the first failed check, in the order diver support, range, fast below
		/// regular, then the ratio limit.
		/// </summary>
		public static string IsValidFastSampleRate(string strLoggerFastRateValue, LoggerSampleRateUnit enumLoggerFastRateUnit, string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
		{
			if (!LoggerController.GetInstance().DoesDiverSupportAveragingSampleMethod())
			{
				return AppStrings.appMsgDiverDoesNotSupportAveragingSampleMethod;
			}

			if (!IsValidSampleRate(strLoggerFastRateValue, enumLoggerFastRateUnit))
			{
				return AppStrings.appMsgFastSampleRateRange;
			}
			if (!IsFastSampleRateSmallerThenRegularSampleRate(strLoggerFastRateValue, enumLoggerFastRateUnit, strLoggerRateValue, enumLoggerRateUnit))
			{
				return AppStrings.appMsgFastSampleRateMustBeSmallerThenRegularSampleRate;
			}
			if (!IsFastSampleRateRatioCompatible(strLoggerFastRateValue, enumLoggerFastRateUnit, strLoggerRateValue, enumLoggerRateUnit))
			{
				return AppStrings.appMsgFastSampleRateRatioNotCompatible;
			}

			return "";
		}

		/// <summary>
		/// Returns the interval in seconds: 05 minutes gives 300 and 02 hours gives 7200. Half
		/// second gives 0.5 whatever the value, and an unknown unit gives -1. A non-empty value
		/// must parse as an integer.
		/// </summary>
		public static double ConvertSampleRateToSeconds(string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
		{
			double retVal;
			int sampleRateValue;

			if(strLoggerRateValue == "")
			{
				sampleRateValue = 1; // Half second does not have a rate, fix it to 1
			}
			else
			{
				sampleRateValue = Int32.Parse(strLoggerRateValue);
			}

			switch (enumLoggerRateUnit)
			{
				case LoggerSampleRateUnit.HalfSecond:
					retVal = 0.5;
					break;
				case LoggerSampleRateUnit.Second:
					retVal = sampleRateValue;
					break;
				case LoggerSampleRateUnit.Minute:
					retVal = sampleRateValue * SECONDSFOR1MINUTE;
					break;
				case LoggerSampleRateUnit.Hour:
					retVal = sampleRateValue * SECONDSFOR1HOUR;
					break;
				default:
					retVal = -1;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Compares intervals, so a fast rate passes only when its interval is strictly shorter. 30
		/// seconds against 1 minute passes (60 &gt; 30), while 60 seconds against 1 minute fails.
		/// </summary>
		private static bool IsFastSampleRateSmallerThenRegularSampleRate(string strLoggerFastRateValue, LoggerSampleRateUnit enumLoggerFastRateUnit, string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
		{
			bool retVal;
			double nRegularSampleRate = ConvertSampleRateToSeconds(strLoggerRateValue, enumLoggerRateUnit);
			double nFastSampleRate = ConvertSampleRateToSeconds(strLoggerFastRateValue, enumLoggerFastRateUnit);
			retVal = (nRegularSampleRate > nFastSampleRate);

			return retVal;
		}

		/// <summary>
		/// The regular interval may be at most 65535 fast intervals long. 1 hour over 1 second is
		/// 3600 and passes, while 99 hours over half a second is 712800 and fails.
		/// </summary>
		private static bool IsFastSampleRateRatioCompatible(string strLoggerFastRateValue, LoggerSampleRateUnit enumLoggerFastRateUnit, string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
		{
			bool retVal;
			double nRegularSampleRate = ConvertSampleRateToSeconds(strLoggerRateValue, enumLoggerRateUnit);
			double nFastSampleRate = ConvertSampleRateToSeconds(strLoggerFastRateValue, enumLoggerFastRateUnit);
			
			retVal = (nRegularSampleRate / nFastSampleRate <= MAXFASTSAMPLERATERATIO);

			return retVal;
		}

		/// <summary>
		/// Half second is valid only with an empty value. Other units need a non-blank string of
		/// numeric characters whose value is 1 to 99, so 00 and 100 both fail.
		/// </summary>
		public static bool IsValidSampleRate(string strLoggerRateValue, LoggerSampleRateUnit enumLoggerRateUnit)
		{
			string strSampleRateValue = strLoggerRateValue;
			if (enumLoggerRateUnit == LoggerSampleRateUnit.HalfSecond)
			{
				if (strSampleRateValue.Length > 0)
				{
					return false;
				}
			}
			else
			{
				if (strLoggerRateValue.Trim().Length <= 0)
				{
					return false;
				}

				for (int i = 0; i < strSampleRateValue.Length; i++)
				{
					if (!char.IsNumber(strSampleRateValue, i))
					{
						return false;
					}
				}

				int nSampleRateValue = Convert.ToInt32(strSampleRateValue);
				if (nSampleRateValue >= 1 && nSampleRateValue <= 99)
				{
					return true;
				}
				return false;
			}

			return true;
		}

	}
}
