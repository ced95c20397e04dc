/*
 * Plain data holder that pairs a diver's IEEE address string with the location of its connected
 * logger, both starting empty, and an integer signal strength starting at 0.
 */
namespace Telnetia.ZigBee
{
	#region Class Declaration
	/********************************************
	// Klasse RadioDiverPair
	********************************************/
	public class RadioDiverPair
	{		
		private int strengthOfSignal;
		private string addressIEEE = string.Empty;
		private string locationOfConnectedLogger = string.Empty;
		
		#region Methoden
		public string AddressIEEE
		{
			set
			{
				addressIEEE = value;
			}
			get 
			{ 
				return addressIEEE;
			}
		}

		public string LocationOfConnectedLogger
		{
			set 
			{ 
				locationOfConnectedLogger = value;
			}
			get
			{
				return locationOfConnectedLogger;
			}
		}

		public int StrengthOfSignal
		{
			set 
			{
				strengthOfSignal = value;
			}
			get 
			{ 
				return strengthOfSignal;
			}
		}
		#endregion
	}
	#endregion
}
