/*
 * Keeps an in-memory DataTable of projects (ID in column 0, name in column 1) loaded once from the
 * database layer, and mirrors project saves, loads and deletes against that layer. The single
 * instance is created on first GetInstance call, which immediately queries the project list.
 * AddNewProject only touches the in-memory table; SaveNewProject later writes to the database and
 * patches the table row with the ID the database assigns. Database-layer exceptions are rethrown
 * as DataBLException tagged with the failing method's signature.
 */
using System;

using DiverPocket.Export;

namespace DiverPocket.BL
{
    // Summary:
    //     Class that contains a collection of Projects from the DiverPocket project data table.
    //     Must be implemented for singleton design pattern.

    public class ProjectCollection
    {
        private static ProjectCollection projectCollection = null;

        /// <summary>
        /// Shared database-layer instance used for every read and write in this class.
        /// </summary>
        private Telnetia.DiverPocket.DB.DataDB db;                      // Database layer object
        /// <summary>
        /// Cached project list; rows are matched by casting column 0 to int and column 1 to string.
        /// </summary>
        private System.Data.DataTable dtProjectList;

        /// <summary>
        /// Private so instances come only from GetInstance; a DB failure while loading the list
        /// surfaces as a DataBLException, leaving the singleton unset so the next call retries.
        /// </summary>
        private ProjectCollection()  
        {
            try
            {
                this.db = Telnetia.DiverPocket.DB.DataDB.GetInstance();
                this.dtProjectList = new System.Data.DataTable();
                this.db.GetProjectList(dtProjectList);
            }
            catch (Telnetia.Exceptions.DB.DataDBException err)
            {
                throw new Telnetia.Exceptions.BL.DataBLException ("ProjectCollection.ProjectCollection()", err.Message);
            }
        }

        public static ProjectCollection GetInstance()
        {
            if (projectCollection == null)
            {
                projectCollection = new ProjectCollection();
            }

            return (projectCollection);
        }


        /// <summary>
        /// Replaces the ID of the first row whose column 0 equals nOldProjectID; if no row matches,
        /// the table is left unchanged.
        /// </summary>
        private void UpdateProjectIDInProjectList(int nOldProjectID, int nNewProjectID)
        {
            foreach (System.Data.DataRow dr in this.dtProjectList.Rows)
            {
                if ((int) dr[0] == nOldProjectID)
                {
                    dr.BeginEdit();
                    dr[0] = nNewProjectID;
                    // Commits the edit at once so the table holds no pending changes.
                    dr.AcceptChanges();
                    break;
                }
            }
        }


        /// <summary>
        /// Puts the new row first in the table, so the newest project appears at the top of the
        /// list.
        /// </summary>
        private bool AddNewProjectIntoProjectList(Project project)
        {
            System.Data.DataRow newrow = this.dtProjectList.NewRow();
            newrow[0] = project.ProjectID;
            newrow[1] = project.ProjectName;
            this.dtProjectList.Rows.InsertAt(newrow, 0);
            this.dtProjectList.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Removes only the first row with a matching ID; the loop stops right after the removal so
        /// the enumeration never continues over the modified collection.
        /// </summary>
        private bool RemoveProjectFromProjectList(Project project)
        {
            foreach (System.Data.DataRow dr in this.dtProjectList.Rows )	
            {
                if ((int) dr[0] == project.ProjectID) 
                {
                    this.dtProjectList.Rows.Remove(dr);
                    this.dtProjectList.AcceptChanges();
                    break;
                }
            }	
            return true;
        }


        public System.Data.DataTable ProjectList
        {
            get{ return this.dtProjectList;}
        }
		
		/// <summary>
		/// Exact, case-sensitive comparison against column 1; an empty table returns false.
		/// </summary>
		public bool ProjectNameUsed (string strProjectName)
		{

			foreach (System.Data.DataRow dr in this.dtProjectList.Rows )	
			{
				if ((string) dr[1] == strProjectName)  return true;
			}
	
			return false;
		}


        /// <summary>
        /// Adds the project to the cached list only; nothing reaches the database until
        /// SaveNewProject is called.
        /// </summary>
        public bool AddNewProject(Project project)
        {
            this.AddNewProjectIntoProjectList(project);
            return true;
        }


        public bool SaveExistingProject(Project project)
        {
            try
            {
                return db.SaveExistingProject(project.ProjectID,
                    project.ProjectName,
                    project.PortNumber,
                    project.ProjectFolder,
                    project.FileNameFormat,
                    (int)project.ExportFileTypeID,
                    project.ExportOnDownload,
                    (int)project.ProjectTimeType);
            }
            catch (Telnetia.Exceptions.DB.DataDBException err)
            {
                throw new Telnetia.Exceptions.BL.DataBLException ("ProjectCollection.SaveExistingProject(Project project)", err.Message);
            }
        }


        /// <summary>
        /// Inserts the project in the database, which hands back the new ID through an out
        /// parameter.
        /// </summary>
        public bool SaveNewProject(Project project)
        {
            try
            {
                int nProjectID = project.ProjectID;
                // The pre-save ID is kept to locate the list row added earlier by AddNewProject;
                // e.g. a row holding 0 becomes 12 if the database returns 12.
                int nOldProjectID = nProjectID;
                db.SaveNewProject(out nProjectID,
                    project.ProjectName,
                    project.PortNumber,
                    project.ProjectFolder,
                    project.FileNameFormat,
                    (int)project.ExportFileTypeID,
                    project.ExportOnDownload,
                    (int)project.ProjectTimeType);
                project.ProjectID = nProjectID;
                this.UpdateProjectIDInProjectList(nOldProjectID, nProjectID);
                return true;
            }
            catch (Telnetia.Exceptions.DB.DataDBException err)
            {
                throw new Telnetia.Exceptions.BL.DataBLException ("ProjectCollection.SaveNewProject(Project project)", err.Message);
            }
        }


        /// <summary>
        /// Fills the given project from the database rows for nProjectID; with no rows the project
        /// is left as it was and the method still returns true, and with several rows the last one
        /// wins.
        /// </summary>
        public bool LoadProject(Project project, int nProjectID)
        {
            try
            {
                System.Data.DataTable dtProject = new System.Data.DataTable(); // Empty DataTable
                this.db.GetProject(nProjectID, dtProject);	// proxy
                foreach (System.Data.DataRow dr in dtProject.Rows)
                {
                    project.PortNumber = 0; ;                    
                    project.ProjectID = nProjectID;
                    project.FileNameFormat = (string) dr[0];
                    project.ProjectFolder = (string) dr[1];
                    project.ExportOnDownload = (bool) dr[2];
                    project.ExportFileTypeID = (ExportFileType) (int) dr[3];
                    // Unlike the other fields, the time type is read by column name rather than by
                    // position.
                    project.ProjectTimeType = (ProjectTimeType) (int) dr["project_time_type"];
                    project.ProjectName = (string) dr[4];
                    
                }
                return true;
            }
            catch (Telnetia.Exceptions.DB.DataDBException err)
            {
                throw new Telnetia.Exceptions.BL.DataBLException ("ProjectCollection.LoadProject(Project project, int nProjectID)", err.Message);
            }
        }
			

        /// <summary>
        /// With bRecordInDB false, only the cached row is removed, for projects never written to
        /// the database.
        /// </summary>
        public bool DeleteProject(Project project, bool bRecordInDB)
        {
            try
            {
                if (bRecordInDB)
                {
                    // File names are fetched before the database record is deleted, since they are
                    // looked up by project ID.
                    string[] deleteDATFiles = db.GetDATFileNameByProjectId(project.ProjectID);
                     
                    foreach (string file in deleteDATFiles)
                    {
                        // Each file is deleted on its own; a failure on one file is swallowed so
                        // the rest and the database delete still proceed.
                        try
                        {
                            if (!file.Equals(string.Empty))
                            {
                                System.IO.File.Delete(file);
                            }
                        }
                        catch{}
                    }

                    db.DeleteProject(project.ProjectID);
                }                
                // Runs after any database delete, so if that delete throws, the row stays in the
                // list.
                this.RemoveProjectFromProjectList(project);
                return true;
            }
            catch (Telnetia.Exceptions.DB.DataDBException err)
            {
                throw new Telnetia.Exceptions.BL.DataBLException ("ProjectCollection.DeleteProject(Project project, bool bRecordInDB)", err.Message);
            }
        }


        public bool IsProjectListEmpty()
        {
            if (this.dtProjectList.Rows.Count == 0)
            {
                return true; 
            }
            return false;
        }
    }
}
