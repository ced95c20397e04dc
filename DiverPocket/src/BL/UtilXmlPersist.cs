using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DiverPocket
{
	/// <summary>
	/// Turns objects into XML strings and back with the XmlSerializer.
	/// </summary>
	public class UtilXmlPersist
	{
		/// <summary>
		/// Serializes the data as the given type into an XML string.
		/// </summary>
		/// <param name="data">The object to serialize.</param>
		/// <param name="type">The type the serializer is built for.</param>
		/// <param name="dataString">The XML text.</param>
		public static void PersistData2String(object data, Type type, out string dataString)
		{
			XmlSerializer serializer = new XmlSerializer(type);
			StringWriter stringWriter = new StringWriter();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			settings.NewLineHandling = NewLineHandling.Entitize;
			XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings);
			serializer.Serialize(xmlWriter, data);
			xmlWriter.Close();
			// The stored text is read back line by line with the lines joined, so the XML is kept
			// on one line: carriage returns are already character references, and the line feeds,
			// which can only come from the values, become references too.
			dataString = stringWriter.ToString().Replace("\n", "&#xA;");
		}

		/// <summary>
		/// Builds an object of the given type from an XML string; text that is not such XML gives
		/// null.
		/// </summary>
		/// <param name="data">The object read, or null.</param>
		/// <param name="type">The type the serializer is built for.</param>
		/// <param name="dataString">The XML text.</param>
		public static void RestoreDataFromString(out object data, Type type, string dataString)
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(type);
				data = serializer.Deserialize(new StringReader(dataString));
			}
			catch (InvalidOperationException)
			{
				data = null;
			}
		}
	}
}
