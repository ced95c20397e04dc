// Replacement for System.Data.SqlServerCe (SQL Server Compact), which cannot be had here.
// Only the members DataDB.cs calls; the work is handed to SQLite through Mono's Mono.Data.Sqlite.
// Every SQLite error comes back as SqlCeException, the only one DataDB catches.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeError
    {
        internal SqlCeError(SqliteException e)
        {
            HResult = e.HResult;
            Message = e.Message;
            NativeError = (int)e.ErrorCode;
            Source = e.Source;
        }

        public int HResult { get; private set; }
        public string Message { get; private set; }
        public int NativeError { get; private set; }
        public string Source { get; private set; }
        /// <summary>
        /// These two are fixed in this stub (three zeros, three empty strings), whereas SQL Server
        /// Compact fills them from the error that occurred.
        /// </summary>
        public int[] NumericErrorParameters { get { return new int[3]; } }
        public string[] ErrorParameters { get { return new string[] { string.Empty, string.Empty, string.Empty }; } }
    }

    public class SqlCeErrorCollection : List<SqlCeError> { }

    public class SqlCeException : DbException
    {
        internal SqlCeException(SqliteException inner) : base(inner.Message, inner)
        {
            Errors = new SqlCeErrorCollection();
            Errors.Add(new SqlCeError(inner));
        }

        public SqlCeErrorCollection Errors { get; private set; }

        /// <summary>Runs a SQLite call and rethrows its error as SqlCeException.</summary>
        internal static T Wrap<T>(Func<T> call)
        {
            try { return call(); }
            catch (SqliteException e) { throw new SqlCeException(e); }
        }
    }

    public class SqlCeEngine : IDisposable
    {
        private readonly string file;

        public SqlCeEngine(string connectionString) { file = DataSourceOf(connectionString); }

        /// <summary>The file named by "Data Source="; the Password part is dropped and backslashes
        /// become this platform's separator, since the native library does not map them.</summary>
        internal static string DataSourceOf(string connectionString)
        {
            Match m = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase);
            return m.Groups[1].Value.Trim().Replace('\\', Path.DirectorySeparatorChar);
        }

        internal static string ToSqlite(string connectionString)
        {
            return "Data Source=" + DataSourceOf(connectionString) + ";Version=3";
        }

        public void CreateDatabase()
        {
            if (File.Exists(file)) throw new SqlCeException(new SqliteException("Database file already exists: " + file));
            SqlCeException.Wrap(() => { SqliteConnection.CreateFile(file); return 0; });
        }

        /// <summary>Writes a compacted copy of the database to the file of the given connection string.</summary>
        public void Compact(string destConnectionString)
        {
            using (SqliteConnection c = new SqliteConnection(ToSqlite("Data Source=" + file)))
            {
                SqlCeException.Wrap(() =>
                {
                    c.Open();
                    using (SqliteCommand vacuum = c.CreateCommand())
                    {
                        vacuum.CommandText = "VACUUM INTO ?";
                        vacuum.Parameters.Add(new SqliteParameter { Value = DataSourceOf(destConnectionString) });
                        return vacuum.ExecuteNonQuery();
                    }
                });
            }
        }

        public void Dispose() { }
    }

    public class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;
        /// <summary>SQLite commands still holding statements (readers not closed); closing the
        /// connection ends them with it, as closing an engine connection ends its readers.</summary>
        internal readonly List<SqliteCommand> OpenCommands = new List<SqliteCommand>();

        public SqlCeConnection(string connectionString)
        {
            Inner = new SqliteConnection(SqlCeEngine.ToSqlite(connectionString));
        }

        public void Open() { SqlCeException.Wrap(() => { Inner.Open(); return 0; }); }

        public void Close()
        {
            foreach (SqliteCommand c in OpenCommands.ToArray()) c.Dispose();
            OpenCommands.Clear();
            Inner.Close();
        }

        public SqlCeCommand CreateCommand() { return new SqlCeCommand(null, this); }
        public void Dispose() { Close(); Inner.Dispose(); }
    }

    public class SqlCeParameter
    {
        public SqlCeParameter(string name, SqlDbType type) { ParameterName = name; SqlDbType = type; }
        public SqlCeParameter(string name, SqlDbType type, int size) : this(name, type) { Size = size; }

        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }
    }

    public class SqlCeParameterCollection : List<SqlCeParameter>
    {
        public new SqlCeParameter Add(SqlCeParameter p) { base.Add(p); return p; }

        public SqlCeParameter this[string name]
        {
            get { return Find(p => p.ParameterName == name); }
        }
    }

    public class SqlCeCommand : IDisposable
    {
        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
            Parameters = new SqlCeParameterCollection();
        }

        public string CommandText { get; set; }
        public SqlCeConnection Connection { get; set; }
        public SqlCeParameterCollection Parameters { get; private set; }

        /// <summary>
        /// Prepare does nothing here, unlike SQL Server Compact, which prepares the command on the
        /// data source; each execution builds a fresh SQLite command anyway.
        /// </summary>
        public void Prepare() { }
        public void Dispose() { }

        /// <summary>Each execution gets its own SQLite command, so a reader may stay open while
        /// the same SqlCeCommand runs another statement. The ? markers are bound by position.</summary>
        private SqliteCommand Build()
        {
            SqliteCommand c = Connection.Inner.CreateCommand();
            c.CommandText = Translate(CommandText);
            // Only each parameter's Value is used, in list order; the name, SqlDbType and Size are
            // ignored. SQL Server Compact binds parameters by name, so the list must follow the
            // order of the ? markers.
            foreach (SqlCeParameter p in Parameters)
            {
                c.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
            }
            return c;
        }

        /// <summary>Only the dialect SQLite lacks: INSERT without INTO and @@IDENTITY.</summary>
        internal static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"^\s*INSERT\s+(?!INTO\b)", "INSERT INTO ", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
        }

        public int ExecuteNonQuery()
        {
            return SqlCeException.Wrap(() => { using (SqliteCommand c = Build()) return c.ExecuteNonQuery(); });
        }

        public object ExecuteScalar()
        {
            return SqlCeException.Wrap(() => { using (SqliteCommand c = Build()) return c.ExecuteScalar(); });
        }

        public SqlCeDataReader ExecuteReader()
        {
            SqliteCommand c = Build();
            try
            {
                SqlCeDataReader dr = new SqlCeDataReader(SqlCeException.Wrap(() => c.ExecuteReader()), c, Connection);
                Connection.OpenCommands.Add(c);
                return dr;
            }
            catch
            {
                c.Dispose();
                throw;
            }
        }
    }

    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader inner;
        private readonly SqliteCommand command;
        private readonly SqlCeConnection connection;

        internal SqlCeDataReader(SqliteDataReader inner, SqliteCommand command, SqlCeConnection connection)
        {
            this.inner = inner;
            this.command = command;
            this.connection = connection;
        }

        public bool Read() { return SqlCeException.Wrap(() => inner.Read()); }

        /// <summary>Closing the reader also ends the SQLite command it ran on.</summary>
        public void Close()
        {
            if (inner.IsClosed) return;
            inner.Close();
            command.Dispose();
            connection.OpenCommands.Remove(command);
        }

        public void Dispose() { Close(); }
        public bool IsDBNull(int i) { return inner.IsDBNull(i); }
        public int GetInt32(int i) { return Convert.ToInt32(inner.GetValue(i)); }
        public decimal GetDecimal(int i) { return Convert.ToDecimal(inner.GetValue(i)); }
        public string GetString(int i) { return Convert.ToString(inner.GetValue(i)); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            return SqlCeException.Wrap(() => inner.GetBytes(i, fieldOffset, buffer, bufferOffset, length));
        }

        /// <summary>Copies the rows into a table; SQLite's 64-bit integers come back as Int32,
        /// as SQL Server Compact's int columns do.</summary>
        internal void Load(DataTable table, bool schemaOnly)
        {
            try
            {
                for (int i = 0; i < inner.FieldCount; i++)
                {
                    string name = inner.GetName(i);
                    if (table.Columns.Contains(name)) continue;
                    Type t = inner.GetFieldType(i);
                    table.Columns.Add(name, t == typeof(long) ? typeof(int) : t);
                }
                while (!schemaOnly && Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < inner.FieldCount; i++)
                    {
                        object v = inner.GetValue(i);
                        row[inner.GetName(i)] = v is DBNull ? v : Convert.ChangeType(v, table.Columns[inner.GetName(i)].DataType);
                    }
                    table.Rows.Add(row);
                }
            }
            finally
            {
                Close();
            }
        }
    }

    public class SqlCeDataAdapter
    {
        private readonly SqlCeCommand select;

        public SqlCeDataAdapter(SqlCeCommand selectCommand) { select = selectCommand; }
        public SqlCeDataAdapter(string selectText, SqlCeConnection connection) : this(new SqlCeCommand(selectText, connection)) { }

        internal SqlCeCommand SelectCommand { get { return select; } }
        public SqlCeCommand InsertCommand { get; set; }

        /// <summary>
        /// This returns every row now in the table, not only the rows this call added as in SQL
        /// Server Compact; for example, 5 rows already present plus 3 loaded gives 8.
        /// </summary>
        public int Fill(DataTable table)
        {
            select.ExecuteReader().Load(table, false);
            return table.Rows.Count;
        }

        /// <summary>
        /// schemaType is ignored in this stub; columns are always taken from the reader's result,
        /// and integer columns become Int32.
        /// </summary>
        public DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType, string srcTable)
        {
            DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
            select.ExecuteReader().Load(table, true);
            return new DataTable[] { table };
        }
    }

    public class SqlCeCommandBuilder
    {
        private readonly SqlCeDataAdapter adapter;

        public SqlCeCommandBuilder(SqlCeDataAdapter adapter) { this.adapter = adapter; }

        /// <summary>An INSERT for the table and columns of the adapter's SELECT, one ? per column.</summary>
        public SqlCeCommand GetInsertCommand()
        {
            // The INSERT is built only by parsing the SELECT text for the column list and the
            // first table name, whereas the public builder works from the select command's schema.
            Match m = Regex.Match(adapter.SelectCommand.CommandText, @"SELECT\s+(.*?)\s+FROM\s+(\w+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string[] columns = m.Groups[1].Value.Split(',');
            string marks = string.Join(", ", Array.ConvertAll(columns, c => "?"));
            return new SqlCeCommand("INSERT INTO " + m.Groups[2].Value + " (" + m.Groups[1].Value + ") VALUES (" + marks + ")",
                adapter.SelectCommand.Connection);
        }
    }
}
