using System.IO;
using System.Xml.Serialization;

/// <summary>
/// XML helpers used by the databases and by editor buttons, so nothing here needs a scene object.
/// </summary>
public static class XmlIO
{
    /// <summary>
    /// Deserialises xmlText into T with XmlSerializer; malformed XML throws.
    /// </summary>
    public static T LoadXmlFromText<T>(string xmlText)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xmlText))
        {
            return (T)serializer.Deserialize(reader);
        }
    }
}
