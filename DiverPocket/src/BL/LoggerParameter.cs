/*
 * Describes one measured channel of a logger: an identification code, four value-and-unit pairs
 * for reference, range, master level and altitude, and the chart axis and chart type used to draw
 * it. One constructor parses the text fields of a data file and reports the first field that
 * fails. Another takes values that are already typed. The copy constructor and CopyValueFrom
 * rebuild each ValueUnit, so a copy shares none of them with its source. GetParameterNameToMONFile
 * maps a parameter type to the name written to a MON file.
 */
using System;
using System.Resources;


namespace DiverPocket.BL
{
    public class LoggerParameter
    {
        private int loggerParameterID;
        private string identificationCode;
        private ValueUnit reference;
        private ValueUnit range;
        private ChartAxis chartAxisID;
        private ChartType chartTypeID;
        private ValueUnit master;
        private ValueUnit altitude;

        public LoggerParameter(string strIdentificationCode,
                               string strReference,
                               string strRange,
                               string strUnit,
                               string strMasterLevel,
                               string strMasterUnit,
                               string strAltitude,
                               string strAltitudeUnit)
        {
            // A single exception instance is prepared up front. Whichever parse fails first sets
            // PartOfError to that field's name and throws it, so the later fields are never
            // examined.
            FileContentErrorException fecFileContentErrorException = new FileContentErrorException();

            // This Trim sits outside the try blocks, so a null code throws NullReferenceException
            // rather than the file content exception.
            identificationCode = strIdentificationCode.Trim();
            try
            {
                // Reference and range share strUnit. A null or unparsable number string, or a null
                // unit, fails inside the try and is reported as the file content exception.
                // Numbers are read with the format CultureManager supplies rather than the current
                // culture.
                reference = new ValueUnit(Convert.ToDouble(strReference.Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter), strUnit.Trim());
            }
            catch
            {
                fecFileContentErrorException.PartOfError = "Reference Level";
                throw fecFileContentErrorException;
            }

            try
            {
                range = new ValueUnit(Convert.ToDouble(strRange.Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter), strUnit.Trim());
            }
            catch
            {
                fecFileContentErrorException.PartOfError = "Range";
                throw fecFileContentErrorException;
            }
            try
            {
                master = new ValueUnit(Convert.ToDouble(strMasterLevel.Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter), strMasterUnit.Trim());
            }
            catch
            {
                fecFileContentErrorException.PartOfError = "Master Level";
                throw fecFileContentErrorException;
            }
            try
            {
                altitude = new ValueUnit(Convert.ToDouble(strAltitude.Trim(), CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter), strAltitudeUnit.Trim());
            }
            catch
            {
                fecFileContentErrorException.PartOfError = "Altitude";
                throw fecFileContentErrorException;
            }

            // Parsed parameters always start on the left axis as a line chart, and
            // loggerParameterID keeps its default of 0.
            chartAxisID = ChartAxis.Left;
            chartTypeID = ChartType.Line;
        }

        public LoggerParameter(int nParameterID,
                               string strIdentificationCode,
                               double nReference,
                               double nRange,
                               string strUnit,
                               double nMasterLevel,
                               string strMasterUnit,
                               int nAltitude,
                               string strAltitudeUnit,
                               ChartAxis caChartAxisID,
                               ChartType ctChartTypeID)
        {
            loggerParameterID = nParameterID;
            identificationCode = strIdentificationCode.Trim();
            // Altitude arrives as an int and is widened to double. Every string argument must be
            // non-null, because each one is trimmed.
            reference = new ValueUnit(nReference, strUnit.Trim());
            range = new ValueUnit(nRange, strUnit.Trim());
            master = new ValueUnit(nMasterLevel, strMasterUnit.Trim());
            altitude = new ValueUnit(nAltitude, strAltitudeUnit.Trim());
            chartAxisID = caChartAxisID;
            chartTypeID = ctChartTypeID;
        }

        /// <summary>
        /// Returns false and leaves this instance unchanged for a null source. Otherwise every
        /// field is overwritten and each ValueUnit is rebuilt through its copy constructor, which
        /// needs the source's ValueUnit fields to be non-null.
        /// </summary>
        public bool CopyValueFrom(LoggerParameter loggerParameter)
        {
            if (loggerParameter == null)
            {
                return false;
            }

            this.loggerParameterID = loggerParameter.loggerParameterID;
            this.identificationCode = loggerParameter.identificationCode;
            this.reference = new ValueUnit(loggerParameter.reference);
            this.range = new ValueUnit(loggerParameter.range);
            this.chartAxisID = loggerParameter.chartAxisID;
            this.chartTypeID = loggerParameter.chartTypeID;
            this.master = new ValueUnit(loggerParameter.master);
            this.altitude = new ValueUnit(loggerParameter.altitude);

            return true;
        }

        /// <summary>
        /// Unlike CopyValueFrom, this does not reject a null source: construction just stops. The
        /// ID is then 0, the code and all four ValueUnit fields are null, and the chart settings
        /// sit at their enum zero values.
        /// </summary>
        public LoggerParameter(LoggerParameter loggerParameter)
        {
            if (loggerParameter == null)
            {
                return;
            }

            this.loggerParameterID = loggerParameter.loggerParameterID;
            this.identificationCode = loggerParameter.identificationCode;
            this.reference = new ValueUnit(loggerParameter.reference);
            this.range = new ValueUnit(loggerParameter.range);
            this.chartAxisID = loggerParameter.chartAxisID;
            this.chartTypeID = loggerParameter.chartTypeID;
            this.master = new ValueUnit(loggerParameter.master);
            this.altitude = new ValueUnit(loggerParameter.altitude);
        }

        /// <summary>
        ///当试图得到IdentifyCode时，因为针对不同的Device，会有不同的名字，
        ///对于MON文件，Temperature应存成TEMPERATURE，Pressure应存成PRESSURE，Conductivity应存成1: CONDUCTIVITY，
        ///对于Flowman则应存放FLOW
        /// </summary>
        /// <param name="parameterType"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public string GetParameterNameToMONFile(ParameterType parameterType, string paramName)
        {
            // Only parameterType and paramName are consulted, not this instance's fields.
            // Pressure, temperature and flow types get fixed names. For conductivity, a name
            // starting with "1" becomes "1: CONDUCTIVITY" and one starting with "2" becomes "2:
            // SPEC.COND.", so "2 Spec" gives the latter. Any other conductivity name, and any
            // other type, returns paramName unchanged.
            string newParamName = paramName;

            switch (parameterType)
            {
                case ParameterType.DiverPressure:
                    newParamName = "PRESSURE";
                    break;
                case ParameterType.Temperature:
                    newParamName = "TEMPERATURE";
                    break;
                case ParameterType.Conductivity:
                    // paramName is dereferenced only in this branch, so a null name fails only for
                    // conductivity.
                    if (newParamName.StartsWith("1"))    //Channel 1是Conductivity电导率
                    {
                        newParamName = "1: CONDUCTIVITY";
                    }
                    else if (newParamName.StartsWith("2"))    //Channel2是specific conductivity比电导率
                    {
                        newParamName = "2: SPEC.COND.";
                    }
                    break;
                case ParameterType.Flowman:
                    newParamName = "FLOW";
                    break;
            }


            return newParamName;
        }

        #region Properties
        public int LoggerParameterID
        {
            get
            {
                return loggerParameterID;
            }
            set
            {
                loggerParameterID = value;
            }
        }

        public string IdentificationCode
        {
            get
            {
                return identificationCode;
            }
            set
            {
                // Trimming on assignment keeps the code in the same form the constructors store; a
                // null value throws.
                identificationCode = value.Trim();
            }
        }

        /// <summary>
        /// These setters store the given ValueUnit reference without copying it, so later changes
        /// made through the caller's object show up here.
        /// </summary>
        public ValueUnit Reference
        {
            get
            {
                return reference;
            }
            set
            {
                reference = value;
            }
        }

        public ValueUnit Range
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
            }
        }

        public ValueUnit Master
        {
            get
            {
                return master;
            }
            set
            {
                master = value;
            }
        }

        public ValueUnit Altitude
        {
            get
            {
                return altitude;
            }
            set
            {
                altitude = value;
            }
        }

        public ChartAxis ChartAxisID
        {
            get
            {
                return chartAxisID;
            }
            set
            {
                chartAxisID = value;
            }
        }

        public ChartType ChartTypeID
        {
            get
            {
                return chartTypeID;
            }
            set
            {
                chartTypeID = value;
            }
        }
        #endregion
    }
}
