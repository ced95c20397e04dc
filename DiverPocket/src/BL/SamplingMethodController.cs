using System;
using System.Data;
using System.Globalization;
using Telnetia.Exceptions.BL;

namespace DiverPocket.BL
{
	// Summary:
	//     This class directs activities related to the designing of new sampling methods.
	//     It is responsible for performing edits/saves/checks etc. and can be used from
	//     the GUI layer to handle a number of different situations, such as fetching the
	//     matching predefined methods, user-defined methods, etc.

	internal class SamplingMethodController
	{
		/// <summary>
		/// Created on the first GetInstance call and reused after that, so every caller shares one
		/// temp method.
		/// </summary>
		private static SamplingMethodController methodController = null;
		private SamplingMethod currentMethod;
		/// <summary>
		/// SaveMethod writes whatever this field holds. SetTempMethodByShortName and
		/// SetTempMethodEmpty replace the object here rather than editing it.
		/// </summary>
		private SamplingMethod tempMethod;
		private SamplingMethodCollection samplingMethodCollection;

		// Summary:
		//     Constructor.

		protected SamplingMethodController()
		{
			currentMethod = new SamplingMethod ();
			tempMethod = new SamplingMethod ();
			samplingMethodCollection = SamplingMethodCollection.GetInstance ();
		}

		// Summary:
		//     Gets a single instance of the SamplingMethodController class.
		//
		// Returns:
		//     The SamplingMethodController instance.

		public static SamplingMethodController GetInstance ()
		{
			// Created only on the first call. Later calls return the same instance.
			if (methodController == null)
			{
				methodController = new SamplingMethodController ();
			}

			return (methodController);
		}

		// Summary:
		//     Gets the maximum number of samples allowed in a user defined sampling method.
		//
		// Returns:
		//     The maximum number of samples in a user defined sampling method.

		public int MaximumNumberOfSamplesForUserDefinedSamplingMethod
		{
			get { return SamplingMethodClusterCollection.MaximumNumberOfSamples; }
		}

		// Summary:
		//     Gets the current settings of the sampling method.
		//
		// Returns:
		//     The current sampling method settings.

		public SamplingMethod TempMethod
		{
			get { return tempMethod; }
		}

		// Summary:
		//     Given a sampling method list category, returns the sampling methods in that category.
		//
		// Parameters:
		//   methodCategory:
		//     The category of sampling methods whose names you want.
		//
		// Returns:
		//     A DataView containing the sampling methods.

		public DataView LoadMethodList (MethodListCategory methodCategory)
		{
			return (samplingMethodCollection.GetMethodListByCategory (methodCategory));
		}

		// Summary:
		//     Retrieve sampling method for the given short name.
		//
		// Parameters:
		//   strShortName:
		//     The sampling method short name.

		public void SetTempMethodByShortName (string strShortName)
		{
			// Replaces the temp method with the stored one, so edits made to the previous temp
			// method are no longer held here.
			tempMethod = samplingMethodCollection.GetSamplingMethod (strShortName);
		}

		// Summary:
		//     Determines if a method exists.
		//
		// Parameters:
		//   strMethodName:
		//     The sampling method name.
		//
		// Returns:
		//     True if the method exists or False, if it doesn't.

		public bool DoesMethodExist (string strMethodName)
		{
			// Only pumping-test names are checked against the user-defined methods. Any other name
			// is reported as existing without a lookup.
			if (IsPumpingTest (strMethodName))
			{
				return (samplingMethodCollection.DoesUserDefinedSamplingMethodExist(strMethodName));
			}

			return (true);
		}

		// Summary:
		//     Determines if the name of a sampling method indicates a pumping test.
		//
		// Parameters:
		//   strSampleMethod:
		//     The name of the sampling method.
		//
		// Returns:
		//     True if the name indicates a pumping test; otherwise False.

		public bool IsPumpingTest (string strSampleMethod)
		{
			return (SamplingMethodCollection.IsPumpingTest(strSampleMethod));
		}

		// Summary:
		//     Determines if a sampling method is an "average" type.
		//
		// Parameters:
		//   strSampleMethod:
		//     The name of the sampling method.
		//
		// Returns:
		//     True if it is an averaging type; otherwise False.

		public bool IsAveragingSampleMethod (string strSampleMethod)
		{
			return (SamplingMethodCollection.IsAveragingSampleMethod(strSampleMethod));
		}

		// Summary:
		//     Determines if a sampling method is event-based.
		//
		// Parameters:
		//   strSampleMethod:
		//     The name of the sampling method.
		//
		// Returns:
		//     True if it is an event-based sampling method; otherwise False.

		public bool IsEventBasedSampleMethod (string strSampleMethod)
		{
			return (SamplingMethodCollection.IsEventBase(strSampleMethod));
		}

		// Summary:
		//     Determines if the value specified is valid for the rate of event-based
		//     sampling for a given sampling method.
		//
		// Parameters:
		//   strLoggerMethod:
		//     The name of the sampling method.
		//
		//   strLoggerPercent:
		//     The sampling rate percentage.
		//
		// Returns:
		//     True if the percentage valid.

		public bool IsValidPercent (string strLoggerMethod, string strLoggerPercent)
		{
			//	Check if it is an event base sampling, if it is not, return true
			if (IsEventBase(strLoggerMethod) == false)
				return (true);

			// only one decimal separator is allowed

			string newStr =strLoggerPercent;

			int commaLocation = newStr.IndexOf (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			if (commaLocation != -1)
			{
				newStr = newStr.Remove (commaLocation,1);
				if (newStr.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)!= -1)
					return false;
			}
		
			//	no input data is entered
			if (newStr.Length == 0)
				return false;

			// make sure number string
			for(int i = 0; i < newStr.Length; i++){
				// A sign, space or any other non-digit fails here, so negative values never reach
				// the conversion.
				if (char.IsNumber(newStr, i) == false){
					return false;
				}
			}

			// Scaled by ten and truncated. "12.5" gives 125 and passes, "25" gives 250, "25.1"
			// gives 251 and fails, and "0.05" gives 0 and fails. The accepted range is therefore
			// 0.1 to 25.0. Extra decimals are dropped, so "12.59" counts as 125.
			double tmpLoggerValue = Convert.ToDouble(strLoggerPercent) * 10;
			int Value = (int)tmpLoggerValue;

			if (Value >=1 && Value <= 250)
				return true;
			else 
				return false;
		}

		public bool IsValidSamplingUnit (string strSampleRate ,bool CTD)
		{
			// Only the first character of strSampleRate selects the unit, so the string must not
			// be empty. The half-second unit is refused when CTD is true. Every other combination
			// passes.
			LoggerSampleRateUnit tmpEventBaseText = SamplingMethod.GetSampleRateUnitEnum(strSampleRate.Substring(0,1));
			if (tmpEventBaseText == LoggerSampleRateUnit.HalfSecond && CTD)
				return false;
			else return true;
		}

		// Summary:
		//     Retrives the sampling rate percentage for an event-based sampling method.
		//
		// Parameters:
		//   strSampleMethod:
		//     The sampling method.
		//
		// Returns:
		//     The sampling rate percentage for the given event-based method.

		public static string GetEventBasedPercent (string strSampleMethod)
		{
			// Reads the three characters after the first, so the short name needs at least four
			// characters. For example, "L125" gives 125 and then "12.5". The text is formatted
			// with the current culture.
			double dblTempConvertValue = Convert.ToInt32(strSampleMethod.Substring(1,3).Trim(),10);
			dblTempConvertValue /= 10.0;
			return (dblTempConvertValue.ToString());
		}

		// Summary:
		//     Gets the base of the shortname for event base saving
		//
		// Returns:
		//     short name in correct format

		public static string GetEventBaseShortName ()
		{
			// Has the same "L" plus three digits shape that CreateSampleMethodCommand produces.
			return ("L000");
		}

		// Summary:
		//     Retrieves the portion of an Averaging Sampling Method's short name that
		//     can never be changed based on user input.
		//
		// Returns:
		//     The portion of an Averaging Sampling Method's short name that is fixed.

		public static string GetAveragingShortName ()
		{
			return ("TXYY");
		}

		// Summary:
		//     Determines if a sampling method's name indicates an event based sampling method.
		//
		// Parameters:
		//   strSampleMethod:
		//     The name of the sampling method
		//
		// Returns:
		//     True if the sampling method name indicates an event based sampling method; otherwise False.

		public static bool IsEventBase (string strSampleMethod)
		{
			return(SamplingMethodCollection.IsEventBase (strSampleMethod));
		}

		// Summary:
		//     Formats a sampling method name for a logger.
		//
		// Parameters:
		//   strLoggerMethod:
		//     The sampling method's name.
		//
		//   strLoggerPercent:
		//     The event based sampling rate percentage.
		//
		// Returns:
		//     The formatted name of the sampling method.

		public static string CreateSampleMethodCommand(string strLoggerMethod, string strLoggerPercent)
		{
			string result = strLoggerMethod;

			// Names that are not event-based are returned unchanged, and strLoggerPercent is not
			// read.
			if (IsEventBase(strLoggerMethod))
			{
				// Same scaling as IsValidPercent: "12.5" becomes "L125" and "2" becomes "L020". D3
				// pads to three digits but does not shorten, so only values up to 99.9 fit the
				// four-character form that GetEventBasedPercent reads.
				double tmpLoggerValue = Convert.ToDouble(strLoggerPercent) * 10;
				int Value = (int)tmpLoggerValue;
				result = "L" + Value.ToString("D3");			
			}

			return(result);
		}

		// Summary:
		//     Sets the temporary sampling method to empty.

		public void SetTempMethodEmpty ()
		{
			tempMethod = new SamplingMethod ();
		}

		// Summary:
		//     Determines if each cluster in the given cluster collection is valid.
		//
		// Parameters:
		//   samplingMethodClusterCollection:
		//     The cluster collection to check.
		//
		// Returns:
		//     True if the cluster collection is valid overall; otherwise False.

		public bool IsValidClustersEveryRow (SamplingMethodClusterCollection samplingMethodClusterCollection)
		{
			return (samplingMethodClusterCollection.IsValidClustersEveryRow());
		}

		// Summary:
		//     Determines if each cluster in the given cluster collection is valid.
		//
		// Parameters:
		//   samplingMethodClusterCollection:
		//     The cluster collection to check.
		//
		// Returns:
		//     True if the cluster is valid; otherwise False.

		public bool IsValidClustersAllRows (SamplingMethodClusterCollection samplingMethodClusterCollection)
		{
			return (samplingMethodClusterCollection.IsValidClustersAllRows());
		}
		
		// Summary:
		//     Determines if the summary information for the given cluster information is valid.
		//
		// Parameters:
		//   samplingMethodClusterCollection:
		//     The cluster collection to check.
		//
		// Returns:
		//     True if the summary information of the clusters are within the bounds; otherwise False.		

		public bool IsValidClustersSummary (SamplingMethodClusterCollection samplingMethodClusterCollection)
		{
			return (samplingMethodClusterCollection.IsValidClustersSummary ());
		}

		// Summary:
		//     Determines if the sampling rate for a given rate value and sampling rate unit is valid.
		//
		// Parameters:
		//   strLoggerRateValue:
		//     The rate value.
		//
		//   enumSampleRateUnit:
		//     The sampling rate unit.
		//
		// Returns:
		//     True if the sampling rate is valid; otherwise False.

		public bool IsValidSampleRate (string strLoggerRateValue,  LoggerSampleRateUnit enumSampleRateUnit)
		{
			return (SamplingMethod.IsValidSampleRate(strLoggerRateValue, enumSampleRateUnit));
		}

		// Summary:
		//     Determines if the given display name is valid.
		//
		// Parameters:
		//   strDisplayName:
		//     The display name.
		//
		// Returns:
		//     True if the display name is valid; otherwise False.

		public bool IsValidDisplayName (string strDisplayName)
		{

			return (SamplingMethod.IsValidDisplayName(strDisplayName));
		}

		// Summary:
		//     Save a new sampling method to the data source.
		//
		// Parameters:
		//   newSamplingMethod:
		//     The sampling method to be saved.

		public void SaveNewMethod (SamplingMethod newSamplingMethod)
		{
			 samplingMethodCollection.SaveNewSamplingMethod (newSamplingMethod);
		}

		// Summary:
		//     Save an existing sampling method to the data source.
		//
		// Parameters:
		//   existingSamplingMethod:
		//     The sampling method to be saved.

		public void SaveExistingMethod (SamplingMethod existingSamplingMethod)
		{
			samplingMethodCollection.SaveExistingSamplingMethod(existingSamplingMethod);
		}

		// Summary:
		//     Save the temporary sampling method.

		public void SaveMethod()
		{
			// A new method gets its short name from the collection at save time. If the collection
			// offers an empty name, nothing is saved and no error is raised.
			if (tempMethod.IsNew ()) 
			{
                if (samplingMethodCollection.NewShortName != "") 
                {
					tempMethod.ShortName = samplingMethodCollection.NewShortName;
					SaveNewMethod (tempMethod);
				}
			}

			else
			{
				SaveExistingMethod (tempMethod);
			}
		}

		// Summary:
		//     Delete a sampling method from the data soruce.
		//
		// Parameters:
		//   strShortName:
		//     The short name of the sampling method to be deleted.

		public bool DeleteSamplingMethod (string strShortName)
		{
			return (samplingMethodCollection.DeleteSamplingMethod (strShortName));
	    }
		
		// Summary:
		//     Determines if more user defined sampling methods can be created.
		//
		// Returns:
		//     True if more user defined sampling methods are allowed; otherwise False.

		public bool CanCreateNewMethod()
		{
			return (samplingMethodCollection.CanCreateNewMethod ());
		}
	}
}
