/*
 * Exposes an attribute's name, value type and unit as read-only properties.
 */
using NorroRex.MathObjects;


namespace NorroRex.Serialization
{
    public interface IAttrDesc
    {
        AttributeName AttributeName { get; }
        AttrValueType AttrValueType { get; }
        Unit Unit { get; }
    }
}
