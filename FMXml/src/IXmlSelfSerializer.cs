using System.Xml;

namespace FMXml
{
    /// <summary>
    /// An object that writes and reads its own element, named name, under parent.
    /// </summary>
    public interface IXmlSelfSerializer
    {
        void SaveXml(XmlNode parent, string name);
        void LoadXml(XmlElement parent, string name);
    }
}
