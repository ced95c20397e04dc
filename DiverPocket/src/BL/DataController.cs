using System;
using System.Data;

namespace DiverPocket.BL
{
    /// <summary>
    /// Singleton
    /// </summary>
    public class DataController
    {
        #region Member Variables
        /// <summary>
        /// Created on the first GetInstance call; the protected constructor leaves GetInstance as
        /// the way in.
        /// </summary>
        private static DataController dataController;
        private DataSeriesCollection dataSeriesCollection;

        public event DownloadEventHandler Downloading;
        #endregion // Member Variables

        #region Constructors
        /// <summary>
        /// Objects and dependencies
        /// </summary>
        protected DataController() 
        {
            // Shares the collection singleton; this controller keeps no series data of its own.
            dataSeriesCollection = DataSeriesCollection.GetInstance();
            
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Get instance of DataController
        /// </summary>
        /// <returns>DataController</returns>
        public static DataController GetInstance()
        {
            // Lazy creation, with no locking.
            if (dataController == null)
            {
                dataController = new DataController();
            }
            return dataController;
        }     
   
        /// <summary>
        /// Get a list of all dataseries for a given project
        /// </summary>
        /// <param name="nProjectID">int</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataSeriesList(int nProjectID)
        {
            return dataSeriesCollection.GetDataSeriesList(nProjectID);
        }

        /// <summary>
        /// Delete a DataSerie
        /// </summary>
        /// <param name="dataSeriesID">int</param>
        public void DeleteDataSeries(int dataSeriesID)
        {
            dataSeriesCollection.DeleteDataSeries(dataSeriesID);
        }

        /// <summary>
        /// Checks if there is enough space to perform a download
        /// </summary>
        /// <returns>boolean</returns>
        public bool HasEnoughSpace()
        {
            PDA pda = PDA.GetInstance();
            return pda.HasEnoughMemory();
        }
                
        /// <summary>
        /// Export a dataseries
        /// </summary>
        /// <param name="nDataSeriesID"></param>
        /// <returns></returns>
        public bool ExportDataSeries(int nDataSeriesID)
        {

            // The values from the logger will be converted into a new format. We need 
            // to alter which UNIT values are in a dataseries while they are in memory. 
            // a) We must not alter the values in the database
            // b) We must not alter the values in other datacomponents that are in use
            DataSeries ds = new DataSeries();
            // The series is loaded into a new object, and the conversion below changes that object
            // in place.
            dataSeriesCollection.GetDataSeries(nDataSeriesID, ds);

            ProjectController pcontrol = ProjectController.GetInstance();
            
            LoggerCollection loggerCollection = LoggerCollection.GetInstance();
            int nLoggerTypeID;
            string loggerProdNr;
            string loggerSerialNr;
            loggerCollection.GetLoggerBasicInfoInDB(ds.LoggerID, out nLoggerTypeID, out loggerProdNr, out loggerSerialNr);


            //Need to get the exportpath 
            //=========================================================
            string exportDirName = pcontrol.GetExportFolderName();            
            // The logger's serial and product numbers determine the file name.
            string exportFileName = pcontrol.GetExportFileName(loggerSerialNr, loggerProdNr);
            //=========================================================
            //Convert the values 
            //=========================================================

            ds = ConvertDataSeriesIntoGuiUnits(ds);
            //=========================================================
            //Determine what export that shall be written
            //=========================================================
            switch (pcontrol.TempProject.ExportFileTypeID)
            {
                // MON is written first, then CSV. The field-work-plan prefix is added after the
                // MON export, so only the CSV name gets it: a name "X" gives MON "X" and CSV
                // "Fieldworkplan_X".
                case ExportFileType.ALL:
                    MONReport monReport = new MONReport();
                    monReport.Downloading += 
                        new DownloadEventHandler(export_Downloading);
                    monReport.Export(exportDirName, exportFileName, ds);
                    CSVReport csvReport = new CSVReport();

                    if (FieldWorkPlanController.Instance().ExistFieldWorkPlan)
                    {
                        exportFileName = "Fieldworkplan_" + exportFileName;
                    }   

                    csvReport.Downloading +=
                        new DownloadEventHandler(export_Downloading);
                    csvReport.Export(exportDirName,exportFileName, ds);
                    break;

                case ExportFileType.MON:
                    MONReport monReport2 = new MONReport();
                    monReport2.Downloading += 
                        new DownloadEventHandler(export_Downloading);
                    monReport2.Export(exportDirName, exportFileName, ds);                    
                    break;

                case ExportFileType.CSV:
                    CSVReport csvReport2 = new CSVReport();
                    csvReport2.Downloading +=
                        new DownloadEventHandler(export_Downloading);

                    if (FieldWorkPlanController.Instance().ExistFieldWorkPlan)
                    {
                        exportFileName = "Fieldworkplan_" + exportFileName;
                    }   
                    csvReport2.Export(exportDirName,exportFileName, ds);
                    break;
            }
            // Returns true whenever no exception escaped. A file type matching no case writes
            // nothing and still returns true.
            return true;

        }

        private void export_Downloading(object sender, ProcessEventArgs e)
        {
            // Re-raised with this controller as the sender.
            Downloading(this, e);
        }

        /// <summary>
        /// Converter of all values in a dataseries into the gui units that have been decided by the user
        /// </summary>
        /// <param name="dsSource"></param>
        /// <returns></returns>
        public DataSeries ConvertDataSeriesIntoGuiUnits(DataSeries dsSource){
            // This is the same reference as dsSource. Every change below lands on the caller's
            // series, and an exception leaves it partly converted.
            DataSeries dsNew = dsSource;
            //Get the singleton with all used units in the diver
            //Note that most values within the logger has the reference value decided in the logger
            //and the range value is decided in the diver
            ApplicationUnitController auc = ApplicationUnitController.GetInstance();

            try
            {
                //Get the logger and the different loggerparameters
                LoggerCollection loggerCollection = LoggerCollection.GetInstance();
                
                int loggerTypeID;
                loggerTypeID = loggerCollection.GetLoggerTypeID(dsNew.LoggerID);
                // i is the parameter index. It must match both the value column in each record and
                // the index passed to Logger.GetParameterType.
                int i =0;
                foreach (LoggerParameter lp in dsNew.ParameterList)
                {
                    //---------------------------------------------------------------------

                    //First examine the Altitude, if Temp::EMPTY based on Flowman, not Ref
                    if (i == 0 && !Logger.IsFlowMan(loggerTypeID))
                    {
                            lp.Altitude = UnitConvertWrapper.
                                ConvertValueUnitToApplicationUnit(
                                lp.Altitude,
                                ParameterType.Length);
                    }

                    //---------------------------------------------------------------------

                    //For each parameter get the loggers reference unit and the diver unit for reference
                    //we are only interested in a converting from uint to uint and not the actual 
                    //physical type of the parameter
                    ParameterType ptype = Logger.GetParameterType(loggerTypeID, i);

                    //ONLY the Ref Parameter shall be converted, Range will be converted at Diver

                    double[] exportRefValues = new double[dsNew.Records.Count];
                    // There are two passes over the records: gather column i for one batch
                    // conversion, then write it back in the same order. Reset restarts each
                    // enumeration, and the array size assumes the enumeration yields exactly
                    // Records.Count records.
                    int nSet = 0;
                    dsNew.Records.Reset();
                    foreach (LoggerRecord rec in dsNew.Records)
                    {                        
                        exportRefValues[nSet] = rec.GetValue(i);
                        nSet++;
                     }

                    double[] exportRefValuesConverted = null;
                    // Every record is converted from the reference's export unit.
                    exportRefValuesConverted = UnitConvertWrapper.ConvertValueUnitToApplicationUnit( 
                        exportRefValues,
                        lp.Reference.ExportUnit, ptype);

                    
                    nSet = 0;
                    dsNew.Records.Reset();
                    foreach (LoggerRecord rec in dsNew.Records)
                    {                        
                        rec.SetValue(i, exportRefValuesConverted[nSet]);
                        nSet++;
                    }

                    //---------------------------------------------------------------------
                    //If we need to convert the range in another way this must be done here
                    //--> Easiest is to add ref value to this, and then do the conversion and 
                    //Subtract when to get the converted Range .... and then to set it back to converted range
                    String rangeExportUnit = lp.Range.ExportUnit;

                    //Add the Reference point as this is the endpoint that we now are after
                    //then 
                    //Example: Ref (10m) + Range (10m) = 20m
                    //              convert 10m + 10m = 20m .., [here we might do some nonlinear scaling]
                    //              convert ref to converted value [ 10m value is now (25m)]
                    //              set ref value = 25m => then set range = convertedEndpoint (40m) - pointref (10m) = (15m)
                    ValueUnit valueToConvert = UnitConvertWrapper.
                                ConvertValueUnitToApplicationUnit(
                                (lp.Range.Value + lp.Reference.Value),
                                rangeExportUnit,
                                ptype);

                    ValueUnit convertedRefValue = UnitConvertWrapper.
                                ConvertValueUnitToApplicationUnit(
                                lp.Reference,
                                ptype);

                    // Converting the range on its own would treat it as a point value. Example,
                    // Celsius to Fahrenheit: with Ref 10 and Range 5, the endpoint 15 °C is 59 °F
                    // and the ref is 50 °F, so the range is 9 °F; converting 5 °C directly would
                    // give 41 °F.
                    double convertedRangeValue = valueToConvert.Value -
                                                 convertedRefValue.Value;
                    //This is the converted range
                    ValueUnit convertedRange = new ValueUnit(convertedRangeValue,
                                                             convertedRefValue.GuiUnit);
                    // Both results were computed from the old reference and range, so these two
                    // assignments may go in either order, but neither may move above the
                    // conversions.
                    lp.Range = convertedRange;
                    lp.Reference = convertedRefValue; 
                    //Then we have to replace the old range into the 
                    //                  a new one [Ref (25m) and Range (15m)]
                    //---------------------------------------------------------------------
                    i++;  
                }
                //return all values in the dataseries as is not changed in anything but units
                return dsNew;
            }
            catch (Telnetia.Ms.Units.UnitConverter.UnitConvertException e)
            {
                // Only the message is carried into the business-layer exception.
                throw new Telnetia.Exceptions.BL.CustomBLExpcetion(e.Message);
            }
        }
        #endregion // Methods
    }
}
