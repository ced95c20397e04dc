/*
 * Immutable description of one unit: its database ID, the name used as a resource key, the label
 * written in exports and the label shown on screen.
 */
namespace DiverPocket.BL
{
	public class ApplicationUnit
	{
		private int unitID;
		private string unitName;
		private string exportName;
		private string guiName;

		public ApplicationUnit(int nUnitID,
								string strUnitName,
								string strExportName,
								string strGuiName)
		{
			unitID = nUnitID;
			unitName = strUnitName;
			exportName = strExportName;
			guiName = strGuiName;
		}
		
		public int UnitID
		{
			get{ return unitID;}
		}
		public string UnitName
		{
			get{ return unitName;}
		}
		public string ExportName
		{
			get{ return exportName;}
		}		
		public string GuiName
		{
			get{ return guiName;}
		}
	}
}
