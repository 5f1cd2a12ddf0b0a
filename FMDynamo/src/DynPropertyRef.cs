/*
 * Typed view of an IDynamoProperty: reads and the implicit conversion cast the untyped Value to T,
 * so prop must be set first.
 */
namespace FMDynamo
{
    public class DynPropertyRef<T>
    {
        public IDynamoProperty prop { get; set; }
        public T Value
        {
            get { return (T)prop.Value; }
            set { prop.Value = value; }
        }
        public static implicit operator T(DynPropertyRef<T> r) { return (T)r.prop.Value; }
    }
}
