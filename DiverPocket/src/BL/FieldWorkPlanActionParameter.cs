/*
 * Defines the record kept for each action parameter and the name constants that identify actions
 * and parameters. An ActionParameter stores its value as text with a unit, a taken time, a
 * completion flag and the decimal separator of the culture that was current when it was created.
 * FieldWorkPlanAction names come from AppStrings and are matched against Action.ActionName.
 * ActionParameterName values are fixed lower-case keys matched against ParameterName, as in
 * Action.RefreshStatus.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

namespace DiverPocket.BL
{
	/// <summary>
	/// Properties in the class, is for action parameter.
	/// </summary>
	[XmlRoot("ActionParameter")]
	public class ActionParameter
	{

		#region Fields

        [XmlAttribute("ParameterName")]
        private string m_parameterName = string.Empty;

        [XmlAttribute("ParameterValue")]
        private string m_parameterValue = string.Empty;

        [XmlAttribute("ParameterUnit")]
        private string m_parameterUnit = string.Empty;

        [XmlAttribute("ParameterTakenTime")]
        private DateTime m_takenTime = ProjectController.GetInstance().GetProjectTime();

        [XmlAttribute("CultureDecimalSeperator")]
        private string m_seperator = string.Empty;

        [XmlAttribute("Status")] 
        private bool m_status;            // status of the ActionParamter , for standar action or field notes, status is a bool value.
        #endregion

		public ActionParameter()
		{
			// Captures the current culture's decimal separator once, so a later culture change
			// does not alter the separator stored with this value. The public Seperator setter can
			// still replace it.
			m_seperator = DecimalSeperator;
		}

		#region Properties
		private string DecimalSeperator
		{
			get
			{
				return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
			}
		}

		private string GroupSeperator
		{
			get
			{
				return System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
			}
		}

        public string ParameterName
        {
            get
            {
                return this.m_parameterName;
            }
            set
            {
                this.m_parameterName = value;
            }
        }

        /// <summary>
        /// The value is text, so parse it with the Seperator stored here rather than with whatever
        /// culture is current at read time.
        /// </summary>
        public string ParameterValue
        {
            get
            {
                return this.m_parameterValue;
            }
            set
            {
                this.m_parameterValue = value;
            }
        }

        public string ParamterUnit
        {
            get
            {
                return this.m_parameterUnit;
            }
            set
            {
                this.m_parameterUnit = value;
            }
        }

        public DateTime TakenTime
        {
            get
            {
                return this.m_takenTime;
            }
            set
            {
                this.m_takenTime = value;
            }
        }

        public string Seperator
        {
            get
            {
                return m_seperator;
            }
            set
            {
                m_seperator = value;
            }
        }

        public bool Status
        {
            get
            {
                return this.m_status;
            }
            set
            {
                this.m_status = value;
            }
        }
        #endregion

    }

    /// <summary>
    /// These action names are read from AppStrings, so every ActionName comparison depends on those
    /// resource texts. FieldWorkPlanMonitoringPoint.RefreshStatus looks up ManualMeasurement and
    /// DiverData by exact equality.
    /// </summary>
    public class FieldWorkPlanAction
    {
        public static string ManualMeasurement
        {
            get
            {
                return AppStrings.appFWPActionMaualMeasurement;
            }
        }
        public static string DiverData
        {
            get
            {
                return AppStrings.appFWPActionDiverData;
            }
        }
        public static string FieldNotes
        {
            get
            {
                return AppStrings.appFWPAcionFieldNotes;
            }
        }
    }

    /// <summary>
    /// Fixed lower-case keys. Action.RefreshStatus compares ManualMeasurement with a stored name
    /// only after lower-casing and trimming that name.
    /// </summary>
    public class ActionParameterName
    {
        public static string ManualMeasurement
        {
            get
            {
                return "manualmeasurement";
            }
        }
        public static string Barometric
        {
            get
            {
                return "barometer";
            }
        }

        public static string Note
        {
            get
            {
                return "note";
            }
        }

				public static string ActualPress
				{
					get { return "pressure"; }
				}

        public static string DataFile
        {
            get
            {
                return "datafile";
            }
        }
    }
}
