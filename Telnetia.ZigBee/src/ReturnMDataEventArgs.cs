/*
 * Event data that carries one ReturnMCommandData object through a plain get/set property.
 */
#region using directives
using System;
#endregion

namespace Telnetia.ZigBee
{
	#region Events Declaration
	public class ReturnMDataEventArgs : EventArgs
	{
		private ReturnMCommandData m_returnMData;

		public ReturnMCommandData ReturnMData
		{
			get
			{
				return m_returnMData;
			}
			set
			{
				m_returnMData = value;
			}
		}
	}
	#endregion
}
