/*
 * Holds one series of logger data: its parameter list, its records, its settings and two integer
 * ids. CopyValueFrom makes a deep copy by creating fresh collections and settings and filling each
 * through its own CopyValueFrom, so the copy shares none of those objects with the source. The
 * property setters, by contrast, store the given reference as it is.
 */
using System.Resources;
using System.Windows.Forms;


namespace DiverPocket.BL
{
	public class DataSeries
	{
		private LoggerParameterCollection loggerParameterCollection;
		private LoggerRecordCollection records;
		
		private int dataSeriesID;
		private int loggerID;

		private DataSeriesSettings settings;

		public DataSeries()
		{
			loggerParameterCollection = new LoggerParameterCollection(0);
			settings = new DataSeriesSettings();
			records = new LoggerRecordCollection(0);
		}
		
		/// <summary>
		/// Returns false and changes nothing when the source is null; otherwise it replaces every
		/// field, so objects obtained earlier through the properties are no longer attached to this
		/// series.
		/// </summary>
		public bool CopyValueFrom(DataSeries dataSeries)
		{
			if(dataSeries == null)
			{
				return false;
			}

			this.dataSeriesID = dataSeries.dataSeriesID;
			this.loggerID = dataSeries.loggerID;
			
			this.loggerParameterCollection = new LoggerParameterCollection(0);
			this.loggerParameterCollection.CopyValueFrom(dataSeries.loggerParameterCollection);
			
			this.records = new LoggerRecordCollection(0);
			this.records.CopyValueFrom(dataSeries.records);

			this.settings = new DataSeriesSettings();
			this.settings.CopyValueFrom(dataSeries.settings);

			return true;
		}

		public LoggerParameterCollection ParameterList
		{
			get
			{
				return loggerParameterCollection;
			}
			set
			{
				loggerParameterCollection = value;
			}
		}

		public LoggerRecordCollection Records
		{
			get
			{
				return records;
			}
			set
			{
				records = value;
			}
		}

		public int DataSeriesID
		{
			get
			{
				return dataSeriesID;
			}
			set
			{
				dataSeriesID = value;
			}
		}

		public int LoggerID
		{
			get
			{
				return loggerID;
			}
			set
			{
				loggerID = value;
			}
		}

		public DataSeriesSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				settings = value;
			}
		}
	}
}
