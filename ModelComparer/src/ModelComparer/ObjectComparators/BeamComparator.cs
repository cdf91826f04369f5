/*
 * Decides whether two beams match, checking only the aspects switched on in Parameters and
 * stopping at the first mismatch. The public AreEqual accepts any model objects and only goes
 * further when both are Beam. The typed overload then checks section, material, releases,
 * position, length, bow imperfection and finite elements in that order. Section, material and
 * edge-position checks go to SectionComparator, MaterialComparator and EdgeComparator, each
 * created fresh per call. Most numbers match within Values.EPS, while enum-like fields must match
 * exactly. The comparator holds no state besides Parameters, so one instance can be reused for
 * many pairs.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using ModelComparer.ObjectComparators.ComparisonParameters;
using NorroRex.Constants;

namespace ModelComparer.ObjectComparators {
    public class BeamComparator : IModelObjectComparator {
        /// <summary>
        /// Starts with default parameters; the setter may swap them, but a null value would throw
        /// at the first flag read in AreEqual.
        /// </summary>
        public BeamComparisonParameters Parameters { get; set; } = new BeamComparisonParameters();

        public BeamComparator() { }

        public BeamComparator(BeamComparisonParameters parameters) {
            this.Parameters = parameters;
        }

        /// <summary>
        /// Each check runs only if its flag is set and an earlier check has not already failed, so
        /// a failing section check means the beam's releases or edge are never read.
        /// </summary>
        private bool AreEqual(Beam a, Beam b) {
            if (Parameters.CompareSection && !SectionsAreEqual(a, b)) { return false; }
            if (Parameters.CompareMaterial && !MaterialsAreEqual(a, b)) { return false; }
            if (Parameters.CompareReleases && !ReleasesAreEqual(a, b)) { return false; }
            if (Parameters.ComparePosition && !PositionsAreEqual(a, b)) { return false; }
            if (Parameters.CompareLength && !LengthsAreEqual(a, b)) { return false; }
            if (Parameters.CompareBowImperfection && !BowImperfectionsAreEqual(a, b)) { return false; }
            if (Parameters.CompareFiniteElement && !FiniteElementsAreEqual(a, b)) { return false; }
            return true;
        }

        public bool AreEqual(ModelObject a, ModelObject b) {
            // A null or non-beam on either side gives false, so two nulls are not reported equal.
            if (a is Beam ca && b is Beam cb) { return AreEqual(ca, cb); }
            return false;
        }

        private static bool ReleasesAreEqual(Beam a, Beam b) {
            // Each of the seven release components (X, Y, Z, XX, YY, ZZ, W) is compared at the
            // start and then at the end. Equals catches exact matches first, and only a value that
            // differs exactly is retried within Values.EPS. For example, 1.0 against 1.0 passes on
            // Equals alone.
            if (!a.ReleaseStart.X.Equals(b.ReleaseStart.X) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.X, b.ReleaseStart.X, Values.EPS)) { return false; }
            if (!a.ReleaseStart.Y.Equals(b.ReleaseStart.Y) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.Y, b.ReleaseStart.Y, Values.EPS)) { return false; }
            if (!a.ReleaseStart.Z.Equals(b.ReleaseStart.Z) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.Z, b.ReleaseStart.Z, Values.EPS)) { return false; }
            if (!a.ReleaseStart.XX.Equals(b.ReleaseStart.XX) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.XX, b.ReleaseStart.XX, Values.EPS)) { return false; }
            if (!a.ReleaseStart.YY.Equals(b.ReleaseStart.YY) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.YY, b.ReleaseStart.YY, Values.EPS)) { return false; }
            if (!a.ReleaseStart.ZZ.Equals(b.ReleaseStart.ZZ) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.ZZ, b.ReleaseStart.ZZ, Values.EPS)) { return false; }
            if (!a.ReleaseStart.W.Equals(b.ReleaseStart.W) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.W, b.ReleaseStart.W, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.X.Equals(b.ReleaseEnd.X) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.X, b.ReleaseEnd.X, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.Y.Equals(b.ReleaseEnd.Y) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.Y, b.ReleaseEnd.Y, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.Z.Equals(b.ReleaseEnd.Z) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.Z, b.ReleaseEnd.Z, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.XX.Equals(b.ReleaseEnd.XX) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.XX, b.ReleaseEnd.XX, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.YY.Equals(b.ReleaseEnd.YY) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.YY, b.ReleaseEnd.YY, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.ZZ.Equals(b.ReleaseEnd.ZZ) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.ZZ, b.ReleaseEnd.ZZ, Values.EPS)) { return false; }
            if (!a.ReleaseEnd.W.Equals(b.ReleaseEnd.W) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.W, b.ReleaseEnd.W, Values.EPS)) { return false; }
            return true;
        }

        /// <summary>
        /// Only the edge lengths are compared, so two beams of equal length in different places
        /// still pass here.
        /// </summary>
        private static bool LengthsAreEqual(Beam a, Beam b) {
            return MathUtil.EqualsWithTolerance(a.Edge.Length, b.Edge.Length, Values.EPS);
        }

        private static bool BowImperfectionsAreEqual(Beam a, Beam b) {
            return
                MathUtil.EqualsWithTolerance(a.BowImperfectionY, b.BowImperfectionY, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.BowImperfectionZ, b.BowImperfectionZ, Values.EPS);
        }

        /// <summary>
        /// The element count is compared within Values.EPS, while the element type must match
        /// exactly.
        /// </summary>
        private static bool FiniteElementsAreEqual(Beam a, Beam b) {
            return
                MathUtil.EqualsWithTolerance(a.FiniteElementCount, b.FiniteElementCount, Values.EPS) &&
                a.FiniteElementType == b.FiniteElementType;
        }

        /// <summary>
        /// The material is read through each beam's Section, so this check depends on both sections
        /// being present even when CompareSection is off.
        /// </summary>
        private static bool MaterialsAreEqual(Beam a, Beam b) {
            var comparator = new MaterialComparator();
            return comparator.AreEqual(a.Section.Material, b.Section.Material);
        }

        private static bool SectionsAreEqual(Beam a, Beam b) {
            var comparator = new SectionComparator();
            return comparator.AreEqual(a.Section, b.Section);
        }

        /// <summary>
        /// Position covers the edge geometry through EdgeComparator, which handles line against arc
        /// and null edges. It also covers both eccentricities, the eccentricity type and the local
        /// coordinate system, all within Values.EPS except the type.
        /// </summary>
        private static bool PositionsAreEqual(Beam a, Beam b) {
            var comparator = new EdgeComparator();
            return
                comparator.PositionsAreEqual(a.Edge, b.Edge) &&
                MathUtil.EqualsWithTolerance(a.Eccentricity_Y, b.Eccentricity_Y, Values.EPS) &&
                MathUtil.EqualsWithTolerance(a.Eccentricity_Z, b.Eccentricity_Z, Values.EPS) &&
                a.EccType == b.EccType &&
                MathUtil.EqualsWithTolerance(a.LocalCoordinateSystem.Value, b.LocalCoordinateSystem.Value, Values.EPS);
        }
    }
}
