using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using ModelComparer.ObjectComparators.ComparisonParameters;

namespace ModelComparer.ObjectComparators {
    public class BeamComparator : IModelObjectComparator {
        public BeamComparisonParameters Parameters { get; set; } = new BeamComparisonParameters();

        public BeamComparator() { }

        public BeamComparator(BeamComparisonParameters parameters) {
            this.Parameters = parameters;
        }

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
            if (a is Beam ca && b is Beam cb) { return AreEqual(ca, cb); }
            return false;
        }

        private static bool ReleasesAreEqual(Beam a, Beam b) {
            if (!a.ReleaseStart.X.Equals(b.ReleaseStart.X) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.X, b.ReleaseStart.X, 0.0001)) { return false; }
            if (!a.ReleaseStart.Y.Equals(b.ReleaseStart.Y) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.Y, b.ReleaseStart.Y, 0.0001)) { return false; }
            if (!a.ReleaseStart.Z.Equals(b.ReleaseStart.Z) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.Z, b.ReleaseStart.Z, 0.0001)) { return false; }
            if (!a.ReleaseStart.XX.Equals(b.ReleaseStart.XX) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.XX, b.ReleaseStart.XX, 0.0001)) { return false; }
            if (!a.ReleaseStart.YY.Equals(b.ReleaseStart.YY) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.YY, b.ReleaseStart.YY, 0.0001)) { return false; }
            if (!a.ReleaseStart.ZZ.Equals(b.ReleaseStart.ZZ) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.ZZ, b.ReleaseStart.ZZ, 0.0001)) { return false; }
            if (!a.ReleaseStart.W.Equals(b.ReleaseStart.W) && !MathUtil.EqualsWithTolerance(a.ReleaseStart.W, b.ReleaseStart.W, 0.0001)) { return false; }
            if (!a.ReleaseEnd.X.Equals(b.ReleaseEnd.X) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.X, b.ReleaseEnd.X, 0.0001)) { return false; }
            if (!a.ReleaseEnd.Y.Equals(b.ReleaseEnd.Y) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.Y, b.ReleaseEnd.Y, 0.0001)) { return false; }
            if (!a.ReleaseEnd.Z.Equals(b.ReleaseEnd.Z) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.Z, b.ReleaseEnd.Z, 0.0001)) { return false; }
            if (!a.ReleaseEnd.XX.Equals(b.ReleaseEnd.XX) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.XX, b.ReleaseEnd.XX, 0.0001)) { return false; }
            if (!a.ReleaseEnd.YY.Equals(b.ReleaseEnd.YY) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.YY, b.ReleaseEnd.YY, 0.0001)) { return false; }
            if (!a.ReleaseEnd.ZZ.Equals(b.ReleaseEnd.ZZ) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.ZZ, b.ReleaseEnd.ZZ, 0.0001)) { return false; }
            if (!a.ReleaseEnd.W.Equals(b.ReleaseEnd.W) && !MathUtil.EqualsWithTolerance(a.ReleaseEnd.W, b.ReleaseEnd.W, 0.0001)) { return false; }
            return true;
        }

        private static bool LengthsAreEqual(Beam a, Beam b) {
            return MathUtil.EqualsWithTolerance(a.Edge.Length, b.Edge.Length, 0.0001);
        }

        private static bool BowImperfectionsAreEqual(Beam a, Beam b) {
            return
                MathUtil.EqualsWithTolerance(a.BowImperfectionY, b.BowImperfectionY, 0.0001) &&
                MathUtil.EqualsWithTolerance(a.BowImperfectionZ, b.BowImperfectionZ, 0.0001);
        }

        private static bool FiniteElementsAreEqual(Beam a, Beam b) {
            return
                MathUtil.EqualsWithTolerance(a.FiniteElementCount, b.FiniteElementCount, 0.0001) &&
                a.FiniteElementType == b.FiniteElementType;
        }

        private static bool MaterialsAreEqual(Beam a, Beam b) {
            var comparator = new MaterialComparator();
            return comparator.AreEqual(a.Section.Material, b.Section.Material);
        }

        private static bool SectionsAreEqual(Beam a, Beam b) {
            var comparator = new SectionComparator();
            return comparator.AreEqual(a.Section, b.Section);
        }

        private static bool PositionsAreEqual(Beam a, Beam b) {
            var comparator = new EdgeComparator();
            return
                comparator.PositionsAreEqual(a.Edge, b.Edge) &&
                MathUtil.EqualsWithTolerance(a.Eccentricity_Y, b.Eccentricity_Y, 0.0001) &&
                MathUtil.EqualsWithTolerance(a.Eccentricity_Z, b.Eccentricity_Z, 0.0001) &&
                a.EccType == b.EccType &&
                MathUtil.EqualsWithTolerance(a.LocalCoordinateSystem.Value, b.LocalCoordinateSystem.Value, 0.0001);
        }
    }
}
