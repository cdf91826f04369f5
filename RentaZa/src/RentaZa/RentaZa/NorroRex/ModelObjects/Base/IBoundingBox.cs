/*
 * Lets an implementing object expose its BoundingBox through one read-only property.
 */
using NorroRex.MathObjects;

namespace NorroRex.ModelObjects {
    public interface IBoundingBox {
        BoundingBox BoundingBox { get; }
    }
}
