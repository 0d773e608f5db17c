/*
 * Converts objects to and from XML with XmlSerializer, reading from a TextAsset, a file path or a
 * string. Each call builds its own serializer and disposes its reader or writer.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Utils
{
    public static class XmlUtillity
    {
        public static string ToXmlString<T>(this T t)
        {
            // T must be a type XmlSerializer accepts, such as a public type with a parameterless
            // constructor; otherwise this constructor throws.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            string xml;
            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, t);
                xml = sw.ToString();
            }
            return xml;
        }

        public static T FromTextAsset<T>(this TextAsset asset)
        {
            T toReturn;
            using (StringReader sr = new StringReader(asset.text))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Malformed XML, or a root element that does not match T, makes Deserialize throw
                // InvalidOperationException.
                toReturn = (T)serializer.Deserialize(sr);
            }
            return toReturn;
        }

        /// <summary>
        /// path is a file-system path, not a Resources path; a missing file throws when the reader
        /// opens.
        /// </summary>
        public static T ReadXml<T>(string path)
        {
            T toReturn;
            //Read a text file
            using (StreamReader sr = new StreamReader(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                toReturn = (T)serializer.Deserialize(sr);
            }
            return toReturn;
        }

        public static T ReadXmlFromString<T>(this string xmlString)
        {
            T toReturn;
            //Read a string
            using (StringReader sr = new StringReader(xmlString))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                toReturn = (T)serializer.Deserialize(sr);
            }
            return toReturn;
        }
    }
}
