/*
 * Provides a single shared data-access object over a password-protected SQL Server Compact
 * database file that sits beside the executing assembly. GetInstance creates that object on first
 * use: the constructor finds or migrates the file, builds the schema from embedded DDL and DML
 * scripts when no file exists, opens one connection and then applies version patch scripts until
 * none match. Every query and update reuses the same SqlCeConnection and SqlCeCommand, so each
 * method clears the parameters and overwrites CommandText before running, and calls must not
 * overlap. Each SqlCeException that is caught goes to ShowErrors, which rethrows it as a
 * DataDBException carrying the formatted engine errors. CompactDB closes the connection, compacts
 * the file through a temporary copy and then reopens it.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.Data.SqlServerCe;
using Telnetia.Exceptions.DB;
using Telnetia.DiverPocket.DB.Properties;
using System.Reflection;
using System.IO;
using System.Text;

#endregion Using Directives

namespace Telnetia.DiverPocket.DB
{
    /// <summary>
    /// Single-instance gateway to the device database: the constructor is protected and GetInstance
    /// hands out the one shared object, whose conn and cmd stay open for its lifetime apart from
    /// the brief close inside CompactDB.
    /// </summary>
    public class DataDB
    {
        /// <summary>
        /// Begins with a backslash because it is appended directly to a directory path that has no
        /// trailing separator.
        /// </summary>
        private const string srcDBFileName = @"\TELNETIA.sdf";
        /// <summary>
        /// The same password goes into every connection string, into database creation and into
        /// compaction; a file created with one value cannot be opened with another.
        /// </summary>
        private const string DBPassword = "DB_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Size limit in bytes that isDBAlmostFull divides by; 90 percent of it is 115,200,000
        /// bytes.
        /// </summary>
        private const long DBMAXSIZE = 128000000;
        /// <summary>
        /// Full path of the .sdf file; the constructor sets it and isDBAlmostFull recomputes it the
        /// same way.
        /// </summary>
        private string fullDBFileName;
        /// <summary>
        /// The lazily created shared instance that GetInstance returns.
        /// </summary>
        static private DataDB dataDB;

        /// <summary>
        /// Runs once, through GetInstance; by the time it returns the file exists, the connection
        /// is open and the schema is at the newest version the patch chain knows.
        /// </summary>
        protected DataDB()
        {
            // CodeBase is a file: URI, so the directory is taken from its local path rather than
            // from the current directory, which the handheld platform does not have.
            string codeBase = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            // GetDirectoryName drops the assembly file name, so the database lives in the folder
            // of the running code.
            string codeDirectory = Path.GetDirectoryName(codeBase);
            fullDBFileName = codeDirectory + srcDBFileName;
            // Migration step: a database left in the folder used by the older install layout is
            // moved in before any new file is created, so its data is kept.
            if(!DoesDatabaseExist())
            {
                // Despite its name this holds a full file path, the current code directory with
                // one folder name swapped for the older one, plus the database file name.
                string oldFileDirectory = codeDirectory.Replace("DiverPocket","PocketDiver") + srcDBFileName;
                if(File.Exists(oldFileDirectory))
                {
                    // File.Move is outside any handler, so an IO failure here propagates out of
                    // the constructor and GetInstance stores no instance.
                    File.Move(oldFileDirectory, fullDBFileName);
                }
            }
            // Checked again because the move above may already have supplied the file.
            if(!DoesDatabaseExist())
            {
                // CreateInternalDB closes its own connection in its finally block, so the
                // CreateConnection call below is still needed to open the lasting one.
                CreateInternalDB();
            }
            // Patching needs an open cmd, which is why the connection is opened before the patch
            // loop.
            CreateConnection();
            string strSQLPatch;
            // The loop ends only when the stored version matches none of the four known values, so
            // each patch script must advance database_version; a database at 2.0 would pass
            // through the 2.1, 4.0, 4.1 and 4.2 scripts in turn if each sets the next version.
            while (IsPatchNeeded(out strSQLPatch))
            {
                ExecuteSQLInStrings(strSQLPatch);
            }
        }

#region Database Size
        /// <summary>
        /// Compares the file's current size on disk with DBMAXSIZE and reports true from 90 percent
        /// upward.
        /// </summary>
        public bool isDBAlmostFull()
        {
            // Rebuilds the path the same way the constructor does, so the result is the same file
            // the connection uses.
            string codeBase = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            string codeDirectory = Path.GetDirectoryName(codeBase);
            fullDBFileName = codeDirectory + srcDBFileName;
            // FileInfo.Length reads the current size on disk; a missing file makes it throw
            // FileNotFoundException, which this method does not catch.
            FileInfo info = new FileInfo(fullDBFileName);
            long len = info.Length;
            // Integer arithmetic truncates: 115,200,000 bytes gives 11,520,000,000 / 128,000,000 =
            // 90 and returns true, while 115,199,999 bytes gives 89 and returns false. The
            // multiply is done in long, so it does not overflow before the division.
            int percentage = (int)(len * 100 / DBMAXSIZE);
            if (percentage < 90)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
#endregion Database Size

#region DataDB and SqlCeConnection
        /// <summary>
        /// The first call runs the whole constructor (file migration, creation, patching); later
        /// calls return the same object and its open connection. The null check takes no lock.
        /// </summary>
        static public DataDB GetInstance()
        {
            if(dataDB == null)
            {
                dataDB = new DataDB();
            }
            return dataDB;
        }

        /// <summary>
        /// The one connection that every method uses; CompactDB closes it and CreateConnection
        /// replaces it.
        /// </summary>
        private SqlCeConnection conn;
        /// <summary>
        /// Shared command object: each method overwrites its CommandText and clears its Parameters,
        /// so no state carries over between calls apart from what a method leaves behind itself.
        /// </summary>
        private SqlCeCommand cmd;

        /// <summary>
        /// With no access modifier this property is private and only returns the current conn.
        /// </summary>
        SqlCeConnection Conn
        {
            get
            {
                return conn;
            }
        }

        /// <summary>
        /// Formats every SqlCeError in the exception and always ends by throwing DataDBException,
        /// so no caller's code after a ShowErrors call runs on that path.
        /// </summary>
        static public void ShowErrors(SqlCeException e)
        {
            SqlCeErrorCollection errorCollection = e.Errors;
            StringBuilder bld = new StringBuilder();
            // Enumerate the content of Errors collection
            foreach (SqlCeError err in errorCollection)
            {
                // Format X prints the HResult as hexadecimal, so a negative code such as -1
                // appears as FFFFFFFF.
                bld.Append("\n Error Code: " + err.HResult.ToString("X"));
                bld.Append("\n Message   : " + err.Message);
                bld.Append("\n Minor Err.: " + err.NativeError);
                bld.Append("\n Source    : " + err.Source);
                // Enumerate parameters, if any
                foreach (int numPar in err.NumericErrorParameters)
                {
                    // Zero entries are skipped, so only parameters that carry a value appear in
                    // the message.
                    if (0 != numPar) bld.Append("\n Num. Par. : " + numPar);
                }
                foreach (string errPar in err.ErrorParameters)
                {
                    // String != compares by value here, so only empty strings are skipped; a null
                    // parameter would still be appended, as an empty text.
                    if (string.Empty != errPar) bld.Append("\n Err. Par. : " + errPar);
                }
            }
            // The original SqlCeException is kept as the inner exception, so the full engine error
            // stays reachable from the DataDBException.
            throw new DataDBException(bld.ToString(), e);
        }

        #endregion DataDB and SqlCeConnection

        #region Database Creation/Patch
        /// <summary>
        /// Tests only that the file is present, not that it is a valid or readable database.
        /// </summary>
        private bool DoesDatabaseExist()
        {
            if(File.Exists(fullDBFileName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the stored schema version and picks the one script that raises it by one step; it
        /// reports false, with an empty script, when the version matches no step.
        /// </summary>
        private bool IsPatchNeeded(out string strSQLPatch)
        {
            bool bReturn = false;
            SqlCeDataReader dr = null;
            string databaseVersion = "";
            strSQLPatch = "";
            try
            {
                // Parameters are cleared because the shared command may still hold them from a
                // previous call.
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT database_version  FROM Application WHERE application_id=1";
                dr = cmd.ExecuteReader();
                // If several rows match, the last one wins; with no row the version stays empty
                // and no patch is chosen.
                while (dr.Read())
                {
                    // Trim removes surrounding spaces, so a stored value such as "2.0 " still
                    // matches the comparisons below.
                    databaseVersion = dr.GetString(0).Trim();
                }
                // The reader is closed before returning so that the caller can run the chosen
                // script through the same command.
                dr.Close();
                //Version 2.0 to Version 2.1
                if (databaseVersion == "2.0")
                {
                    strSQLPatch = Telnetia.DiverPocket.DB.Properties.Resources.SQL_Patch2_1;
                    bReturn = true;
                }
                else
                {
                    if (databaseVersion == "2.1")
                    {
                        strSQLPatch = Telnetia.DiverPocket.DB.Properties.Resources.SQL_Patch4_0;
                        bReturn = true;
                    }
                    else
                    {
                        if (databaseVersion == "4.0")
                        {
                            strSQLPatch = Telnetia.DiverPocket.DB.Properties.Resources.SQL_Patch4_1;
                            bReturn = true;
                        }
                        else
                        {
                            if (databaseVersion == "4.1")
                            {
                                strSQLPatch = Telnetia.DiverPocket.DB.Properties.Resources.SQL_Patch4_2;
                                bReturn = true;
                            }
                        }
                    }
                }
                return bReturn;
            }
            catch (SqlCeException e)
            {
                // ShowErrors always throws, so a database error here leaves the constructor as a
                // DataDBException.
                ShowErrors(e);
            }
            return bReturn;
        }

        /// <summary>
        /// Creates an empty database file and fills it from the embedded scripts, using a
        /// connection that is opened here and closed again in the finally block.
        /// </summary>
        private void CreateInternalDB()
        {
            try
            {
                // The password in the engine's connection string is what protects the new file; it
                // must match the value used by every later connection.
                SqlCeEngine en = new SqlCeEngine("Data Source=" + fullDBFileName + "; Password=" + DBPassword);
                // CreateDatabase makes the file at fullDBFileName; the engine is disposed at once
                // because only the connection is needed afterwards.
                en.CreateDatabase();
                en.Dispose();
                conn = new SqlCeConnection("Data Source=" + fullDBFileName + "; Password=" + DBPassword);
                conn.Open();
                cmd = conn.CreateCommand();
                // DDL runs before DML because the data inserts need the tables to exist already.
                ExecuteSQLInStrings(Telnetia.DiverPocket.DB.Properties.Resources.SQL_DDL);
                ExecuteSQLInStrings(Telnetia.DiverPocket.DB.Properties.Resources.SQL_DML);
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                // This runs on success too, so on return the file exists but no open connection
                // remains; the constructor then calls CreateConnection.
                if (null != cmd) cmd.Dispose();
                if (null != conn) conn.Close();
            }

        }

        /// <summary>
        /// Opens the long-lived connection and its shared command; it is called by the constructor
        /// and again at the end of CompactDB.
        /// </summary>
        private void CreateConnection()
        {
            bool bConnectionCreated = false;
            try
            {
                conn = new SqlCeConnection("Data Source=" + fullDBFileName + "; Password=" + DBPassword);
                conn.Open();
                cmd = conn.CreateCommand();
                // The flag is set only once both the open and the command creation have succeeded,
                // so the finally block knows whether to undo.
                bConnectionCreated = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                // On success the connection is left open for the lifetime of the instance; only a
                // failed attempt is closed here.
                if (!bConnectionCreated)
                {
                    if (null != conn) conn.Close();
                }
            }
        }

        /// <summary>
        /// Runs a script text line by line: lines are split on CRLF, some lines are filtered out,
        /// the rest are joined into one batch, and the batch runs each time a line reading GO is
        /// met.
        /// </summary>
        private void ExecuteSQLInStrings(string sqlStrings)
        {
            // Starts from an empty batch so text from a previous command is never sent with the
            // script.
            cmd.CommandText = "";

            try
            {
                string sqlLine, sLine;
                int indexOf;
                string splitter = "\r\n";
                // The script must end with CRLF: when no separator remains, IndexOf returns -1 and
                // Substring(0, -1) throws ArgumentOutOfRangeException, which the SqlCeException
                // handler does not catch.
                while (sqlStrings.Length > 0)
                {
                    indexOf = sqlStrings.IndexOf(splitter);
                    sqlLine = sqlStrings.Substring(0, indexOf);
                    // Padding to 15 characters lets the prefix checks below take Substring(0, 15)
                    // even on short lines; "GO" becomes "GO" followed by 13 spaces.
                    sLine = sqlLine.PadRight(15, ' ');
                    if ((sqlLine.Length > 0) &&
                        (sLine.Substring(0, 2) != "/*") &&
                        (sLine.Substring(0, 3).ToUpper() != "USE") &&
                        (sLine.Substring(0, 2).ToUpper() != "GO") &&
                        (sLine.Substring(0, 3).ToUpper() != "SET") &&
                        (sLine.Substring(0, 15).ToUpper() != "CREATE DATABASE"))
                    {
                        // Lines are joined with no separator, so a script statement split across
                        // lines needs spaces at the line ends or the tokens run together.
                        cmd.CommandText += sqlLine;
                    }
                    // Only a line that is exactly GO (in any case, with no trailing spaces) sends
                    // the batch. For "CREATE TABLE A (x int)", "GO" the first line is kept and the
                    // second runs it; text after the last GO is never executed.
                    if ((sqlLine.ToUpper() == "GO") && (cmd.CommandText.Length > 0))
                    {
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "";
                    }
                    // Moves past the consumed line and its two-character separator.
                    sqlStrings = sqlStrings.Substring(indexOf + splitter.Length);
                }

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }
        #endregion Database Creation/Patch

        #region Database Non-Query Methode
        /// <summary>
        /// Removes loggers that have no data series, then rebuilds the file compactly and reopens
        /// the shared connection.
        /// </summary>
        public void CompactDB()
        {
            try 
            {
                
                // Runs before the connection is closed because it needs the open command.
                DeleteEmptyLoggers();
                if (cmd != null)
                {
                    // The command and connection are released first because the engine needs the
                    // file free of the open connection before it can compact it.
                    cmd.Dispose();
                }
                if (conn != null)
                {
                    conn.Close();
                }

                if (File.Exists(fullDBFileName))
                {
                    // The compacted copy is written next to the original, for example
                    // TELNETIA.sdf.tmp.
                    string tempFullDBFileName = fullDBFileName + ".tmp";
                    SqlCeEngine en;
                    // A temporary file left from an earlier run is removed, because the compaction
                    // target must not exist already.
                    if (File.Exists(tempFullDBFileName))
                    {
                        File.Delete(tempFullDBFileName);
                    }
                    en = new SqlCeEngine("Data Source=" + fullDBFileName + "; Password=" + DBPassword);
                    // Compact writes the compacted database to the target connection string and
                    // leaves the source untouched until the swap below.
                    en.Compact("Data Source=" + tempFullDBFileName + "; Password=" + DBPassword);
                    en.Dispose();

                    // The original is deleted only after Compact has returned, then the compacted
                    // copy takes its name.
                    File.Delete(fullDBFileName);
                    File.Move(tempFullDBFileName, fullDBFileName);
                }
                // Reopens conn and cmd so the instance can be used again after compaction.
                CreateConnection();
            }
            catch (SqlCeException err)
            {
                ShowErrors(err);
            }
        }

        /// <summary>
        /// Deletes every logger that has no rows in DataSeries, checking each logger_id in turn.
        /// </summary>
        private void DeleteEmptyLoggers()
        {
            SqlCeDataReader dr = null;
            SqlCeDataReader dr1 = null;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT logger_id FROM Loggers";
                dr = cmd.ExecuteReader();
                // Holds the id of the logger currently being read.
                int nLoggerID = -1;
                while (dr.Read())
                {
                    nLoggerID = dr.GetInt32(0);

                    cmd.CommandText = "SELECT COUNT(*) FROM DataSeries WHERE logger_id=" + nLoggerID;
                    dr1 = cmd.ExecuteReader();
                    // Starts at -1 so that a logger is deleted only when COUNT(*) actually
                    // returned zero.
                    int nDataSeriesCount = -1;
                    while(dr1.Read())
                    {
                        nDataSeriesCount = dr1.GetInt32(0);
                    }
                    if(nDataSeriesCount ==0)
                    {
                        cmd.CommandText = "DELETE FROM Loggers WHERE logger_id= " + nLoggerID;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                // Both readers are closed on every path so the connection is not left holding
                // them.
                if (dr != null)
                {
                    dr.Close();
                }
                if (dr1 != null)
                {
                    dr1.Close();
                }
            }
            
        }
        /// <summary>
        /// Inserts a logger and returns its new identity through nLoggerID; when it returns at all
        /// the result is true, because a database error throws from ShowErrors.
        /// </summary>
        public bool AddLogger(out int nLoggerID, int nLoggerTypeID, int nProjectID, string strLoggerSerialNumber, string strLocation)
        {
            try
            {
                cmd.Parameters.Clear();
                // The ? markers are filled in the order the parameters are added below; the names
                // only serve the Parameters[...] lookups that set the values.
                cmd.CommandText =
                     "INSERT Loggers(logger_type_id, project_id, serial_number, location) " +
                    "VALUES(?, ?, ?, ?)";
                cmd.Parameters.Add(
                   new SqlCeParameter("logger_type_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("project_id", SqlDbType.Int));
                // Sizes 16 and 20 fix the declared lengths of the serial number and location
                // parameters.
                cmd.Parameters.Add(
                   new SqlCeParameter("serial_number", SqlDbType.NVarChar, 16));
                cmd.Parameters.Add(
                   new SqlCeParameter("location", SqlDbType.NVarChar, 20));
                 // Prepare runs after the parameters are declared and before their values are set;
                 // the values are assigned to the prepared parameters afterwards.
                 cmd.Prepare();

                cmd.Parameters["logger_type_id"].Value = nLoggerTypeID;
                cmd.Parameters["project_id"].Value = nProjectID;
                cmd.Parameters["serial_number"].Value = strLoggerSerialNumber;
                cmd.Parameters["location"].Value = strLocation;

                cmd.ExecuteNonQuery();
                // Cleared so the next use of the shared command does not inherit these four
                // parameters.
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            // Read straight after the insert on the same connection, so @@IDENTITY refers to the
            // row just added.
            nLoggerID = GetNewIdentity();
            return true;
        }
        /// <summary>
        /// A type counts as supported only when its LoggerTypes row exists and has diver_supported
        /// = 1.
        /// </summary>
        public bool IsLoggerTypeSupported(int loggerTypeId)
        {
            bool bIsSupported = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT logger_type_id FROM LoggerTypes " +
                                 " WHERE logger_type_id = " + loggerTypeId +
                                " AND diver_supported = 1";

                // ExecuteScalar gives null when the query returns no row, so any row found means
                // supported.
                bIsSupported = (cmd.ExecuteScalar() != null);
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bIsSupported;
        }

        /// <summary>
        /// Replaces the caller's table rows with all logger types; the table's existing columns
        /// stay, only its rows are cleared.
        /// </summary>
        public void GetAllLoggerTypes(DataTable dtAllloggerTypes)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT logger_type_id, logger_type_name, diver_supported FROM LoggerTypes";
                // The adapter runs the shared command as its select command, so the CommandText
                // set above is the query it fills from.
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtAllloggerTypes.Clear();
                da.Fill(dtAllloggerTypes);

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Overwrites the start and end times of one data series; the id is written into the SQL
        /// text and the two times go in as DateTime parameters.
        /// </summary>
        public void UpdateDataSeriesStartAndEndTime(int nDataSeriesID, DateTime startDateTime, DateTime endDateTime)
        {
            try 
            { 
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE DataSeries " +
                    "SET start_time=?, end_time=? " +
                    "WHERE data_series_id=" + nDataSeriesID;
                cmd.Parameters.Add(
                   new SqlCeParameter("start_time", SqlDbType.DateTime));
                cmd.Parameters.Add(
                   new SqlCeParameter("end_time", SqlDbType.DateTime));

                cmd.Prepare();
                cmd.Parameters["start_time"].Value = startDateTime;
                cmd.Parameters["end_time"].Value = endDateTime;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }
        /// <summary>
        /// Stores the raw logger bytes together with their length, which GetBlobInSeries later
        /// reads back to size its buffer.
        /// </summary>
        public void UpdateDataSeriesBlob(int nDataSeriesID, byte[] byteBlob, int nBlobLength)
        {
            try 
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE DataSeries " +
                    "SET logger_data=?, data_length=? " +
                    "WHERE data_series_id=" + nDataSeriesID;

                // The Image parameter is sized to nBlobLength; the stored data_length must equal
                // that count for the read-back to return the whole blob.
                cmd.Parameters.Add(
                    new SqlCeParameter("logger_data", SqlDbType.Image, nBlobLength));
                cmd.Parameters.Add(
                    new SqlCeParameter("data_length", SqlDbType.Int));

                cmd.Prepare();
                cmd.Parameters["logger_data"].Value = byteBlob;
                cmd.Parameters["data_length"].Value = nBlobLength;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Stores the two chart display flags of a data series as bit values.
        /// </summary>
        public void UpdateDataSeriesPlotSettings(int nDataSeriesID, bool bShowIn3D, bool bShowLegend)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE DataSeries " +
                    "SET three_dimension=?, legend=? " +
                    "WHERE data_series_id=" + nDataSeriesID;

                cmd.Parameters.Add(
                    new SqlCeParameter("three_dimension", SqlDbType.Bit));
                cmd.Parameters.Add(
                    new SqlCeParameter("legend", SqlDbType.Bit));

                cmd.Prepare();
                cmd.Parameters["three_dimension"].Value = bShowIn3D;
                cmd.Parameters["legend"].Value = bShowLegend;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Assigns a parameter to an axis by writing axis_id into its Parameters row.
        /// </summary>
        public void UpdateParameterAxis(int nParameterID, int nAxisID)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE Parameters " +
                    "SET axis_id=?  " +
                    "WHERE parameter_id=" + nParameterID;
                cmd.Parameters.Add(
                    new SqlCeParameter("axis_id", SqlDbType.Int));

                cmd.Prepare();
                cmd.Parameters["axis_id"].Value = nAxisID;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Sets the chart type of one parameter by writing chart_type_id into its Parameters row.
        /// </summary>
        public void UpdateParameterChartType(int nParameterID, int nChartTypeID)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE Parameters " +
                    "SET chart_type_id=? " +
                    "WHERE parameter_id=" + nParameterID;
                cmd.Parameters.Add(
                    new SqlCeParameter("chart_type_id", SqlDbType.Int));

                cmd.Prepare();
                cmd.Parameters["chart_type_id"].Value = nChartTypeID;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }
        /// <summary>
        /// Inserts the settings row of a downloaded data series and returns its new identity;
        /// twelve columns, twelve markers and twelve parameters are kept in the same order.
        /// </summary>
        public bool AddDataSeriesSettings(out int nDataSeriesID,
                                           int nLoggerID, DateTime dtDownloadTime, DateTime dtStartTime,
                                           DateTime dtEndTime, string strSampleMode, string strSampleRate,
                                           int nSampleRateValue, string strSampleRateUnit, string strSerialNumber, string strLocation,
                                           string strInstrumentNumber, int nNumberOfParameters)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "INSERT DataSeries(logger_id, download_time, start_time, end_time, " +
                    "sample_mode, sample_rate, sample_rate_value, sample_rate_unit, serial_number, location, " +
                    "instrument_number, number_of_parameters) " +
                    "VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                cmd.Parameters.Add(
                    new SqlCeParameter("logger_id", SqlDbType.Int));
                cmd.Parameters.Add(
                    new SqlCeParameter("download_time", SqlDbType.DateTime));
                cmd.Parameters.Add(
                    new SqlCeParameter("start_time", SqlDbType.DateTime));
                cmd.Parameters.Add(
                    new SqlCeParameter("end_time", SqlDbType.DateTime));
                // The NVarChar sizes (4, 13, 1, 16, 20, 20) are the declared lengths for the text
                // columns of the insert.
                cmd.Parameters.Add(
                    new SqlCeParameter("sample_mode", SqlDbType.NVarChar, 4));
                cmd.Parameters.Add(
                    new SqlCeParameter("sample_rate", SqlDbType.NVarChar, 13));
                cmd.Parameters.Add(
                    new SqlCeParameter("sample_rate_value", SqlDbType.Int));
                cmd.Parameters.Add(
                    new SqlCeParameter("sample_rate_unit", SqlDbType.NVarChar, 1));
                cmd.Parameters.Add(
                    new SqlCeParameter("serial_number", SqlDbType.NVarChar, 16));
                cmd.Parameters.Add(
                    new SqlCeParameter("location", SqlDbType.NVarChar, 20));
                cmd.Parameters.Add(
                    new SqlCeParameter("instrument_number", SqlDbType.NVarChar, 20));
                cmd.Parameters.Add(
                    new SqlCeParameter("number_of_parameters", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["logger_id"].Value = nLoggerID;
                cmd.Parameters["download_time"].Value = dtDownloadTime;
                cmd.Parameters["start_time"].Value = dtStartTime;
                cmd.Parameters["end_time"].Value = dtEndTime;
                cmd.Parameters["sample_mode"].Value = strSampleMode;
                cmd.Parameters["sample_rate"].Value = strSampleRate;
                cmd.Parameters["sample_rate_value"].Value = nSampleRateValue;
                cmd.Parameters["sample_rate_unit"].Value = strSampleRateUnit;
                cmd.Parameters["serial_number"].Value = strSerialNumber;
                cmd.Parameters["location"].Value = strLocation;
                cmd.Parameters["instrument_number"].Value = strInstrumentNumber;
                cmd.Parameters["number_of_parameters"].Value = nNumberOfParameters;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            // Taken immediately after the insert so @@IDENTITY is this row's id.
            nDataSeriesID = GetNewIdentity();
            return true;
        }

        /// <summary>
        /// Inserts one measured parameter of a data series and returns its identity; the double
        /// arguments are sent through Decimal parameters.
        /// </summary>
        public bool AddParameters(out int nLoggerParameterID,
                                   int nDataSerialID,
                                   string strIdentificationCode, string strUnit, double nReference,
                                   double nRange, double nMasterLevel, string strMasterUnit, int nAltitude, string strAltitudeUnit)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                     "INSERT Parameters(data_series_id, parameter_name, parameter_unit, reference, " +
                     "range, master_level, master_unit, altitude, altitude_unit ) " +
                    "VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?)";
                cmd.Parameters.Add(
                   new SqlCeParameter("data_series_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("parameter_name", SqlDbType.NVarChar, 20));
                cmd.Parameters.Add(
                   new SqlCeParameter("parameter_unit", SqlDbType.NVarChar, 6));
                cmd.Parameters.Add(
                   new SqlCeParameter("reference", SqlDbType.Decimal));
                cmd.Parameters.Add(
                   new SqlCeParameter("range", SqlDbType.Decimal));
                cmd.Parameters.Add(
                   new SqlCeParameter("master_level", SqlDbType.Decimal));
                cmd.Parameters.Add(
                   new SqlCeParameter("master_unit", SqlDbType.NVarChar, 6));
                cmd.Parameters.Add(
                   new SqlCeParameter("altitude", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("altitude_unit", SqlDbType.NVarChar, 6));
                cmd.Prepare();

                cmd.Parameters["data_series_id"].Value = nDataSerialID;
                cmd.Parameters["parameter_name"].Value = strIdentificationCode;
                cmd.Parameters["parameter_unit"].Value = strUnit;
                // The double values are assigned to parameters declared as Decimal, so their
                // values are passed to the engine as decimals.
                cmd.Parameters["reference"].Value = nReference;
                cmd.Parameters["range"].Value = nRange;
                cmd.Parameters["master_level"].Value = nMasterLevel;
                cmd.Parameters["master_unit"].Value = strMasterUnit;
                cmd.Parameters["altitude"].Value = nAltitude;
                cmd.Parameters["altitude_unit"].Value = strAltitudeUnit;

                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            // Read straight after the insert, before any other statement runs on the connection.
            nLoggerParameterID = GetNewIdentity();
            return true;
        }

        /// <summary>
        /// Adapter whose generated insert command can write rows of the LoggerData table back to
        /// the database.
        /// </summary>
        private SqlCeDataAdapter daLoggerData;
        /// <summary>
        /// Holds the empty LoggerData table whose schema InitLoggerData loads.
        /// </summary>
        private DataSet dsLoggerData;

        /// <summary>
        /// Prepares daLoggerData and dsLoggerData so rows added to the LoggerData table can be
        /// written back through the adapter's insert command.
        /// </summary>
        public void InitLoggerData()
        {
            try
            {
                // The condition 1=2 matches no row, so the query supplies only column information
                // and never loads data.
                daLoggerData = new SqlCeDataAdapter("SELECT record_id, parameter_id, record_value, record_time " +
                    "FROM LoggerData where 1=2", conn);
                // SqlCeCommandBuilder derives the INSERT statement from the select command; it is
                // taken here so the adapter has it set explicitly.
                SqlCeCommandBuilder daBuilder = new SqlCeCommandBuilder(daLoggerData);
                daLoggerData.InsertCommand = daBuilder.GetInsertCommand();
                dsLoggerData = new DataSet();
                // FillSchema creates the LoggerData table with columns and key information but no
                // rows.
                daLoggerData.FillSchema(dsLoggerData, SchemaType.Mapped, "LoggerData");
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Looks up a logger by serial number, location and project; if several match, the last one
        /// read is returned.
        /// </summary>
        public bool DoesLoggerExist(string strLoggerSerialNo, string strLoggerLocation, int nProjectID, out int nLoggerID)
        {
            string strAux;
            // -1 is the not-found marker that the return value below is based on.
            int logger_id = -1;
            SqlCeDataReader dr = null;
            try
            {
                // The serial number and location go in as parameters, while the project id is
                // written into the SQL text.
                strAux = "SELECT logger_id FROM loggers " +
                        "WHERE serial_number=? and location=? and project_id=" + nProjectID.ToString();
                cmd.Parameters.Clear();
                cmd.CommandText = strAux;
                cmd.Parameters.Add(
                   new SqlCeParameter("serial_number", SqlDbType.NVarChar, 16));
                cmd.Parameters.Add(
                   new SqlCeParameter("location", SqlDbType.NVarChar, 20));
                cmd.Prepare();
                cmd.Parameters["serial_number"].Value = strLoggerSerialNo;
                cmd.Parameters["location"].Value = strLoggerLocation;
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    logger_id = dr.GetInt32(0);
                }
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            // Returns false exactly when no row was read, leaving nLoggerID at -1.
            nLoggerID = logger_id;
            if (nLoggerID == -1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Fills the caller's table with the id and name of every project.
        /// </summary>
        public void GetProjectList(DataTable iDT)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT project_id, project_name FROM Projects";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                iDT.Clear();
                da.Fill(iDT);

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Joins Datafiles to Projects on project_id, giving one row for each data file with its
        /// project name and data series id.
        /// </summary>
        public void GetProjectsInfo(DataTable iDT)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "Select project_name,file_name,data_series_id from datafiles,projects where datafiles.project_id=projects.project_id";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                iDT.Clear();
                da.Fill(iDT);

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }
        /// <summary>
        /// Runs any non-query text on the shared command; it has no handler, so a database error
        /// reaches the caller as the raw SqlCeException, not wrapped by ShowErrors.
        /// </summary>
        public bool ExecuteCommand(string strSQL)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = strSQL;
            cmd.ExecuteNonQuery();
            return true;
        }

        /// <summary>
        /// Returns the identity value last generated on this connection, or -1 if nothing is read;
        /// it must run right after the insert whose id is wanted.
        /// </summary>
        private int GetNewIdentity()
        {
            int nNewID;
            SqlCeDataReader dr = null;
            nNewID = -1;
            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT @@IDENTITY";
            // ExecuteReader sits outside the try, so a failure here is not passed through
            // ShowErrors.
            dr = cmd.ExecuteReader();
            try
            {
                while (dr.Read())
                {
                    // @@IDENTITY is read back as a decimal, so it is fetched with GetDecimal and
                    // cast to int.
                    nNewID = (int)dr.GetDecimal(0);
                }
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                if (null != dr)
                {
                    dr.Close();
                }
            }
            return nNewID;
        }

        /// <summary>
        /// Removes a project together with its data files, data series, parameters and loggers,
        /// then compacts the database.
        /// </summary>
        public void DeleteProject(int nProjectID)
        {
            SqlCeDataReader dr = null;
            SqlCeDataReader dr1 = null;
            try
            {
                cmd.Parameters.Clear();
                // The stored last project is cleared first, so it cannot keep pointing at the
                // project being removed.
                UpdateLastProjectID(-1);
                // Data file rows for the project are removed before the series that they
                // reference.
                cmd.CommandText = "DELETE FROM datafiles where project_id = " + nProjectID;
                cmd.ExecuteNonQuery();
                cmd.CommandText = "SELECT logger_id FROM Loggers WHERE project_id=" + nProjectID;
                dr1 = cmd.ExecuteReader();
                while (dr1.Read())
                {
                    int nLoggerID = dr1.GetInt32(0);
                    cmd.CommandText = "SELECT data_series_id FROM DataSeries WHERE logger_id=" + nLoggerID;
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        int nDataSeriesID = dr.GetInt32(0);
                        // DeleteDataSeries also removes the logger when this was its only series,
                        // and it changes the shared command's text.
                        DeleteDataSeries(nDataSeriesID);
                    }
                }
                // Any loggers of the project still left, including those that never had a series,
                // are removed before the project row itself.
                cmd.CommandText = "DELETE FROM Loggers WHERE project_id = " + nProjectID;
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM Projects WHERE project_id = " + nProjectID;
                cmd.ExecuteNonQuery();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
                if (dr1 != null)
                {
                    dr1.Close();
                }
                // Compaction runs from the finally block, so it follows every outcome, including a
                // SqlCeException that ShowErrors has turned into a DataDBException.
                CompactDB();
            }
        }

        /// <summary>
        /// Returns the file names recorded for a project, or an empty array when there are none;
        /// NULL names are skipped.
        /// </summary>
        public string[] GetDATFileNameByProjectId(int projectID)
        {
            SqlCeDataReader dr = null;
            string[] datFiles = new string[0];
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT file_name FROM Datafiles WHERE project_id=" + projectID.ToString();
                dr = cmd.ExecuteReader();
                string strFileName = string.Empty;
                ArrayList datFilesList = new ArrayList();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        strFileName = dr.GetString(0);
                        datFilesList.Add(strFileName);
                    }
                }
                dr.Close();
                // The ArrayList is copied into a string array whose length equals the number of
                // names found.
                int nFileCount = datFilesList.Count;
                if (nFileCount > 0)
                {
                    datFiles = new string[nFileCount];
                    int ii = 0;
                    foreach (string s0 in datFilesList)
                    {
                        datFiles[ii++] = s0;
                    }
                }
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return datFiles;
        }
        /// <summary>
        /// Deletes one data series with its parameters, and deletes the owning logger too when this
        /// series was its last one.
        /// </summary>
        public bool DeleteDataSeries(int dataSeriesID)
        {
            bool bReturn = false;
            SqlCeDataReader dr1 = null;
            SqlCeDataReader dr2 = null;
            try
            {
                cmd.Parameters.Clear();

                // Parameters are removed first, while the series row still exists.
                cmd.CommandText = "DELETE FROM Parameters WHERE data_series_id = " + dataSeriesID;
                cmd.ExecuteNonQuery();

                // The owning logger is found before the series row is deleted; if no row matches
                // it stays -1.
                cmd.CommandText = "SELECT logger_id FROM DataSeries WHERE data_series_id=" + dataSeriesID;
                dr1 = cmd.ExecuteReader();
                int nLoggerID = -1;
                while (dr1.Read())
                {
                    nLoggerID = dr1.GetInt32(0);
                }
                dr1.Close();

                // Counted before the delete: for a logger with one series the count is 1 and the
                // logger is removed below, with three it is 3 and the logger stays. For an unknown
                // series the id -1 counts 0 and no logger is removed.
                cmd.CommandText = "SELECT COUNT(*) FROM DataSeries WHERE logger_id=" + nLoggerID;
                dr2 = cmd.ExecuteReader();
                int nSeriesCount = 0;
                while (dr2.Read())
                {
                    nSeriesCount = dr2.GetInt32(0);
                }
                cmd.CommandText = "DELETE FROM DataSeries WHERE data_series_id =" + dataSeriesID;
                cmd.ExecuteNonQuery();

                // A count of 1 means the series just deleted was the logger's only one.
                if (nSeriesCount == 1)
                {
                    cmd.CommandText = "DELETE FROM Loggers WHERE logger_id= " + nLoggerID;
                    cmd.ExecuteNonQuery();
                }

                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                if (dr1 != null)
                {
                    dr1.Close();
                }
                if (dr2 != null)
                {
                    dr2.Close();
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Lists the data series of a project with logger location and serial number, newest
        /// download first.
        /// </summary>
        public bool GetDataSeriesList(int nProjectID, DataTable dtDataSeries)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT d.data_series_id, l.location, l.serial_number, d.download_time " +
                    "FROM DataSeries d, Loggers l " +
                    "WHERE l.logger_id=d.logger_id AND l.project_id=" + nProjectID + " ORDER by d.download_time DESC";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtDataSeries.Clear();
                da.Fill(dtDataSeries);
                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Fills the caller's table with every column the charts need for the parameters of one
        /// series, including axis_id and chart_type_id.
        /// </summary>
        public bool GetParameterList(int nDataSeriesID, DataTable dtParameters)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT parameter_id, parameter_name, parameter_unit, reference, range, axis_id, " +
                    "chart_type_id, master_level, master_unit, altitude, altitude_unit " +
                    "FROM Parameters " +
                    "where data_series_id =" + nDataSeriesID;
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtParameters.Clear();
                da.Fill(dtParameters);
                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Same rows as GetParameterList but without the axis and chart type columns.
        /// </summary>
        public bool GetParameterListForTimeSeriesController(int nDataSeriesID, DataTable dtParameters)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT parameter_id, parameter_name, parameter_unit, reference, range,  master_level, master_unit, altitude, altitude_unit " +
                    "FROM Parameters " +
                    "where data_series_id =" + nDataSeriesID;
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtParameters.Clear();
                da.Fill(dtParameters);
                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Reads a series' logger bytes into an array sized by the stored data_length; loggerData
        /// stays empty when the length is zero or no row matches.
        /// </summary>
        public bool GetBlobInSeries(int nDataSeriesID, out byte[] loggerData)
        {
            bool bReturn = false;
            loggerData = new byte[0];
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT logger_data, data_length FROM DataSeries WHERE data_series_id=" + nDataSeriesID;

                SqlCeDataReader dr = null;
                dr = cmd.ExecuteReader();
                while(dr.Read())
                {
                    // data_length is read from column 1 first, because it decides how large an
                    // array to allocate.
                    int nDataLength = dr.GetInt32(1);
                    if(nDataLength>0)
                    {
                        loggerData = new byte[nDataLength];
                        // Copies exactly nDataLength bytes from the start of the logger_data
                        // column.
                        dr.GetBytes(0, 0, loggerData, 0, nDataLength);
                    }
                }
                dr.Close();
                // True means the query ran, not that bytes were found; the caller tells these
                // apart by the array length.
                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Fills the caller's table with the stored settings row of one data series.
        /// </summary>
        public bool GetDataSeriesSettings(int nDataSeriesID, DataTable dtDataSeries)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT logger_id, download_time, start_time, end_time, " +
                    "sample_mode, sample_rate, three_dimension, legend , serial_number, location, instrument_number, number_of_parameters, data_length " +
                    "FROM DataSeries WHERE data_series_id=" + nDataSeriesID;
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtDataSeries.Clear();
                da.Fill(dtDataSeries);
                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }         
            return bReturn;
        }
        /// <summary>
        /// Returns the type id of a logger, or -1 when no row matches or the column is NULL.
        /// </summary>
        public int GetLoggerTypeID(int nLoggerID)
        {
            int nTypeID = -1;
            SqlCeDataReader dr = null;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT logger_type_id FROM Loggers WHERE logger_id=" + nLoggerID;
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        nTypeID = dr.GetInt32(0);
                    }
                }
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return nTypeID;
        }

        /// <summary>
        /// Finds the logger type through the series' logger_id, returning -1 when nothing matches
        /// or the value is NULL.
        /// </summary>
        public int GetLoggerTypeIDWithDataSeriesID(int dataSeriesId)
        {
            int nTypeID = -1;
            SqlCeDataReader dr = null;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT loggers.logger_type_id FROM Loggers,DataSeries WHERE DataSeries.data_series_id =" + dataSeriesId + " and DataSeries.logger_id=Loggers.logger_id";
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        nTypeID = dr.GetInt32(0);
                    }
                }
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return nTypeID;
        }


        /// <summary>
        /// Fills the caller's table with serial number, location and type id for one logger.
        /// </summary>
        public bool GetLogger(int nLoggerID, DataTable dtLogger)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "SELECT serial_number, location, logger_type_id FROM Loggers WHERE logger_id=" + nLoggerID;

                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtLogger.Clear();
                da.Fill(dtLogger);
                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;

        }

        /// <summary>
        /// Fills the caller's table with the stored settings row of one project.
        /// </summary>
        public bool GetProject(int nProjectID, DataTable dtCurrentProject)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = " SELECT file_name_format, project_folder, export_on_download, " +
                    " export_file_type_id, project_name, project_time_type  " +
                    " FROM Projects " +
                    " where project_id =" + nProjectID;

                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtCurrentProject.Clear();
                da.Fill(dtCurrentProject);
                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }

        /// <summary>
        /// Inserts a project and returns its identity; six columns are sent as parameters in the
        /// same order as the markers.
        /// </summary>
        public bool SaveNewProject(out int nProjectID,
                                   string strProjectName,
                                   int nPortNumber,
                                   string strProjectFolder,
                                   string strFileNameFormat,
                                   int nExportFileTypeID,
                                   bool bExportOnDownload,
                                    int projectTimeType)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "INSERT Projects(project_name, file_name_format, project_folder, export_on_download, " +
                    "export_file_type_id, project_time_type) " +
                    "VALUES(?, ?, ?, ?, ?, ?)";

                // Lengths 100, 50 and 250 are the declared sizes for name, file name format and
                // folder.
                cmd.Parameters.Add(
                   new SqlCeParameter("project_name", SqlDbType.NVarChar, 100));
                cmd.Parameters.Add(
                   new SqlCeParameter("file_name_format", SqlDbType.NVarChar, 50));
                cmd.Parameters.Add(
                   new SqlCeParameter("project_folder", SqlDbType.NVarChar, 250));
                cmd.Parameters.Add(
                   new SqlCeParameter("export_on_download", SqlDbType.Bit));
                cmd.Parameters.Add(
                   new SqlCeParameter("export_file_type_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("project_time_type", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["project_name"].Value = strProjectName;
                cmd.Parameters["file_name_format"].Value = strFileNameFormat;
                cmd.Parameters["project_folder"].Value = strProjectFolder;
                cmd.Parameters["export_on_download"].Value = bExportOnDownload;
                cmd.Parameters["export_file_type_id"].Value = nExportFileTypeID;
                cmd.Parameters["project_time_type"].Value = projectTimeType;

                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            // Read straight after the insert on the same connection, so it gives this project's
            // id.
            nProjectID = GetNewIdentity();
            return true;
        }

        /// <summary>
        /// Rewrites five settings columns of an existing project; project_id is added last because
        /// its marker is the last one, in the WHERE clause.
        /// </summary>
        public bool SaveExistingProject(int nProjectID,
                                   string strProjectName,
                                   int nPortNumber,
                                   string strProjectFolder,
                                   string strFileNameFormat,
                                   int nExportFileTypeID,
                                   bool bExportOnDownload,
                                    int projectTimeType)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "UPDATE Projects SET " +
                    "file_name_format=?, project_folder=?, export_on_download=?, " +
                    "export_file_type_id=?, project_time_type=? " +
                    "WHERE project_id=?";

                cmd.Parameters.Add(
                   new SqlCeParameter("file_name_format", SqlDbType.NVarChar, 50));
                cmd.Parameters.Add(
                   new SqlCeParameter("project_folder", SqlDbType.NVarChar, 250));
                cmd.Parameters.Add(
                   new SqlCeParameter("export_on_download", SqlDbType.Bit));
                cmd.Parameters.Add(
                   new SqlCeParameter("export_file_type_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("project_time_type", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("project_id", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["file_name_format"].Value = strFileNameFormat;
                cmd.Parameters["project_folder"].Value = strProjectFolder;
                cmd.Parameters["export_on_download"].Value = bExportOnDownload;
                cmd.Parameters["export_file_type_id"].Value = nExportFileTypeID;
                cmd.Parameters["project_time_type"].Value = projectTimeType;
                cmd.Parameters["project_id"].Value = nProjectID;

                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return true;
        }
        /// <summary>
        /// Returns the stored last project id, or -1 when the column is NULL or the application row
        /// is missing.
        /// </summary>
        public int GetLastProjectID()
        {
            SqlCeDataReader dr = null;
            int nProjectID = -1;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT last_project_id FROM Application WHERE application_id=1";
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        nProjectID = dr.GetInt32(0);
                    }
                }
                dr.Close();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return nProjectID;
        }

        /// <summary>
        /// Any negative value stores NULL, so UpdateLastProjectID(-1) followed by
        /// GetLastProjectID() returns -1 again.
        /// </summary>
        public void UpdateLastProjectID(int nLastProjectID)
        {
            try
            {
                cmd.Parameters.Clear();
                if (nLastProjectID < 0)
                {
                    cmd.CommandText = "UPDATE Application SET last_project_id = null WHERE application_id = 1";
                }
                else
                {
                    cmd.CommandText = "UPDATE Application SET last_project_id=" + nLastProjectID + " WHERE application_id=1";
                }
                cmd.ExecuteNonQuery();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Writes the six preferred unit ids to the single application row, in the order of the SET
        /// list.
        /// </summary>
        public void SaveApplicationUnits(int nLengthUnit, int nDiverPressureUnit, int nTemperatureUnit, int nBarometricPressureUnit, int nConductivityUnit, int nFlowmanUnit)
        {
            try
            {
                cmd.Parameters.Clear();
                
                    cmd.CommandText = "UPDATE Application SET length_unit_id=?, pressure_unit_id=?, " +
                        " temperature_unit_id=?, barometric_unit_id=?, conductivity_unit_id=?, " +
                        " flowman_unit_id=?  " +
                        " WHERE application_id=1";
                cmd.Parameters.Add(
                   new SqlCeParameter("length_unit_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("pressure_unit_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("temperature_unit_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("barometric_unit_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("conductivity_unit_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("flowman_unit_id", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["length_unit_id"].Value = nLengthUnit;
                cmd.Parameters["pressure_unit_id"].Value = nDiverPressureUnit;
                cmd.Parameters["temperature_unit_id"].Value = nTemperatureUnit;
                cmd.Parameters["barometric_unit_id"].Value = nBarometricPressureUnit;
                cmd.Parameters["conductivity_unit_id"].Value = nConductivityUnit;
                cmd.Parameters["flowman_unit_id"].Value = nFlowmanUnit;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }
        /// <summary>
        /// Copies the six unit ids of the application row into the ref arguments; when no row
        /// exists they keep their incoming values and true is still returned.
        /// </summary>
        public bool GetApplicationUnits(ref int nLengthUnit, ref int nDiverPressureUnit, ref int nTemperatureUnit, ref int nBarometricPressureUnit,ref int nConductivityUnit, ref int nFlowmanUnit)
        {
            bool bReturn = false;
            SqlCeDataReader dr = null;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT length_unit_id, pressure_unit_id, temperature_unit_id, " +
                    " barometric_unit_id, conductivity_unit_id, flowman_unit_id " +
                    " FROM Application WHERE application_id=1";

                dr = cmd.ExecuteReader();
                while(dr.Read())
                {
                    nLengthUnit = dr.GetInt32(0);
                    nDiverPressureUnit = dr.GetInt32(1);
                    nTemperatureUnit = dr.GetInt32(2);
                    nBarometricPressureUnit = dr.GetInt32(3);
                    nConductivityUnit = dr.GetInt32(4);
                    nFlowmanUnit = dr.GetInt32(5);
                }
                dr.Close();
                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Fills the caller's table with all length units, including their export name and display
        /// order.
        /// </summary>
        public bool GetAllLengthUnits(DataTable dtLengthUnits)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT unit_id, unit_name, export_name, display_order FROM LengthUnits";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtLengthUnits.Clear();
                da.Fill(dtLengthUnits);

                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }

        /// <summary>
        /// Returns a new table of part numbers joined with their range rows of parameter type 1; a
        /// loggerType above zero narrows it to that type, while zero or less returns all types.
        /// </summary>
        public DataTable GetAllLoggerTypes(int loggerType)
        {
            DataTable dtLoggerTypes = new DataTable();

            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT part_no, logger_type_name, range, parameter_unit, reference, " +
                                   "d1.diverTypepartno_id, logger_type_id, parameter_type_id " +
                    "FROM divertypepartno d1, DiverParameterRange d2, LoggerTypes " +
                                     "WHERE d1.divertypepartno_id = d2.divertypepartno_id AND " +
                                     "loggerTypes.logger_type_id = d1.type_id AND " +
                                     "d2.parameter_type_id = 1 ";
                // The base text ends with a space, so the added condition joins cleanly, as does
                // the leading space of the ORDER BY that follows.
                if (loggerType > 0)                
                    cmd.CommandText += "and d1.type_id = " + loggerType; 

                cmd.CommandText += " ORDER BY d2.range ";

                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtLoggerTypes.Clear();
                da.Fill(dtLoggerTypes);

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return dtLoggerTypes;
        }

        /// <summary>
        /// Fills the caller's table with pressure units except ids 3, 6 and 7.
        /// </summary>
        public bool GetAllDiverPressureUnits(DataTable dtPressureUnits)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT unit_id, unit_name, export_name, display_order FROM PressureUnits" +
                    " WHERE unit_id != 6 AND unit_id != 7 AND unit_id != 3";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtPressureUnits.Clear();
                da.Fill(dtPressureUnits);

                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Fills the caller's table with every barometric unit row.
        /// </summary>
        public bool GetAllBarometricPressureUnits(DataTable dtPressureUnits)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT unit_id, unit_name, export_name, display_order " +
                                  "FROM BarometricUnits";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtPressureUnits.Clear();
                da.Fill(dtPressureUnits);

                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Fills the caller's table with temperature units except id 2.
        /// </summary>
        public bool GetAllTemperatureUnits(DataTable dtTemperatureUnits)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT unit_id, unit_name, export_name, display_order FROM TemperatureUnits" +
                    " WHERE unit_id != 2";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtTemperatureUnits.Clear();
                da.Fill(dtTemperatureUnits);

                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Fills the caller's table with every conductivity unit row.
        /// </summary>
        public bool GetAllConductivityUnits(DataTable dtConductivityUnits)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT unit_id, unit_name, export_name, display_order FROM ConductivityUnits";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtConductivityUnits.Clear();
                da.Fill(dtConductivityUnits);

                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }

        /// <summary>
        /// Fills the caller's table with every row of FlowmanUnits.
        /// </summary>
        public bool GetAllFlowmanUnits(DataTable dtFlowmanUnits)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT unit_id, unit_name, export_name, display_order FROM FlowmanUnits";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtFlowmanUnits.Clear();
                da.Fill(dtFlowmanUnits);

                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }


        /// <summary>
        /// Fills the caller's table with every stored sampling method, including its cluster bytes.
        /// </summary>
        public bool LoadMethodList(DataTable dtMethodList)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT short_name, display_name, base_sample_rate, clusters, description " +
                                  "FROM SamplingMethods";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtMethodList.Clear();
                da.Fill(dtMethodList);
                bReturn = true;

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }
        /// <summary>
        /// Inserts a sampling method keyed by short_name; the cluster data is sent as a 32-byte
        /// binary parameter.
        /// </summary>
        public bool SaveNewSamplingMethod(string strShortName, string strDisplayName,
                                          string strBaseSampleRate, byte[] byteClusters, string strDescription)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "INSERT SamplingMethods(short_name, display_name, base_sample_rate, clusters, description) VALUES(?, ?, ?, ?, ?)";

                cmd.Parameters.Add(
                   new SqlCeParameter("short_name", SqlDbType.NChar, 4));
                cmd.Parameters.Add(
                   new SqlCeParameter("display_name", SqlDbType.NVarChar, 32));
                cmd.Parameters.Add(
                   new SqlCeParameter("base_sample_rate", SqlDbType.NChar, 3));
                cmd.Parameters.Add(
                   new SqlCeParameter("clusters", SqlDbType.Binary, 32));
                cmd.Parameters.Add(
                   new SqlCeParameter("description", SqlDbType.NVarChar, 128));
                cmd.Prepare();

                cmd.Parameters["short_name"].Value = strShortName;
                cmd.Parameters["display_name"].Value = strDisplayName;
                cmd.Parameters["base_sample_rate"].Value = strBaseSampleRate;
                cmd.Parameters["clusters"].Value = byteClusters;
                cmd.Parameters["description"].Value = strDescription;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return true;
        }
        /// <summary>
        /// Updates a sampling method found by short_name, which is added last because its marker is
        /// in the WHERE clause.
        /// </summary>
        public bool SaveExistingSamplingMethod(string strShortName, string strDisplayName,
                                               string strBaseSampleRate, byte[] byteClusters, string strDescription)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE SamplingMethods SET display_name=?, base_sample_rate=?, clusters=?, description=? " +
                                  "WHERE short_name=?";

                cmd.Parameters.Add(
                   new SqlCeParameter("display_name", SqlDbType.NVarChar, 32));
                cmd.Parameters.Add(
                   new SqlCeParameter("base_sample_rate", SqlDbType.NChar, 3));
                cmd.Parameters.Add(
                   new SqlCeParameter("clusters", SqlDbType.Binary, 32));
                cmd.Parameters.Add(
                   new SqlCeParameter("description", SqlDbType.NVarChar, 128));
                cmd.Parameters.Add(
                   new SqlCeParameter("short_name", SqlDbType.NChar, 4));
                cmd.Prepare();

                cmd.Parameters["display_name"].Value = strDisplayName;
                cmd.Parameters["base_sample_rate"].Value = strBaseSampleRate;
                cmd.Parameters["clusters"].Value = byteClusters;
                cmd.Parameters["description"].Value = strDescription;
                cmd.Parameters["short_name"].Value = strShortName;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return true;
        }
        /// <summary>
        /// Deletes the sampling method with the given short name, matching it through a
        /// four-character NChar parameter.
        /// </summary>
        public bool DeleteSamplingMethod(string strShortName)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM SamplingMethods WHERE short_name=?";

                cmd.Parameters.Add(
                   new SqlCeParameter("short_name", SqlDbType.NChar, 4));
                cmd.Prepare();

                cmd.Parameters["short_name"].Value = strShortName;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return true;
        }
        /// <summary>
        /// Inserts one manual reading for a logger; the statement text is built in three pieces,
        /// each carrying the spaces it needs.
        /// </summary>
        public bool SaveManualMeasurement(int nLoggerID, decimal nCableLength,
                                           decimal nBarometer, decimal nManualValue,
                                           decimal nLoggerValue, DateTime dtDateTime)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "INSERT ManualMeasurements(logger_id, cable_length, ";
                cmd.CommandText +=
                    " barometer, manual_value, logger_value, date_time) ";
                cmd.CommandText += " VALUES(?, ?, ?, ?, ?, ?)";

                cmd.Parameters.Add(
                   new SqlCeParameter("logger_id", SqlDbType.Int));
                cmd.Parameters.Add(
                    new SqlCeParameter("cable_length", SqlDbType.Decimal));
                cmd.Parameters.Add(
                    new SqlCeParameter("barometer", SqlDbType.Decimal));
                cmd.Parameters.Add(
                   new SqlCeParameter("manual_value", SqlDbType.Decimal));
                cmd.Parameters.Add(
                   new SqlCeParameter("logger_value", SqlDbType.Decimal));
                cmd.Parameters.Add(
                   new SqlCeParameter("date_time", SqlDbType.DateTime));
                cmd.Prepare();

                cmd.Parameters["logger_id"].Value = nLoggerID;
                cmd.Parameters["cable_length"].Value = nCableLength;
                cmd.Parameters["barometer"].Value = nBarometer;
                cmd.Parameters["manual_value"].Value = nManualValue;
                cmd.Parameters["logger_value"].Value = nLoggerValue;
                cmd.Parameters["date_time"].Value = dtDateTime;

                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return true;
        }

        #endregion Databse Non-Query Methode

        #region Database Query Methode
        /// <summary>
        /// Returns the stored language id, or -1 when the value is NULL or the application row is
        /// missing.
        /// </summary>
        public int GetCurrentLanguage()
        {
            SqlCeDataReader dr = null;
            int nLanguageID = -1;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT language_id FROM Application WHERE application_id=1";
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        nLanguageID = dr.GetInt32(0);
                    }
                }
                dr.Close();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return nLanguageID;
        }

        /// <summary>
        /// Writes the language id into the application row, putting the number straight into the
        /// SQL text.
        /// </summary>
        public bool UpdateCurrentLanguage(int languageID)
        {
            bool bReturn = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE Application SET language_id=" + languageID + " WHERE application_id=1";
                cmd.ExecuteNonQuery();
                bReturn = true;
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return bReturn;
        }

        /// <summary>
        /// Lists languages sorted by name, leaving out language_id 0.
        /// </summary>
        public void GetLanguageList(DataTable languageList)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT language_id, name, extension from Language where language_id <> 0 order by name";
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                languageList.Clear();
                da.Fill(languageList);
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
        }

        /// <summary>
        /// Records the data file name for a series and project; the name is sent as an NChar
        /// parameter of length 100.
        /// </summary>
        public bool AddDATFileName(string fileName, int dataSeriesID, int projectID)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "INSERT Datafiles(file_name, data_series_id,project_id) " +
                    "VALUES(?, ?,?)";
                cmd.Parameters.Add(
                   new SqlCeParameter("file_name", SqlDbType.NChar, 100));
                cmd.Parameters.Add(
                    new SqlCeParameter("data_series_id", SqlDbType.Int));
                cmd.Parameters.Add(
                    new SqlCeParameter("project_id", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["file_name"].Value = fileName;
                cmd.Parameters["data_series_id"].Value = dataSeriesID;
                cmd.Parameters["project_id"].Value = projectID;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return true;
        }
        /// <summary>
        /// Returns the recorded file name for a series, or an empty string when there is none; with
        /// several rows the last one wins.
        /// </summary>
        public string GetDATFileName(int dataSeriesID)
        {
            SqlCeDataReader dr = null;
            string strFileName = string.Empty;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT file_name FROM Datafiles WHERE data_series_id=" + dataSeriesID.ToString();
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        strFileName = dr.GetString(0);
                    }
                }
                dr.Close();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return strFileName;
        }

        /// <summary>
        /// Removes every Datafiles row recorded for the series.
        /// </summary>
        public bool DeleteDATFileName(int dataSeriesID)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    "DELETE FROM Datafiles WHERE data_series_id=?";
                cmd.Parameters.Add(
                    new SqlCeParameter("data_series_id", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["data_series_id"].Value = dataSeriesID;
               cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return true;
        }

        /// <summary>
        /// Returns the stored wireless password, or an empty string when it is NULL or the row is
        /// missing.
        /// </summary>
        public string ReadWirelessPassword()
        {
            SqlCeDataReader dr = null;
            string password = string.Empty;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT wireless_password FROM application WHERE application_id=1";
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        password = dr.GetString(0);
                    }
                }
                dr.Close();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return password;
        }

        /// <summary>
        /// Stores the wireless password as a parameter of at most 50 characters.
        /// </summary>
        public bool UpdateWirelessPassword(string password)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE Application SET wireless_password=? WHERE application_id=1";
                cmd.Parameters.Add(
                   new SqlCeParameter("wireless_password", SqlDbType.NVarChar, 50));
                cmd.Prepare();

                cmd.Parameters["wireless_password"].Value = password;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return true;
        }

        /// <summary>
        /// Returns a new table holding the distinct reference and unit pairs of one type and
        /// parameter type.
        /// </summary>
        public DataTable GetReferenceWithTypdIdAndParameterType(int typeId, int parameterType)
        {
            DataTable dtReference = new DataTable();

            try
            {
                cmd.Parameters.Clear();

                cmd.CommandText = "select  distinct d1.type_id," +
                                   "d2.reference,d2.parameter_unit " +
                                   "from DiverTypePartNo d1, DiverParameterRange d2 " +
                                   "where d1.divertypepartno_id=d2.divertypepartno_id and d1.type_id=? and d2.parameter_type_id=?";

                cmd.Parameters.Add(
                   new SqlCeParameter("type_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("parameter_type_id", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["type_id"].Value = typeId;
                cmd.Parameters["parameter_type_id"].Value = parameterType;

                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtReference.Clear();
                da.Fill(dtReference);
            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }

            return dtReference;
        }

        /// <summary>
        /// Returns a new table holding the distinct unit and range pairs of one type and parameter
        /// type.
        /// </summary>
        public DataTable GetRangeWithTypeIdAndParameterType(int typeId, int parameterType)
        {
            DataTable dtRange = new DataTable();

            try
            {
                cmd.Parameters.Clear();

                cmd.CommandText =
                     "select distinct d1.type_id,d2.parameter_unit,d2.range " +
                                   "from DiverTypePartNo d1, DiverParameterRange d2 " +
                                   "where d1.divertypepartno_id=d2.divertypepartno_id and d1.type_id=? and d2.parameter_type_id=?";
                cmd.Parameters.Add(
                   new SqlCeParameter("type_id", SqlDbType.Int));
                cmd.Parameters.Add(
                   new SqlCeParameter("parameter_type_id", SqlDbType.Int));
                cmd.Prepare();

                cmd.Parameters["type_id"].Value = typeId;
                cmd.Parameters["parameter_type_id"].Value = parameterType;

                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                dtRange.Clear();
                da.Fill(dtRange);

            }
            catch (SqlCeException e)
            {
                ShowErrors(e);
            }
            return dtRange;
        }
        #endregion Database Query Methode
    }
}
