/*
 * Holds a field work plan that is serialized to XML: header fields such as engineer, manager,
 * note, creation and modification times and the latest barometric reading, plus an ordered list of
 * locations that each carry monitoring points. Lookup methods walk the location list by index,
 * casting each entry to FieldWorkPlanLocation. Selection is stored as a flag on each location.
 * SelectLocation by name first resolves the name to an index and then sets the flags, so at most
 * one location is selected afterwards.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace DiverPocket.BL
{
    [XmlRoot("FieldWorkPlan")]
    public partial class FieldWorkPlan
    {
        #region Variable(s)

        [XmlAttribute("Status")]
        private bool m_status = false;

        #endregion

        /// <summary>
        /// Every method here casts entries with as and then uses them directly, so the list must
        /// hold only FieldWorkPlanLocation objects.
        /// </summary>
        [XmlArray("LocationsList")]
        [XmlArrayItem("Location", typeof(FieldWorkPlanLocation))]
        public ArrayList LocationList = new ArrayList();

        #region Property(s)
        /// <summary>
        /// Compares trimmed names case-sensitively and keeps scanning after a match, so the last
        /// match wins: for names "A", "B " and "B" and a query of "B" the result is 2. No match
        /// gives -1.
        /// </summary>
        public int GetIndexByLocationName(string locationName)
        {
            int index = -1;
            int length=LocationList.Count;
            for (int i=0;i<length;i++)
            {
              if ((LocationList[i] as FieldWorkPlanLocation).LocationName.Trim().Equals(locationName.Trim()))
              {
                index = i;
              }
            }
            return index;
        }
        /// <summary>
        /// Clears every flag before setting the one at idx, so an index of -1 or one past the end
        /// leaves no location selected.
        /// </summary>
        public void SelectLocation(int idx)
        {
          int length=LocationList.Count;
          for (int i = 0; i < length; i++)
          {
            (LocationList[i] as FieldWorkPlanLocation).Seleted = false;
            if (i == idx)
            {
              (LocationList[i] as FieldWorkPlanLocation).Seleted = true;
            }
          }
        }
        private int GetLocationIndexByMonitoringPoint(FieldWorkPlanMonitoringPoint mp)
        {
          int index = -1;
          string pointName=mp.MonitoringPoint;
          for (int i = 0; i < this.Length; i++)
          {
            
          }
          return index;
        }
        /// <summary>
        /// Searches locations in list order and their points in list order, ignoring case, and
        /// returns the first hit or null; the object return type means callers must cast.
        /// </summary>
        public object GetMonitoringPointByName(string monitoringPoint)
        {

          int length=LocationList.Count;
          for(int i=0;i<length;i++)
          {
            FieldWorkPlanLocation planLocation=LocationList[i] as FieldWorkPlanLocation;
            int monitoringPointLength = planLocation.MonitoringPointList.Count;
            for (int index = 0; index < monitoringPointLength; ++index)
            {
              FieldWorkPlanMonitoringPoint fieldWorkPlanMonitoringPoint = planLocation.MonitoringPointList[index] as FieldWorkPlanMonitoringPoint;
                if (String.Compare(monitoringPoint, fieldWorkPlanMonitoringPoint.MonitoringPoint, true) == 0)
                {
                    return fieldWorkPlanMonitoringPoint;
                }
            }
          }

          return null;
        }
        [XmlAttribute("Note")]
        private string m_note = string.Empty;
        public string Note
        {
            get { return m_note; }
            set { m_note = value; }
        }

        [XmlAttribute("Engineer")]
        private string m_engineer = string.Empty;
        public string Engineer
        {
            get { return m_engineer; }
            set { m_engineer = value; }
        }
        [XmlAttribute("Manager")]
        private string m_manager = string.Empty;
        public string Manager
        {
            get { return m_manager; }
            set { m_manager = value; }
        }
        /// <summary>
        /// Taken from the local clock when the object is constructed.
        /// </summary>
        [XmlAttribute("CreatedTime")]
        private DateTime m_createdTime = System.DateTime.Now;
        public DateTime CreatedTime
        {
            get { return m_createdTime; }
            set { m_createdTime = value; }
        }
        [XmlAttribute("ModifiedTime")]
        private DateTime m_modifiedTime = System.DateTime.Now;
        public DateTime ModifiedTime
        {
            get { return m_modifiedTime; }
            set { m_modifiedTime = value; }
        }
        public Boolean Status
        {
            get { return m_status; }
            set { m_status = value; }
        }
        [XmlAttribute("LatestBaroMetric")]
        private string m_latestBaroMetric=string.Empty;
        public string LatestBaroMetric
        {
          get { return m_latestBaroMetric; }
          set { m_latestBaroMetric = value; }
        }
        [XmlAttribute("LatestBaroMetricUnit")]
        private string m_latestBaroMetricUnit=string.Empty;
        public string LatestBaroMetricUnit
        {
          get { return m_latestBaroMetricUnit; }
          set { m_latestBaroMetricUnit = value; }
        }
        public int Length
        {
            get { return LocationList.Count; }
        }

        #endregion


        #region Public Function

        /// <summary>
        /// An unknown name resolves to -1, which clears the selection.
        /// </summary>
        public void SelectLocation(string locationName)
        {
          SelectLocation(GetIndexByLocationName(locationName));
        }

        #endregion
    }
}
