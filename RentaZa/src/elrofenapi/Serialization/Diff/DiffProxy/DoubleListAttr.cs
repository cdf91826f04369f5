/*
 * Attribute proxy for a double list; it is equal only with the same length and matching elements.
 */
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class DoubleListAttr : ValueListAttrProxy<double>
{
    public DoubleListAttr(DynamicAttrDesc desc, IReadOnlyList<double> value) : base(desc, value)
    {
    }
}
