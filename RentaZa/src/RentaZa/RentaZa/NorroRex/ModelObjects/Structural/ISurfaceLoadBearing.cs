/*
 * Load-bearing surface model object that exposes its Polygon and a local coordinate system.
 */
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Structural {
    using NorroRex.ModelObjects.Geometry;

    public interface ISurfaceLoadBearing : IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable, ILocalCoordinateSystem {
        Polygon Polygon { get; }
    }
}
