/*
 * Holds one planned field action and the parameters recorded for it, and works out the action's
 * status from those parameters. RefreshStatus reads each ActionParameter's Status flag and maps
 * the mix to a MonitoringPointActionStatus value, with its own set of outcomes for the manual
 * measurement action. FieldWorkPlanMonitoringPoint.RefreshStatus calls it on every action before
 * it combines the results. The status is kept as an int and can also be set directly through
 * Status.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;

namespace DiverPocket.BL
{	
    ///<summary>
    ///FieldWorkPlanAction, monitoring account the actions defined in project plan.
    ///</summary>
    [XmlRoot("Action")]
    public class Action
    {
        [XmlAttribute("ActionName")]
        private string m_actionName = string.Empty;

        [XmlArray("ActionParametersList")]
        [XmlArrayItem("ActionParameter", typeof(ActionParameter))]
        public ArrayList ActionParameters = new ArrayList();

        [XmlAttribute("Activated")]
        private bool m_activated = true;

        [XmlAttribute("ActionDateTime")]
        private DateTime m_actionDateTime = ProjectController.GetInstance().GetProjectTime();

        [XmlAttribute("ActionStatus")]
        private int m_status = (int)MonitoringPointActionStatus.NotVisited;

        [XmlAttribute("ActionVisible")]
        private bool m_visible = true;

        public void RefreshStatus()
        {
            // allCompleted starts true, so an action with no parameters counts as all completed
            // and ends as Completed for manual measurement or Visited for other actions.
            bool allCompleted = true;
            bool anyStared = false;
            bool manualMeasurementCompleted = false;
            bool isManualMeasurement = false;

            // The name match ignores case and surrounding spaces.
            if (m_actionName.ToLower().Trim().Equals(FieldWorkPlanAction.ManualMeasurement.ToLower().Trim()))
            {
                isManualMeasurement = true;
            }

            for (int i = 0; i < ActionParameters.Count; i++)
            {
                ActionParameter action= ActionParameters[i] as ActionParameter;
                
                allCompleted = allCompleted && action.Status;
                anyStared = anyStared || action.Status;

                // If several parameters carry this name, the Status of the last one wins.
                if (action.ParameterName.ToLower().Trim().Equals(ActionParameterName.ManualMeasurement.ToLower().Trim()))
                {
                    manualMeasurementCompleted = action.Status;
                }

            }

            // Example: manual measurement with manualmeasurement=true and barometer=false is
            // started, not all completed, and measured, so it becomes Visited. With
            // manualmeasurement=false and barometer=true it becomes InformationRequired.
            if (isManualMeasurement)
            {
                if (allCompleted)
                {
                    m_status = (int)MonitoringPointActionStatus.Completed;
                }
                else if (!anyStared)
                {
                        m_status = (int)MonitoringPointActionStatus.NotVisited;
                }
                else if (manualMeasurementCompleted)
                {
                    m_status = (int)MonitoringPointActionStatus.Visited;
                }
                else
                {
                    m_status = (int)MonitoringPointActionStatus.InformationRequired;
                }
                return;
            }

            // Other actions never reach Completed here. All done maps to Visited, none done to
            // NotVisited, and a mix to InformationRequired.
            if (allCompleted)
            {
                m_status = (int)MonitoringPointActionStatus.Visited;
            }
            else if (!anyStared)
            {
                m_status = (int)MonitoringPointActionStatus.NotVisited;
            }
            else
            {
                m_status = (int)MonitoringPointActionStatus.InformationRequired;
            }
        }

        /// <summary>
        /// Uses an exact, case-sensitive match, unlike the trimmed lower-case compare in
        /// RefreshStatus. Returns the first match as object, or null when none matches, so callers
        /// must cast and check.
        /// </summary>
        public object GetActionParameterByParameterName(string parameterName)
        {
            for (int i = 0, count = ActionParameters.Count; i < count; i++ )
            {
                ActionParameter ap = ActionParameters[i] as ActionParameter;
                if (ap.ParameterName.Equals(parameterName))
                {
                    return ap;
                }
            }

            return null;
        }
        #region Properties

        public string ActionName
        {
            get
            {
                return this.m_actionName;
            }
            set
            {
                this.m_actionName = value;
            }
        }

        public DateTime ActionDateTime
        {
            get
            {
                return this.m_actionDateTime;
            }
            set
            {
                this.m_actionDateTime = value;
            }
        }

        public int Status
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

        public bool Activated
        {
            get
            {
                return this.m_activated;
            }
            set
            {
                this.m_activated = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.m_visible;
            }
            set
            {
                this.m_visible = value;
            }
        }
        #endregion
    }
}
