/*
 * Exposes the ClickedDiverData flag, the loaded plan, which is null when none is loaded, and the
 * fixed date and time patterns used for export and note timestamps.
 */
namespace DiverPocket.BL
{
    public partial class FieldWorkPlanController
    {
        public bool ClickedDiverData
        {
            get { return m_clickedDiverData; }
            set { m_clickedDiverData = value; }
        }
        public FieldWorkPlan CurrentFieldWorkPlan
        {
            get
            {
                return m_fieldWorkPlan;
            }

        }
        /// <summary>
        /// In this custom pattern "/" becomes the culture's date separator and MMM its abbreviated
        /// month name.
        /// </summary>
        public string ExportDateFormatString
        {
            get
            {
                return "dd/MMM/yyyy";
            }
        }
        public string ExportTimeFormatString
        {
            get
            {
                return "HH:mm:ss";
            }
        }
    }
}
