/*
 * Attribute proxy for a Guid list; ObjProxy also uses it to carry unresolved references.
 */
using System;
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class GuidListAttr : ValueListAttrProxy<Guid>
{
    public GuidListAttr(DynamicAttrDesc desc, IReadOnlyList<Guid> value) : base(desc, value)
    {
    }
}
