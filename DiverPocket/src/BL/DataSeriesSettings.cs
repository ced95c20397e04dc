/*
 * Stores the metadata of one sampled series and turns its encoded sample interval into the times
 * of successive samples. SetSampleRate parses the interval text into a number and a unit letter
 * whenever the rate is set through the constructor or the SampleRate setter. AddTime then moves a
 * time by whole intervals. GetNextTime keeps a cursor in tempTime together with the firstRead
 * flag, so its calls must come in sample order. The TypeId pair checks and rewrites a
 * two-character field at offset 13 of the serial information text.
 */
using System;
using System.Resources;
using System.Windows.Forms;


namespace DiverPocket.BL
{
	public class DataSeriesSettings
	{
		private DateTime startTime;
		private DateTime endTime;
		private DateTime downloadTime;
		
		private int sampleRateValue;
		private string sampleRateUnit;		

		private string sampleMode;
		private string sampleRate;
		private string location;
		private string serialInformation;
		private string instrumentNumber;

		private int numberOfLoggerParameters;
		
		private bool showIn3D;
		private bool showLegend;

		private bool firstRead; // indicate whether it's the first time sampling the data

		private DateTime tempTime; // time stored in last sampling

		/// <summary>
		/// Leaves sampleRateValue at 0 and sampleRateUnit null, so AddTime returns its input
		/// unchanged until SampleRate is set.
		/// </summary>
		public DataSeriesSettings()
		{
			firstRead = true;
		}

		public DataSeriesSettings(DateTime dtStartTime,
								  DateTime dtEndTime,
								  string strSampleRate,
								  string strSampleMode,
								  string strLocation,
								  string strSerialInformation,
								  string strInstrumentNumber,
								  int nNumberOfLoggerParameters)
		{
			// The download time is taken from the local clock when this constructor runs, not from
			// the arguments.
			downloadTime = DateTime.Now;
			startTime = dtStartTime;
			endTime = dtEndTime;
			sampleMode = strSampleMode;
			sampleRate = strSampleRate;
			SetSampleRate(strSampleRate);
			location = strLocation;
			serialInformation = strSerialInformation;
			instrumentNumber = strInstrumentNumber;
			numberOfLoggerParameters = nNumberOfLoggerParameters;
			tempTime = startTime;
			firstRead = true;
		}

		public bool CopyValueFrom(DataSeriesSettings dataSeriesSettings)
		{
			if(dataSeriesSettings == null)
			{
				return false;
			}

			this.startTime = dataSeriesSettings.startTime;
			this.endTime = dataSeriesSettings.endTime;
			this.downloadTime = dataSeriesSettings.downloadTime;
			this.sampleRateValue = dataSeriesSettings.sampleRateValue;
			this.sampleRateUnit = dataSeriesSettings.sampleRateUnit;
			this.sampleMode = dataSeriesSettings.sampleMode;
			this.sampleRate = dataSeriesSettings.sampleRate;
			this.location = dataSeriesSettings.location;
			this.serialInformation = dataSeriesSettings.serialInformation;
			this.instrumentNumber = dataSeriesSettings.instrumentNumber;
			this.numberOfLoggerParameters = dataSeriesSettings.numberOfLoggerParameters;
			this.showIn3D = dataSeriesSettings.showIn3D;
			this.showLegend = dataSeriesSettings.showLegend;
			// The cursor state is copied too, so the copy continues the sample sequence from where
			// the source stands.
			this.firstRead = dataSeriesSettings.firstRead;
			this.tempTime = dataSeriesSettings.tempTime;

			return true;
		}

		public DateTime DownloadTime
		{
			get
			{
				return downloadTime;
			}
			set
			{
				downloadTime = value;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return startTime;
			}
			set
			{
				startTime = value;
			}
		}

		public DateTime EndTime
		{
			get
			{
				return endTime;
			}
			set
			{
				endTime = value;
			}
		}

		public string SampleMode
		{
			get
			{
				return sampleMode;
			}
			set
			{
				sampleMode = value;
			}
		}

		public string SampleRate
		{
			get
			{
				return sampleRate;
			}
			set
			{
				sampleRate = value;
				// Setting the text reparses it, which keeps SampleRateValue and SampleRateUnit in
				// step with it.
				SetSampleRate(sampleRate);
			}
		}

		public bool ShowIn3D
		{
			get
			{
				return showIn3D;
			}
			set
			{
				showIn3D = value;
			}
		}

		public bool ShowLegend
		{
			get
			{
				return showLegend;
			}
			set
			{
				showLegend = value;
			}
		}

		public string SerialInformation
		{
			get
			{
				return serialInformation;
			}
			set
			{
				serialInformation = value;
			}
		}

		public string Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		public string InstrumentNumber
		{
			get
			{
				return instrumentNumber;
			}
			set
			{
				instrumentNumber = value;
			}
		}

		public int SampleRateValue
		{
			get
			{
				return sampleRateValue;
			}
		}

		public string SampleRateUnit
		{
			get
			{
				return sampleRateUnit;
			}
		}

		public int NumberOfLoggerParameters
		{
			get
			{
				return numberOfLoggerParameters;
			}
			set
			{
				numberOfLoggerParameters = value;
			}
		}

		/// <summary>
		/// strSampleRate convert SampleRateValue and sampleRateUnit
		/// </summary>
		/// <param name="strSampleRate"></param>
		private void SetSampleRate(string strSampleRate)
		{
			// strSampleRateFormat: DD?HH?MM?SS?T
			// char 12: T is 0.1 seconds
			
			if (strSampleRate.Substring(0, 2) != "00")
			{
				// The first nonzero field, checked from days down to tenths, decides the value and
				// the unit. For example, with zero days, hour field "15" and minute field "30",
				// the result is 15 and "H", and the minutes are ignored. A text too short for the
				// field being read makes Substring throw, and a non-digit field makes Convert
				// throw. When every field is zero, both results keep their previous values.
				sampleRateValue = Convert.ToInt32(strSampleRate.Substring(0, 2), 10);
				sampleRateUnit = "D"; // Days
			}
			else if (strSampleRate.Substring(3, 2) != "00")
			{
				sampleRateValue = Convert.ToInt32(strSampleRate.Substring(3, 2), 10);
				sampleRateUnit = "H"; // Hours
			}
			else if (strSampleRate.Substring(6, 2) != "00")
			{
				sampleRateValue = Convert.ToInt32(strSampleRate.Substring(6, 2), 10);
				sampleRateUnit = "M"; // Minutes
			}
			else if (strSampleRate.Substring(9, 2) != "00")
			{
				sampleRateValue = Convert.ToInt32(strSampleRate.Substring(9, 2), 10);
				sampleRateUnit = "S"; // Seconds
			}
			else if (strSampleRate.Substring(12, 1) != "0")
			{
				sampleRateValue = Convert.ToInt32(strSampleRate.Substring(12, 1), 10);
				sampleRateUnit = "T"; // 1/10th of a second
			}
		}
	
		/// <summary>
		/// Moves dataTime by nGap intervals of the parsed rate. For unit "M" with value 15 and nGap
		/// 3 it adds 45 minutes. An unset or unknown unit returns the time unchanged.
		/// </summary>
		private DateTime AddTime(DateTime dataTime, int nGap)
		{
			switch (sampleRateUnit)
			{
				case "D":
					dataTime = dataTime.AddDays(sampleRateValue * nGap);
					break;
				case "H":
					dataTime = dataTime.AddHours(sampleRateValue * nGap);
					break;
				case "M":
					dataTime = dataTime.AddMinutes(sampleRateValue * nGap);
					break;
				case "S":
					dataTime = dataTime.AddSeconds(sampleRateValue * nGap);
					break;
				case "T":
					// Tenths become fractional seconds: value 5 with nGap 4 adds 0.5 × 4 = 2.0
					// seconds.
					dataTime = dataTime.AddSeconds(((double)sampleRateValue * 0.1) * nGap);
					break;
                default:
                    break;
			}

			return dataTime;
		}

		public bool HasGap()
		{
			return SamplingMethodCollection.HasGap(sampleMode);
		}

		/// <summary>
		/// Projects forward from the start time by memoryUsed intervals and leaves the GetNextTime
		/// cursor untouched.
		/// </summary>
		public DateTime GetSmartFutureStartTime(int memoryUsed)
		{
			return AddTime(startTime, memoryUsed);
		}

		/// <summary>
		/// The first call returns the start time and clears the flag. Each later call advances the
		/// cursor by nGap intervals when the sample mode has gaps, and by one interval otherwise.
		/// With start 10:00, a rate of 15 minutes and nGap 2 under a gap mode, the calls return
		/// 10:00, then 10:30, then 11:00.
		/// </summary>
		public DateTime GetNextTime(int nGap)
		{
			if (firstRead)
			{
				firstRead = false;
				tempTime = startTime;
				return tempTime;
			}

			if (!HasGap())
			{
				nGap = 1;
			}

			tempTime = AddTime(tempTime, nGap);
			return tempTime;
		}

		#region TypeId
		/// <summary>
		///  Check if the serial Information holds a type id at position 13
		/// </summary>
		/// <returns></returns>
		public bool CheckTypeIdInSerialInformation()
		{
			// Returns true only when characters 13 and 14, trimmed, parse as an integer. A null or
			// too-short serial text also gives false, because the exception is caught.
			bool isSafe = true;
			try
			{
				int typeId = int.Parse(SerialInformation.Substring(13, 2).Trim());
			}
			catch
			{
				isSafe = false;
			}
			
			return isSafe;
		}
		
		/// <summary>
		/// When the serial Information holds no type id, call this method
		/// </summary>
		/// <param name="typeId"></param>
		public void CheckTypeIdInSerialInformation(int typeId)
		{
			try
			{
				// The id is padded to two digits, so 7 becomes "07", and it replaces characters 13
				// and 14 while the rest of the text is kept. A text shorter than 15 characters
				// makes Substring throw, and the empty catch then leaves SerialInformation
				// unchanged.
				string v = typeId.ToString("D2");
				this.SerialInformation = this.SerialInformation.Substring(0, 13) + v + this.SerialInformation.Substring(15);
			}
			catch
			{
			}			
		}
		#endregion
	}
}
