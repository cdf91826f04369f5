/*
 * Decides whether two line loads match on load case, intensity and position, each switched by a
 * flag in Parameters and checked in that order. Any other object type gives false. Load cases
 * match by InstanceGuid identity. Intensities and positions compare numbers within Values.EPS, and
 * the load's edge geometry goes through EdgeComparator.PositionsAreEqual.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using NorroRex.Constants;

namespace ModelComparer.ObjectComparators {
    public class LineLoadComparator : IModelObjectComparator {
        public LineLoadComparisonParameters Parameters { get; set; } = new LineLoadComparisonParameters();

        public LineLoadComparator() { }

        public LineLoadComparator(LineLoadComparisonParameters parameters) {
            this.Parameters = parameters;
        }

        public bool AreEqual(ModelObject a, ModelObject b) {
            if (a is LineLoad ca && b is LineLoad cb) { return AreEqual(ca, cb); }
            return false;
        }

        /// <summary>
        /// Checks run in flag order and stop at the first failure, so a load-case mismatch skips
        /// the intensity and position checks.
        /// </summary>
        private bool AreEqual(LineLoad a, LineLoad b) {
            if (Parameters.CompareLoadCase && !LoadCasesAreEqual(a, b)) { return false; }
            if (Parameters.CompareLoadIntensity && !LoadIntensitiesAreEqual(a, b)) { return false; }
            if (Parameters.ComparePosition && !PositionsAreEqual(a, b)) { return false; }
            return true;
        }

        /// <summary>
        /// A missing load case on either side gives false, even when both are missing. Otherwise
        /// the two loads must refer to the same load case instance, not merely an equal one.
        /// </summary>
        private static bool LoadCasesAreEqual(LineLoad a, LineLoad b) {
            return
                a.LoadCase != null &&
                b.LoadCase != null &&
                a.LoadCase.InstanceGuid == b.LoadCase.InstanceGuid;
        }

        /// <summary>
        /// All six components (X1, X2, Y1, Y2, Z1, Z2) must match, along with the multiplier and
        /// the local coordinate system.
        /// </summary>
        private static bool LoadIntensitiesAreEqual(LineLoad a, LineLoad b) {
            return
                MathUtil.EqualsWithTolerance(a.X1, b.X1, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.X2, b.X2, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Y1, b.Y1, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Y2, b.Y2, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Z1, b.Z1, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Z2, b.Z2, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Multiplier, b.Multiplier, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.LocalCoordinateSystem.Value, b.LocalCoordinateSystem.Value, Values.EPS);
        }

        /// <summary>
        /// Besides the edge, the start and end positions along it (Pos1, Pos2) must match within
        /// Values.EPS. End1, End2 and EccType must match exactly, and the eccentricities EccY and
        /// EccZ must match within Values.EPS.
        /// </summary>
        private static bool PositionsAreEqual(LineLoad a, LineLoad b) {
            var comparator = new EdgeComparator();
            return
                comparator.PositionsAreEqual(a.Edge, b.Edge) &&
                MathUtil.EqualsWithTolerance(a.Pos1, b.Pos1, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Pos2, b.Pos2, Values.EPS) &&
                a.End1 == b.End1 &&
                a.End2 == b.End2 &&
                MathUtil.EqualsWithTolerance(a.EccY, b.EccY, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.EccZ, b.EccZ, Values.EPS) &&
                a.EccType == b.EccType;
        }
    }
}
