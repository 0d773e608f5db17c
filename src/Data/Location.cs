/*
 * One Location entry of the Locations XML: its Key attribute and its levels as repeated Level
 * elements.
 */
using System.Xml.Serialization;

namespace Data
{
    [XmlType("Location")]
    public class Location
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlElement("Level", typeof(Level))]
        public Level[] Levels { get; set; }
    }
}
