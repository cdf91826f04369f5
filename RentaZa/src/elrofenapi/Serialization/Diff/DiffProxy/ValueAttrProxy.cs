/*
 * Base for single-value attributes that stores the descriptor and value. The type test is on
 * ValueAttrProxy<T>, so two subclasses with the same T, such as IntAttr and ARGBAttr, can compare
 * equal.
 */
using System;
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy;

public abstract class ValueAttrProxy<T> : IAttrProxy where T : IEquatable<T>
{
    protected ValueAttrProxy(DynamicAttrDesc desc, T value)
    {
        Desc = desc;
        Value = value;
    }

    public DynamicAttrDesc Desc { get; }
    public T Value { get; }

    object IAttrProxy.Value => Value;

    public bool ValueEquals(IAttrProxy other)
    {
        if (other is ValueAttrProxy<T> attr)
            return Value.Equals(attr.Value);

        return false;
    }
    public override string ToString()
    {
        return Desc.ToString() + " Value= " + Value.ToString();
    }
}
