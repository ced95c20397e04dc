/*
 * Adds to the partial field work plan class a method taking one monitoring point.
 */
namespace DiverPocket.BL
{
  public partial class FieldWorkPlan
  {

    public void SaveMonitoringPoint(FieldWorkPlanMonitoringPoint mp)
    {
    }
  }
}
