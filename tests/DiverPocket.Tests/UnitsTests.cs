/*
 * Checks the unit converters for pressure, length, temperature and conductivity. The checks cover
 * standard factors, length units read as a water column, unit validity per category and
 * UnitConvertException on unknown names. The last test saves application unit choices through
 * ApplicationUnitController and reads them back with a separately built controller. It then checks
 * that a diver pressure is shown in the chosen unit and restores the earlier choices in a finally
 * block.
 */
using System.Data;
using DiverPocket.BL;
using Telnetia.Ms.Units.UnitConverter;
using Xunit;

namespace DiverPocket.Tests
{
    public class UnitsTests
    {
        [Fact]
        public void PressureConvertsWithStandardFactors()
        {
            Assert.Equal(101.325, Pressure.Convert(1.0, "atm", "kPa"), 9);
            // The psi factor is compared to six decimals only.
            Assert.Equal(6.894757, Pressure.Convert(1.0, "psi", "kPa"), 6);
            // The array overload converts element by element: 1 bar gives 1000 mbar and 0.0025 bar
            // gives 2.5 mbar. The arrays are compared exactly.
            Assert.Equal(new double[] { 1000.0, 2.5 }, Pressure.Convert(new double[] { 1.0, 0.0025 }, "bar", "mbar"));
        }

        [Fact]
        public void LengthUnitGivenAsPressureMeansThatWaterColumn()
        {
            // One metre of water is 9.80665 kPa, which is 98.0665 mbar.
            Assert.Equal(98.0665, Pressure.Convert(1.0, Length.Meter, "mbar"), 9);
            // One foot is 12 inches, so it equals 12 inH2O.
            Assert.Equal(12.0, Pressure.Convert(1.0, Length.Feet, "inH2O"), 9);
            Assert.Equal(1.5, Pressure.Convert(150.0, "cmH2O", Pressure.MH2O), 9);
        }

        [Fact]
        public void LengthAndTemperatureConvert()
        {
            Assert.Equal(3.048, Length.Convert(10.0, Length.Feet, Length.Meter), 9);
            Assert.Equal(212.0, Temperature.Convert(100.0, Temperature.Celsius, "°F"), 9);
            // 0 °F is (0 − 32) × 5/9 + 273.15 = 255.372222 K.
            Assert.Equal(255.372222, Temperature.Convert(0.0, "°F", "K"), 6);
        }

        [Fact]
        public void IsValidUnitKnowsOnlyTheUnitsOfItsCategory()
        {
            Assert.True(Pressure.IsValidUnit("cmH2O"));
            Assert.True(Pressure.IsValidUnit(Length.Meter));
            // A length unit counts as pressure, but a temperature unit does not.
            Assert.False(Pressure.IsValidUnit(Temperature.Celsius));
            Assert.True(Temperature.IsValidUnit("K"));
            Assert.True(Conductivity.IsValidUnit(Conductivity.mScm));
            Assert.False(Conductivity.IsValidUnit(""));
        }

        [Fact]
        public void UnknownUnitThrowsUnitConvertException()
        {
            // The message quotes the unknown unit's name.
            UnitConvertException ex = Assert.Throws<UnitConvertException>(() => Pressure.Convert(1.0, "bar", "mm"));
            Assert.Contains("'mm'", ex.Message);
            // "C" without the degree sign is rejected.
            Assert.Throws<UnitConvertException>(() => Temperature.Convert(1.0, "C", "K"));
            Assert.Throws<UnitConvertException>(() => Conductivity.Convert(1.0, "uS/cm", Conductivity.mScm));
        }

        /// <summary>
        /// A second controller reads the selections from the database again, as a new start would.
        /// </summary>
        private class ReloadedUnitController : ApplicationUnitController
        {
        }

        private static int UnitID(ApplicationUnitCollectionInOneCategory units, string exportName)
        {
            // Finds the unit's row by export name. If no row matches, rows[0] throws.
            DataRow[] rows = units.AllUnits.Select("export_name = '" + exportName + "'");
            return (int)rows[0][units.ValueMemberInDataTable];
        }

        [Fact]
        public void ChosenUnitsAreSavedAndUsedForDisplay()
        {
            // The current IDs are kept so the finally block can restore them.
            ApplicationUnitController controller = ApplicationUnitController.GetInstance();
            ApplicationUnitSelections before = controller.CurrentApplicationUnits;
            int lengthID = before.LengthUnit.UnitID;
            int pressureID = before.DiverPressureUnit.UnitID;
            int temperatureID = before.TemperatureUnit.UnitID;
            int barometricID = before.BarometricPressureUnit.UnitID;
            try
            {
                controller.SaveApplicationUnits(UnitID(controller.LengthUnits, "ft"),
                    UnitID(controller.DiverPressureUnits, "cmH2O"),
                    UnitID(controller.TemperatureUnits, "°F"),
                    UnitID(controller.BarometricPressureUnits, "hPa"));

                // A new instance, not GetInstance, reads the selections again.
                ApplicationUnitSelections reloaded = new ReloadedUnitController().CurrentApplicationUnits;
                Assert.Equal("ft", reloaded.LengthUnit.ExportName);
                Assert.Equal("cmH2O", reloaded.DiverPressureUnit.ExportName);
                Assert.Equal("°F", reloaded.TemperatureUnit.ExportName);
                Assert.Equal("hPa", reloaded.BarometricPressureUnit.ExportName);

                // 1.5 mH2O times 100 gives 150 cmH2O.
                ValueUnit shown = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(1.5, "mH2O", ParameterType.DiverPressure);
                Assert.Equal(150.0, shown.Value, 9);
                Assert.Equal("cmH2O", shown.ExportUnit);
                Assert.Equal(reloaded.DiverPressureUnit.GuiName, shown.GuiUnit);
            }
            finally
            {
                // The restore runs even when an assert fails. Other tests, such as the plot test,
                // expect the first-start choices.
                controller.SaveApplicationUnits(lengthID, pressureID, temperatureID, barometricID);
            }
        }
    }
}
