/*
 * Attribute proxy for an int list; ObjProxy turns it into an EnumListAttr for enum-typed
 * attributes.
 */
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class IntListAttr : ValueListAttrProxy<int>
{
    public IntListAttr(DynamicAttrDesc desc, IReadOnlyList<int> value) : base(desc, value)
    {
    }
}
