using System.ComponentModel;

namespace FMDynamo
{
    // 'IDynamoProperty' is a wrapper interface around 'PropertyDescriptor's. 
    // The following features are introduced:
    //    . get-/set-access via a string key
    //    . enhanced string conversion functionality 

    public interface IDynamoProperty
    {
        string Name { get; }                      // starting point for determining a shared resource 
        PropertyDescriptor Descriptor { get; }    // for generating the property grid
        object Owner { get; }                     // usually the 'owner' needed by the descriptor
        Dynamo Dyn { get; }
        object Value { get; set; }
        /// <summary>
        /// DynInfoProperty also returns false for null values and for values equal to the default.
        /// </summary>
        bool ShouldSerialize { get; }             // normalerweise gibt der Descriptor hier true zurück; wird von "DynInfoProperty" überschrieben

        /// <summary>
        /// The format depends on the descriptor, so two properties of the same type can produce
        /// different text.
        /// </summary>
        string ValueToString(object value);       // kontext-sensitive Funktionalität
        object ValueFromString(string s);
    }
}
