/*
 * Chart axis side choices: Left is 0 and Right is 1.
 */
namespace DiverPocket.BL
{
    public enum ChartAxis
    {
        Left = 0,
        Right = 1,
    }
}
