using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Structural {
    using NorroRex.ModelObjects.Geometry;
    using MathObjects;

    /// <summary>
    /// GetReferenceEdgeAtPoint defaults to tolerance 0.0, while IEdge queries default to 1e-4.
    /// </summary>
    public interface IStructuralObject : IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable, ILayered, ILocalCoordinateSystem, IPortionable {
        /// <summary>
        /// Checks if an object is the referenced edge of the structural object
        /// </summary>
        /// <param name="edge"></param>
        /// <returns></returns>
        bool IsReferenceEdge(IEdge edge);

        /// <summary>
        /// Returns a referenced edge of the object with a point on it.
        /// </summary>
        /// <param name="point">Point that is on the object</param>
        /// <param name="tolerance">Tolerance of the search.</param>
        /// <returns></returns>
        IEdge GetReferenceEdgeAtPoint(Point3D point, double tolerance = 0.0);

        /// <summary>
        /// lcs is an out parameter, so it is assigned even when false is returned.
        /// </summary>
        bool GetLocalCoordinateSystemAtPoint(out Plane lcs, Point3D point);
    }
}
