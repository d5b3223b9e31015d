/*
 * Reads and writes objects as XML files, making a new XmlSerializer for T on each call.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Dorvitec.Core
{
    /// <summary>
    /// XML files through XmlSerializer. ToXMLString gives exactly the text ToXML writes.
    /// </summary>
    public static class USerialize
    {
        public static T FromXML<T>(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void ToXML<T>(T obj, string file)
        {
            // File.WriteAllText with Encoding.UTF8 writes a byte-order mark before the XML.
            File.WriteAllText(file, ToXMLString(obj), Encoding.UTF8);
        }

        public static string ToXMLString<T>(T obj)
        {
            using (var writer = new Utf8StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default, and XmlSerializer copies that into the XML
        /// declaration. Reporting UTF-8 makes the declaration match the UTF-8 file that ToXML
        /// writes.
        /// </summary>
        class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
