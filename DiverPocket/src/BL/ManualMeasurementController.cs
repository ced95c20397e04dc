/*
 * Backs manual measurement: it downloads the logger's current values, converts them into the
 * application's units, works out how far a hand measurement and the logger reading differ, and
 * saves the entered figures. One shared instance, created on the first GetInstance call, keeps the
 * last downloaded collection, so ReadActualValues must run before the properties that read it.
 * Unit conversion failures are rethrown as CustomBLExpcetion with the original as the inner
 * exception.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Telnetia.Exceptions.BL;
using Telnetia.DiverPocket.DB;
using Telnetia.Ms.Units.UnitConverter;

namespace DiverPocket.BL
{
    class ManualMeasurementController
    {
        private string m_monitoringPoint = string.Empty;
        private ValueUnit m_pressureValueUnit;
        
        private static ManualMeasurementController manualMeasurementController;

        private ApplicationUnitController applicationUnitController;
        private LoggerController loggerController;
        private Telnetia.DiverPocket.DB.DataDB db;

        private ActualValueCollection actualValueCollection;

        protected ManualMeasurementController()
        {
            this.loggerController = LoggerController.GetInstance();
            this.applicationUnitController = ApplicationUnitController.GetInstance();
            db = Telnetia.DiverPocket.DB.DataDB.GetInstance();
        }

        public ApplicationUnit LengthUnit
        {
            get
            {
                return applicationUnitController.CurrentApplicationUnits.LengthUnit;
            }
        }

        public ApplicationUnit BarometricPressureUnit
        {
            get
            {
                return applicationUnitController.CurrentApplicationUnits.BarometricPressureUnit;
            }
        }

        /// <summary>
        /// Creates the single instance on first use; the constructor is protected, so outside
        /// callers go through here.
        /// </summary>
        public static ManualMeasurementController GetInstance()
        {
            if (manualMeasurementController == null)
                manualMeasurementController = new ManualMeasurementController();

            return manualMeasurementController;
        }

        public bool Save(decimal nCableLength, decimal nBarometer, decimal nManualValue, decimal nLoggerValue)
        {
            // The row is stamped with the local time of the call and the current logger's ID.
            return db.SaveManualMeasurement(this.loggerController.LoggerID, nCableLength, nBarometer, nManualValue, nLoggerValue, System.DateTime.Now);
        }

        public Double Caculate(Double nCableLength, Double nBarometer, Double nManualValue, Double nLoggerValue)
        {
            try
            {
                Double depth = nCableLength - nManualValue;

                // Depth is converted from the current length unit, and the barometer below from
                // the barometric unit, both as pressure parameters, so the subtraction works in
                // one unit.
                depth = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(depth, this.LengthUnit.ExportName, ParameterType.DiverPressure).Value;

                Double barometer = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(nBarometer, this.BarometricPressureUnit.ExportName, ParameterType.DiverPressure).Value;

                // If both conversions returned their inputs, cable 10, manual 4, barometer 10 and
                // logger 17 give depth 6 and a result of |17 − 10 − 6| = 1.
                Double result = Math.Abs(nLoggerValue - barometer - depth);

                return result;
            }
            catch (UnitConvertException unitConvertException)
            {
                throw new CustomBLExpcetion(unitConvertException.Message, unitConvertException);
            }

        }

        public void ReadActualValues()
        {
            try
            {
                actualValueCollection = this.loggerController.DownloadActualData();
                // The collection is stored before conversion, so if a conversion throws, it stays
                // here with some values already converted.
                m_monitoringPoint = actualValueCollection.MonitorintPoint;

                for (int i = 0; i < actualValueCollection.Count; i++)
                {
                    // Each entry is converted with the parameter type for its position on this
                    // logger type, so the entry order must match Logger.GetParameterType.
                    ParameterType parameterType = Logger.GetParameterType(this.loggerController.TypeID, i);
                    actualValueCollection[i].ParameterValueUnit = UnitConvertWrapper.ConvertValueUnitToApplicationUnit(actualValueCollection[i].ParameterValueUnit, parameterType);
                }
            }
            catch (UnitConvertException unitConvertException)
            {
                throw new CustomBLExpcetion(unitConvertException.Message, unitConvertException);
            }

        }

        public DataTable ActualValues
        {
            get
            {
                // Null until ReadActualValues has downloaded data; reading it earlier throws
                // NullReferenceException.
                return this.actualValueCollection.DTActualData;
            }
        }

        public bool IsRainMainOrFlowMan()
        {
            return loggerController.IsFlowManOrRainMan();
        }

        public double ActualValueAbsolutePressureValue
        {
            get
            {
                // Depends on the collection from ReadActualValues, so that method must run first.
                return this.actualValueCollection.ActualValueAbsolutePressureInApplicationUnit.Value;
            }
        }

        public string ActualValueAbsolutePressureUnit
        {
            get
            {
                return this.actualValueCollection.ActualValueAbsolutePressureInApplicationUnit.GuiUnit;
            }
        }

        public string MonitoringPoint
        {
            get
            {
                return m_monitoringPoint;
            }
        }

        public ValueUnit PressureValueUnit
        {
            get
            {
                return m_pressureValueUnit;
            }
        }

    }
}
