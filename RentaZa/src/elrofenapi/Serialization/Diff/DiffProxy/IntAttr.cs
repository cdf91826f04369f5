/*
 * Attribute proxy for one int; ObjProxy turns it into an EnumAttr for enum-typed attributes.
 */
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class IntAttr : ValueAttrProxy<int>
{
    public IntAttr(DynamicAttrDesc desc, int value) : base(desc, value)
    {
    }
    
}
