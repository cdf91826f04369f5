using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using System;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    public class MemberTests
    {
        /// <summary>A section carrying the given macros, as the library links them: the macro names its section.</summary>
        private static Section SectionWith(params SectionMacro[] macros)
        {
            var section = SampleModels.Section("S", SampleModels.S355());
            foreach (var macro in macros)
                macro.Section = section;
            return section;
        }

        /// <summary>
        /// With no section given, the beam gets a section with no macro.
        /// </summary>
        private static Beam BeamOn(IEdge edge, Section section = null) =>
            new Beam(edge, section ?? SectionWith(), Release.GetDefault(), Release.GetDefault(), "B");

        // a welded I of height 400 on a 6 m beam along X
        private static Beam WeldedBeam() => BeamOn(new Line(Geo.P(0, 0), Geo.P(6000, 0)), SectionWith(new WeldedIorH(200, 10, 400, 8, 200, 10)));

        private static Vector3D V(double x, double y, double z) => new Vector3D(x, y, z);

        /// <summary>
        /// Each case gives the beam's end point, its rotation in degrees, and six numbers: the
        /// expected section x direction, then the section y direction. The start plane sits at the
        /// origin and the end plane at the end point, both with the same axes.
        /// </summary>
        [Theory]
        // along X: section x is local y (global Y), section y is local z (up), the normal runs along the beam
        [InlineData(new double[] { 6000, 0, 0 }, 0, new double[] { 0, 1, 0, 0, 0, 1 })]
        // turned a quarter about its axis: section x goes up, section y to -Y
        [InlineData(new double[] { 6000, 0, 0 }, 90, new double[] { 0, 0, 1, 0, -1, 0 })]
        // a column: local y is global Y, local z is -X, the normal is up
        [InlineData(new double[] { 0, 0, 3000 }, 0, new double[] { 0, 1, 0, -1, 0, 0 })]
        public void BeamCrossSectionPlanes(double[] end, double directionDeg, double[] xy)
        {
            var beam = BeamOn(new Line(Geo.P(0, 0), Geo.At(end)));
            beam.Direction_Deg = directionDeg;
            var x = V(xy[0], xy[1], xy[2]);
            var y = V(xy[3], xy[4], xy[5]);
            // The expected normal is the unit direction from start to end, e.g. (6000, 0, 0) gives
            // (1, 0, 0).
            var axis = (Geo.At(end) - Geo.P(0, 0)).UnitVector;
            Geo.Near(new Plane(Geo.P(0, 0), x, y), beam.StartCrossSectionPlane);
            Geo.Near(new Plane(Geo.At(end), x, y), beam.EndCrossSectionPlane);
            Geo.Near(axis, beam.StartCrossSectionPlane.Z);
        }

        [Fact]
        public void CurvedBeamCrossSectionPlanesFaceAlongTheArc()
        {
            // counterclockwise quarter circle from (10,0) to (0,10): section x points to the centre, y up, the normal along the arc
            var beam = BeamOn(Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(90), Geo.P(0, 0), false));
            Geo.Near(new Plane(Geo.P(10, 0), V(-1, 0, 0), V(0, 0, 1)), beam.StartCrossSectionPlane);
            Geo.Near(V(0, 1, 0), beam.StartCrossSectionPlane.Z);
            // At (0,10) the counterclockwise tangent is -X, and the centre lies towards -Y. So the
            // section x flips from (-1,0,0) at the start to (0,-1,0) here.
            Geo.Near(new Plane(Geo.P(0, 10), V(0, -1, 0), V(0, 0, 1)), beam.EndCrossSectionPlane);
            Geo.Near(V(-1, 0, 0), beam.EndCrossSectionPlane.Z);
        }

        [Fact]
        public void TaperingShiftsTheBeamEccentricity()
        {
            var beam = WeldedBeam();
            // bottom tapered 300..500, measured on the smaller: (400 - 300) / -2 = -50
            var bottom = new TaperedMember(null, 300, 500, TaperingFormat.Bottom, TaperedEccAdjustment.SecSmaller);
            // Tapering links the member back to the beam and applies its shift to the beam's
            // eccentricity.
            beam.ChangeTapering(bottom);
            Assert.Same(beam, bottom.Beam);
            Assert.Equal(-50, beam.Eccentricity_Z, 9);
            // top tapered 600..300, measured on the bigger: (400 - 600) / -2 * -1 = -100, the first one's -50 taken back
            var top = new TaperedMember(null, 600, 300, TaperingFormat.Top, TaperedEccAdjustment.SecBigger);
            // The earlier member is unlinked and its shift removed before the new one is applied.
            // That is why the result is -100, not -150.
            beam.ChangeTapering(top);
            Assert.Null(bottom.Beam);
            Assert.Equal(-100, beam.Eccentricity_Z, 9);
            // Clearing the tapering brings the eccentricity back to 0, the beam's own value.
            beam.ChangeTapering(null);
            Assert.Null(top.Beam);
            Assert.Equal(0, beam.Eccentricity_Z, 9);
        }

        /// <summary>
        /// With height 400: top on the smaller end gives (400 - 300) / -2 * -1 = 50. Bottom on the
        /// bigger end gives (400 - 500) / -2 = 50. Centric and SecOriginal give no shift.
        /// </summary>
        [Theory]
        [InlineData(TaperingFormat.Bottom, TaperedEccAdjustment.SecSmaller, 500, 300, -50)]   // the smaller end first or last gives the same
        [InlineData(TaperingFormat.Top, TaperedEccAdjustment.SecSmaller, 300, 500, 50)]
        [InlineData(TaperingFormat.Bottom, TaperedEccAdjustment.SecBigger, 300, 500, 50)]
        [InlineData(TaperingFormat.Centric, TaperedEccAdjustment.SecBigger, 300, 500, 0)]
        [InlineData(TaperingFormat.Bottom, TaperedEccAdjustment.SecOriginal, 300, 500, 0)]
        public void TaperEccentricityAdjustment(TaperingFormat format, TaperedEccAdjustment adjustment, float start, float end, double expected)
        {
            // The beam is passed straight to the constructor, so the adjustment is computed
            // without ChangeTapering.
            var member = new TaperedMember(WeldedBeam(), start, end, format, adjustment);
            Assert.Equal(expected, member.CalcEccAdjustment(), 9);
        }

        [Fact]
        public void TaperNeedsAMacroWithAHeight()
        {
            var noMacro = BeamOn(new Line(Geo.P(0, 0), Geo.P(6000, 0)));
            // A beam whose section has no macro gives 0 rather than an exception. An adjustment
            // value outside the enum throws.
            Assert.Equal(0, new TaperedMember(noMacro, 300, 500, TaperingFormat.Bottom, TaperedEccAdjustment.SecSmaller).CalcEccAdjustment());
            Assert.Throws<NotImplementedException>(() => new TaperedMember(WeldedBeam(), 300, 500, TaperingFormat.Bottom, (TaperedEccAdjustment)7).CalcEccAdjustment());

            Assert.True(TaperedMember.CanBeTapered(WeldedBeam()));
            Assert.False(TaperedMember.CanBeTapered(BeamOn(new Line(Geo.P(0, 0), Geo.P(1, 0)), SectionWith(new RolledIorH()))));
            Assert.False(TaperedMember.CanBeTapered(noMacro));
            Assert.False(TaperedMember.CanBeTapered(BeamOn(new Line(Geo.P(0, 0), Geo.P(1, 0)), SectionWith(new WeldedIorH(), new WeldedIorH()))));
            Assert.False(TaperedMember.CanBeTapered((Beam)null));
        }

        [Theory]
        [InlineData(0, true)]    // only the height differs
        [InlineData(1, false)]   // height and web differ
        [InlineData(2, false)]   // only a flange width differs
        [InlineData(3, true)]    // nothing differs
        [InlineData(4, false)]   // two macro kinds
        [InlineData(5, false)]   // rolled I sections cannot be tapered
        public void TaperedPairs(int pair, bool canBe)
        {
            var w = new WeldedIorH(200, 10, 400, 8, 200, 10);
            SectionMacro other = pair switch
            {
                0 => new WeldedIorH(200, 10, 600, 8, 200, 10),
                1 => new WeldedIorH(200, 10, 600, 12, 200, 10),
                2 => new WeldedIorH(250, 10, 400, 8, 200, 10),
                3 => new WeldedIorH(200, 10, 400, 8, 200, 10),
                4 => new ColdRHS(400, 200, 8, 16),
                _ => new RolledIorH(300),
            };
            SectionMacro first = pair == 5 ? new RolledIorH(200) : w;
            Assert.Equal(canBe, TaperedMember.CanBeTaperedPair(first, other));
            // Passing the sections must give the same answers as passing their macros directly.
            Assert.Equal(canBe, TaperedMember.CanBeTaperedPair(SectionWith(first), SectionWith(other)));
        }

        [Fact]
        public void SectionHeightOfEachTaperableMacro()
        {
            var macros = new SectionMacro[] { new RolledRHS(120), new ColdRHS(140), new WeldedIorH(200, 10, 450), new ColdCHS(160), new RolledCHS(180) };
            // NaN stands in for a failed lookup, so a failure would fail the equality.
            Assert.Equal(new float[] { 120, 140, 450, 160, 180 }, macros.Select(m => TaperedMember.GetSectionHeight(m, out var h) ? h : float.NaN));
            Assert.False(TaperedMember.GetSectionHeight(new RolledIorH(), out var none));
            // A macro without a readable height gives false and sets the out value to -1.
            Assert.Equal(-1, none);
            Assert.True(TaperedMember.GetSectionHeight(SectionWith(new ColdCHS(160)), out var viaSection));
            Assert.Equal(160, viaSection);
        }

        /// <summary>
        /// The haunch starts at its start distance along the beam. It ends at start plus length, or
        /// start minus length when reversed. 1000 - 1500 falls before the beam start, so no end
        /// point is given. 5000 + 1500 is cut back to the beam end at 6000.
        /// </summary>
        [Theory]
        [InlineData(1000, 1500, false, 1000, 2500)]
        [InlineData(1000, 600, true, 1000, 400)]     // reversed: back towards the beam start
        [InlineData(1000, 1500, true, 1000, double.NaN)]   // reversed past the beam start
        [InlineData(5000, 1500, false, 5000, 6000)]  // past the beam end: stops at the end
        public void HaunchStartAndEndPoints(float start, float length, bool reverse, double x0, double x1)
        {
            // The haunch length is the ninth argument and its start distance the last.
            var haunch = new HaunchedMember("H", WeldedBeam(), null, 600, 400, HaunchType.HaunchWelded, HaunchPlacement.Bottom, reverse, length, 8, 10, 200, start);
            Assert.True(haunch.TryGetStartPoint(out var a));
            Geo.Near(Geo.P(x0, 0), a);
            Assert.Equal(!double.IsNaN(x1), haunch.TryGetEndPoint(out var b));
            if (!double.IsNaN(x1))
                Geo.Near(Geo.P(x1, 0), b);
        }

        [Fact]
        public void HaunchWithoutBeamHasNoPoints()
        {
            var haunch = new HaunchedMember("H", null, null, 600, 400, HaunchType.HaunchWelded, HaunchPlacement.Bottom, false, 1500, 8, 10, 200, 1000);
            Assert.False(haunch.TryGetStartPoint(out var a));
            Assert.False(haunch.TryGetEndPoint(out var b));
            // A failed lookup still sets both out points, to the global origin.
            Assert.Equal(Point3D.GlobalOrigo, a);
            Assert.Equal(Point3D.GlobalOrigo, b);
        }

        [Fact]
        public void HaunchesOverlappingAPoint()
        {
            var beam = WeldedBeam();
            // Left covers 0..1500. Right starts at 6000 and is reversed, so it covers 4500..6000.
            var left = new HaunchedMember("left", beam, null, 600, 400, HaunchType.HaunchWelded, HaunchPlacement.Bottom, false, 1500, 8, 10, 200, 0);
            var right = new HaunchedMember("right", beam, null, 600, 400, HaunchType.HaunchWelded, HaunchPlacement.Bottom, true, 1500, 8, 10, 200, 6000);
            // The point at 1500 lies on left's far end and still counts as overlapping.
            Assert.Equal(new[] { left }, beam.GetHaunchesOverlappingPoint(Geo.P(1500, 0)));
            Assert.Equal(new[] { right }, beam.GetHaunchesOverlappingPoint(Geo.P(5000, 0)));
            Assert.Empty(beam.GetHaunchesOverlappingPoint(Geo.P(3000, 0)));
            // (1000, 10) lies inside left's range along X but off the beam axis, so nothing
            // overlaps.
            Assert.Empty(beam.GetHaunchesOverlappingPoint(Geo.P(1000, 10)));
        }

        [Fact]
        public void LinkInterfaceLiesAtItsRatioBetweenTheEnds()
        {
            var edge = new Line(Geo.P(0, 0), Geo.P(6000, 0));
            // The two nodes are 100 apart along Z, so ratio 0.25 puts the interface at z = 25.
            var link = new LinkPoint(new Node(Geo.P(0, 0, 0)), new Node(Geo.P(0, 0, 100)), edge, edge, Release.GetDefault(), new UnitRatio(0.25));
            Assert.True(link.TryGetInterfaceLocation(out var at));
            Geo.Near(Geo.P(0, 0, 25), at);
            // Without LinkB there is no location, and the out point is the global origin.
            link.LinkB = null;
            Assert.False(link.TryGetInterfaceLocation(out at));
            Assert.Equal(Point3D.GlobalOrigo, at);
        }

        /// <summary>
        /// The reference line runs between the first line (0..1000 on y = 0) and the second line at
        /// the ratio. When the second line runs the other way, its ends are paired crosswise. In
        /// the third case, start 0 pairs with 200, giving x = 0 + 0.5 * 200 = 100, and end 1000
        /// pairs with 1200, giving 1100. Ratio 1 gives the second line itself.
        /// </summary>
        [Theory]
        [InlineData(0, 400, 1000, 400, 0.5, new double[] { 0, 200, 1000, 200 })]
        [InlineData(1000, 400, 0, 400, 0.25, new double[] { 0, 100, 1000, 100 })]       // the other line reversed
        [InlineData(1200, 400, 200, 400, 0.5, new double[] { 100, 200, 1100, 200 })]    // reversed and shifted along
        [InlineData(300, 400, 1300, 400, 1, new double[] { 300, 400, 1300, 400 })]       // shifted along
        [InlineData(24.1, 400, 1024.1, 400, 0.5, new double[] { 12.05, 200, 1012.05, 200 })] // its length 1024.1 - 24.1 rounds below 1000
        [InlineData(0, 400, 900, 400, 0.5, null)]                                        // not the same length
        public void LinkLineReferenceLine(double bx0, double by0, double bx1, double by1, double ratio, double[] expected)
        {
            var link = new LinkLine(new Line(Geo.P(0, 0), Geo.P(1000, 0)), new Line(Geo.P(bx0, by0), Geo.P(bx1, by1)), Release.GetDefault(), new UnitRatio(ratio));
            Assert.Equal(expected != null, link.TryGetReferenceLine(out var line));
            if (expected == null)
                return;
            Geo.Near(Geo.P(expected[0], expected[1]), line.A);
            Geo.Near(Geo.P(expected[2], expected[3]), line.B);
        }

        [Fact]
        public void DefaultReleaseAndSupportAreFixedEverywhere()
        {
            // GetDefault hands back the same instance on every call, for releases and for supports
            // alike.
            var release = Release.GetDefault();
            Assert.Same(release, Release.GetDefault());
            Assert.Equal("Continuous", release.Name);
            Assert.Equal(new Guid("ec26db18-9df2-4509-9c85-1e20c933d981"), release.InstanceGuid);
            var support = Support.GetDefault();
            Assert.Same(support, Support.GetDefault());
            Assert.Equal(("Fixed", eSupportType.SupportPoint), (support.Name, support.SupportType));
            foreach (ReleaseBase fixedOne in new ReleaseBase[] { release, support })
            {
                // All seven stiffness values are infinite, and X is of type Fix.
                Assert.All(new[] { fixedOne.X, fixedOne.Y, fixedOne.Z, fixedOne.XX, fixedOne.YY, fixedOne.ZZ, fixedOne.W }, k => Assert.Equal(double.PositiveInfinity, k));
                Assert.Equal(eReleaseType.Fix, fixedOne.X_type);
            }
        }

        [Fact]
        public void ReferenceEdgeAndLocalSystemAtPoint()
        {
            var edge = new Line(Geo.P(0, 0), Geo.P(6000, 0));
            var beam = BeamOn(edge);
            // Only a point on the edge finds it. One unit off the line gives null.
            Assert.Same(edge, beam.GetReferenceEdgeAtPoint(Geo.P(3000, 0)));
            Assert.Null(beam.GetReferenceEdgeAtPoint(Geo.P(3000, 1)));
            Assert.True(beam.GetLocalCoordinateSystemAtPoint(out var lcs, Geo.P(3000, 0)));
            // The beam's system at a point has X along the beam and Y along global Y, with its
            // origin at the given point.
            Geo.Near(new Plane(Geo.P(3000, 0), V(1, 0, 0), V(0, 1, 0)), lcs);
            Assert.False(beam.GetLocalCoordinateSystemAtPoint(out _, Geo.P(3000, 5)));

            var column = BeamOn(new Line(Geo.P(0, 0), Geo.P(0, 0, 3000)));
            Assert.True(column.GetLocalCoordinateSystemAtPoint(out lcs, Geo.P(0, 0, 1000)));
            // For the column, X points up the column and Y stays along global Y.
            Geo.Near(new Plane(Geo.P(0, 0, 1000), V(0, 0, 1), V(0, 1, 0)), lcs);

            // a wall in the plane y=0: the plate's system runs back along its first edge, y up, z to +Y, from the mean of the corners
            var wall = new Plate(Geo.Polygon(Geo.P(0, 0, 0), Geo.P(4000, 0, 0), Geo.P(4000, 0, 3000), Geo.P(0, 0, 3000)), SampleModels.S355(), 200, 500);
            // Edges[1] runs from (4000,0,0) up to (4000,0,3000), so (4000,0,1500) lies on it.
            Assert.Same(wall.Polygon.Edges[1], wall.GetReferenceEdgeAtPoint(Geo.P(4000, 0, 1500)));
            Assert.Null(wall.GetReferenceEdgeAtPoint(Geo.P(2000, 0, 1000)));
            // An interior point lies on no edge, yet the plate still gives a system. Its origin is
            // the corner mean (2000,0,1500), not the point asked for.
            Assert.True(wall.GetLocalCoordinateSystemAtPoint(out lcs, Geo.P(2000, 0, 1000)));
            Geo.Near(new Plane(Geo.P(2000, 0, 1500), V(-1, 0, 0), V(0, 0, 1)), lcs);
            Geo.Near(V(0, 1, 0), lcs.Z);
            Assert.True(wall.IsReferenceEdge(wall.Polygon.Edges[3]));
            // The beam's edge lies outside the polygon, so it is not one of the plate's reference
            // edges.
            Assert.False(wall.IsReferenceEdge(edge));
        }
    }
}
