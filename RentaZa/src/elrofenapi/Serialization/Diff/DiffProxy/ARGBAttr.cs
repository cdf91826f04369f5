/*
 * Attribute proxies for a single int and for a list of ints under the ARGB name; comparison comes
 * from the generic value bases.
 */
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class ARGBAttr : ValueAttrProxy<int>
{
    public ARGBAttr(DynamicAttrDesc desc, int value) : base(desc, value)
    {
    }
}

public class ARGBListAttr : ValueListAttrProxy<int>
{
    public ARGBListAttr(DynamicAttrDesc desc, IReadOnlyList<int> value) : base(desc, value)
    {
    }
}
