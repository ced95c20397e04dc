using DiverPocket.Comm;

namespace DiverPocket.BL
{
	// Summary:
	//     Controls the DataSeries handling for the plot tab.
	//     Must be implemented for singleton design pattern.

	public class PlotController
	{
		private static PlotController plotController = null;
		private DataSeriesCollection dataSeriesCollection;
		private DataSeries currentDataSeries;

		private PlotController()
		{
			// Starts with an empty series so CurrentDataSeries is not null before the first fill.
			currentDataSeries = new DataSeries ();
			dataSeriesCollection = DataSeriesCollection.GetInstance ();
		}

		public static PlotController GetInstance()
		{
			if (plotController == null)
			{
				plotController = new PlotController ();
			}

			return (plotController);
		}

		// Summary:
		//     Gets the current DataSeries in use.
		//
		// Returns:
		//     The current DataSeries in use.

		public DataSeries CurrentDataSeries
		{
			get  { return currentDataSeries; }
		}

		// Summary:
		//     Fills the current DataSeries with data from the given DataSeries ID.
		//
		// Parameters:
		//   nDataSeriesID:
		//     The DataSeries ID.

		public void FillCurrentDataSeries(int nDataSeriesID)
		{
			// The collection fills the existing object first, and the conversion must follow it.
			// The conversion result replaces the field, so a reference taken earlier from
			// CurrentDataSeries may keep the unconverted values.
			dataSeriesCollection.GetDataSeries(nDataSeriesID, currentDataSeries);

			DataController dataController = DataController.GetInstance();

			// Converts all values from default units to GUI units.
			currentDataSeries = dataController.ConvertDataSeriesIntoGuiUnits(currentDataSeries);
		}

		// Summary:
		//     Reloads the parameter list based on the current DataSeries ID.

		public void ReloadParameterList()
		{
			// Uses the ID of the series that was filled last.
			dataSeriesCollection.LoadParameterList(currentDataSeries.DataSeriesID, currentDataSeries);
		}

		// Summary:
		//     Saves the plot settings that are changed for a DataSeries in the data soruce.
		//
		// Parameters:
		//   bShowIn3D:
		//     True if the plot should be shown in 3D; otherwise False.
		//
		//   bShowLegend:
        //     True if the legend should be shown; otherwise False.

		public void SavePlotSettings (bool bShowIn3D, bool bShowLegend)
		{
			// Writes only when a value changed. The data source is updated before the cached
			// settings, so if the update throws, the cache keeps the old values.
			if ((bShowIn3D != currentDataSeries.Settings.ShowIn3D) ||
				(bShowLegend != currentDataSeries.Settings.ShowLegend) )
			{
				dataSeriesCollection.UpdateDataSeriesPlotSettings(currentDataSeries.DataSeriesID,
					bShowIn3D, bShowLegend);

				currentDataSeries.Settings.ShowLegend = bShowLegend;
				currentDataSeries.Settings.ShowIn3D = bShowIn3D;
			}
		}

		// Summary:
		//     Saves changes to a given parameter's chart type and chart axes in the data source.
		//
		// Parameters:
		//   nParameterID:
		//     The parameter ID.
		//
		//   caAxisID:
		//     The chart axis ID.
		//
		//   ctChartTypeID:
		//     The chart type ID.

		public void SavePlotSettings4Parameters(int nParameterID, ChartAxis caAxisID, ChartType ctChartTypeID)
		{
			// These are two separate updates. If the axis update fails, the chart type change is
			// already stored.
			dataSeriesCollection.UpdateParameterChartType(nParameterID, ctChartTypeID);
			dataSeriesCollection.UpdateParameterAxis(nParameterID, caAxisID);
		}
	}
}
