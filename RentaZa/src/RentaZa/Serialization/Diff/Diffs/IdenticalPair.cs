/*
 * Holds two object proxies matched as one pair; its text form shows only the first object's type
 * and instance GUID.
 */
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Errors;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;

namespace RentaZa.Serialization.Diff.Diffs
{
    public class IdenticalPair
    {
        public ObjProxy A { get; private set; }
        public ObjProxy B { get; private set; }

        public IdenticalPair(ObjProxy a, ObjProxy b)
        {
            A = a;
            B = b;
        }

        public override string ToString()
        {
            // A must be non-null here; B is never read.
            return A.Desc.ObjType + " " + A.InstanceGuid.ToString();
        }
    }
}
