// Stand-in data: what one stand-in Diver is and holds, read from a text file of "key = value"
// lines ('#' starts a comment). Keys (see examples/*.txt):
//   type, name, serial, instrument, capacity, battery-used, low-battery, location, rate, method,
//   status, pressure-range, conductivity-range, altitude, clock, start,
//   parameter = IDENTIFICATION | REFERENCE | UNIT | RANGE   (one line per parameter, in order)
//   record = VALUE VALUE ...                                (one line per record, one value per parameter)
//   actual = VALUE VALUE ...                                (what it measures now; the last record if not given)
// and for calibration (12CTD, 17CTD):
//   temperature = VALUE UNIT                                (what U10 reads)
//   calibration-reference = VALUE VALUE VALUE VALUE         (row 1 of the reference table, columns 2 to 5)
//   calibration-reading = VALUE VALUE VALUE VALUE           (what y10 reads after k10 started column 2 to 5)
//   calibration-history = yy/MM/dd HH:mm:ss | VALUE         (one line per row of the history table)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DeviceStandIn
{
    class DataFileException : Exception
    {
        public DataFileException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// One logged parameter as the data header describes it: a record value v is stored as
    /// (v - Reference) * 30000 / Range.
    /// </summary>
    class DiverParameter
    {
        public string Identification;
        public string Reference;
        public string Unit;
        public string Range;
    }

    class DiverData
    {
        public int TypeId;
        public string Name = "";
        public string SerialNumber;
        public string InstrumentNumber = "";
        public int Capacity;
        public int BatteryUsed;
        public bool LowBattery;
        public string Location;
        public string SampleRate;
        public string SampleMethod;
        public string Status;
        public string PressureRange;
        public string ConductivityRange = "";
        public string Altitude = "0 m";
        public DateTime? Clock;
        public DateTime? Start;
        public List<DiverParameter> Parameters = new List<DiverParameter>();
        public List<double[]> Records = new List<double[]>();
        public double[] Actual;
        public string Temperature = "";
        public List<string> CalibrationReferences = new List<string>();
        public List<string> CalibrationReadings = new List<string>();
        public List<KeyValuePair<DateTime, string>> CalibrationHistory = new List<KeyValuePair<DateTime, string>>();

        public static DiverData Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new DataFileException("no data file " + path);
            }
            DiverData data = new DiverData();
            HashSet<string> seen = new HashSet<string>();
            int lineNumber = 0;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                lineNumber++;
                string line = rawLine;
                int comment = line.IndexOf('#');
                if (comment >= 0)
                {
                    line = line.Substring(0, comment);
                }
                if (line.Trim() == "")
                {
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals < 0)
                {
                    throw new DataFileException(path + ":" + lineNumber + ": expected key = value");
                }
                string key = line.Substring(0, equals).Trim().ToLowerInvariant();
                string value = line.Substring(equals + 1).Trim();
                try
                {
                    data.Set(key, value);
                }
                catch (FormatException ex)
                {
                    throw new DataFileException(path + ":" + lineNumber + ": " + ex.Message);
                }
                seen.Add(key);
            }
            foreach (string required in new string[] { "type", "serial", "capacity", "location", "rate", "method", "status", "pressure-range" })
            {
                if (!seen.Contains(required))
                {
                    throw new DataFileException(path + ": missing " + required);
                }
            }
            if (data.Records.Count > 0 && (data.Start == null || data.Parameters.Count == 0))
            {
                throw new DataFileException(path + ": records need start and parameter lines");
            }
            if (data.Parameters.Count > 9)
            {
                throw new DataFileException(path + ": at most 9 parameters");
            }
            foreach (double[] record in data.Records)
            {
                if (record.Length != data.Parameters.Count)
                {
                    throw new DataFileException(path + ": each record needs one value per parameter");
                }
            }
            if (data.Actual != null && data.Actual.Length != data.Parameters.Count)
            {
                throw new DataFileException(path + ": actual needs one value per parameter");
            }
            return data;
        }

        private void Set(string key, string value)
        {
            switch (key)
            {
                case "type": TypeId = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "name": Name = value; break;
                case "serial": SerialNumber = value; break;
                case "instrument": InstrumentNumber = value; break;
                case "capacity": Capacity = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "battery-used": BatteryUsed = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "low-battery": LowBattery = value.ToLowerInvariant() == "yes"; break;
                case "location": Location = value; break;
                case "rate": SampleRate = value; break;
                case "method": SampleMethod = value; break;
                case "status": Status = value.ToUpperInvariant(); break;
                case "pressure-range": PressureRange = value; break;
                case "conductivity-range": ConductivityRange = value; break;
                case "altitude": Altitude = value; break;
                case "clock": Clock = ParseTime(value); break;
                case "start": Start = ParseTime(value); break;
                case "parameter":
                    string[] fields = value.Split('|');
                    if (fields.Length != 4)
                    {
                        throw new FormatException("parameter = IDENTIFICATION | REFERENCE | UNIT | RANGE");
                    }
                    DiverParameter parameter = new DiverParameter();
                    parameter.Identification = fields[0].Trim();
                    parameter.Reference = fields[1].Trim();
                    parameter.Unit = fields[2].Trim();
                    parameter.Range = fields[3].Trim();
                    ParseNumber(parameter.Reference);
                    ParseNumber(parameter.Range);
                    Parameters.Add(parameter);
                    break;
                case "record":
                case "actual":
                    string[] values = value.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    double[] record = new double[values.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        record[i] = ParseNumber(values[i]);
                    }
                    if (key == "actual")
                    {
                        Actual = record;
                    }
                    else
                    {
                        Records.Add(record);
                    }
                    break;
                case "temperature": Temperature = value; break;
                case "calibration-reference": CalibrationReferences = ParseColumns(value); break;
                case "calibration-reading": CalibrationReadings = ParseColumns(value); break;
                case "calibration-history":
                    string[] row = value.Split('|');
                    if (row.Length != 2)
                    {
                        throw new FormatException("calibration-history = yy/MM/dd HH:mm:ss | VALUE");
                    }
                    ParseNumber(row[1].Trim());
                    CalibrationHistory.Add(new KeyValuePair<DateTime, string>(ParseTime(row[0].Trim()), row[1].Trim()));
                    break;
                default:
                    throw new FormatException("unknown key " + key);
            }
        }

        /// <summary>
        /// One number for each of the reference table columns 2 to 5, kept as written.
        /// </summary>
        private static List<string> ParseColumns(string value)
        {
            List<string> columns = new List<string>(value.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            if (columns.Count != 4)
            {
                throw new FormatException("four values, for the columns 2 to 5");
            }
            foreach (string column in columns)
            {
                ParseNumber(column);
            }
            return columns;
        }

        /// <summary>
        /// Date and time as the Diver clock shows them: "yy/MM/dd HH:mm:ss".
        /// </summary>
        public static DateTime ParseTime(string value)
        {
            return DateTime.ParseExact(value, "yy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static double ParseNumber(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits "1750.000 cmH2O" into its number and unit.
        /// </summary>
        public static void SplitValueAndUnit(string text, out string value, out string unit)
        {
            string[] parts = text.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
            value = parts.Length > 0 ? parts[0] : "";
            unit = parts.Length > 1 ? parts[1].Trim() : "";
        }
    }
}
