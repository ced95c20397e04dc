/*
 * Keeps a single shared controller that holds two copies of the active project. currentProject is
 * the last loaded or saved state, and tempProject is the copy being edited, exposed through
 * TempProject. Persistence is passed on to ProjectCollection. Before another project is loaded,
 * CheckProject raises EventProject so the UI can answer save, discard or cancel through
 * PDADialogResult. The controller also builds export folder and file names from the edited
 * settings, and it gives the project time shifted by this year's daylight-saving delta.
 */
using System;
using System.Data;
using System.Globalization;

namespace DiverPocket.BL
{
	public class ProjectController
	{
		/// <summary>
		/// Raised to ask the UI a question: the handler reads the flag set on the ProjectEventArgs
		/// and writes its answer into PDADialogResult, which the caller reads as soon as the raise
		/// returns.
		/// </summary>
		public event ProjectEventHandler EventProject;

		private const string defaultFolder = "\\My Documents\\DiverPocket\\";

		// project handling backend
		private const int NEWPROJECT = -1;
		/// <summary>
		/// Sentinel IDs: -1 marks a project created in memory but not yet saved, and -2 marks that
		/// no project is loaded; IsNewProject and IsEmptyProject compare against them.
		/// </summary>
		private const int EMPTYPROJECT = -2;
		private static ProjectController projectController;

		// Project handling
		private ProjectCollection projectCollection;
		/// <summary>
		/// Save copies the edited tempProject into currentProject before writing, and loading fills
		/// currentProject first and then copies it into tempProject.
		/// </summary>
		private Project currentProject;
		private Project tempProject;

		/// <summary>
		/// Both copies start as the same empty project, so nothing counts as loaded or modified
		/// until Load or CreateProject runs.
		/// </summary>
		protected ProjectController()
		{
			projectCollection = ProjectCollection.GetInstance();

			currentProject = new Project();
			tempProject = new Project();

			InitEmptyProject(currentProject);
			tempProject.CopyValueFrom(currentProject);
		}

		/// <summary>
		/// Created on the first call and reused afterward, so every caller shares the same current
		/// and temp projects.
		/// </summary>
		public static ProjectController GetInstance()
		{
			if (projectController == null)
			{
				projectController = new ProjectController();
			}

			return projectController;
		}

		public Project TempProject
		{
			get
			{
				return tempProject;
			}
		}

		#region APIs

		public int GetCurrentProjectID()
		{
			return currentProject.ProjectID;
		}

		public DataTable GetProjectList()
		{
			return projectCollection.ProjectList;
		}

		public bool IsNoProjectInDB()
		{
			return projectCollection.IsProjectListEmpty();
		}

		#endregion APIs

		#region Save/Check Project modified or not

		/// <summary>
		/// Returns false only when the user cancels. Yes saves and No discards the unsaved project,
		/// and both continue with true even if Save fails.
		/// </summary>
		private bool CheckCurrentProjectNew()
		{
			bool retVal = true;

			if (IsNewProject(currentProject.ProjectID))
			{
				ProjectEventArgs args = new ProjectEventArgs();
				args.IsNew = true;
				EventProject(this, args);
				args.IsNew = false;
				switch (args.PDADialogResult)
				{
				// NoAnswer, for example when the handler sets nothing, lets the caller go ahead as
				// if accepted.
				case ProjectEventArgs.UIDialogResult.NoAnswer:
					break;
				case ProjectEventArgs.UIDialogResult.Yes:
					Save();
					break;
				case ProjectEventArgs.UIDialogResult.No:
					// The new project is removed from the collection in memory, and the controller
					// is reset to the empty project.
					DeleteProject(tempProject);
					retVal = true;
					break;
				case ProjectEventArgs.UIDialogResult.Cancel:
					retVal = false;
					break;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Yes returns false when Save fails (for example on an invalid folder), No throws away the
		/// edits by copying current back into temp, and Cancel returns false.
		/// </summary>
		private bool CheckCurrentProjectModified()
		{
			bool retVal = true;

			if (IsProjectModified())
			{
				ProjectEventArgs args = new ProjectEventArgs();
				args.Modified = true;
				EventProject(this, args);
				args.Modified = false;
				switch (args.PDADialogResult)
				{
				case ProjectEventArgs.UIDialogResult.NoAnswer:
					break;
				case ProjectEventArgs.UIDialogResult.Yes:
					if (!Save())
					{
						retVal = false;
					}
					break;
				case ProjectEventArgs.UIDialogResult.No:
					tempProject.CopyValueFrom(currentProject);
					break;
				case ProjectEventArgs.UIDialogResult.Cancel:
					retVal = false;
					break;
				}
			}

			return retVal;
		}

		// Get project modified or not.
		private bool IsProjectModified()
		{
			// With no project loaded there is nothing to save.
			if (IsEmptyProject(tempProject.ProjectID))
			{
				return false;
			}

			if (tempProject == currentProject)
			{
				return false;
			}

			return true;
		}
		#endregion Save/Check Project modified or not

		#region Project Services

		/// <summary>
		/// A stored project is removed with the flag true and an unsaved one with false. Either way
		/// the controller then falls back to the empty project, whatever project was passed in.
		/// </summary>
		public void DeleteProject(Project project)
		{
			if (IsEmptyProject(project.ProjectID))
			{
				return;
			}

			// Delete a existing project
			if (!IsNewProject(project.ProjectID))
			{
				projectCollection.DeleteProject(project, true);
			}
			else //Delete a new project in memory
			{
				projectCollection.DeleteProject(project, false);
			}

			InitEmptyProject(currentProject);
			tempProject.CopyValueFrom(currentProject);
		}

		/// <summary>
		/// Returns true to go ahead and false when the user cancelled or saving failed. The
		/// new-project check runs first, so after a No answer there the modified check sees the
		/// empty project and asks nothing.
		/// </summary>
		public bool CheckProject()
		{
			bool retVal = true;

			if (IsEmptyProject(currentProject.ProjectID))
			{
				// Current project is empty
				return true;
			}

			if (!CheckCurrentProjectNew())
			{
				return false;
			}

			if (!CheckCurrentProjectModified())
			{
				return false;
			}

			return retVal;
		}

		/// <summary>
		/// The new project gets ID -1 and a folder under the default folder named after it; for
		/// example, Site1 gives \My Documents\DiverPocket\Site1\. It is registered with the
		/// collection here and written through SaveNewProject when Save runs. The method always
		/// returns true.
		/// </summary>
		public bool CreateProject(string strProjectName)
		{
			InitNewProject(tempProject, strProjectName);
			currentProject.CopyValueFrom(tempProject);
			projectCollection.AddNewProject(tempProject);

			return true;
		}

		/// <summary>
		/// For the -1 ID it only makes the pending new project current and asks nothing. For any
		/// other ID it first runs CheckProject and returns false if the user cancels.
		/// </summary>
		public bool Load(int nProjectID)
		{
			if (!IsNewProject(nProjectID))
			{
				if (!CheckProject())
				{
					return false;
				}
				projectCollection.LoadProject(currentProject, nProjectID);
				tempProject.CopyValueFrom(currentProject);
			}
			else
			{
				currentProject.CopyValueFrom(tempProject);
			}

			return true;
		}

		public bool ProjectNameUsed(string strProjectName)
		{
			return projectCollection.ProjectNameUsed(strProjectName);
		}

		/// <summary>
		/// Builds the path under the default folder, for example Site1 gives \My
		/// Documents\DiverPocket\Site1\. Returns true when the folder exists or was created, and
		/// false on any exception.
		/// </summary>
		public bool CheckAndCreateFolderByProjectName(string strProjectName)
		{
			bool retVal = false;

			string strFolder = defaultFolder + strProjectName + "\\";
			try
			{
				if (!System.IO.Directory.Exists(strFolder))
				{
					System.IO.Directory.CreateDirectory(strFolder);
				}

				retVal = true;
			}
			catch (Exception)
			{
			}

			return retVal;
		}

		/// <summary>
		/// Same as above for a full path: true when the folder already exists or is created, false
		/// on any exception.
		/// </summary>
		public bool CheckAndCreateFolderByFolderName(string strFolder)
		{
			bool retVal = false;
			try
			{
				if (!System.IO.Directory.Exists(strFolder))
				{
					System.IO.Directory.CreateDirectory(strFolder);
				}

				retVal = true;
			}
			catch (Exception)
			{
			}

			return retVal;
		}

		/// <summary>
		/// Returns false when no project is loaded or when the edited folder can't be created. A
		/// new project is written as new; a stored one is written only when temp differs from
		/// current.
		/// </summary>
		public bool Save()
		{
			if (IsEmptyProject(currentProject.ProjectID))
			{
				return false;
			}

			if (IsNewProject(currentProject.ProjectID))
			{
				currentProject.CopyValueFrom(tempProject);
				projectCollection.SaveNewProject(currentProject);
				// Copies back so that temp matches whatever SaveNewProject set on current.
				tempProject.CopyValueFrom(currentProject);
			}
			else if (currentProject != tempProject)
			{
				// The edited folder is created before saving. On failure the UI is told through
				// IsInvalidFolder, and nothing is copied or written.
				if (!CheckAndCreateFolderByFolderName(tempProject.ProjectFolder))
				{
					ProjectEventArgs args = new ProjectEventArgs();
					args.IsInvalidFolder = true;
					EventProject(this, args);
					args.IsInvalidFolder = false;

					return false;
				}

				currentProject.CopyValueFrom(tempProject);
				projectCollection.SaveExistingProject(currentProject);
			}
			return true;
		}

		/// <summary>
		/// Resets to the no-project state with default settings; ProjectName is left as it was.
		/// </summary>
		private bool InitEmptyProject(Project project)
		{
			project.ProjectID = EMPTYPROJECT;
			project.ProjectFolder = defaultFolder;
			project.PortNumber = 0;
			// Three two-digit codes read by GetExportFileName: location, timestamp and serial
			// number, in that order.
			project.FileNameFormat = "000102";
			project.ExportOnDownload = true;
			project.ExportFileTypeID = ExportFileType.MON;
			project.ProjectTimeType = ProjectTimeType.SystemTime;

			return true;
		}

		private bool InitNewProject(Project project, string strProjectName)
		{
			project.ProjectName = strProjectName;
			project.ProjectID = NEWPROJECT;
			project.ProjectFolder = defaultFolder + strProjectName + "\\";
			project.PortNumber = 0;
			project.FileNameFormat = "000102";
			project.ExportOnDownload = true;
			project.ExportFileTypeID = ExportFileType.MON;
			project.ProjectTimeType = ProjectTimeType.SystemTime;

			return true;
		}

		private bool IsNewProject(int nProjectID)
		{
			if (nProjectID == NEWPROJECT)
			{
				return true;
			}

			return false;
		}

		private bool IsEmptyProject(int nProjectID)
		{
			if (nProjectID == EMPTYPROJECT)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Uses the edited folder and makes sure it ends in a backslash, so ...\Site1 becomes
		/// ...\Site1\.
		/// </summary>
		public string GetExportFolderName()
		{
			string strFolder = tempProject.ProjectFolder;

			if (strFolder.Substring(strFolder.Length - 1, 1) != "\\")
			{
				strFolder += "\\";
			}

			return strFolder;
		}

		/// <summary>
		/// Each of the three two-character codes in FileNameFormat appends a part and an
		/// underscore: 00 the location, 01 the current time as yyMMddHHmmss, 02 the serial number;
		/// other codes add nothing. With 000102, location W1 and serial 123, the result is
		/// W1_&lt;timestamp&gt;_123 once the trailing underscore is cut. FileNameFormat needs at
		/// least six characters.
		/// </summary>
		public string GetExportFileName(string strLocation, string strSerialNumber)
		{
			string strFileName = "";
			for (int i = 0; i < 3; i++)
			{
				string strIndex = tempProject.FileNameFormat.Substring(i * 2, 2);
				switch (strIndex)
				{
					case "00":
						strFileName += strLocation;
						strFileName += "_";
						break;
					case "01":
						strFileName += System.DateTime.Now.ToString("yyMMddHHmmss");
						strFileName += "_";
						break;
					case "02":
						strFileName += strSerialNumber;
						strFileName += "_";
						break;
				}
			}

			// Take the last "_" out
			if (strFileName.Substring(strFileName.Length - 1, 1) == "_")
			{
				strFileName = strFileName.Substring(0, strFileName.Length - 1);
			}

			return strFileName;
		}

		/// <summary>
		/// Uses the saved project's time type, not the edited one. A type not listed keeps the
		/// system time set first.
		/// </summary>
		public DateTime GetProjectTime()
		{
			DateTime projectTime = DateTime.Now;
			switch (currentProject.ProjectTimeType)
			{
				case ProjectTimeType.SystemTime:
					projectTime = DateTime.Now;
					break;
				case ProjectTimeType.WinterTime:
					projectTime = GetWinterTime();
					break;
				case ProjectTimeType.SummerTime:
					projectTime = GetSummerTime();
					break;
			}

			return projectTime;
		}

		private DateTime GetWinterTime()
		{
			DateTime winterTime, summerTime;
			GetSummerAndWinterTime(out winterTime, out summerTime);
			
			return winterTime;
		}

		private DateTime GetSummerTime()
		{
			DateTime winterTime, summerTime;
			GetSummerAndWinterTime(out winterTime, out summerTime);

			return summerTime;
		}
 
		/// <summary>
		/// Both clocks come from local time and this year's daylight-saving delta. During daylight
		/// saving, winter time is now minus the delta; otherwise summer time is now plus the delta.
		/// With a one-hour delta at 10:00 outside daylight saving, winter is 10:00 and summer
		/// 11:00. In a zone with a zero delta, both equal now.
		/// </summary>
		private void GetSummerAndWinterTime(out DateTime winterTime, out DateTime summerTime)
		{
			TimeZone localZone = System.TimeZone.CurrentTimeZone;
			DateTime currentTime = DateTime.Now; // local time
			int currentYear  = currentTime.Year;
			DaylightTime thisYearDaylight = localZone.GetDaylightChanges(currentYear);

			if (localZone.IsDaylightSavingTime(currentTime))
			{
				winterTime = currentTime - thisYearDaylight.Delta;
				summerTime = currentTime;
			}
			else
			{
				winterTime = currentTime;
				summerTime = currentTime + thisYearDaylight.Delta;
			}
		}
		#endregion Project Services
	}
}
