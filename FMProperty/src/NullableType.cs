using System;

namespace FMProperty
{
    /// <summary>
    /// A Type that may be left unset.
    /// </summary>
    public class NullableType
    {
        public NullableType(Type type) { Type = type; }
        public Type Type { get; private set; }

        public static explicit operator Type(NullableType t) { return t == null ? null : t.Type; }
    }
}
