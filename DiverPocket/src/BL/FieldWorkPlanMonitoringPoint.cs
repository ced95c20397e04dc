/*
 * Represents one monitoring point in a location, with its note, sequence, status and the actions
 * planned there. RefreshStatus first refreshes every Action, then combines the statuses of the
 * manual measurement and diver data actions into a MonitoringPointStatus.
 * FieldWorkPlanLocation.RefreshStatus calls it for each point.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;

namespace DiverPocket.BL
{
    [XmlRoot("FieldWorkPlanMonitoringPoint")]
	public class FieldWorkPlanMonitoringPoint
	{
		public FieldWorkPlanMonitoringPoint()
		{
			
		}

		#region Fields
        [XmlAttribute("MonitoringPoint")]
        private string m_monitoringPoint = string.Empty;

        [XmlAttribute("Note")]
        private string m_note = string.Empty;

        [XmlAttribute("Status")]
        private int m_status = (int)MonitoringPointStatus.NotVisited;

        [XmlAttribute("Sequence")]
        private int m_sequence;
        #endregion

        [XmlArray("ActionsList")]
        [XmlArrayItem("Action", typeof(Action))]
        public ArrayList Actions = new ArrayList();

		#region Properties
        public string MonitoringPoint
        {
            get
            {
                return m_monitoringPoint;
            }
            set
            {
                m_monitoringPoint = value;
            }
        }

        public string Note
        {
            get
            {
                return m_note;
            }
            set
            {
                m_note = value;
            }
        }

        public int Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }



        public int Sequence
        {
            get
            {
                return this.m_sequence;
            }
            set
            {
                this.m_sequence = value;
            }
        }
        #endregion

        #region Methods
        public void RefreshStatus()
        {
            // refresh every action 
            int count, i;
            // Actions are refreshed first so the checks below read statuses built from the current
            // parameter flags.
            for(i = 0, count = this.Actions.Count ; i< count; i++)
            {
                Action action = Actions[i] as Action;
                action.RefreshStatus();
            }

            // Both lookups must find an action, since the checks below read Status from each
            // result directly.
            Action heightAction = GetActionByActionName(FieldWorkPlanAction.ManualMeasurement) as Action;
            Action diverAction = GetActionByActionName(FieldWorkPlanAction.DiverData) as Action;

            // Only this pairing gives Completed.
            if (heightAction.Status == (int)MonitoringPointActionStatus.Completed && diverAction.Status == (int)MonitoringPointActionStatus.Visited)
            {
                this.Status = (int)MonitoringPointStatus.Completed;
                return;
            }

            if (heightAction.Status == (int)MonitoringPointActionStatus.Visited && diverAction.Status == (int)MonitoringPointActionStatus.Visited)
            {
                this.Status = (int)MonitoringPointStatus.Visited;
                return;
            }


            // A manual measurement that is started but incomplete, with diver data not yet
            // touched, still counts as not visited.
            if (diverAction.Status == (int)MonitoringPointActionStatus.NotVisited && heightAction.Status == (int)MonitoringPointActionStatus.InformationRequired)
            {
                this.Status = (int)MonitoringPointStatus.NotVisited;
                return;
            }

            if ( diverAction.Status == (int)MonitoringPointActionStatus.NotVisited && heightAction.Status == (int)MonitoringPointActionStatus.NotVisited)
                {
                    this.Status = (int)MonitoringPointStatus.NotVisited;
                    return;
                }


            // Every other pairing ends here. Example: manual Completed with diver NotVisited, or
            // manual Visited with diver InformationRequired.
            this.Status = (int)MonitoringPointStatus.InformationRequired;

        }

        /// <summary>
        /// Compares exactly and case-sensitively against ActionName. Returns the first match as
        /// object, or null, for the caller to cast.
        /// </summary>
        public object GetActionByActionName(string actionName)
        {
            for (int i = 0, count = Actions.Count; i < count; i++)
            {
                Action action = Actions[i] as Action;
                if (action.ActionName.Equals(actionName))
                {
                    return action;
                }
            }

            return null;
        }
        #endregion
    }
}
