/*
 * Attribute proxy for a float list, compared element by element in order.
 */
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class FloatListAttr : ValueListAttrProxy<float>
{
    public FloatListAttr(DynamicAttrDesc desc, IReadOnlyList<float> value) : base(desc, value)
    {
    }
}
