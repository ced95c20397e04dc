/*
 * Event data carrying an array of RadioDiverPair entries; the property stores and returns the
 * array reference itself, with no copying.
 */
#region Using Directives
using System;
#endregion

namespace Telnetia.ZigBee
{	
	#region Declaration
	/********************************************
	// Klasse DiverListEventArgs (EventsArgs für ConnectionList)
	********************************************/
	public class DiverListEventArgs : EventArgs
	{
		private RadioDiverPair[] sDiverList;

		public RadioDiverPair[] DiverList
		{
			get
			{
				return sDiverList;
			}
			set
			{
				sDiverList = value;
			}
		}
	}
	#endregion
}
