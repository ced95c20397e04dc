/*
 * Holds data returned for one diver, keyed by that diver's IEEE address string.
 */
namespace Telnetia.ZigBee
{
	#region Class Declaration
	/********************************************
	// Klasse ReturnMCommandData
	********************************************/
	public class ReturnMCommandData
	{
		private byte[] m_returnMData;
		private string m_addressIEEE = string.Empty;		

		#region Methoden

		/// <summary>
		/// Copies the bytes into a new array, so later changes to the caller's buffer don't reach
		/// this object; a null data throws NullReferenceException at data.Length.
		/// </summary>
		public ReturnMCommandData(string sIEEEaddr, byte[] data)
		{
			m_addressIEEE = sIEEEaddr;
			m_returnMData = new byte[data.Length];
			Util.ArrayCopy(data, 0, ref m_returnMData, 0, data.Length);
		}

		
		public string SIEEEAddress
		{
			set
			{
				m_addressIEEE = value;
			}
			get
			{
				return m_addressIEEE;
			}
		}

		public byte[] ReturnMData
		{
			get
			{
				return m_returnMData;
			}
		}
		#endregion

	}
	#endregion
}
