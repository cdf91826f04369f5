/*
 * Attribute proxy holding a byte list, compared element by element by its base.
 */
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public class ByteListAttr : ValueListAttrProxy<byte>
{
    public ByteListAttr(DynamicAttrDesc desc, IReadOnlyList<byte> value) : base(desc, value)
    {
    }
}
