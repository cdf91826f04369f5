/*
 * Attribute proxy for one float, compared with float equality.
 */
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class FloatAttr : ValueAttrProxy<float>
{
    public FloatAttr(DynamicAttrDesc desc, float value) : base(desc, value)
    {
    }
}
