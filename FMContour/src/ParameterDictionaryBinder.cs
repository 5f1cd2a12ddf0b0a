using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FMContour {
    /// <summary>
    /// Lets a BinaryFormatter make only the classes of a saved parameter dictionary: the dictionary,
    /// its entries and its string comparer (strings and primitive values never reach a binder).
    /// </summary>
    public class ParameterDictionaryBinder : SerializationBinder {
        private static readonly Type[] Allowed = { typeof(Dictionary<string, object[]>), typeof(KeyValuePair<string, object[]>),
            EqualityComparer<string>.Default.GetType() };

        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(Allowed, type) < 0)
                throw new SerializationException("Type not allowed in the parameter dictionary: " + typeName);
            return type;
        }
    }
}
