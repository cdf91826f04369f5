/*
 * Attribute proxy for a Color value, compared through Color's own equality.
 */
using NorroRex.MathObjects;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class ColorAttr : ValueAttrProxy<Color>
{
    public ColorAttr(DynamicAttrDesc desc, Color value) : base(desc, value)
    {
    }
}
