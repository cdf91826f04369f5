/*
 * Base for list attributes. ValueEquals fails on a different T, a different count or the first
 * mismatched position, so [1,2] and [2,1] differ, while subclasses sharing T, such as IntListAttr
 * and ARGBListAttr, can compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public abstract class ValueListAttrProxy<T> : IAttrProxy where T : IEquatable<T>
{
    protected ValueListAttrProxy(DynamicAttrDesc desc, IReadOnlyList<T> value)
    {
        Desc = desc;
        Value = value;
    }

    public DynamicAttrDesc Desc { get; }
    public IReadOnlyList<T> Value { get; }

    object IAttrProxy.Value => Value;

    public bool ValueEquals(IAttrProxy other)
    {
        if (other is not ValueListAttrProxy<T> attr) return false;

        if (Value.Count != attr.Value.Count) return false;

        for (int i = 0; i < Value.Count; i++)
        {
            if (!Value[i].Equals(attr.Value[i])) return false;
        }

        return true;
    }

}
