/*
 * Wraps DataDB calls for data series (listing, loading, deleting, and storing settings,
 * parameters, DAT file names and blob data), turning each DataDBException into a DataBLException
 * that carries the method signature and the original message. One lazily created instance holds
 * the DataDB handle and a reusable list table. Loading a series runs through GetDataSeries:
 * settings first, then the parameter list, then the blob decoded into records. The blob step needs
 * NumberOfLoggerParameters from the settings step, so that order matters. Deletion removes the DAT
 * file on disk before the database entries.
 */
using System;
using System.Data;
using Telnetia.DiverPocket.DB;
using Telnetia.Exceptions.BL;
using Telnetia.Exceptions.DB;

namespace DiverPocket.BL
{
	public class DataSeriesCollection
	{
		/// <summary>
		/// Created by the first GetInstance call and returned by every later call.
		/// </summary>
		private static DataSeriesCollection dataSeriesCollection;
		private DataDB db;
		/// <summary>
		/// Every GetDataSeriesList call fills and returns this same object, so all callers hold one
		/// shared table.
		/// </summary>
		DataTable dtDataSeriesList;

		private DataSeriesCollection()
		{
			db = DataDB.GetInstance();
			dtDataSeriesList = new DataTable();
		}

		/// <summary> 
		/// This is a factory method for retrieving project collection instance for use. 
		/// Class is used in Singleton (part of the Singleton pattern) Makes sure that there 
		/// is only one instance of the project collection 
		/// </summary> 

		public static DataSeriesCollection GetInstance()
		{
			if (dataSeriesCollection == null)
			{
				dataSeriesCollection = new DataSeriesCollection();
			}

			return dataSeriesCollection;
		}


		/// <summary> 
		/// Get data list that is tied to a project
		/// </summary>
		/// <param name="nProjectID">project id</param> 
		/// <returns>DataTable that contains list of the data matching the project id</returns>

		public DataTable GetDataSeriesList(int nProjectID)
		{
			try
			{
				// DataDB fills the passed table instead of returning a new one, so the value
				// returned is the shared field.
				db.GetDataSeriesList(nProjectID, dtDataSeriesList);
				return dtDataSeriesList;
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.GetDataSeriesList(int nProjectID)",
					dbe.Message);
			}
		}


		/// <summary> 
		/// Delete a data
		/// </summary> 
		/// <param name="dataSeriesID">data id</param>

		public void DeleteDataSeries(int dataSeriesID)
		{
			try
			{
				// The name is fetched before DeleteDATFileName removes its record, so this must
				// run first.
				string fileName = db.GetDATFileName(dataSeriesID);
				try
				{
					// An empty name means no DAT file is recorded, so the disk and field-work
					// cleanup are skipped.
					if (!fileName.Equals(string.Empty))
					{
						System.IO.File.Delete(fileName);

						// The downloaded copy is removed only when a field work plan exists and
						// the application supports field work plans.
						if(FieldWorkPlanController.Instance().ExistFieldWorkPlan &&
							ApplicationController.IsSupportFieldWorkPlan)
						{
							FieldWorkPlanController.Instance().DeleteDownloadDiverData(fileName);
						}
					}
				}
				catch{}
				// Any failure in the file or field-work cleanup is swallowed by the empty catch
				// above, so the database rows are still removed when the file is missing or cannot
				// be deleted.
				db.DeleteDATFileName(dataSeriesID);
				db.DeleteDataSeries(dataSeriesID);
			}
			catch (DataDBException dte)
			{
				throw new DataBLException("DataSeriesCollection.DeleteDataSeries(int dataSeriesID)",
					dte.Message);
			}
		}


		/// <summary>
		/// Has no try/catch, so a DataDBException passes through unchanged when this is called
		/// directly; GetDataSeries wraps it.
		/// </summary>
		public void LoadParameterList(int nDataSeriesID, DataSeries dataSeries)
		{
			DataTable dtParameterList = new DataTable();
			db.GetParameterList(nDataSeriesID, dtParameterList);

			dataSeries.ParameterList = new LoggerParameterCollection(dtParameterList);
		}


		public void GetDataSeries(int nDataSeriesID, DataSeries dataSeries)
		{
			try
			{
				// Set before the query, so the ID is assigned even if no settings row is found.
				dataSeries.DataSeriesID = nDataSeriesID;

				DataTable dtDataSeriesSettings = new DataTable();
				db.GetDataSeriesSettings(nDataSeriesID, dtDataSeriesSettings);

				// Columns are read by position 0 to 11. With several rows the last one wins; with
				// none the settings keep their previous values. A DBNull or mismatched type throws
				// InvalidCastException, which is not wrapped.
				foreach (DataRow dr in dtDataSeriesSettings.Rows)
				{
					dataSeries.LoggerID = (int)dr[0];
					dataSeries.Settings.DownloadTime = (DateTime)dr[1];
					dataSeries.Settings.StartTime = (DateTime)dr[2];
					dataSeries.Settings.EndTime = (DateTime)dr[3];
					dataSeries.Settings.SampleMode = (string)dr[4];
					dataSeries.Settings.SampleRate = (string)dr[5];
					dataSeries.Settings.ShowIn3D = (bool)dr[6];
					dataSeries.Settings.ShowLegend = (bool)dr[7];

					dataSeries.Settings.SerialInformation = (string)dr[8];
					dataSeries.Settings.Location = (string)dr[9];
					dataSeries.Settings.InstrumentNumber = (string)dr[10];
					dataSeries.Settings.NumberOfLoggerParameters = (int)dr[11];
				}

				LoadParameterList(nDataSeriesID, dataSeries);
				// Needs the NumberOfLoggerParameters value set in the loop above; a value of zero
				// makes the division in GetRecordsInSeries throw DivideByZeroException.
				GetRecordsInSeries(nDataSeriesID, dataSeries);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.GetDataSeries(int nDataSeriesID, DataSeries dataSeries)",
					dbe.Message);
			}
		}

		private void GetRecordsInSeries(int nDataSeriesID, DataSeries dataSeries)
		{
			try
			{
				byte[] buffer;
				db.GetBlobInSeries(nDataSeriesID, out buffer);
				Blob blobLoggerData = new Blob(buffer);

				// One record per group of NumberOfLoggerParameters blob entries, by integer
				// division: a Count of 30 with 3 parameters gives 10 records, and a Count of 31
				// also gives 10, leaving the extra entry unread.
				dataSeries.Records =
					new LoggerRecordCollection(blobLoggerData.Count / dataSeries.Settings.NumberOfLoggerParameters);

				GetRecordsFromBlob(blobLoggerData, dataSeries.Records, dataSeries.Settings.NumberOfLoggerParameters);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.GetRecordsInSeries(int nDataSeriesID, DataSeries dataSeries)",
					dbe.Message);
			}
		}


		private void GetRecordsFromBlob(Blob blobLoggerData, LoggerRecordCollection lrcLoggerRecords, int nNumberOfLoggerParameters)
		{
			long lDateTime = 0;

			// Both cursors are rewound so that reading starts at the first blob entry and filling
			// starts at the first record slot.
			lrcLoggerRecords.Reset();

			blobLoggerData.Reset();

			double dValue;
			int sensorIndicator;
			LoggerRecord loggerRecord = null;

			for (int i = 0; i < blobLoggerData.Count / nNumberOfLoggerParameters; ++i)
			{
				loggerRecord = new LoggerRecord(nNumberOfLoggerParameters);

				for (int j = 0; j < nNumberOfLoggerParameters; ++j)
				{
					// Each read yields one parameter value. The sensor indicator is discarded, and
					// lDateTime is overwritten on each pass, so the record keeps the time of the
					// last parameter in its group.
					blobLoggerData.ReadRecord(out sensorIndicator, out dValue, out lDateTime);

					loggerRecord.SetValue(j, dValue);
				}

				// The stored long is treated as DateTime ticks.
				loggerRecord.RecordTime = new DateTime(lDateTime);

				// The collection is advanced before assigning, so the first record lands in the
				// first slot after Reset.
				lrcLoggerRecords.MoveNext();
				lrcLoggerRecords.Current = loggerRecord;
			}
		}


		public void UpdateDataSeriesPlotSettings(int nDataSeriesID, bool bShowIn3D, bool bShowLegend)
		{

			try
			{
				db.UpdateDataSeriesPlotSettings(nDataSeriesID, bShowIn3D, bShowLegend);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.UpdateDataSeriesPlotSettings(int nDataSeriesID, bool bShowIn3D, bool bShowLegend)",
					dbe.Message);
			}
		}


		public void UpdateParameterChartType(int nParameterID, ChartType ctChartTypeID)
		{
			try
			{
				// The enum is stored as its underlying integer value.
				db.UpdateParameterChartType(nParameterID, (int)ctChartTypeID);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.UpdateParameterChartType(int nParameterID, int nChartTypeID)",
					dbe.Message);
			}
		}


		public void UpdateParameterAxis(int nParameterID, ChartAxis caAxisID)
		{
			try
			{
				// The axis enum is likewise stored as its integer value.
				db.UpdateParameterAxis(nParameterID, (int)caAxisID);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.UpdateParameterAxis(int nParameterID, int nAxisID)",
					dbe.Message);
			}
		}


		public void AddDataSeriesSettings(out int dataSerialID, int nLoggerID, DataSeriesSettings settings)
		{
			try
			{
				// dataSerialID receives the new series ID from DataDB; callers pass it on to
				// AddParameters and AddDATFiles.
				db.AddDataSeriesSettings(out dataSerialID,
					nLoggerID,
					settings.DownloadTime,
					settings.StartTime,
					settings.EndTime,
					settings.SampleMode,
					settings.SampleRate,
					settings.SampleRateValue,
					settings.SampleRateUnit,
					settings.SerialInformation,
					settings.Location,
					settings.InstrumentNumber,
					settings.NumberOfLoggerParameters);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.AddDataSeriesSettings(out int dataSerialID, int nLoggerID, DataSeriesSettings settings)",
					dbe.Message);
			}
		}


		public void AddDATFiles(string fileName, int dataSeriesID, int projectID)
		{
			try
			{
				db.AddDATFileName(fileName, dataSeriesID, projectID);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.AddDATFiles(string fileName, int dataSeriesID)",
					dbe.Message);
			}
		}


		public void UpdateDataSeriesStartAndEndTime(int nDataSeriesID, DateTime startDateTime, DateTime endDateTime)
		{
			try
			{
				db.UpdateDataSeriesStartAndEndTime(nDataSeriesID, startDateTime, endDateTime);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.UpdateDataSeriesStartAndEndTime(int nDataSeriesID, DateTime startDateTime, DateTime endDateTime)",
					dbe.Message);
			}
		}


		public void UpdateDataSeriesBlob(int nDataSeriesID, byte[] blobBuffer, int blobLength)
		{
			try
			{
				db.UpdateDataSeriesBlob(nDataSeriesID, blobBuffer, blobLength);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.UpdateDataSeriesBlob(int nDataSeriesID, byte[] blobBuffer, int blobLength)",
					dbe.Message);
			}
		}


		public void AddParameters(out int nLoggerParameterID, int nDataSerialID, LoggerParameter loggerParameter)
		{
			try
			{
				// Altitude is cast to int, dropping any fraction (12.7 becomes 12), while its unit
				// is stored separately.
				db.AddParameters(out nLoggerParameterID,
					nDataSerialID,
					loggerParameter.IdentificationCode,
					loggerParameter.Reference.ExportUnit,
					loggerParameter.Reference.Value,
					loggerParameter.Range.Value,
					loggerParameter.Master.Value,
					loggerParameter.Master.ExportUnit,
					(int)(loggerParameter.Altitude.Value),
					loggerParameter.Altitude.ExportUnit);
			}
			catch (DataDBException dbe)
			{
				throw new DataBLException("DataSeriesCollection.AddParameters(out int nLoggerParameterID, int nDataSerialID, LoggerParameter loggerParameter)",
					dbe.Message);
			}
		}
	}
}
