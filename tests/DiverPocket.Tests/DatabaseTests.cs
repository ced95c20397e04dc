/*
 * Runs the project jobs of ProjectController and the delete and compact jobs against the shared
 * DataDB database, then checks that the schema patches turn a version 2.0 database into the fresh
 * schema. All project tests share one database and one ProjectController. Each therefore uses a
 * name with a new GUID, so rows left by other tests never match, and relies on TempProject being
 * the project it created last. The patch test compares databases as text: Dump writes each table's
 * column definitions and rows, so equal dumps mean equal schema and equal seeded rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using DiverPocket.BL;
using Mono.Data.Sqlite;
using Telnetia.DiverPocket.DB;
using Xunit;

// The program's singletons (DataDB, the controllers) are made without locking for one UI thread,
// so the test classes must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiverPocket.Tests
{
    /// <summary>
    /// The project jobs on the database beside the test assemblies (DataDB is a singleton), and
    /// the patch chain on a copy of the database layer in a folder of its own.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Gives each project or copy its own empty folder under the temporary directory, named
        /// with a GUID so runs do not collide.
        /// </summary>
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dbtest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Creates and saves a project as the new-project job does; returns its key.</summary>
        private static int CreateSavedProject(string name)
        {
            ProjectController pc = ProjectController.GetInstance();
            pc.CreateProject(name);
            // A fresh folder is set before Save, whose success the caller relies on.
            pc.TempProject.ProjectFolder = NewFolder();
            Assert.True(pc.Save());
            // The ID is read after Save, so it is the key the save assigned; the first test
            // asserts it is positive.
            return pc.GetCurrentProjectID();
        }

        private static bool ProjectRowExists(int projectID)
        {
            DataTable dt = new DataTable();
            DataDB.GetInstance().GetProjectList(dt);
            // DataTable.Select takes a filter expression; exactly one matching row means the
            // project is stored once.
            return dt.Select("project_id = " + projectID).Length == 1;
        }

        [Fact]
        public void NewProjectIsStoredInTheDatabase()
        {
            string name = "new" + Guid.NewGuid().ToString("N");
            int id = CreateSavedProject(name);

            Assert.True(id > 0);
            Assert.True(ProjectRowExists(id));
            Assert.True(ProjectController.GetInstance().ProjectNameUsed(name));
        }

        [Fact]
        public void SavedSettingsComeBackFromTheDatabase()
        {
            ProjectController pc = ProjectController.GetInstance();
            int id = CreateSavedProject("settings" + Guid.NewGuid().ToString("N"));
            // A second save after changing the settings must update the row made above, so the
            // loaded project is read by that same ID.
            pc.TempProject.ProjectFolder = NewFolder();
            pc.TempProject.FileNameFormat = "020100";
            pc.TempProject.ExportFileTypeID = ExportFileType.CSV;
            pc.TempProject.ExportOnDownload = false;
            pc.TempProject.ProjectTimeType = ProjectTimeType.SummerTime;
            Assert.True(pc.Save());

            Project loaded = new Project();
            ProjectCollection.GetInstance().LoadProject(loaded, id);

            Assert.True(loaded == pc.TempProject);
        }

        [Fact]
        public void DeletingAProjectRemovesItsSeriesLoggersAndFiles()
        {
            DataDB db = DataDB.GetInstance();
            string name = "delete" + Guid.NewGuid().ToString("N");
            int id = CreateSavedProject(name);
            int loggerID, seriesID, otherSeriesID;
            db.AddLogger(out loggerID, 10, id, "11111", "DELETE");
            // Two series on one logger, and only the first gets a data file, so the delete must
            // also remove a series that has no file.
            db.AddDataSeriesSettings(out seriesID, loggerID, DateTime.Now, DateTime.Now, DateTime.Now, "T   ", "M01", 1, "M", "11111", "DELETE", "", 2);
            db.AddDataSeriesSettings(out otherSeriesID, loggerID, DateTime.Now, DateTime.Now, DateTime.Now, "T   ", "M01", 1, "M", "11111", "DELETE", "", 2);
            string file = Path.Combine(NewFolder(), "DELETE.MON");
            File.WriteAllText(file, "data");
            db.AddDATFileName(file, seriesID, id);
            // Making this the last project checks that the delete also clears that setting; the
            // final assert expects -1 afterwards.
            ApplicationController.GetInstance().UpdateLastProjectID(id);

            ProjectController.GetInstance().DeleteProject(ProjectController.GetInstance().TempProject);

            Assert.False(ProjectRowExists(id));
            Assert.False(ProjectController.GetInstance().ProjectNameUsed(name));
            Assert.False(File.Exists(file));
            // -1 is what these lookups return when the logger or series row is gone.
            Assert.Equal(-1, db.GetLoggerTypeID(loggerID));
            Assert.Equal(-1, db.GetLoggerTypeIDWithDataSeriesID(otherSeriesID));
            Assert.Equal(-1, ApplicationController.GetInstance().GetLastProjectID());
        }

        [Fact]
        public void DeletingAnUnsavedProjectOnlyDropsItFromTheList()
        {
            ProjectController pc = ProjectController.GetInstance();
            string name = "unsaved" + Guid.NewGuid().ToString("N");
            pc.CreateProject(name);
            Assert.True(pc.ProjectNameUsed(name));

            // An unsaved project has no row, so the delete is checked only through the name list
            // and the current ID.
            pc.DeleteProject(pc.TempProject);

            Assert.False(pc.ProjectNameUsed(name));
            Assert.Equal(-2, pc.GetCurrentProjectID());
        }

        [Fact]
        public void CompactKeepsLoggersWithDataAndDropsEmptyOnes()
        {
            DataDB db = DataDB.GetInstance();
            int id = CreateSavedProject("compact" + Guid.NewGuid().ToString("N"));
            int emptyLoggerID, loggerID, seriesID;
            // One logger has no series at all. The other has a series with a three-byte blob, so
            // compaction has one of each case to tell apart.
            db.AddLogger(out emptyLoggerID, 9, id, "22222", "EMPTY");
            db.AddLogger(out loggerID, 10, id, "33333", "KEPT");
            db.AddDataSeriesSettings(out seriesID, loggerID, DateTime.Now, DateTime.Now, DateTime.Now, "T   ", "M01", 1, "M", "33333", "KEPT", "", 1);
            db.UpdateDataSeriesBlob(seriesID, new byte[] { 1, 2, 3 }, 3);

            ApplicationController.GetInstance().CompactDB();

            byte[] blob;
            db.GetBlobInSeries(seriesID, out blob);
            // The blob must come back byte for byte after compaction.
            Assert.Equal(new byte[] { 1, 2, 3 }, blob);
            Assert.Equal(-1, db.GetLoggerTypeID(emptyLoggerID));
            Assert.Equal(10, db.GetLoggerTypeID(loggerID));
            Assert.True(ProjectRowExists(id));
        }

        /// <summary>Every table's columns and rows, as text.</summary>
        private static string Dump(string file)
        {
            StringBuilder text = new StringBuilder();
            using (SqliteConnection c = new SqliteConnection("Data Source=" + file))
            {
                c.Open();
                // A single command object is reused for every query, with its text changed each
                // time.
                SqliteCommand cmd = c.CreateCommand();
                List<string> tables = new List<string>();
                // sqlite_sequence holds SQLite's AUTOINCREMENT counters; it is left out so only
                // the program's own tables are compared.
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name <> 'sqlite_sequence' ORDER BY name";
                using (SqliteDataReader r = cmd.ExecuteReader()) while (r.Read()) tables.Add(r.GetString(0));
                foreach (string table in tables)
                {
                    cmd.CommandText = "PRAGMA table_info(" + table + ")";
                    using (SqliteDataReader r = cmd.ExecuteReader())
                        while (r.Read()) text.AppendLine(table + "." + r["name"] + " " + r["type"] + " " + r["notnull"] + " " + r["dflt_value"] + " " + r["pk"]);
                    cmd.CommandText = "SELECT * FROM " + table;
                    using (SqliteDataReader r = cmd.ExecuteReader())
                        while (r.Read())
                            for (int i = 0; i < r.FieldCount; i++)
                                text.Append(r.GetValue(i) is byte[] ? BitConverter.ToString((byte[])r.GetValue(i)) : r.GetValue(i).ToString()).Append(i + 1 < r.FieldCount ? "|" : "\n");
                }
            }
            return text.ToString();
        }

        [Fact]
        public void PatchesBringAVersion20DatabaseToTheFreshSchema()
        {
            // A copy of the database layer keeps its database in a folder of its own.
            string folder = NewFolder();
            string dll = Path.Combine(folder, "Telnetia.DiverPocket.DB.dll");
            File.Copy(typeof(DataDB).Assembly.Location, dll);
            Type dataDB = Assembly.LoadFile(dll).GetType("Telnetia.DiverPocket.DB.DataDB");
            string file = Path.Combine(folder, "TELNETIA.sdf");

            // The second argument lets Activator use a non-public constructor. Making this
            // instance builds the fresh database in the new folder, and it is dumped at once as
            // the target.
            object fresh = Activator.CreateInstance(dataDB, true);
            string freshSchema = Dump(file);
            // Version 2.0: the fresh database without what the four patches add.
            foreach (string sql in new string[] {
                "DROP TABLE DiverParameterRange", "DROP TABLE DiverTypePartNo", "DROP TABLE ManualMeasurements",
                "ALTER TABLE Projects DROP COLUMN project_time_type", "ALTER TABLE Application DROP COLUMN wireless_password",
                "DELETE FROM LoggerTypes WHERE logger_type_id >= 14", "DELETE FROM SamplingMethods WHERE short_name = 'TXYY'",
                "UPDATE Application SET database_version = '2.0' WHERE application_id = 1" })
            {
                // ExecuteCommand is called by reflection because the type comes from the loaded
                // copy of the assembly, not from the one the test project references.
                dataDB.GetMethod("ExecuteCommand").Invoke(fresh, new object[] { sql });
            }
            // Checks that the downgrade really changed the database, so the final equality cannot
            // hold trivially.
            Assert.NotEqual(freshSchema, Dump(file));

            // A second instance opens the 2.0 database, and the patches are expected to run when
            // it does.
            Activator.CreateInstance(dataDB, true);

            Assert.Equal(freshSchema, Dump(file));
            // The fresh dump must contain the field 4.2, the version the UPDATE above replaced
            // with 2.0.
            Assert.Contains("|4.2|", freshSchema);
            Directory.Delete(folder, true);
        }
    }
}
