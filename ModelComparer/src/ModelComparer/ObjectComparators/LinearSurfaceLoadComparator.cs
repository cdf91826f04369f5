/*
 * Decides whether two linear surface loads match on load case, position and intensity, each
 * switched by a flag in Parameters. Unlike the line-load comparator, position is checked before
 * intensity. Position is the load polygon, compared by a fresh PolygonComparator. Intensity means
 * the multiplier, the local coordinate system, and a set of up to three reference points with one
 * load value each. The third point may be absent, but only if it is absent on both sides.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using NorroRex.Constants;

namespace ModelComparer.ObjectComparators {
    public class LinearSurfaceLoadComparator : IModelObjectComparator {
        public LinearSurfaceLoadComparisonParameters Parameters { get; set; } = new LinearSurfaceLoadComparisonParameters();

        public LinearSurfaceLoadComparator() { }

        public LinearSurfaceLoadComparator(LinearSurfaceLoadComparisonParameters parameters) {
            this.Parameters = parameters;
        }

        public bool AreEqual(ModelObject a, ModelObject b) {
            if (a is LinearSurfaceLoad ca && b is LinearSurfaceLoad cb) { return AreEqual(ca, cb); }
            return false;
        }

        /// <summary>
        /// Later checks are skipped once one fails.
        /// </summary>
        private bool AreEqual(LinearSurfaceLoad a, LinearSurfaceLoad b) {
            if (Parameters.CompareLoadCase && !LoadCasesAreEqual(a, b)) { return false; }
            if (Parameters.ComparePosition && !PositionsAreEqual(a, b)) { return false; }
            if (Parameters.CompareLoadIntensity && !LoadIntensitiesAreEqual(a, b)) { return false; }
            return true;
        }

        /// <summary>
        /// Both load cases must be present and share an InstanceGuid, so two loads without load
        /// cases are never equal here.
        /// </summary>
        private static bool LoadCasesAreEqual(LinearSurfaceLoad a, LinearSurfaceLoad b) {
            return
                a.LoadCase != null &&
                b.LoadCase != null &&
                a.LoadCase.InstanceGuid == b.LoadCase.InstanceGuid;
        }

        private static bool PositionsAreEqual(LinearSurfaceLoad a, LinearSurfaceLoad b) {
            return PolygonsAreEqual(a.Polygon, b.Polygon);
        }

        private static bool PolygonsAreEqual(Polygon a, Polygon b) {
            var comparator = new PolygonComparator();
            return comparator.AreEqual(a, b);
        }

        private static bool LoadIntensitiesAreEqual(LinearSurfaceLoad a, LinearSurfaceLoad b) {
            return
                MathUtil.EqualsWithTolerance(a.Multiplier, b.Multiplier, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.LocalCoordinateSystem.Value, b.LocalCoordinateSystem.Value, Values.EPS) &&
                LoadsAreEqual(a, b);
        }

        /// <summary>
        /// Point1 and Point2 must be present in both loads and match within Values.EPS. Point3 must
        /// be present in both or absent in both. For example, if one load has a Point3 and the
        /// other does not, the result is false without reading any load values. Only when the
        /// points agree are Load1 to Load3 compared, and a missing Point3 still leaves Load3
        /// compared.
        /// </summary>
        private static bool LoadsAreEqual(LinearSurfaceLoad a, LinearSurfaceLoad b) {
            if (a.Point1.HasValue && b.Point1.HasValue && MathUtil.EqualsWithTolerance(a.Point1.Value, b.Point1.Value, Values.EPS)) {
                if (a.Point2.HasValue && b.Point2.HasValue && MathUtil.EqualsWithTolerance(a.Point2.Value, b.Point2.Value, Values.EPS)) {
                    if (a.Point3.HasValue == b.Point3.HasValue && (!a.Point3.HasValue || MathUtil.EqualsWithTolerance(a.Point3.Value, b.Point3.Value, Values.EPS))) {
                        return
                            MathUtil.EqualsWithTolerance(a.Load1, b.Load1, Values.EPS) &&
                            MathUtil.EqualsWithTolerance(a.Load2, b.Load2, Values.EPS) &&
                            MathUtil.EqualsWithTolerance(a.Load3, b.Load3, Values.EPS);
                    }
                }
            }
            return false;
        }

        private static readonly EdgeComparator EdgeComparator = new EdgeComparator();
    }
}
