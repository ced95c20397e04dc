/*
 * Converts measured values between units of pressure, length, temperature and conductivity.
 * Pressure, length and conductivity each keep a static UnitTable of factors to one base unit, and
 * a conversion scales into that base and back out. Temperature is affine, so it cannot use a
 * single factor and instead passes every value through degrees Celsius. Any unit name that a table
 * or switch does not hold, including null, ends in a UnitConvertException.
 */
using System;
using System.Collections.Generic;

namespace Telnetia.Ms.Units.UnitConverter
{
    /// <summary>
    /// Thrown when a unit name is not known to the converter of its category.
    /// </summary>
    public class UnitConvertException : ApplicationException
    {
        public UnitConvertException(string strMessage)
            :
            base(strMessage)
        {
        }
    }

    /// <summary>
    /// Looks up the factor of a unit in the table of one category.
    /// </summary>
    internal class UnitTable
    {
        private string category;
        /// <summary>
        /// Maps each unit name, matched case-sensitively, to how many base units one of that unit
        /// equals.
        /// </summary>
        private Dictionary<string, double> factors;

        public UnitTable(string strCategory, Dictionary<string, double> dicFactors)
        {
            category = strCategory;
            factors = dicFactors;
        }

        /// <summary>
        /// Null is checked first because a Dictionary lookup with a null key throws
        /// ArgumentNullException. Here it just reports false, and Factor turns that into a
        /// UnitConvertException.
        /// </summary>
        public bool Contains(string strUnit)
        {
            return strUnit != null && factors.ContainsKey(strUnit);
        }

        public double Factor(string strUnit)
        {
            if (!Contains(strUnit))
            {
                throw new UnitConvertException("Unknown " + category + " unit: '" + strUnit + "'");
            }
            return factors[strUnit];
        }

        /// <summary>
        /// Scales into the base unit, then out of it. For example, 2 bar to psi is 2 * 100000 /
        /// 6894.757 ≈ 29.01.
        /// </summary>
        public double Convert(double nValue, string strFromUnit, string strToUnit)
        {
            return nValue * Factor(strFromUnit) / Factor(strToUnit);
        }

        /// <summary>
        /// The combined factor is computed once, so both unit names are checked even for an empty
        /// array, and an unknown name throws before any output is allocated. The input array is
        /// left unchanged.
        /// </summary>
        public double[] Convert(double[] nValues, string strFromUnit, string strToUnit)
        {
            double nFactor = Factor(strFromUnit) / Factor(strToUnit);
            double[] nConverted = new double[nValues.Length];
            for (int i = 0; i < nValues.Length; i++)
            {
                nConverted[i] = nValues[i] * nFactor;
            }
            return nConverted;
        }
    }

    /// <summary>
    /// Pressure units, held in pascal. The water columns use the conventional value
    /// 1 mH2O = 9806.65 Pa (density 1000 kg/m3 at standard gravity 9.80665 m/s2, the value taken
    /// for water at 4 °C); a length unit given as a pressure unit ("m", "ft") means that water
    /// column. Mercury columns use the conventional 1 mmHg = 133.322387415 Pa (13595.1 kg/m3 at
    /// standard gravity) and 1 inHg = 25.4 mmHg; psi and psf use the international pound-force
    /// and inch.
    /// </summary>
    public class Pressure
    {
        public const string MH2O = "mH2O";

        private const double WATER_COLUMN_PA_PER_M = 9806.65;
        private const double PA_PER_PSI = 6894.757293168361;
        private const double PA_PER_MMHG = 133.322387415;

        /// <summary>
        /// The collection initializer adds the keys one by one, so a duplicate name would make type
        /// initialization fail. A length unit here reads as water head: 10 m gives 10 * 9806.65 /
        /// 100000 = 0.980665 bar.
        /// </summary>
        private static UnitTable table = new UnitTable("pressure", new Dictionary<string, double>
        {
            { "bar", 100000.0 },
            { "mbar", 100.0 },
            { "Pa", 1.0 },
            { "hPa", 100.0 },
            { "kPa", 1000.0 },
            { "atm", 101325.0 },
            { "psi", PA_PER_PSI },
            { "psf", PA_PER_PSI / 144.0 },
            { "inHg", 25.4 * PA_PER_MMHG },
            { "mmHg", PA_PER_MMHG },
            { "mmH2O", 0.001 * WATER_COLUMN_PA_PER_M },
            { "cmH2O", 0.01 * WATER_COLUMN_PA_PER_M },
            { MH2O, WATER_COLUMN_PA_PER_M },
            { "inH2O", 0.0254 * WATER_COLUMN_PA_PER_M },
            { "ftH2O", 0.3048 * WATER_COLUMN_PA_PER_M },
            { Length.Meter, WATER_COLUMN_PA_PER_M },
            { Length.Feet, 0.3048 * WATER_COLUMN_PA_PER_M }
        });

        public static bool IsValidUnit(string strUnit)
        {
            return table.Contains(strUnit);
        }

        public static double Convert(double nValue, string strFromUnit, string strToUnit)
        {
            return table.Convert(nValue, strFromUnit, strToUnit);
        }

        public static double[] Convert(double[] nValues, string strFromUnit, string strToUnit)
        {
            return table.Convert(nValues, strFromUnit, strToUnit);
        }
    }

    /// <summary>
    /// Length units, held in meter (1 ft = 0.3048 m).
    /// </summary>
    public class Length
    {
        public const string Meter = "m";
        public const string Feet = "ft";

        private static UnitTable table = new UnitTable("length", new Dictionary<string, double>
        {
            { Meter, 1.0 },
            { Feet, 0.3048 }
        });

        public static double Convert(double nValue, string strFromUnit, string strToUnit)
        {
            return table.Convert(nValue, strFromUnit, strToUnit);
        }

        public static double[] Convert(double[] nValues, string strFromUnit, string strToUnit)
        {
            return table.Convert(nValues, strFromUnit, strToUnit);
        }
    }

    /// <summary>
    /// Temperature units; values go through degrees Celsius (K = °C + 273.15,
    /// °F = °C * 9 / 5 + 32).
    /// </summary>
    public class Temperature
    {
        public const string Celsius = "°C";
        private const string Fahrenheit = "°F";
        private const string Kelvin = "K";

        /// <summary>
        /// Only the Celsius name is public, but the Fahrenheit and Kelvin strings are accepted here
        /// as well.
        /// </summary>
        public static bool IsValidUnit(string strUnit)
        {
            return strUnit == Celsius || strUnit == Fahrenheit || strUnit == Kelvin;
        }

        /// <summary>
        /// Both steps throw on an unknown name, and a null name falls to the default case. For
        /// example, 98.6 °F becomes (98.6 - 32) * 5 / 9 = 37 °C, then 37 + 273.15 = 310.15 K.
        /// </summary>
        public static double Convert(double nValue, string strFromUnit, string strToUnit)
        {
            return FromCelsius(ToCelsius(nValue, strFromUnit), strToUnit);
        }

        /// <summary>
        /// Unlike the table-based overloads, the unit names are checked per element, so an empty
        /// array returns an empty result even when a name is unknown.
        /// </summary>
        public static double[] Convert(double[] nValues, string strFromUnit, string strToUnit)
        {
            double[] nConverted = new double[nValues.Length];
            for (int i = 0; i < nValues.Length; i++)
            {
                nConverted[i] = Convert(nValues[i], strFromUnit, strToUnit);
            }
            return nConverted;
        }

        private static double ToCelsius(double nValue, string strUnit)
        {
            switch (strUnit)
            {
                case Celsius: return nValue;
                case Fahrenheit: return (nValue - 32.0) * 5.0 / 9.0;
                case Kelvin: return nValue - 273.15;
                default: throw new UnitConvertException("Unknown temperature unit: '" + strUnit + "'");
            }
        }

        private static double FromCelsius(double nValue, string strUnit)
        {
            switch (strUnit)
            {
                case Celsius: return nValue;
                case Fahrenheit: return nValue * 9.0 / 5.0 + 32.0;
                case Kelvin: return nValue + 273.15;
                default: throw new UnitConvertException("Unknown temperature unit: '" + strUnit + "'");
            }
        }
    }

    /// <summary>
    /// Conductivity units; mS/cm is the only one.
    /// </summary>
    public class Conductivity
    {
        public const string mScm = "mS/cm";

        private static UnitTable table = new UnitTable("conductivity", new Dictionary<string, double>
        {
            { mScm, 1.0 }
        });

        public static bool IsValidUnit(string strUnit)
        {
            return table.Contains(strUnit);
        }

        /// <summary>
        /// With only one entry, a conversion returns the value unchanged, but it still throws if
        /// either name is not mS/cm.
        /// </summary>
        public static double Convert(double nValue, string strFromUnit, string strToUnit)
        {
            return table.Convert(nValue, strFromUnit, strToUnit);
        }
    }
}
