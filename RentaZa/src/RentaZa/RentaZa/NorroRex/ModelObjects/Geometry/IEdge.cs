using System.Collections.Generic;
using NorroRex.MathObjects;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Geometry {
    using NorroRex.ModelObjects.Structural;

    /// <summary>
    /// Every method here with an out parameter must assign it before returning normally. The out
    /// value therefore exists even when the method returns false, so check the bool before relying
    /// on it.
    /// </summary>
    public interface IEdge : IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable, ILayered, ILocalCoordinateSystem, IBoundingBox, IPortionable {
        /// <summary>
        /// TryGetPointTranslatedAlongEdge moves toward the end when towardsEndpoint is true, its
        /// default. Reverse swaps which terminating point is which.
        /// </summary>
        Node StartNode { get; }

        Node EndNode { get; }

        double Length { get; }

        /// <summary>
        /// Translates the referencePoint towards the endPoint by a translation value, if possible.
        /// If this translation would put the point out of the edge, then the translation ends.
        /// </summary>
        /// <param name="newPoint">Result: The translated point.</param>
        /// <param name="referencePoint">The point which has to be translated along the edge</param>
        /// <param name="translation">Translation distance.</param>
        /// <param name="towardsEndpoint">Translation direction either towards (true) or 
        /// in the opposite direction (false).</param>
        /// <returns>True if the translation would not put the point out of the edge.
        /// False, if the translation ends with an invalid point</returns>
        bool TryGetPointTranslatedAlongEdge(out Point3D newPoint, Point3D referencePoint, double translation, bool towardsEndpoint = true);

        /// <summary>
        /// Evaluates a point from a parameter value of a Curve.
        /// </summary>
        /// <param name="newPoint">Result: the evaluated point.</param>
        /// <param name="parameter">Parameter value.</param>
        /// <returns>True if there is a point at that parameter value.</returns>
        bool EvaluateEdgeAtParameter(out Point3D newPoint, double parameter);

        /// <summary>
        /// Creates a new edge between two parameters of the original one by evaluating a CSEdge from
        /// a CSEdge
        /// </summary>
        /// <param name="newEdge">Result: the evaluated edge</param>
        /// <param name="startParameter">Start parameter on the original edge.</param>
        /// <param name="endParameter">End parameter on the original edge.</param>
        /// <returns>True if the new edge only contains points from the original edge.</returns>
        bool EvaluateEdgeBetweenParameters(out IEdge newEdge, double startParameter, double endParameter);

        /// <summary>
        /// Checks if there is a point on a CSEdge which is near to a point with a defined tolerance.
        /// </summary>
        /// <param name="point">Point to be checked/</param>
        /// <param name="tolerance">Tolerance: difference between the point and te CSEdge
        /// where the point is still accepted as being on the CSEdge.</param>
        /// <returns>True if a point on the CSEdge can be found.</returns>
        bool IsPointOnEdge(Point3D point, double tolerance = 1e-4);

        /// <summary>
        /// Nem virtulis fggvny, mivel a kvetkez kre kvetelmny levezetni, hajlt profilok esetn.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        bool GetCrossSectionPlaneAtPoint(out Plane plane, Point3D point);

        /// <summary>
        /// Plane, aminek normlisa megegyezik a bal vg ponthoz szomszdos pont felli irnyvektorral
        /// </summary>
        Plane StartCrossSectionPlane { get; }

        /// <summary>
        /// Plane, aminek normlisa megegyezik a jobb vg ponthoz szomszdos pont felli irnyvektorral
        /// </summary>
        Plane EndCrossSectionPlane { get; }

        /// <summary>
        /// The 1e-4 default tolerance here, in IsPointOnEdge and in Intersect differs from the 0.0
        /// default of IStructuralObject.GetReferenceEdgeAtPoint; pass it explicitly when mixing
        /// them.
        /// </summary>
        bool IsOnPlane(Point3D origo, Vector3D normal, double tolerance = 1e-4);

        /// <summary>
        /// Same 1e-4 default as above; a caller wanting a tighter value must pass it to each
        /// overload used together.
        /// </summary>
        IList<IntersectionData> Intersect(IEdge other, double tolerance = 1e-4);

        IList<IntersectionData> Intersect(IIntersection other, double tolerance = 1e-4);

        /// <summary>
        /// Returns an IEdge, while Reverse and Translate change this edge; Translate returns
        /// nothing, so its effect shows only through this instance.
        /// </summary>
        IEdge Transform(Transform transformation);

        /// <summary>
        /// Modifies and returns the same edge with the terminating points switched.
        /// </summary>
        IEdge Reverse();

        /// <summary>
        /// Translate the whole edge.
        /// </summary>
        /// <param name="x">Translation on the X axis</param>
        /// <param name="y">Y</param>
        /// <param name="z">Z</param>
        void Translate(double x, double y, double z);
    }
}
