/*
 * Exposes an attribute's dynamic description and value, and compares its value with another
 * proxy's.
 */
using RentaZa.Serialization.Diff.DynamicDesc;

namespace RentaZa.Serialization.Diff.DiffProxy {
    public interface IAttrProxy {
        DynamicAttrDesc Desc { get; }
        bool ValueEquals(IAttrProxy other);
        object Value { get; }
    }
}
