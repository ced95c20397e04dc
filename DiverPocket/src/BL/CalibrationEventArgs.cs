using System;

namespace DiverPocket.BL
{
	/// <summary>
	/// Tells the UI why a calibration step was rejected.
	/// </summary>
	public class CalibrationEventArgs : EventArgs
	{
		/// <summary>
		/// The reasons a calibration step can be rejected.
		/// </summary>
		public enum CalibrationError
		{
			/// <summary>
			/// The readings kept moving until the last reading was taken.
			/// </summary>
			MeasurementNotStable,
			/// <summary>
			/// The stable reading is too far from the reference value of the chosen solution.
			/// </summary>
			WrongSolution,
			/// <summary>
			/// The Diver's temperature is outside the range the reference solutions allow.
			/// </summary>
			TemperatureOutOfRange
		}

		private CalibrationError reason;

		public CalibrationEventArgs(CalibrationError reason)
		{
			this.reason = reason;
		}

		public CalibrationError Reason
		{
			get
			{
				return reason;
			}
		}
	}
}
