/*
 * Exposes one named Dynamo property as an IStringHolder, looking it up by name on each access and
 * casting to string.
 */
using SolvoTo;
namespace FMDynamo
{
    public class DynamoStringHolder : SolvoTo.IStringHolder
    {
        Dynamo Dynamo;
        string Prop;
        public DynamoStringHolder(Dynamo dynamo, string prop)
        { Dynamo = dynamo; Prop = prop; }
        public string Value
        { get { return (string)Dynamo[Prop].Value; } set { Dynamo[Prop].Value = value; } }
    }
}
