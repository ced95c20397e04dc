/*
 * CSV form of the report: files go to a CSV subfolder, each data value is preceded by the current
 * culture's list separator, and a column header row follows the record count.
 */
using System;
using System.Globalization;
using System.IO;
namespace DiverPocket.BL
{
	/// <summary>
	/// To Write a Text File in CSV Format.	
	/// </summary>
	/// <exception cref="System.IO.IOException"></exception>
	/// <exception cref="Telnetia.Exceptions.BL.DataBLException"></exception>
	/// <exception cref="System.Exception"></exception>
	internal class CSVReport : AbstractExport
	{
		protected override string DataSeparator
		{
			// The current culture's list separator, for example ',' or ';'.
			get{ return CultureInfo.CurrentCulture.TextInfo.ListSeparator;}
		}

		protected override string FileExtensionName
		{
			get{ return "CSV";}
		}

		/// <summary>
		/// The header row starts with Date/time and adds, for each parameter, the separator, its
		/// identification code and its reference export unit in brackets.
		/// </summary>
		protected override void WriteDataSecionHeader()
		{
			string strBuf="";							
			foreach(LoggerParameter Para in m_dataSeries.ParameterList)
			{                                                
				strBuf += DataSeparator;  
				strBuf += Para.IdentificationCode;
				strBuf += "["+ Para.Reference.ExportUnit+ "]";
			}
			m_textWriter.WriteLine("Date/time" + strBuf);
		}

		protected override ExportFileType FileType()
		{
			return ExportFileType.CSV;
		}
	}
}
