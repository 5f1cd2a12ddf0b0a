using System;

namespace FMDynamo
{
    /// <summary>
    /// Marks an owner's property that new Dynamo(owner) takes in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DynPropertyNameAttribute : Attribute
    {
        public DynPropertyNameAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}
