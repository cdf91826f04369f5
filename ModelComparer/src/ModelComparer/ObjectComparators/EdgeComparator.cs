/*
 * Compares edges (lines and arcs) by position, length and cross-section plane, each switched by a
 * flag in Parameters and checked in that order. The generic AreEqual accepts only IEdge values.
 * PositionsAreEqual is public so beam and line-load comparators can reuse it for their own edges
 * without going through Parameters. Points and lengths match within Values.EPS.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using ModelComparer.ObjectComparators.ComparisonParameters;
using NorroRex.Constants;

namespace ModelComparer.ObjectComparators {
    public class EdgeComparator : IModelObjectComparator {
        public EdgeComparisonParameters Parameters { get; set; } = new EdgeComparisonParameters();

        public EdgeComparator() { }

        public EdgeComparator(EdgeComparisonParameters parameters) {
            this.Parameters = parameters;
        }

        public bool AreEqual(ModelObject a, ModelObject b) {
            // A null on either side, or a non-edge object, gives false.
            if (a is IEdge ca && b is IEdge cb) { return AreEqualEdges(ca, cb); }
            return false;
        }

        /// <summary>
        /// Later checks run only if earlier ones pass, so a position mismatch skips the length and
        /// plane checks.
        /// </summary>
        public bool AreEqualEdges(IEdge a, IEdge b) {
            if (Parameters.ComparePosition && !PositionsAreEqual(a, b)) { return false; }
            if (Parameters.CompareLength && !LengthsAreEqual(a, b)) { return false; }
            if (Parameters.CompareCrossSectionPlane && !PlanesAreEqual(a, b)) { return false; }
            return true;
        }

        public bool PositionsAreEqual(IEdge a, IEdge b) {
            // Two missing edges count as the same position, while a single missing edge falls
            // through to false.
            if (a == null && b == null) { return true; }
            // An arc is never equal to a line, since each pattern requires both sides to have the
            // same shape.
            if (a is Arc ca && b is Arc cb) { return PositionsAreEqual(ca, cb); }
            if (a is Line la && b is Line lb) { return PositionsAreEqual(la, lb); }
            return false;
        }

        private static bool PositionsAreEqual(Line a, Line b) {
            return
                MathUtil.EqualsWithTolerance(a.StartNode.Value, b.StartNode.Value, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.EndNode.Value, b.EndNode.Value, Values.EPS);
        }

        /// <summary>
        /// The midpoint is compared as well because two arcs with the same ends can bend
        /// differently.
        /// </summary>
        private static bool PositionsAreEqual(Arc a, Arc b) {
            return
                MathUtil.EqualsWithTolerance(a.StartNode.Value, b.StartNode.Value, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.EndNode.Value, b.EndNode.Value, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.MidPoint, b.MidPoint, Values.EPS);
        }

        private static bool PlanesAreEqual(IEdge a, IEdge b) {
            // Unlike the other checks, the coordinate systems must be equal under ==, with no
            // Values.EPS tolerance.
            return a.LocalCoordinateSystem.Value == b.LocalCoordinateSystem.Value;
        }

        private static bool LengthsAreEqual(IEdge a, IEdge b) {
            return MathUtil.EqualsWithTolerance(a.Length, b.Length, Values.EPS);
        }
    }
}
