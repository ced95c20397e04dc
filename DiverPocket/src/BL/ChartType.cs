/*
 * Chart drawing styles: Line is 0 and Bar is 1.
 */
namespace DiverPocket.BL
{
    public enum ChartType
    {
        Line = 0,
        Bar = 1,
    }
}
