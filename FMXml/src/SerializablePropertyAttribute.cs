using System;

namespace FMXml
{
    /// <summary>
    /// Marks a property that XmlSerializer2 saves and restores.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializablePropertyAttribute : Attribute
    {
    }
}
