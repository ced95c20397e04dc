/*
 * Caches the sampling-method table from DataDB in a single shared instance. Loading fills a
 * gui_name column: user-defined methods, named LD plus digits, show their own display name, and
 * the others look theirs up in the resource strings for the current culture. Callers get DataViews
 * filtered by category, build SamplingMethod objects by short name and take free names from LD00
 * to LD99. Every save or delete reloads the table, and database exceptions are rethrown as
 * DataBLException.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;

using Telnetia.DiverPocket.DB;
using Telnetia.Exceptions.DB;
using Telnetia.Exceptions.BL;

namespace DiverPocket.BL
{
	internal class SamplingMethodCollection
	{
		private const string NOMORESHORTNAME = "";

		private static SamplingMethodCollection samplingMethodCollection;
		private DataDB db;
		private DataTable methodList;

		protected SamplingMethodCollection()
		{
			db = DataDB.GetInstance();
			methodList = new DataTable();
			
			// Added before loading so each loaded row has a slot for the name chosen by
			// UpdateDataRowLanguage.
			methodList.Columns.Add("gui_name", typeof(string));

			LoadMethodList();

			// primary key must be after datasource built
			DataColumn pk1 = methodList.Columns["short_name"];
			// Rows.Find in GetSamplingMethod and NewShortName depends on this key.
			methodList.PrimaryKey = new DataColumn[] { pk1 };
		}

		public static SamplingMethodCollection GetInstance()
		{
			if (samplingMethodCollection == null)
			{
				samplingMethodCollection= new SamplingMethodCollection();
			}

			return samplingMethodCollection;
		}

		private bool LoadMethodList()
		{
			try
			{
				db.LoadMethodList(methodList);

				// Overwrite the GUI name: user defined methods keep their own name,
				// the others are taken from the resource strings
				UpdateDataRowLanguage();

				return true;
			}
			catch (DataDBException dataDBe)
			{
				throw new DataBLException("SamplingMethodCollection.LoadMethodList()", dataDBe.Message);
			}
		}

		/// <summary>
		/// Update the gui display name to the new language
		/// </summary>
		private void UpdateDataRowLanguage()
		{
			foreach (DataRow row in methodList.Rows) 
			{

				if (IsUserDefinedPumpingTest((string)row["short_name"]))
				{
					// We are working on UD mode.
					row["gui_name"] = row["display_name"];
				}
				else
				{
					row["gui_name"] = AppStrings.ResourceManager.GetString((string)row["display_name"], AppStrings.Culture);
				}
			}
			// Marks the gui_name overwrites as accepted, so the table holds no pending edits.
			methodList.AcceptChanges();
		}

		/// <summary>
		/// Short names are padded to four characters, so the filter literals carry trailing spaces,
		/// as in 'LA  ' and 'T   '. All applies no filter, while None and unknown categories use
		/// 1=0 to match no rows. The language refresh runs on every call, so gui_name follows
		/// whatever culture is current then.
		/// </summary>
		public DataView GetMethodListByCategory(MethodListCategory methodCategory)
		{
			DataView dv = new DataView(methodList);
			switch (methodCategory)
			{
				case MethodListCategory.CTD17:
					dv.RowFilter = FilterMethodList(methodCategory, dv);
					break;
				case MethodListCategory.NewTD:
					dv.RowFilter = "(short_name LIKE 'LD%') OR short_name IN ('LA  ', 'LB  ', 'LC  ', 'T   ', 'L000', 'TXYY')";
					break;
				case MethodListCategory.NewTDEditor:
					dv.RowFilter = "short_name LIKE 'LD%'";
					break;
				case MethodListCategory.OldTD:
					dv.RowFilter = "short_name NOT LIKE 'LD%' AND short_name NOT IN ('TXYY')";
					break;
				case MethodListCategory.NotTD:
					dv.RowFilter = "short_name NOT LIKE 'LD%' AND short_name NOT IN ('LA  ', 'LB  ', 'LC  ','TXYY')";
					break;
				case MethodListCategory.FixedAndAverage:
					dv.RowFilter = "short_name = 'T   '";
					break;
				case MethodListCategory.None:
					dv.RowFilter = "1=0";
					break;
				case MethodListCategory.All:
					break;
				default:
					dv.RowFilter = "1=0";
					break;
			}

			UpdateDataRowLanguage();
			return dv;
		}

		/// <summary>
		/// Only CTD17 gets a filter, which excludes LA and every LD method whose base rate is T50.
		/// With LD03 at T50, the text grows from short_name NOT IN ('LA  ' to short_name NOT IN
		/// ('LA  ', 'LD03'). Rows are scanned from the whole table, not only the view. Other
		/// categories get an empty string.
		/// </summary>
		private string FilterMethodList(MethodListCategory methodCategory, DataView dv)
		{
			string filter =string.Empty;
			if (MethodListCategory.CTD17 == methodCategory) //filter LD and exclude LA
			{
				filter = "short_name NOT IN ('LA  '";
				if (null != dv)
				{
					string filterSpecialCase = string.Empty;
					foreach (DataRow row in dv.Table.Rows) //not break for efficiency
					{
						if (row["short_name"].ToString().Trim().Length >= 2 &&
							row["short_name"].ToString().Trim().Substring(0,2) == "LD" &&
							row["base_sample_rate"].ToString() == ("T50")) //filter LD50
						{
							filterSpecialCase = filterSpecialCase + 
								" '" + row["short_name"].ToString().Trim() + "'," ;
						}
					}
					if (!filterSpecialCase.Equals(string.Empty))
					{
						// remove "," if the last character is ","
						if (filterSpecialCase.Substring(filterSpecialCase.Length - 1).Trim().Equals(","))
							filterSpecialCase = filterSpecialCase.Remove(filterSpecialCase.Length-1,1);
						filter = filter + "," + filterSpecialCase;
					}
				}
				filter += ")";
			}

			return filter;
		}
		#region Public APIs

		/// <summary>
		/// True for the three fixed pumping tests LA, LB and LC, each padded with two spaces, and
		/// for user-defined methods, which are LD followed by an integer such as LD07.
		/// </summary>
		public static bool IsPumpingTest(string strSampleMethod)
		{
			if ((strSampleMethod == null) || (strSampleMethod == ""))
			{
				return false;
			}

			if (strSampleMethod == "LA  " || 
				strSampleMethod == "LB  " || 
				strSampleMethod == "LC  ")
			{
				return true;
			}

			if (strSampleMethod.Substring(0, 2) == "LD" && Utility.IsInteger(strSampleMethod.Substring(2)))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True for any name that starts with T and whose trimmed length exceeds one, such as T15.
		/// The fixed T padded with three spaces trims to one character and is false.
		/// </summary>
		public static bool IsAveragingSampleMethod(string strSampleMethod)
		{
			if ((strSampleMethod == null) || (strSampleMethod == ""))
			{
				return false;
			}

			//All algorithm types are always T followed by 3-char max such as T15, T8, T100...
			if (strSampleMethod.Trim().Length > 1 &&
				strSampleMethod.StartsWith("T"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same LD test as in IsPumpingTest but without the null or empty check, so callers must
		/// pass at least two characters.
		/// </summary>
		public static bool IsUserDefinedPumpingTest(string strSampleMethod)
		{
			if (strSampleMethod.Substring(0, 2) == "LD" 
				&& Utility.IsInteger(strSampleMethod.Substring(2)))
			{
					return true;
			}

			return false;
		}

		/// <summary>
		/// True when the name is L followed by an integer, as in L000.
		/// </summary>
		public static bool IsEventBase(string sampleMethod)
		{
			if ((sampleMethod == "") || (sampleMethod == null))
			{
				return false;
			}

			if ((sampleMethod.Substring(0, 1) == "L") && (Utility.IsInteger(sampleMethod.Substring(1))))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Looks up the exact short name in the unfiltered view, so any stored method counts, not
		/// only user-defined ones. Find returns -1 when the name is absent.
		/// </summary>
		public bool DoesUserDefinedSamplingMethodExist(string strMethodName)
		{
			DataView dv = GetMethodListByCategory(MethodListCategory.All);
			dv.Sort = "short_name";
			int nIndex = dv.Find(strMethodName);
			if (nIndex >= 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The short name must be a key in the table, because Rows.Find returns null otherwise. The
		/// packed clusters column is unpacked through MethodClusters.Values.
		/// </summary>
		public SamplingMethod GetSamplingMethod(string strShortName)
		{
			SamplingMethod samplingMethod = new SamplingMethod();
			DataRow dr = methodList.Rows.Find(strShortName);
			samplingMethod.ShortName = dr["short_name"].ToString();
			samplingMethod.DisplayName = dr["display_name"].ToString();
			samplingMethod.BaseSampleRate = dr["base_sample_rate"].ToString();
			samplingMethod.MethodClusters.Values = (byte[])dr["clusters"];
			samplingMethod.Description = dr["description"].ToString();

			return samplingMethod;
		}

		/// <summary>
		/// Any mode beginning with L, which includes the pumping tests and L000, counts as having a
		/// gap.
		/// </summary>
		public static bool HasGap(string strSampleMode)
		{
			if(strSampleMode.Substring(0, 1) != "L") 
			{
				return false;
			}

			return true;
		}
		#endregion Public APIs

		#region DB APIs
		
		/// <summary>
		/// Returns the first free name from LD00 to LD99; for example, LD02 when LD00 and LD01
		/// exist. Returns an empty string once all 100 are taken.
		/// </summary>
		public string NewShortName
		{
			get
			{
				string strCursor;
				DataRow drCursor = null;
				for (int i = 0; i < 100; i++)
				{
					strCursor = "LD" + i.ToString("D2");
					drCursor = methodList.Rows.Find(strCursor);
					if (drCursor == null)
					{
						return strCursor;
					}
				}

				return NOMORESHORTNAME;
			}
		}

		/// <summary>
		/// Runs the full name scan and reports whether a free LD name remains.
		/// </summary>
		public bool CanCreateNewMethod()
		{
			if (NewShortName == NOMORESHORTNAME)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// After the write, the table is reloaded so the cache and the gui names match the
		/// database.
		/// </summary>
		public bool SaveNewSamplingMethod(SamplingMethod newSamplingMethod)
		{
			try 
			{
				db.SaveNewSamplingMethod(newSamplingMethod.ShortName, newSamplingMethod.DisplayName, newSamplingMethod.BaseSampleRate, newSamplingMethod.MethodClusters.Values, newSamplingMethod.Description);
				LoadMethodList();

				return true;
			}
			catch (DataDBException dataDBe)
			{
				throw new DataBLException("SamplingMethodCollection.AddNewSamplingMethod()", dataDBe.Message);
			}
		}

		public bool SaveExistingSamplingMethod(SamplingMethod existingSamplingMethod)
		{
			try 
			{
				db.SaveExistingSamplingMethod(existingSamplingMethod.ShortName, 
											  existingSamplingMethod.DisplayName,
											  existingSamplingMethod.BaseSampleRate, 
											  existingSamplingMethod.MethodClusters.Values, 
											  existingSamplingMethod.Description);
				
				LoadMethodList();
				
				return true;
			}
			catch (DataDBException dataDBe)
			{
				throw new DataBLException("SamplingMethodCollection.SaveExistingSamplingMethod()", dataDBe.Message);
			}
		}

		/// <summary>
		/// A database failure comes back as a DataBLException carrying the original message.
		/// </summary>
		public bool DeleteSamplingMethod(string strShortName)
		{
			try
			{
				db.DeleteSamplingMethod(strShortName);
				LoadMethodList();

				return true;
			}
			catch (DataDBException dataDBe)
			{
				throw new DataBLException("SamplingMethodCollection.DeleteSamplingMethod()", dataDBe.Message);
			}
		}

		#endregion DB APIs
	}
}
