/*
 * Attribute proxy for one double, compared with double equality.
 */
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class DoubleAttr : ValueAttrProxy<double>
{
    public DoubleAttr(DynamicAttrDesc desc, double value) : base(desc, value)
    {
    }
}
