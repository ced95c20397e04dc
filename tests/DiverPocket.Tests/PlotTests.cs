/*
 * Checks the plot controller on a series stored through the same project, logger, series,
 * parameter and blob calls a download makes. StoreSeries saves a new project into a temporary
 * folder and adds a logger and one series with two parameters. It then writes three hourly
 * pressure and temperature values into a blob and stores it. Each test fills the plot controller
 * from the returned key: the first checks records and converted units, and the second changes plot
 * settings and reads them back. Dispose deletes the folder after each test.
 */
using System;
using System.IO;
using DiverPocket.BL;
using Telnetia.DiverPocket.DB;
using Xunit;

namespace DiverPocket.Tests
{
    /// <summary>
    /// The plot job's controller on a series stored the way a download stores it.
    /// </summary>
    public class PlotTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form, 32 hex digits, gives every test instance its own folder, so tests
        /// never share project files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "plottest" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The recursive delete also removes whatever the saved project wrote into the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Stores a pressure and temperature series of a type 10 Diver (pressure in mH2O) with
        /// three records, through the calls the download makes; returns the series key.
        /// </summary>
        private int StoreSeries()
        {
            ProjectController pc = ProjectController.GetInstance();
            pc.CreateProject("plot" + Guid.NewGuid().ToString("N"));
            // The folder is set and created before Save, which the test requires to succeed.
            pc.TempProject.ProjectFolder = folder;
            Directory.CreateDirectory(folder);
            Assert.True(pc.Save());

            int loggerID, seriesID, pressureID, temperatureID;
            DataDB.GetInstance().AddLogger(out loggerID, 10, pc.GetCurrentProjectID(), "07310", "PLOT");
            DateTime start = new DateTime(2024, 2, 20, 0, 0, 0);
            // The span of start to start plus two hours matches the three records at hours 0, 1
            // and 2.
            DataSeriesSettings settings = new DataSeriesSettings(start, start.AddHours(2), "00 01 00 00 0", "FIX ",
                "TD   07310 0210 ", "PLOT", "07310-0007", 2);
            DataSeriesCollection dsc = DataSeriesCollection.GetInstance();
            dsc.AddDataSeriesSettings(out seriesID, loggerID, settings);
            // Pressure ranges 0 to 10 mH2O; the first test expects this range as 1000, which is 10
            // mH2O times 100 in cmH2O.
            dsc.AddParameters(out pressureID, seriesID, new LoggerParameter(0, "PRESSURE", 0, 10, "mH2O", 0, "m", 0, "m", ChartAxis.Left, ChartType.Line));
            dsc.AddParameters(out temperatureID, seriesID, new LoggerParameter(0, "TEMPERATURE", -20, 100, "°C", 0, "m", 0, "m", ChartAxis.Left, ChartType.Line));

            // Room for six records: two parameters at each of three times.
            Blob blob = new Blob(6 * Blob.NumberOfBytesPerRecord);
            double[] pressure = { 1.5, 2.25, 3 };
            double[] temperature = { 11.2, 11.0, 10.8 };
            for (int i = 0; i < 3; i++)
            {
                // Both parameters get the same timestamp at each step, which later yields three
                // records, not six.
                blob.AddRecord(pressureID, pressure[i], start.AddHours(i));
                blob.AddRecord(temperatureID, temperature[i], start.AddHours(i));
            }
            blob.ShrinkBlob();
            // The buffer is stored with CurrentPointer as its used length, after ShrinkBlob.
            dsc.UpdateDataSeriesBlob(seriesID, blob.BlobBuffer, blob.CurrentPointer);
            return seriesID;
        }

        [Fact]
        public void FillingTheSeriesGivesItsRecordsInTheChosenUnits()
        {
            int seriesID = StoreSeries();
            PlotController plot = PlotController.GetInstance();

            plot.FillCurrentDataSeries(seriesID);

            // The database's first start chooses cmH2O for pressure and °C for temperature.
            DataSeries series = plot.CurrentDataSeries;
            Assert.Equal(seriesID, series.DataSeriesID);
            // Values sharing a time form one LoggerRecord, read with GetValue(0) for pressure and
            // GetValue(1) for temperature.
            Assert.Equal(3, series.Records.Count);
            // Reset and then two MoveNext calls position the enumerator on the second record, at
            // hour 1.
            series.Records.Reset();
            series.Records.MoveNext();
            series.Records.MoveNext();
            LoggerRecord second = (LoggerRecord)series.Records.Current;
            // 2.25 mH2O times 100 gives 225 cmH2O, compared to six decimals.
            Assert.Equal(225, second.GetValue(0), 6);
            Assert.Equal(11.0, second.GetValue(1), 6);
            Assert.Equal(new DateTime(2024, 2, 20, 1, 0, 0), second.RecordTime);
            foreach (LoggerParameter parameter in series.ParameterList)
            {
                Assert.Equal(parameter.IdentificationCode == "PRESSURE" ? "cmH2O" : "°C", parameter.Reference.ExportUnit);
                // The temperature range's upper bound of 100 °C needs no conversion, so it stays
                // 100.
                Assert.Equal(parameter.IdentificationCode == "PRESSURE" ? 1000 : 100, parameter.Range.Value, 6);
            }
        }

        [Fact]
        public void PlotSettingsAreSavedPerParameterAndReadBack()
        {
            int seriesID = StoreSeries();
            PlotController plot = PlotController.GetInstance();
            plot.FillCurrentDataSeries(seriesID);
            // The current flags are read so the test can flip them whatever values were stored
            // before.
            bool show3D = plot.CurrentDataSeries.Settings.ShowIn3D;
            bool showLegend = plot.CurrentDataSeries.Settings.ShowLegend;
            foreach (LoggerParameter parameter in plot.CurrentDataSeries.ParameterList)
            {
                if (parameter.IdentificationCode == "TEMPERATURE")
                {
                    // Only the temperature parameter moves, so pressure must keep Left and Line.
                    plot.SavePlotSettings4Parameters(parameter.LoggerParameterID, ChartAxis.Right, ChartType.Bar);
                }
            }
            plot.SavePlotSettings(!show3D, !showLegend);

            // Filling again reads the series back, so the asserts see what the saves kept.
            plot.FillCurrentDataSeries(seriesID);

            Assert.Equal(!show3D, plot.CurrentDataSeries.Settings.ShowIn3D);
            Assert.Equal(!showLegend, plot.CurrentDataSeries.Settings.ShowLegend);
            foreach (LoggerParameter parameter in plot.CurrentDataSeries.ParameterList)
            {
                bool moved = parameter.IdentificationCode == "TEMPERATURE";
                Assert.Equal(moved ? ChartAxis.Right : ChartAxis.Left, parameter.ChartAxisID);
                Assert.Equal(moved ? ChartType.Bar : ChartType.Line, parameter.ChartTypeID);
            }
        }
    }
}
