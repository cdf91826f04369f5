/*
 * String attribute naming an enum entry that keeps the raw int; equality compares only the text.
 */
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class EnumAttr : StringAttr
{
    public int EnumValue { get; }

    public EnumAttr(DynamicAttrDesc desc, string value, int enumValue) : base(desc, value)
    {
        EnumValue = enumValue;
    }
}
