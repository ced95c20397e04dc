// Stand-in for a Diver (the water-level datalogger), written from the commands and reply layouts
// that DiverPocket's Logger.cs, LoggerImp*.cs and LoggerDataFile.cs use. It answers the settings
// commands from its data file, keeps what is written (location, rate, method, altitude,
// conductivity range, clock, start/stop, memory blocks written with M20) and serves its memory
// image (data header, records, end byte) for M80 reads. Nothing is logged while it runs. The
// calibration commands of LoggerImp12.cs and LoggerImp17.cs (12CTD and 17CTD) are answered from the
// data file's calibration keys: U10 temperature, %RC reference table cells (written cells are
// kept), k10 calibration start, y10 calibration reading, M40 calibration history rows. The
// actual-value commands of LoggerImp*.cs are answered from the data file's actual values (its last
// record when it gives none): G28 and G32 the values of the first two or three parameters in 10
// characters each, then the clock; I14/V10 name and value with unit of the first parameter, J14/U10
// of the second, i14/v10 of the third of three, else of the second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DeviceStandIn
{
    class Diver
    {
        private const byte DATAENDBYTE = 0xFD;
        private const byte ERASEDBYTE = 0xFF;
        private const int RAWFULLSCALE = 30000;
        private const int M80BLOCKSIZE = 128;
        private const int M20BLOCKSIZE = 32;
        private const int M40BLOCKSIZE = 64;
        private const int FIRSTCALIBRATIONCOLUMN = 2;

        public readonly DiverData Data;

        private string location;
        private string sampleRate;
        private string sampleMethod;
        private string status;
        private string altitude;
        private string conductivityRange;
        private TimeSpan clockOffset;
        private readonly byte[] memory;
        private readonly Dictionary<string, byte[]> blocks = new Dictionary<string, byte[]>();
        // Reference table cells by the digits of their %RC code, e.g. "12" for row 1, column 2.
        private readonly Dictionary<string, string> referenceCells = new Dictionary<string, string>();
        private int calibrationColumn;
        private readonly byte[] calibrationHistory;

        public Diver(DiverData data)
        {
            Data = data;
            location = data.Location;
            sampleRate = data.SampleRate;
            sampleMethod = data.SampleMethod;
            status = data.Status;
            altitude = ValueAndUnit(data.Altitude);
            conductivityRange = ValueAndUnit(data.ConductivityRange);
            clockOffset = data.Clock.HasValue ? data.Clock.Value - DateTime.Now : TimeSpan.Zero;
            memory = BuildMemory();
            for (int i = 0; i < data.CalibrationReferences.Count; i++)
            {
                referenceCells["1" + (FIRSTCALIBRATIONCOLUMN + i)] = data.CalibrationReferences[i];
            }
            calibrationHistory = BuildCalibrationHistory();
        }

        /// <summary>
        /// The pure data of the reply to one command, or null for a command this Diver does not
        /// know. A command with data writes that value and the reply echoes what is kept.
        /// </summary>
        public byte[] Answer(string code, byte[] data)
        {
            string text = Encoding.GetEncoding(28591).GetString(data);
            switch (code)
            {
                case "C14":
                    return Field(Data.TypeId.ToString("D2") + Data.Name, code);
                case "!5":
                    return Field(Data.LowBattery ? "    -" : "", code);
                case "N24":
                    return Field(SerialInformation() + Data.InstrumentNumber, code);
                case "L14":
                    if (text != "") location = text;
                    return Field(location, code);
                case "S3":
                    if (text != "") sampleRate = text;
                    return Field(sampleRate, code);
                case "P4":
                    if (text != "") sampleMethod = text;
                    return Field(sampleMethod, code);
                case "#14":
                    return Field(status.PadRight(13).Substring(0, 13) + " " + (Data.Capacity - Data.Records.Count).ToString("D6"), code);
                case "Q10":
                    if (text != "") altitude = text;
                    return Field(altitude, code);
                case "O10":
                    return Field(altitude, code);
                case "T10":
                    return Field(ValueAndUnit(Data.PressureRange), code);
                case "t10":
                    if (text != "") conductivityRange = text;
                    return Field(conductivityRange, code);
                case "D11":
                    if (text != "") clockOffset = DiverData.ParseTime(text) - DateTime.Now;
                    return Field(ClockText(DateTime.Now + clockOffset), code);
                case "B":
                    status = "STARTED";
                    return new byte[0];
                case "B11":
                    status = "FUTURE START";
                    return Field(text, code);
                case "E":
                    status = "STOPPED";
                    return new byte[0];
                case "M80":
                    return ReadMemory(Convert.ToInt32(text, 16));
                case "M20":
                    return ReadOrWriteBlock(data);
                case "U10":
                    return Field(Data.Temperature != "" ? ValueAndUnit(Data.Temperature) : ActualValueAndUnit(1), code);
                case "G28":
                    return Field(ActualValue(0) + ActualValue(1) + ClockText(DateTime.Now + clockOffset), code);
                case "G32":
                    return Field(ActualValue(0) + ActualValue(1) + ActualValue(2) + ClockText(DateTime.Now + clockOffset), code);
                case "I14":
                case "J14":
                case "i14":
                    int named = ActualIndex(code);
                    return Field(named < Data.Parameters.Count ? Data.Parameters[named].Identification : "", code);
                case "V10":
                case "v10":
                    return Field(ActualValueAndUnit(ActualIndex(code)), code);
                case "k10":
                    // The start string holds the solution in 10 characters, then the digit of its
                    // reference table column.
                    calibrationColumn = text.Length > 10 && char.IsDigit(text[10]) ? text[10] - '0' : 0;
                    return Field(text, code);
                case "y10":
                    return Field(CalibrationReading(), code);
                case "M40":
                    return ReadHistory(Convert.ToInt32(text, 16));
                default:
                    if (code.StartsWith("%"))
                    {
                        return ReadOrWriteCell(code, text);
                    }
                    return null;
            }
        }

        /// <summary>
        /// Text cut or space-padded to the pure-data length the code announces (hex digits after
        /// its first character).
        /// </summary>
        private static byte[] Field(string text, string code)
        {
            int length = code.Length > 1 ? Convert.ToInt32(code.Substring(1), 16) : 0;
            string padded = text.PadRight(length).Substring(0, length);
            return DiverFrame.Latin1(padded);
        }

        /// <summary>
        /// "1750.000 cmH2O" as the 10-character value and 6-character unit fields.
        /// </summary>
        private static string ValueAndUnit(string text)
        {
            string value, unit;
            DiverData.SplitValueAndUnit(text, out value, out unit);
            return value.PadRight(10) + unit.PadRight(6);
        }

        /// <summary>
        /// The parameter an actual-value command reads: I14/V10 the first, J14 the second, i14/v10
        /// the third of three parameters, else the second.
        /// </summary>
        private int ActualIndex(string code)
        {
            switch (code[0])
            {
                case 'I':
                case 'V':
                    return 0;
                case 'J':
                    return 1;
                default:
                    return Data.Parameters.Count > 2 ? 2 : 1;
            }
        }

        /// <summary>
        /// What parameter k measures now in 10 characters: the data file's actual value, else the
        /// last record's; blank when there is neither.
        /// </summary>
        private string ActualValue(int k)
        {
            double[] actual = Data.Actual ?? (Data.Records.Count > 0 ? Data.Records[Data.Records.Count - 1] : null);
            return Pad(actual != null && k < actual.Length ? actual[k].ToString("0.000", CultureInfo.InvariantCulture) : "", 10);
        }

        private string ActualValueAndUnit(int k)
        {
            return ActualValue(k) + Pad(k < Data.Parameters.Count ? Data.Parameters[k].Unit : "", 6);
        }

        private static string ClockText(DateTime time)
        {
            return time.ToString("yy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The 16 characters of serial information that begin the N24 reply and fill the data
        /// header at 23: battery used at 2, serial number at 5, number of parameters at 11, type
        /// at 13.
        /// </summary>
        private string SerialInformation()
        {
            return "  " + Data.BatteryUsed.ToString("D2") + " " + Data.SerialNumber.PadRight(5).Substring(0, 5) + " "
                + Data.Parameters.Count.ToString("D2") + Data.TypeId.ToString("D2") + " ";
        }

        private byte[] ReadMemory(int offset)
        {
            byte[] block = new byte[M80BLOCKSIZE];
            for (int i = 0; i < M80BLOCKSIZE; i++)
            {
                block[i] = offset + i < memory.Length ? memory[offset + i] : ERASEDBYTE;
            }
            return block;
        }

        /// <summary>
        /// M20 data "AAAAA" reads the 32 bytes at that address; "AAAAA:" followed by 32 bytes
        /// writes them first. Never written blocks read as zeros.
        /// </summary>
        private byte[] ReadOrWriteBlock(byte[] data)
        {
            string address = Encoding.ASCII.GetString(data, 0, Math.Min(5, data.Length));
            if (data.Length > 5 && data[5] == (byte)':')
            {
                byte[] written = new byte[M20BLOCKSIZE];
                Array.Copy(data, 6, written, 0, Math.Min(M20BLOCKSIZE, data.Length - 6));
                blocks[address] = written;
            }
            byte[] block;
            if (!blocks.TryGetValue(address, out block))
            {
                block = new byte[M20BLOCKSIZE];
            }
            return block;
        }

        /// <summary>
        /// %RC with data writes the cell; the reply holds the kept cell (blank if never set) in its
        /// first 5 characters.
        /// </summary>
        private byte[] ReadOrWriteCell(string code, string text)
        {
            string key = code.Substring(1);
            if (text != "")
            {
                referenceCells[key] = text;
            }
            string cell;
            referenceCells.TryGetValue(key, out cell);
            return Field(Pad(cell ?? "", 5), code);
        }

        /// <summary>
        /// The reading in the solution of the calibration started last, as a 10-character value
        /// and the conductivity unit; blank before a calibration is started.
        /// </summary>
        private string CalibrationReading()
        {
            int index = calibrationColumn - FIRSTCALIBRATIONCOLUMN;
            if (index < 0 || index >= Data.CalibrationReadings.Count)
            {
                return "";
            }
            string rangeValue, unit;
            DiverData.SplitValueAndUnit(Data.ConductivityRange, out rangeValue, out unit);
            return Pad(Data.CalibrationReadings[index], 10) + Pad(unit, 6);
        }

        private byte[] ReadHistory(int offset)
        {
            byte[] block = new byte[M40BLOCKSIZE];
            for (int i = 0; i < M40BLOCKSIZE; i++)
            {
                block[i] = offset + i < calibrationHistory.Length ? calibrationHistory[offset + i] : ERASEDBYTE;
            }
            return block;
        }

        /// <summary>
        /// The calibration history table: one 64-byte row per calibration, its time
        /// "yy/MM/dd HH:mm:ss" and its value in 10 characters, space-padded. Past the last row the
        /// table reads as erased bytes.
        /// </summary>
        private byte[] BuildCalibrationHistory()
        {
            StringBuilder table = new StringBuilder();
            foreach (KeyValuePair<DateTime, string> row in Data.CalibrationHistory)
            {
                table.Append(Pad(ClockText(row.Key) + Pad(row.Value, 10), M40BLOCKSIZE));
            }
            return DiverFrame.Latin1(table.ToString());
        }

        /// <summary>
        /// The memory image: with no records only the end byte; otherwise the data header (three
        /// 0xFF, location, serial information, instrument number, one 84-byte block per parameter,
        /// sample rate, sample method, start time, two blanks, end time: 112 + 84n bytes), the
        /// records (two bytes per parameter, low base-250 digit first, after a gap byte when the
        /// method starts with "L"), then the end byte.
        /// </summary>
        private byte[] BuildMemory()
        {
            List<byte> image = new List<byte>();
            if (Data.Records.Count == 0)
            {
                image.Add(DATAENDBYTE);
                return image.ToArray();
            }

            StringBuilder header = new StringBuilder();
            header.Append(Pad(Data.Location, 20));
            header.Append(SerialInformation());
            header.Append(Pad(Data.InstrumentNumber, 20));
            string altitudeValue, altitudeUnit;
            DiverData.SplitValueAndUnit(Data.Altitude, out altitudeValue, out altitudeUnit);
            for (int k = 0; k < Data.Parameters.Count; k++)
            {
                DiverParameter parameter = Data.Parameters[k];
                header.Append(Pad(parameter.Identification, 20));
                header.Append(Pad(parameter.Reference, 10));
                header.Append(Pad(parameter.Unit, 6));
                header.Append(Pad(parameter.Range, 10));
                header.Append(Pad("", 6));
                if (k == 0)
                {
                    header.Append(Pad(altitudeValue, 10));
                    header.Append(Pad(altitudeUnit, 6));
                    header.Append(Pad("", 16));
                }
                else
                {
                    header.Append(Pad("", 32));
                }
            }
            header.Append(HeaderRate(Data.SampleRate));
            header.Append(Pad(Data.SampleMethod, 4));
            DateTime start = Data.Start.Value;
            DateTime end = start.AddTicks(Interval(Data.SampleRate).Ticks * (Data.Records.Count - 1));
            header.Append(start.ToString("ss:mm:HH dd/MM/yy", CultureInfo.InvariantCulture));
            header.Append(Pad("", 2));
            header.Append(end.ToString("ss:mm:HH dd/MM/yy", CultureInfo.InvariantCulture));

            image.Add(ERASEDBYTE);
            image.Add(ERASEDBYTE);
            image.Add(ERASEDBYTE);
            image.AddRange(DiverFrame.Latin1(header.ToString()));

            bool withGap = Data.SampleMethod.StartsWith("L");
            foreach (double[] record in Data.Records)
            {
                if (withGap)
                {
                    image.Add(1);
                }
                for (int k = 0; k < record.Length; k++)
                {
                    double reference = DiverData.ParseNumber(Data.Parameters[k].Reference);
                    double range = DiverData.ParseNumber(Data.Parameters[k].Range);
                    int raw = (int)Math.Round((record[k] - reference) * RAWFULLSCALE / range);
                    if (raw < 0 || raw > RAWFULLSCALE)
                    {
                        throw new DataFileException("record value " + record[k].ToString(CultureInfo.InvariantCulture)
                            + " lies outside reference and range of " + Data.Parameters[k].Identification);
                    }
                    image.Add((byte)(raw % 250));
                    image.Add((byte)(raw / 250));
                }
            }
            image.Add(DATAENDBYTE);
            return image.ToArray();
        }

        private static string Pad(string text, int length)
        {
            return text.PadRight(length).Substring(0, length);
        }

        /// <summary>
        /// The rate code ("M15", "S05", "H01", "T50") in the header layout "DD:HH:MM:SS:T", where
        /// the last digit counts tenths of a second.
        /// </summary>
        private static string HeaderRate(string rate)
        {
            int value = int.Parse(rate.Substring(1), CultureInfo.InvariantCulture);
            switch (rate.Substring(0, 1))
            {
                case "H": return "00:" + value.ToString("D2") + ":00:00:0";
                case "M": return "00:00:" + value.ToString("D2") + ":00:0";
                case "S": return "00:00:00:" + value.ToString("D2") + ":0";
                case "T": return "00:00:00:00:" + (value / 10).ToString();
                default: throw new DataFileException("rate " + rate + " is not H, M, S or T with a number");
            }
        }

        private static TimeSpan Interval(string rate)
        {
            int value = int.Parse(rate.Substring(1), CultureInfo.InvariantCulture);
            switch (rate.Substring(0, 1))
            {
                case "H": return TimeSpan.FromHours(value);
                case "M": return TimeSpan.FromMinutes(value);
                case "S": return TimeSpan.FromSeconds(value);
                default: return TimeSpan.FromSeconds(value / 10 / 10.0);
            }
        }
    }
}
