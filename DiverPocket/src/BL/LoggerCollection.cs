/*
 * Keeps one shared instance, created on the first GetInstance call. Its constructor loads every
 * row of DataDB's logger-type table into a dictionary keyed by type ID, and name and support
 * lookups are answered from that dictionary without further database access. The other methods
 * forward logger queries and inserts to DataDB and rethrow any DataDBException as a
 * DataBLException that carries the method's signature and the original message.
 */
using System;
using System.Data;
using Telnetia.Exceptions.BL;
using Telnetia.Exceptions.DB;
using Telnetia.DiverPocket.DB;
using System.Collections.Generic;

namespace DiverPocket.BL
{
	/// <summary>
	/// Summary description for LoggerCollection.
	/// </summary>
	public class LoggerCollection
	{
		#region >Public Methods<

		public static LoggerCollection GetInstance()
		{
			// The type dictionary is filled once, when the instance is created, so later changes
			// to the type table are not seen.
			if (loggerCollection == null)
			{
				loggerCollection = new LoggerCollection();
			}
			
			return loggerCollection;
		}

		public string GetLoggerNameByType(int loggerTypeId, string defaultValue)
		{
			// An ID missing from the dictionary gives defaultValue; the one-argument overload
			// passes "".
			string strLoggerName = defaultValue;

			if (m_loggerTypesCollection.ContainsKey(loggerTypeId))
			{
				strLoggerName = m_loggerTypesCollection[loggerTypeId].Name;
			}

			return strLoggerName;
		}

		public string GetLoggerNameByType(int loggerTypeId)
		{
			return this.GetLoggerNameByType(loggerTypeId, "");
		}

		public bool IsLoggerTypeSupported(int loggerTypeId)
		{
			// An unknown ID gives false, the same as a type that is listed but not supported.
			if (m_loggerTypesCollection.ContainsKey(loggerTypeId) == true)
			{
				if (m_loggerTypesCollection[loggerTypeId].Supported == true)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Check if logger already exists in database.
		/// </summary>
		/// <param name="strLoggerSerialNo">Logger serial number.</param>
		/// <param name="strLoggerLocation">Logger location.</param>
		/// <param name="nProjectID">Project ID.</param>
		/// <param name="nLoggerID">Logger ID.</param>
		/// <returns>Whether the logger exists in database.</returns>
		public bool DoesLoggerExist(string strLoggerSerialNo, string strLoggerLocation, int nProjectID, out int nLoggerID) 
		{		

			try
			{
				return db.DoesLoggerExist(strLoggerSerialNo, strLoggerLocation, nProjectID, out nLoggerID);
			}
			catch (Telnetia.Exceptions.DB.DataDBException ddbexp)
			{
				throw new Telnetia.Exceptions.BL.DataBLException("LoggerCollection.DoesLoggerExist(string strLoggerSerialNo, string strLoggerLocation, int nProjectID, out int nLoggerID)", ddbexp.Message);
			}
      
		}

		public bool AddLogger(Logger logger, out int nLoggerID)
		{
			try
			{
                // The serial number is trimmed before storage; the location is passed as it is.
                return db.AddLogger(out nLoggerID,
                    logger.TypeID,
                    logger.ProjectID,
					logger.SerialNumber.Trim(),
                    logger.Location);
			}
			catch (Telnetia.Exceptions.DB.DataDBException ddbexp)
			{
				throw new DataBLException("LoggerCollection.AddLogger(Logger logger, out int nLoggerID)", ddbexp.Message);
			}

		}

		public void GetLoggerBasicInfoInDB(int nLoggerID, out int nTypeID, out string strSerialNumber, out string strLocation)
		{
			// These defaults are what the caller receives when no row matches. If several rows
			// come back, the last one wins.
			nTypeID = -1;
			strSerialNumber = "";
			strLocation = "";

			try
			{
				DataTable dtLogger = new DataTable();
				
				db.GetLogger(nLoggerID, dtLogger);
				
				foreach (DataRow logger in dtLogger.Rows)
				{
					// The columns are read by position: 0 is the serial number, 1 the location and
					// 2 the type ID.
					strSerialNumber = (string)logger[0];
					strLocation = (string)logger[1];
					nTypeID = (int)logger[2];
				}
			}
			catch (DataDBException ddbexp)
			{
				throw new DataBLException("GetLoggerBasicInfoInDB(int nLoggerID, out int nTypeID, out string strSerialNumber, out string strLocation)", ddbexp.Message);
			}
		}

		public int GetLoggerTypeID(int nLoggerID)
		{
			int nLoggerTypeID = -1;

			try
			{
				nLoggerTypeID = db.GetLoggerTypeID(nLoggerID);
			}
			catch (DataDBException ddbexp)
			{
				throw new DataBLException("LoggerCollection.GetLoggerTypeID(int nLoggerID)", ddbexp.Message);
			}
			
			return nLoggerTypeID;
		}
		#endregion >Public Methods<

		#region >Private Methods<
		private LoggerCollection()
		{
			db = DataDB.GetInstance();
			m_loggerTypesCollection = new Dictionary<int, LoggerType>();
			// The logger types are loaded immediately, so a database failure here surfaces from
			// the first GetInstance call.
			this.LoadLoggerTypesColletction();
		}

		private void LoadLoggerTypesColletction()
		{
			DataTable dataTable = new DataTable();
			db.GetAllLoggerTypes(dataTable);

			foreach (DataRow dataRow in dataTable.Rows)
			{
				LoggerType loggerType = new LoggerType();
				loggerType.Id = (int)dataRow["logger_type_id"];
				loggerType.Name = dataRow["logger_type_name"].ToString();
				loggerType.Supported = (bool)dataRow["diver_supported"];
				// Dictionary.Add throws ArgumentException if the table holds a duplicate
				// logger_type_id.
				m_loggerTypesCollection.Add(loggerType.Id, loggerType);
			}
		}

		#endregion >Private Methods<

		#region >Private Fields<

		private static LoggerCollection loggerCollection;
		private IDictionary<int, LoggerType> m_loggerTypesCollection;
		private DataDB db;

		#endregion >Private Fields<
	}
}
