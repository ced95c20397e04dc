/*
 * Converts measured values between arbitrary units and the units the application is currently set
 * to. It uses the UnitConverter library and the unit choices held by the ApplicationUnitController
 * instance. Diver pressure and barometric pressure go through the pressure converter, and length
 * and temperature through their own converters, each with its own configured target. Any other
 * parameter type passes through with its value and units unchanged. Because the target is read at
 * each call, a value converted to application units and later converted back is only consistent if
 * the setting did not change in between.
 */
using System;
using UnitConverter = Telnetia.Ms.Units.UnitConverter;


namespace DiverPocket.BL
{
	public class UnitConvertWrapper
	{
		/// <summary>
		/// Return the converter's own unit name strings, the same kind of text the Convert calls
		/// take as unit arguments.
		/// </summary>
		public static string Feet { get { return UnitConverter.Length.Feet; } }
		public static string Celsius{ get { return UnitConverter.Temperature.Celsius; } }
		public static string Meter { get { return UnitConverter.Length.Meter; } }

		#region ConvertValueUnitToApplicationUnit

		// Convert from different unit to application Convert
		// in: measured value and measured unit. ParameterType
		// out: converted value and converted unit
		public static ValueUnit ConvertValueUnitToApplicationUnit(double nValue, string strUnit, ParameterType ptParameterType)
		{
			// Both the export unit and the display unit of the wrapped value are set to strUnit
			// before conversion.
			ValueUnit vuOriginal = new ValueUnit(nValue, strUnit);
			return UnitConvertWrapper.ConvertValueUnitToApplicationUnit(vuOriginal, ptParameterType);
		}

		// Overload allowing to set a ValueUnit instance
		public static ValueUnit ConvertValueUnitToApplicationUnit(ValueUnit vuSource, ParameterType ptParameterType)
		{
			// The controller instance is fetched on every call, so the current unit settings are
			// read each time.
			ApplicationUnitController aucApplicationUnitControllerInstance = ApplicationUnitController.GetInstance();

			// A new ValueUnit is built so the source stays untouched; the default case returns
			// this copy with its original units.
			ValueUnit vuConvertValueUnit = new ValueUnit(vuSource.Value, vuSource.ExportUnit, vuSource.GuiUnit);

      switch (ptParameterType)
            {
            case ParameterType.DiverPressure:
						{
								// Conversion starts from the source's ExportUnit, and the result
								// takes both the export name and the display name of the
								// configured unit.
								vuConvertValueUnit.Value = UnitConverter.Pressure.Convert(vuSource.Value, vuSource.ExportUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.DiverPressureUnit.ExportName); //Unit Change			
								vuConvertValueUnit.ExportUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.DiverPressureUnit.ExportName;
								vuConvertValueUnit.GuiUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.DiverPressureUnit.GuiName;
								break;
						}
            case ParameterType.Length:
						{
								vuConvertValueUnit.Value = UnitConverter.Length.Convert(vuSource.Value, vuSource.ExportUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.LengthUnit.ExportName); //Unit Change
								vuConvertValueUnit.ExportUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.LengthUnit.ExportName;
								vuConvertValueUnit.GuiUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.LengthUnit.GuiName;
								break;
						}
            case ParameterType.Temperature:
						{
								vuConvertValueUnit.Value = UnitConverter.Temperature.Convert(vuSource.Value, vuSource.ExportUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.TemperatureUnit.ExportName); //Unit Change
								vuConvertValueUnit.ExportUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.TemperatureUnit.ExportName;
								vuConvertValueUnit.GuiUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.TemperatureUnit.GuiName;
								break;
						}
						case ParameterType.BarometricPressure:
						{
								vuConvertValueUnit.Value = UnitConverter.Pressure.Convert(vuSource.Value, vuSource.ExportUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.BarometricPressureUnit.ExportName); //Unit Change
								vuConvertValueUnit.ExportUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.BarometricPressureUnit.ExportName;
								vuConvertValueUnit.GuiUnit = aucApplicationUnitControllerInstance.CurrentApplicationUnits.BarometricPressureUnit.GuiName;
								break;
						}
						default:
								break;
            }
				return vuConvertValueUnit;
		}

		// Convert from different unit to application Convert, for read data.
		// in: measured value and target unit. ParameterType
		// out: converted value 
		public static double ConvertValueUnitFromApplicationUnit(double nValueInApplicationUnit, string strDestinationUnit, ParameterType ptParameterType)
		{
			ApplicationUnitController aucApplicationUnitControllerInstance = ApplicationUnitController.GetInstance();

			// The input must be in the unit currently configured for its type, because that unit
			// is used as the source; unhandled types return the input as it is.
			double ret = nValueInApplicationUnit;
			switch (ptParameterType)
			{
				case ParameterType.DiverPressure:
				{
					ret = UnitConverter.Pressure.Convert(nValueInApplicationUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.DiverPressureUnit.ExportName, strDestinationUnit); //Unit Change			
					break;
				}
				case ParameterType.Length:
				{
					ret = UnitConverter.Length.Convert(nValueInApplicationUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.LengthUnit.ExportName, strDestinationUnit); //Unit Change
					break;
				}
				case ParameterType.Temperature:
				{
					ret = UnitConverter.Temperature.Convert(nValueInApplicationUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.TemperatureUnit.ExportName, strDestinationUnit); //Unit Change
					break;
				}
				case ParameterType.BarometricPressure:
				{
					ret = UnitConverter.Pressure.Convert(nValueInApplicationUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.BarometricPressureUnit.ExportName, strDestinationUnit); //Unit Change
					break;
				}
				default:
					break;
			}

			return ret;
		}
		#endregion ConvertValueUnitToApplicationUnit

		public static double[] ConvertValueUnitToApplicationUnit(double[] nOriginalValues, string strOriginalUnit, ParameterType ptParameterType)
		{
			ApplicationUnitController aucApplicationUnitControllerInstance = ApplicationUnitController.GetInstance();
			// Unhandled types return the caller's own array rather than a copy, so writing to the
			// result changes the input.
			double[] nConvertedValues = nOriginalValues;

			switch (ptParameterType)
			{
				case ParameterType.DiverPressure:
				{
					nConvertedValues = UnitConverter.Pressure.Convert(nOriginalValues, strOriginalUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.DiverPressureUnit.ExportName); //Unit Change			
					break;
				}
				case ParameterType.Length:
				{
					nConvertedValues = UnitConverter.Length.Convert(nOriginalValues, strOriginalUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.LengthUnit.ExportName); //Unit Change
					break;
				}
				case ParameterType.Temperature:
				{
					nConvertedValues = UnitConverter.Temperature.Convert(nOriginalValues, strOriginalUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.TemperatureUnit.ExportName); //Unit Change
					break;
				}
				case ParameterType.BarometricPressure:
				{
					nConvertedValues = UnitConverter.Pressure.Convert(nOriginalValues, strOriginalUnit, aucApplicationUnitControllerInstance.CurrentApplicationUnits.BarometricPressureUnit.ExportName); //Unit Change
					break;
				}
				default:
					break;
			}

			return nConvertedValues;
		}

		public static double ConvertLengthToFT(double value, string sourceUnit)
		{
			// Always converts to feet, whatever length unit the application is set to.
			return UnitConverter.Length.Convert(value, sourceUnit, UnitConverter.Length.Feet);
		}
	}
}
