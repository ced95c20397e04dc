namespace DiverPocket.BL
{
	/// <summary>
	/// Logger Sample Unit
	/// </summary>
	public enum LoggerSampleRateUnit
	{
		/// <summary>
		/// Hour
		/// </summary>
		Hour,
		/// <summary>
		/// Minute
		/// </summary>
		Minute,
		/// <summary>
		/// Second
		/// </summary>
		Second,
		/// <summary>
		/// HalfSecond
		/// </summary>
		HalfSecond,
		/// <summary>
		/// The fourth unit item, which has no numeric rate value (the same item as HalfSecond).
		/// </summary>
		AquinoEvent = HalfSecond
	}

	/// <summary>
	/// LoggerStatus
	/// </summary>
	public enum LoggerStatus
	{
		/// <summary>
		/// Started
		/// </summary>
		Started,
		/// <summary>
		/// Stopped
		/// </summary>
		Stopped,
		/// <summary>
		/// FutureStart
		/// </summary>
		FutureStart
	}

	

	/// <summary>
	/// MethodListCategory
	/// </summary>
	public enum MethodListCategory {
		/// <summary>
		/// ALL
		/// </summary>
		All = 0,	
		/// <summary>
		/// NewTDEditor
		/// </summary>
		NewTDEditor = 1,	
		/// <summary>
		/// NewTD
		/// </summary>
		NewTD = 2,	
		/// <summary>
		/// OldTD
		/// </summary>
		OldTD = 3,	
		/// <summary>
		/// NotTD
		/// </summary>
		NotTD = 4,	
		/// <summary>
		/// FixedAndAverage
		/// </summary>
		FixedAndAverage = 5,
		/// <summary>
		/// CTD17 日本用CTD測定
		/// </summary>
		CTD17 = 6,
		/// <summary>
		/// None
		/// </summary>
		None = 7
	}

    /// <summary>
    /// ParameterType
    /// </summary>
	public enum ParameterType
	{
        /// <summary>
        /// Unknown
        /// </summary>
		Unknown			=0,
        /// <summary>
        /// DiverPressure
        /// </summary>
        DiverPressure	=1,
        /// <summary>
        /// Temperature
        /// </summary>
        Temperature		=2,
        /// <summary>
        /// Conductivity
        /// </summary>
        Conductivity	=3,
        /// <summary>
        /// Flowman
        /// </summary>
		Flowman			=4,
        /// <summary>
        /// BarometricPressure
        /// </summary>
		BarometricPressure	=5,
        /// <summary>
        /// Length
        /// </summary>
		Length			=6
	}

	/// <summary>
	/// Project TimeType
	/// </summary>
	public enum ProjectTimeType {
		/// <summary>
		/// SystemTime
		/// </summary>
		SystemTime		= 1,	
		/// <summary>
		/// WinterTime
		/// </summary>
		WinterTime		= 2,	
		/// <summary>
		/// SummerTime
		/// </summary>
		SummerTime		= 3
	}

	/// <summary>
	/// SignalStrengh
	/// </summary>
	public enum SignalStrengh
	{
        /// <summary>
        /// NoSignal
        /// </summary>
        NoSignal		=0,
        /// <summary>
        /// Poor
        /// </summary>
        Poor			=1,
        /// <summary>
        /// Low
        /// </summary>
        Low				=2,
        /// <summary>
        /// Good
        /// </summary>
        Good			=3,
        /// <summary>
        /// VeryGood
        /// </summary>
        VeryGood		=4,
        /// <summary>
        /// Excellent
        /// </summary>
        Excellent		=5
	}

	/// <summary>
	/// StatusEnum
	/// </summary>
	public enum StatusEnum
	{
        /// <summary>
        /// green
        /// </summary>
        green = 0,
        /// <summary>
        /// red
        /// </summary>
        red = 1,
        /// <summary>
        /// yellow
        /// </summary>
        yellow = 2,
        /// <summary>
        /// allgreen
        /// </summary>
        allgreen = 3
	}
}
