/*
 * Exposes an object's local CoordinateSystem through one read-only property.
 */
using NorroRex.ModelObjects.Geometry;

namespace NorroRex.ModelObjects {
    public interface ILocalCoordinateSystem {
        CoordinateSystem LocalCoordinateSystem { get; }
    }
}
