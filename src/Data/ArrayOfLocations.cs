/*
 * XML wrapper that serializes a Location array as repeated Location elements under a Locations
 * root, with the parameterless constructor there for XmlSerializer. Equality and the hash code
 * both depend on the array object held, and a null array hashes to zero.
 */
using System.Xml.Serialization;

namespace Data
{
    [XmlRoot("Locations")]
    public class ArrayOfLocations
    {
        public ArrayOfLocations(){}

        public ArrayOfLocations(Location[] locations)
        {
            Locations = locations;
        }

        [XmlElement("Location", typeof(Location))]
        public Location[] Locations { get; set; }

        protected bool Equals(ArrayOfLocations other)
        {
            return Equals(Locations, other.Locations);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ArrayOfLocations) obj);
        }

        public override int GetHashCode()
        {
            return Locations != null ? Locations.GetHashCode() : 0;
        }
    }
}
