using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FMContour {
    /// <summary>
    /// Lets a BinaryFormatter make only what a saved parameter dictionary holds: the dictionary,
    /// its entries and string comparer, strings and primitive values.
    /// </summary>
    public class ParameterDictionaryBinder : SerializationBinder {
        private static readonly Type[] Allowed = { typeof(Dictionary<string, object[]>), typeof(KeyValuePair<string, object[]>),
            typeof(KeyValuePair<string, object[]>[]), EqualityComparer<string>.Default.GetType(), typeof(string), typeof(object[]) };

        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !type.IsPrimitive && Array.IndexOf(Allowed, type) < 0)
                throw new SerializationException("Type not allowed in the parameter dictionary: " + typeName);
            return type;
        }
    }
}
