/*
 * Container for XML serialization whose ActionList holds Action items, written as Action elements.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace DiverPocket.BL
{
    [XmlRoot("Actions")]
	public class Actions
	{

        [XmlArray("ActionList")]
        [XmlArrayItem("Action", typeof(Action))]
		public ArrayList ActionList = new ArrayList();

		public Actions()
		{

		}
	}
}
