using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

/// <summary>
/// String value. It is also the base of EnumAttr, which ValueEquals compares by name only.
/// </summary>
public class StringAttr : ValueAttrProxy<string>
{
    public StringAttr(DynamicAttrDesc desc, string value) : base(desc, value)
    {
    }
}
