using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

/// <summary>
/// String list. It is the base of EnumListAttr, whose numbers ValueEquals ignores.
/// </summary>
public class StringListAttr : ValueListAttrProxy<string>
{
    public StringListAttr(DynamicAttrDesc desc, IReadOnlyList<string> value) : base(desc, value)
    {
    }
}
