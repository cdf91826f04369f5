/*
 * Read-only description of an attribute: its name, value type and unit.
 */
namespace RentaZa.Serialization.Desc {
    public interface IAttrDesc {
        AttributeName AttributeName { get; }
        AttrValueType AttrValueType { get; }
        Unit Unit { get; }
    }
}
