/*
 * List of enum labels with their raw ints alongside; the base equality compares only the label
 * list.
 */
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class EnumListAttr : StringListAttr
{
    public IReadOnlyList<int> EnumValue { get; }
    public EnumListAttr(DynamicAttrDesc desc, IReadOnlyList<string> value, IReadOnlyList<int> enumValue) : base(desc, value)
    {
        EnumValue = enumValue;
    }
}
