/*
 * Event data wrapping a single CommunicationException for handlers; the property is a plain
 * settable field and is null until something assigns it.
 */
#region Using Directives
using System;
using Telnetia.Exceptions.BL;
#endregion

namespace Telnetia.ZigBee
{	
	#region Declaration
	/********************************************
	// Klasse ExceptionEventArgs (EventsArgs für ConnectionList)
	********************************************/
	public class ExceptionEventArgs : EventArgs
	{
		private CommunicationException commException;

		public CommunicationException CommunicationException
		{
			get
			{
				return commException;
			}
			set
			{
				commException = value;
			}
		}
	}
	#endregion
}
