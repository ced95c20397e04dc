/*
 * Pairs a numeric value with two unit names, one for export and one for display. The two-argument
 * constructor uses the same name for both, and the copy constructor takes all three values from
 * another instance.
 */
namespace DiverPocket.BL
{
	public class ValueUnit
	{
		private double theValue;
		private string exportUnit;
		private string guiUnit;

		public ValueUnit(double  nValue, string strUnit)
		{
			theValue = nValue;
			exportUnit = strUnit;
			guiUnit = strUnit;
		}

		public ValueUnit(double nValue, string strExportUnit, string strGuiUnit)
		{
			theValue = nValue;
			exportUnit = strExportUnit;
			guiUnit = strGuiUnit;
		}

		/// <summary>
		/// vuSource is read directly, so a null source throws NullReferenceException.
		/// </summary>
		public ValueUnit(ValueUnit vuSource)
		{
			theValue = vuSource.Value;
			exportUnit = vuSource.ExportUnit;
			guiUnit = vuSource.GuiUnit;
		}

		public double Value
		{
			get
			{
				return theValue;
			}
			set
			{
				theValue = value;
			}
		}

		public string ExportUnit
		{
			get
			{
				return exportUnit;
			}
			set
			{
				exportUnit = value;
			}
		}

		public string GuiUnit
		{
			get
			{
				return guiUnit;
			}
			set
			{
				guiUnit = value;
			}
		}
	}
}
