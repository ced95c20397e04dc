/*
 * Supplies the formatting settings for a field work plan CSV report: a field separator taken from
 * the culture, a fixed extension and date format, and a single space between value and unit.
 */
using System.Globalization;

namespace DiverPocket.BL
{
	internal class FieldWorkPlanCSVReport
	{
        /// <summary>
        /// Uses the current culture's list separator, for example a comma in en-US and a semicolon
        /// in many European cultures.
        /// </summary>
        public string DataSeparator
		{
			get
			{
                return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			}
		}

		// 文件的扩展名
        public string FileExtensionName
		{
			get
			{
                return "CSV";
			}
		}

		// 在report 中时间的格式
        public string FormatForDateTime
		{
			get
			{
                // Fixed month, day, year then 24-hour time, whatever the current culture.
                return "MM/dd/yyyy HH:mm:ss";
			}
		}

        public string DateTimeFormatInfo
		{
			get
			{
                return CultureInfo.CurrentCulture.DateTimeFormat.ToString();
			}
		}
        /// <summary>
        /// 值-单位之间的分割符
        /// </summary>
        public string SeperatorOfValueAndUnit
        {
            get
            {
				return " ";
            }
        }
	}
}
