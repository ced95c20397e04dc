/*
 * MON form of the report: files go to a MON subfolder, and numbers are formatted with
 * CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter instead of the current culture. Data
 * values have no separator and are right-aligned in fields of 12 characters, which keeps the
 * columns fixed-width.
 */
using System;
namespace DiverPocket.BL
{
	/// <summary>
	/// To Write a Text File in MON format.	
	/// </summary>
	/// <exception cref="System.IO.IOException"></exception>
	/// <exception cref="Telnetia.Exceptions.BL.DataBLException"></exception>
	/// <exception cref="System.Exception"></exception>
	internal class MONReport:AbstractExport
	{	
		/// <summary>
		/// Field width for each data value; with F3, 3.14159 becomes 3.142, padded on the left with
		/// 7 spaces.
		/// </summary>
		private const int NUMBER_OF_SPACE_BEFORE_NEXT_RECORD = 12;

		protected override string DataSeparator
		{
			get{ return "";}
		}

		protected override string FileExtensionName
		{
			get{ return "MON";}
		}

		protected override string ConvertMasterForSelectedExportType(double value)
		{
			// The master level keeps general format with no fixed decimals and is padded on the
			// right to the unit column.
			return value.ToString(CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter).PadRight(NUMBER_OF_SPACES_BEFORE_UNIT , ' ');
		}

		protected override string ConvertReferenceOrRangeForSelectedExportType(double value)
		{
			return value.ToString(SCALE_IN_REPORT, CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter).PadRight(NUMBER_OF_SPACES_BEFORE_UNIT , ' ');
		}

		protected override string ConvertRecordForSelectedExportType(double value)
		{
			return value.ToString(AbstractExport.SCALE_IN_REPORT, CultureManager.NumberFormatInfoWithDotAsDecimalDelimiter).PadLeft(NUMBER_OF_SPACE_BEFORE_NEXT_RECORD , ' ');
		}

		protected override ExportFileType FileType()
		{
			return ExportFileType.MON;
		}
	}
}
