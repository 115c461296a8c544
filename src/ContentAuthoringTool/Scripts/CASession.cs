/*
 * Represents a named session with its content text and converts it to and from XML using
 * XmlSerializer. Clone serializes to a string and deserializes back into a new instance. Null
 * serializes to null, and null or empty text deserializes to null.
 */
using System;
using System.IO;
using System.Xml.Serialization;

public class CASession
{
    public CASession()
    {
    }

    public string SessionName { get; set; }
    public string SessionDescription { get; set; }
    public string Content { get; set; }

    public CASession Clone()
    {
        // The clone goes through XML, so only public read/write members survive; all three
        // properties here qualify.
        string serialString = SerializeCASessionToString(this);
        CASession clone = DeserializeStringToCASession(serialString);
        return clone;
    }

    public static string SerializeCASessionToString(CASession sessionToSerialize)
    {
        if (sessionToSerialize == null)
            return null;

        XmlSerializer serializer = new XmlSerializer(typeof(CASession));

        // The XmlWriter is disposed before the StringWriter is read, which flushes the written XML
        // into it.
        using (StringWriter textWriter = new StringWriter())
        {
            using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(textWriter))
            {
                serializer.Serialize(xmlWriter, sessionToSerialize);
            }

            return textWriter.ToString();
        }
    }

    public static CASession DeserializeStringToCASession(string serializedString)
    {

        if (String.IsNullOrEmpty(serializedString))
            return null;

        XmlSerializer serializer = new XmlSerializer(typeof(CASession));
        System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
        // No settings need modifying here

        using (StringReader textReader = new StringReader(serializedString))
        {
            using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(textReader, settings))
            {
                // Malformed XML makes Deserialize throw an InvalidOperationException rather than
                // return null.
                return (CASession)serializer.Deserialize(xmlReader);
            }
        }

    }

}
