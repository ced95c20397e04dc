/*
 * Holds one project's settings as plain get/set properties over private fields: name, numeric ID,
 * port number, folder, file-name format, export flag, export file type and time type. Value
 * equality is defined once, in the == operator, which compares all eight values. The != operator
 * and Equals both delegate to it. CopyValueFrom overwrites those same eight fields from another
 * instance.
 */
namespace DiverPocket.BL
{
	/// <summary>
    /// 專案
	/// </summary>
    public class Project
    {
        private int projectID;
        private int portNumber;
        private string projectFolder;
        private string fileNameFormat;
        private bool exportOnDownload;
        private ExportFileType exportFileTypeID;
        private string projectName;
        private DiverPocket.BL.ProjectTimeType m_projectTimeType;


		#region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the Project class.
        /// </summary>
        public Project()
        {
        }
        #endregion

        #region Operators
        /// <summary>
        /// overload == operator
        /// </summary>
        /// <remarks>modified by 20150827. add me.ProjectTimeType compare</remarks>
        public static bool operator == (Project lProject, Project rProject)
        {
            // The casts to object make these null checks compare references; comparing as Project
            // would call this operator again and recurse without end.
            if ((object)lProject == null && 
                (object)rProject == null)
            {
                // Two null references count as equal.
                return true;
            }

            // Once both-null is ruled out, a single null side means the two are unequal.
            if ((object)lProject == null)
            {
                return false;
            }

            if ((object)rProject == null)
            {
                return false;
            }

            // String values compare by content, ordinal and case-sensitive, so two null names
            // match but null and empty do not. The checks run in this order, and the first
            // mismatch returns false.
            if (lProject.ProjectName != rProject.ProjectName)
            {
                return false;
            }

            if (lProject.ProjectID != rProject.ProjectID)
            {
                return false;
            }

            if (lProject.PortNumber != rProject.PortNumber)
            {
                return false;
            }

            if (lProject.ProjectFolder != rProject.ProjectFolder)
            {
                return false;
            }

            if (lProject.ExportOnDownload != rProject.ExportOnDownload)
            {
                return false;
            }

            if (lProject.ExportFileTypeID != rProject.ExportFileTypeID)
            {
                return false;
            }

            if (lProject.FileNameFormat != rProject.FileNameFormat)
            {
                return false;
            }

            if (lProject.ProjectTimeType != rProject.ProjectTimeType)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// overload != operator
        /// </summary>
        public static bool operator !=(Project lProject, Project rProject)
        {
            // Negating == keeps the two operators consistent, so a field check only ever has to be
            // changed in one place.
            return !(lProject == rProject);
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for a null or non-Project argument; because this is never
            // null here, such calls fall into the one-null branch and return false, so Equals of a
            // string is false.
            return (this == (obj as Project));
        }

        /// <summary>
        /// copy project values
        /// </summary>
        /// <remarks>modified by 20150827. add me.ProjectTimeType copy</remarks>
        public bool CopyValueFrom(Project project)
        {
            // This runs the overloaded == with a null right side, which is true only when project
            // is null; in that case this instance is left untouched and false is returned.
            if (project == (Project)null)
            {
                return false;
            }

            // These eight assignments mirror the eight values that == compares; keeping the two
            // lists in step is what lets a copy be equal to its source.
            this.projectName = project.ProjectName;
            this.projectID = project.ProjectID;
            this.portNumber = project.PortNumber;
            this.projectFolder = project.ProjectFolder;
            this.exportOnDownload = project.ExportOnDownload;
            this.exportFileTypeID = project.ExportFileTypeID;
            this.fileNameFormat = project.FileNameFormat;
            // Reads the other instance's private field directly, which holds the same value its
            // ProjectTimeType getter returns.
            this.m_projectTimeType = project.m_projectTimeType;
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Properies
        public int ProjectID
        {
            get { return projectID; }
            set { projectID = value; }
        }

        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        public string ProjectFolder
        {
            get { return projectFolder; }
            set { projectFolder = value; }
        }

        public bool ExportOnDownload
        {
            get { return exportOnDownload; }
            set { exportOnDownload = value; }
        }

        public ExportFileType ExportFileTypeID
        {
            get { return exportFileTypeID; }
            set { exportFileTypeID = value; }
        }

        public string FileNameFormat
        {
            get { return fileNameFormat; }
            set { fileNameFormat = value; }
        }

        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; }
        }

        public DiverPocket.BL.ProjectTimeType ProjectTimeType
        {
            get { return this.m_projectTimeType; }
            set { this.m_projectTimeType = value; }
        }
        #endregion

    }
}
