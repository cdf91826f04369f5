/*
 * Attribute proxy for one Guid; ObjProxy may replace it with a reference.
 */
using System;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class GuidAttr : ValueAttrProxy<Guid>
{
    public GuidAttr(DynamicAttrDesc desc, Guid value) : base(desc, value)
    {
    }
}
