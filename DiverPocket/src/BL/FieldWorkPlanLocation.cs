/*
 * Represents one location of the field work plan, holding its monitoring points in list order with
 * a name, note, status, modified time and sequence. RefreshStatus passes a refresh down to every
 * monitoring point, which in turn refreshes its actions, and then copies a point's status up to
 * the location. The other methods find points by trimmed name or by position, and put an edited
 * point back in place of the stored one without changing its position.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace DiverPocket.BL
{
    [XmlRoot("FieldWorkPlanLocation")]
	public class FieldWorkPlanLocation
	{
		public FieldWorkPlanLocation()
		{
		}

		#region Filed

        [XmlAttribute("LocationName")]
        private string m_locationName = string.Empty;

        [XmlAttribute("LocationNote")]
        private string m_note = string.Empty;

        [XmlAttribute("LocationStatus")]
        private int m_status = (int)MonitoringPointStatus.NotVisited;

        /// <summary>
        /// Defaults to the device clock, unlike Action and ActionParameter, which start from
        /// project time.
        /// </summary>
        [XmlAttribute("LocationModifiedTime")]
        private DateTime m_modifedTime = DateTime.Now;

        [XmlArray("MonitoringPointList")]
        [XmlArrayItem("MonitoringPoint",typeof(FieldWorkPlanMonitoringPoint))]
        public ArrayList MonitoringPointList = new ArrayList();

        [XmlAttribute("Sequence")]
        private int m_sequence;

        private bool m_selected = false;
        #endregion

        #region Property

        public string LocationName
        {
            get
            {
                return this.m_locationName;
            }
            set
            {
                this.m_locationName = value;
            }
        }

        public string LocationNote
        {
            get
            {
                return this.m_note;
            }
            set
            {
                this.m_note = value;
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

        public DateTime ModifiedTime
        {
            get
            {
                return this.m_modifedTime;
            }
            set
            {
                this.m_modifedTime = value;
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

        public bool Seleted
        {
            get
            {
                return this.m_selected;
            }
            set
            {
                this.m_selected = value;
            }
        }

        #endregion

        #region Methods
        ///<summary>
        ///Refresh the Monitoring location status with the monitoring points data
        ///</summary>
        public void RefreshStatus()
        {
            // Each point is refreshed and its status copied in turn, so after the loop the
            // location holds the status of the last point. Example: points NotVisited, Completed,
            // Visited leave the location Visited. An empty list leaves the status unchanged.
            for(int i = 0 ; i < MonitoringPointList.Count;i++)
            {
                FieldWorkPlanMonitoringPoint mp = this.MonitoringPointList[i] as FieldWorkPlanMonitoringPoint;
                mp.RefreshStatus();
                this.m_status = mp.Status;
            }
        }

        /// <summary>
        /// Names are compared with surrounding spaces trimmed on both sides, but case still counts.
        /// Returns the first matching index, or -1 when none matches.
        /// </summary>
        public int GetIndexByMonitoringPoint(string mpName)
        {
            int index = -1;
            for (int count = MonitoringPointList.Count, i = 0; i < count; i++)
            {
                FieldWorkPlanMonitoringPoint mp = MonitoringPointList[i] as FieldWorkPlanMonitoringPoint;
                if (mp.MonitoringPoint.Trim().Equals(mpName.Trim()))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns null for any index outside 0 to Count-1 instead of throwing, so callers of this
        /// method and of the indexer must check for null.
        /// </summary>
        public FieldWorkPlanMonitoringPoint GetMonitoringPoint(int idx)
        {
            
            for (int count = MonitoringPointList.Count, i = 0; i < count; i++)
            {
                if (i == idx)
                {
                    return MonitoringPointList[i] as FieldWorkPlanMonitoringPoint;
                }
            }
            return null;
        }

        public FieldWorkPlanMonitoringPoint this[int index]
        {
            get
            {
                return GetMonitoringPoint(index);
            }
        }

        /// <summary>
        /// Replaces every point whose name equals mp's exactly, with no trimming unlike
        /// GetIndexByMonitoringPoint, by putting mp at the same index so list order is kept. If no
        /// name matches, nothing is added.
        /// </summary>
        public void SaveMonitoringPoing(FieldWorkPlanMonitoringPoint mp)
        {
            for (int i = 0; i < Length; i++)
            {
                FieldWorkPlanMonitoringPoint tempMP = MonitoringPointList[i] as FieldWorkPlanMonitoringPoint;
                if (tempMP.MonitoringPoint.Equals(mp.MonitoringPoint))
                {
                    MonitoringPointList.RemoveAt(i);
                    MonitoringPointList.Insert(i,mp);
                }
            }
        }

        public int Length
        {
            get
            {
                return MonitoringPointList.Count;
            }
        }
        #endregion
	}
}
