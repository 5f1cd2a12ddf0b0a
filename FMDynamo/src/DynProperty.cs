using System;

namespace FMDynamo
{
    /// <summary>
    /// A named dynamic property of the given type that holds its own value.
    /// </summary>
    public class DynProperty : DynInfoProperty
    {
        public DynProperty(Dynamo dyn, Type propertyType, string name)
            : base(dyn, null, name, propertyType, null)
        {
        }
    }
}
