using DiverPocket.BL;

namespace DiverPocket
{
	/// <summary>
	/// File and XML members of the utility class; the files are handled by DeviceInfoController
	/// and the XML by UtilXmlPersist.
	/// </summary>
	public partial class Utility
	{
		/// <summary>
		/// Gets the folder the program runs from.
		/// </summary>
		public static string GetAppPath()
		{
			return DeviceInfoController.GetAppPath();
		}

		/// <summary>
		/// Reads a text file with its lines joined; a missing file gives an empty string.
		/// </summary>
		public static string ReadFiles(string fileName)
		{
			return DeviceInfoController.ReadFiles(fileName);
		}

		/// <summary>
		/// Overwrites a text file; false when it cannot be written.
		/// </summary>
		public static bool WriteFile(string fileName, string content)
		{
			return DeviceInfoController.WriteFile(fileName, content);
		}

		/// <summary>
		/// Serializes the data as the given type into an XML string.
		/// </summary>
		public static void PersistData2String(object data, System.Type type, out string dataString)
		{
			UtilXmlPersist.PersistData2String(data, type, out dataString);
		}

		/// <summary>
		/// Builds an object of the given type from an XML string, or null.
		/// </summary>
		public static void RestoreDataFromString(out object data, System.Type type, string dataString)
		{
			UtilXmlPersist.RestoreDataFromString(out data, type, dataString);
		}
	}
}
