/*
 * A process-wide singleton that records the assembly version and gives the business layer access
 * to the database singleton. Each wrapped database call turns a DataDBException into a
 * DataBLException that carries the method's name and the original message.
 */
using System;
using Telnetia.DiverPocket.DB;
using DiverPocket.BL;
using System.Reflection;

namespace DiverPocket.BL
{
	/// <summary>
	/// Entry Point For BL
	/// </summary>
	public class ApplicationController
	{
        DataDB db;
        private static ApplicationController appController;
		private string versionNumber;
		private string majorVersionNumber;
		private string minorVersionNumber;

        private ApplicationController()
		{		
			Assembly assembly = Assembly.GetExecutingAssembly();
			Version version = assembly.GetName().Version;				
			this.versionNumber = version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision;
			this.majorVersionNumber = version.Major.ToString();
			this.minorVersionNumber = version.Minor.ToString();

            try
            {
                // A database failure here makes GetInstance throw DataBLException, and
                // appController stays null, so the next call tries again.
                db = DataDB.GetInstance();                
            }
            catch (Telnetia.Exceptions.DB.DataDBException ex) 
            {
                throw new Telnetia.Exceptions.BL.DataBLException("ApplicationController.ApplicationController()", ex.Message);            
            }
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static ApplicationController GetInstance()
        {
            if (appController == null)
            {
				appController = new ApplicationController();
            }
            return appController;
        }

        public void CompactDB()
        {
            try
            {
                db.CompactDB();
            }
            catch (Telnetia.Exceptions.DB.DataDBException ex)
            {
                throw new Telnetia.Exceptions.BL.DataBLException("ApplicationController.CompactDB()", ex.Message);
            }
        }

           /// <summary>
           /// This flag and IsSupportFieldWorkPlan both return a fixed false.
           /// </summary>
           public static bool IsProVersion
        {
            get
            {
                return false;
            }
        }
        public static bool IsSupportFieldWorkPlan
        {
            get
            {
                return false;
            }
        }

       

        public void UpdateLastProjectID(int nLastProjectID)
        {
            try
            {
                db.UpdateLastProjectID(nLastProjectID);
            }
            catch (Telnetia.Exceptions.DB.DataDBException ex)
            {
                throw new Telnetia.Exceptions.BL.DataBLException("ApplicationController.UpdateLastProjectID(int nLastProjectID)", ex.Message);            
            }
        }

        public int GetLastProjectID()
        {
            try
            {
                return db.GetLastProjectID();
            }
            catch (Telnetia.Exceptions.DB.DataDBException ex)
            {
                throw new Telnetia.Exceptions.BL.DataBLException("ApplicationController.GetLastProjectID()", ex.Message);            
            }
        }

		/// <summary>
		/// Not wrapped, so exceptions from the database reach the caller unchanged.
		/// </summary>
		public bool isDBAlmostFull() { return this.db.isDBAlmostFull(); }
		public string VersionNumber { get { return this.versionNumber;}}
		public string MajorVersionNumber { get { return this.majorVersionNumber;}}
		public string MinorVersionNumber { get { return this.minorVersionNumber;}}
	}
}
