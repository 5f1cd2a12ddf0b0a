using System;

namespace FMProperty
{
    /// <summary>
    /// A source of standard values, described to the grid by an attribute.
    /// </summary>
    public interface IStandardValues
    {
        Attribute Attribute { get; }
    }
}
