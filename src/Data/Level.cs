/*
 * One Level entry of a Location in the Locations XML. Order is the build index of the level's
 * scene, and Locked is cleared when the level before it is finished.
 */
using System.Xml.Serialization;

namespace Data
{
    [XmlType("Level")]
    public class Level
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        [XmlAttribute]
        public bool Locked { get; set; }
    }
}
