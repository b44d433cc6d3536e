using System.IO;
using System.Xml.Serialization;

/// <summary>
/// XML helpers for the data files.
/// </summary>
public static class Serialization
{
    public static T DecodeXML<T>(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(text))
            return (T)serializer.Deserialize(reader);
    }
}
