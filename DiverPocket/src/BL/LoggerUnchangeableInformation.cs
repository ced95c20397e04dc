using System;

namespace DiverPocket.BL
{
	/// <summary>
	/// Summary description for LoggerUnchangeableInformation.
	/// </summary>
	public class LoggerUnchangeableInformation
	{
		#region >Public Methods<

		/// <summary>
		/// Constructor on Default.
		/// </summary>
		public LoggerUnchangeableInformation()
		{
			// Initialize the object.
			m_id = -1;
			m_typeID = -1;
			m_serialNumber = "";
			m_numberOfParameters = -1;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="typeID">Logger type ID.</param>
		/// <param name="serialNumber">Logger serial number.</param>
		/// <param name="numberOfParameters">Number of parameters.</param>
		public LoggerUnchangeableInformation(int typeID, string serialNumber, int numberOfParameters)
		{
			m_id = -1; // No id for an unadded logger.
			m_typeID = typeID;
			m_serialNumber = serialNumber;
			m_numberOfParameters = numberOfParameters;
		}

		/// <summary>
		/// Constructor. Builds a LoggerUnchangeableInformation object from a String containing logger serial information.
		/// </summary>
		/// <param name="loggerSerialInformation">Logger serial number information from logger.</param>
		public LoggerUnchangeableInformation(string loggerSerialInformation)
		{
			// No id for an unadded logger.
			m_id = -1;

			// Logger Type ID
			try
			{
				// Chars 13-14 hold the type ID and 11-12 the parameter count. Unparsable fields
				// become -1, but a string shorter than 10 characters still makes the serial
				// Substring throw.
				m_typeID = Convert.ToInt32(loggerSerialInformation.Substring(13, 2).Trim(), 10);
			}
			catch
			{
				m_typeID = -1;
			}

			// Not inside a try, so unlike the numeric fields this one always propagates a failure.
			m_serialNumber = loggerSerialInformation.Substring(5, 5);

			// Get the number of parameters.
			try
			{
				m_numberOfParameters = Convert.ToInt32(loggerSerialInformation.Substring(11, 2).Trim(), 10);
			}
			catch
			{	
				m_numberOfParameters = -1;		
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <param name="typeID">Logger type ID.</param>
		/// <param name="serialNumber">Logger serial number.</param>
		/// <param name="numberOfParameters">Number of parameters.</param>
		public LoggerUnchangeableInformation(int id, int typeID, string serialNumber, int numberOfParameters)
		{
			m_id = id;
			m_typeID = typeID;
			m_serialNumber = serialNumber;
			m_numberOfParameters = numberOfParameters;
		}

		/// <summary>
		/// Copy Constructor.
		/// </summary>
		/// <param name="loggerUnchangeableInformation">LoggerUnchangeableInformation object.</param>
		public LoggerUnchangeableInformation(LoggerUnchangeableInformation loggerUnchangeableInformation)
		{
			// All fields are value types or immutable strings, so this copy fully separates the
			// two objects.
			m_id = loggerUnchangeableInformation.m_id;
			m_typeID = loggerUnchangeableInformation.m_typeID;
			m_serialNumber = loggerUnchangeableInformation.m_serialNumber;
			m_numberOfParameters = loggerUnchangeableInformation.m_numberOfParameters;
		}
		
		#endregion >Public Methods<

		#region >Public Properties<

		/// <summary>
		/// Property: ID.
		/// </summary>
		public int ID
		{
			get
			{
				return m_id;

			}
			set
			{
				m_id = value;
			}
		}

		/// <summary>
		/// Property: TypeID.
		/// </summary>
		public int TypeID
		{
			get
			{
				return m_typeID;

			}
			set
			{
				m_typeID = value;
			}
		}

		/// <summary>
		/// Property: SerialNumber.
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return m_serialNumber;
			}
		}

		/// <summary>
		/// Property: NumberOfParameters.
		/// </summary>
		public int NumberOfParameters
		{
			get
			{
				return m_numberOfParameters;
			}
		}		
		
		#endregion >Public Properties<

		#region >Private Fields<

		private int m_id;
		private int m_typeID;
		private string m_serialNumber;
		private int m_numberOfParameters;

		#endregion >Private Fields<
	}
}
