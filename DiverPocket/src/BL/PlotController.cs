/*
 * Keeps one shared plot state: a single instance, created on first use, holds the logger data
 * series being plotted and passes settings changes on to it. FillCurrentDataSeries must run before
 * CurrentDataSeries or any Save or Reload method is used, because until then the series field is
 * null.
 */
using System;

namespace DiverPocket.BL
{
	/// <summary>
	/// Summary description for PlotController.
	/// </summary>
	public class PlotController
	{
		
		#region private fields
		private static PlotController instance;
		private LoggerDataSeries currentDataSeries;
		#endregion

		#region static methods

		/// <summary>
		/// The instance is created on the first call, and every later call returns that same
		/// object. As a result, every caller works on the same current series.
		/// </summary>
		public static PlotController GetInstance()
		{
			if ( instance == null )
			{
				instance = new PlotController();
			}

			return instance;
		}

		#endregion

		#region constructor

		private PlotController()
		{
		}

		#endregion

		#region public properties

		public LoggerDataSeries CurrentDataSeries
		{
			get { return this.currentDataSeries; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// Each call replaces the previous series with a new one built from the id and the database
		/// controller's data table. Load runs first, and only then are the references assigned to
		/// the parameters.
		/// </summary>
		public void FillCurrentDataSeries(Int32 nDataSeriesID)
		{

			this.currentDataSeries = new LoggerDataSeries(nDataSeriesID, DataBaseController.GetInstance().GetDataTable());

			this.currentDataSeries.Load();

			this.currentDataSeries.AssignReferenceToParamaters();
		}

		public void SavePlotSettings4Parameters(Int32 nLoggerParamterID, ChartAxis eNewAxis, ChartType eNewChartType)
		{
			this.currentDataSeries.SavePlotSettings4Parameters(nLoggerParamterID,eNewAxis,eNewChartType);
		}

		public void SavePlotSettings(Boolean bNewSeriesIn3D, Boolean bShowLegend)
		{
			this.currentDataSeries.SavePlotSettings(bNewSeriesIn3D, bShowLegend);
		}

		public void ReloadParameterList()
		{
			this.currentDataSeries.ReloadParameterList();
		}
		#endregion

		#region private methods
		#endregion

		#region nested types
		#endregion

	}
}
