/*
 * Wraps the table of units in one category. It adds a gui_name column filled with the localized
 * string for each row's unit_name, and it builds ApplicationUnit objects from rows by ID. The
 * display and value column names are exposed for binding a list control to AllUnits.
 */
using System.Data;

namespace DiverPocket.BL
{
	public class ApplicationUnitCollectionInOneCategory
	{
		private const string DISPLAYNAME = "gui_name";
		private const string VALUENAME = "unit_id";
		private DataTable allUnitsInOneCategory;

		public ApplicationUnitCollectionInOneCategory(DataTable dtApplicationUnitInOneCategory)
		{
			allUnitsInOneCategory = dtApplicationUnitInOneCategory;
			// The column is added to the caller's table itself, not to a copy; a table that
			// already has gui_name makes Columns.Add throw.
			this.allUnitsInOneCategory.Columns.Add(ApplicationUnitCollectionInOneCategory.DISPLAYNAME, typeof(string));
			foreach(DataRow row in this.allUnitsInOneCategory.Rows)
			{
                string combinedGuiUnitName = AppStrings.ResourceManager.GetString((string)row["unit_name"]);
				row[DISPLAYNAME] = combinedGuiUnitName;
			}
			// AcceptChanges marks the filled rows as unchanged, so the added labels do not count
			// as pending edits.
			this.allUnitsInOneCategory.AcceptChanges();
		}

		public DataTable AllUnits
		{
			get{ return allUnitsInOneCategory;}
		}

		public string DisplayMemberInDataTable
		{
			get{return ApplicationUnitCollectionInOneCategory.DISPLAYNAME;}
		}

		public string ValueMemberInDataTable
		{
			get{return ApplicationUnitCollectionInOneCategory.VALUENAME;}
		}

		/// <summary>
		/// Get The ApplicationUnit based on its ID
		/// </summary>
		public ApplicationUnit GetApplicationUnit(int nUnitID)
		{
			// Linear search by unit_id, which must hold an int; returns null when no row matches.
			foreach (DataRow row in this.allUnitsInOneCategory.Rows)
			{
				if( nUnitID == (int)row[ValueMemberInDataTable])
				{
					return new ApplicationUnit(nUnitID,
												(string)row["unit_name"],
												(string)row["export_name"],
												(string)row[DisplayMemberInDataTable]);
				}
			}
			return null;
		}
	}
}
