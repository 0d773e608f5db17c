/*
 * XML form of the Heroes resource: a Heroes root with repeated Hero elements. Each hero has an Id,
 * a State ("Unlocked" or locked), a Price in coins and the images shown per store state, such as
 * Unlocked and Hidden, each with its sprite Source.
 */
using System.Xml.Serialization;

namespace Data.Heroes
{
    [XmlRoot("Heroes")]
    public class ArrayOfHeroes
    {
        [XmlElement("Hero", typeof(Hero))]
        public Hero[] Heroes { get; set; }
    }

    [XmlType("Hero")]
    public class Hero
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string State { get; set; }

        [XmlAttribute]
        public int Price { get; set; }

        [XmlElement("Image", typeof(HeroImage))]
        public HeroImage[] Images { get; set; }
    }

    [XmlType("Image")]
    public class HeroImage
    {
        [XmlAttribute]
        public string State { get; set; }

        [XmlAttribute]
        public string Source { get; set; }
    }
}
