using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using Telnetia.DiverPocket.DB;
using Telnetia.Exceptions.BL;
using Telnetia.Exceptions.DB;

namespace DiverPocket.BL
{
    /// <summary>
    /// Singleton that keeps the time series index next to the program up to date. The index lists
    /// every stored series with its project, its data file, the logger type and the settings of
    /// its parameters, so that the series on the handheld can be matched with the files when they
    /// are synchronised. It is written again whenever series or projects are added or removed.
    /// </summary>
    public class TimeSeriesSychController
    {
        #region Member Variables
        /// <summary>
        /// Written in the program folder and overwritten as a whole on every refresh.
        /// </summary>
        public const string PROJECTSETTINGSFILENAME = "ProjectSettings.xml";

        private static TimeSeriesSychController timeSeriesSychController;
        private DataDB db;
        #endregion // Member Variables

        #region Constructors
        protected TimeSeriesSychController()
        {
            db = DataDB.GetInstance();
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Lazy creation with no locking, like the other controllers.
        /// </summary>
        public static TimeSeriesSychController GetInstance()
        {
            if (timeSeriesSychController == null)
            {
                timeSeriesSychController = new TimeSeriesSychController();
            }
            return timeSeriesSychController;
        }

        /// <summary>
        /// Full name of the index file in the program folder.
        /// </summary>
        public string ProjectSettingsFileName
        {
            get
            {
                return DeviceInfoController.GetAppPath() + "\\" + PROJECTSETTINGSFILENAME;
            }
        }

        /// <summary>
        /// Rewrites the index from the database: one TimeSeries element per data file with its
        /// project, its series ID, the logger type and one Parameter element per parameter in
        /// parameter_id order. Numbers are written in the invariant culture.
        /// </summary>
        public void RefreshProjectSettings()
        {
            try
            {
                DataTable dtProjectsInfo = new DataTable();
                db.GetProjectsInfo(dtProjectsInfo);

                XmlTextWriter writer = new XmlTextWriter(ProjectSettingsFileName, Encoding.UTF8);
                try
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Projects");
                    foreach (DataRow row in dtProjectsInfo.Rows)
                    {
                        int nDataSeriesID = Convert.ToInt32(row["data_series_id"]);
                        writer.WriteStartElement("TimeSeries");
                        // file_name is a fixed-length column, so the padding is trimmed.
                        writer.WriteAttributeString("project", row["project_name"].ToString().Trim());
                        writer.WriteAttributeString("file", row["file_name"].ToString().Trim());
                        writer.WriteAttributeString("dataSeriesID", nDataSeriesID.ToString(CultureInfo.InvariantCulture));
                        int nLoggerTypeID = db.GetLoggerTypeIDWithDataSeriesID(nDataSeriesID);
                        writer.WriteAttributeString("loggerTypeID", nLoggerTypeID.ToString(CultureInfo.InvariantCulture));
                        WriteParameters(writer, nDataSeriesID, nLoggerTypeID);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                finally
                {
                    writer.Close();
                }
            }
            catch (DataDBException dbe)
            {
                throw new DataBLException("TimeSeriesSychController.RefreshProjectSettings()", dbe.Message);
            }
        }

        /// <summary>
        /// The n-th parameter in parameter_id order gets the type the logger type gives for slot n.
        /// </summary>
        private void WriteParameters(XmlTextWriter writer, int nDataSeriesID, int nLoggerTypeID)
        {
            DataTable dtParameters = new DataTable();
            if (!db.GetParameterListForTimeSeriesController(nDataSeriesID, dtParameters))
            {
                return;
            }
            DataView dataView = new DataView(dtParameters);
            dataView.Sort = "parameter_id";
            for (int i = 0; i < dataView.Count; i++)
            {
                DataRow row = dataView[i].Row;
                writer.WriteStartElement("Parameter");
                writer.WriteAttributeString("type", Logger.GetParameterType(nLoggerTypeID, i).ToString());
                foreach (DataColumn column in dtParameters.Columns)
                {
                    writer.WriteAttributeString(column.ColumnName,
                        Convert.ToString(row[column], CultureInfo.InvariantCulture).Trim());
                }
                writer.WriteEndElement();
            }
        }
        #endregion // Methods
    }
}
