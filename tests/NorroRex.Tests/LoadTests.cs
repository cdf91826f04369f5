/*
 * Tests for the load model. Line loads read their value at a point along straight and arc edges,
 * split at one point, two points or a polygon, and place their real start and end from End and Pos
 * settings. Loads pick a local coordinate system from their edge, their plate or a user plane,
 * load groups start with default factors, and combination items register with their combination.
 * The static Dead case and the Ramp and BeamOn helpers supply most tests. Each call to a helper
 * builds a new beam and load, so no test changes another's load.
 */
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using System;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    public class LoadTests
    {
        /// <summary>
        /// One load case instance shared by all tests, so split pieces can be checked to keep this
        /// very object with Assert.Same.
        /// </summary>
        private static readonly LoadCase Dead = new LoadCase(new LoadGroupData.Permanent("G"), name: "Dead");

        /// <summary>
        /// Builds a new beam each call, with an IPE 200 section in S355 and default releases at
        /// both ends.
        /// </summary>
        private static Beam BeamOn(IEdge edge) => new Beam(edge, SampleModels.Section("IPE 200", SampleModels.S355()), Release.GetDefault(), Release.GetDefault(), "B");

        /// <summary>A load rising linearly from -2 to -8 kN/m along a 6 m beam on the Y axis.</summary>
        private static LineLoad Ramp(eLoadDirectionType direction = eLoadDirectionType.Global)
        {
            // The edge starts at the origin and runs along +Y, so a point's distance along the
            // load equals its y coordinate; every expected value below relies on this.
            var edge = new Line(Geo.P(0, 0), Geo.P(0, 6000));
            // z1 is the value at the start and z2 at the end, so the value at distance y is -2 - 6
            // * y / 6000, or -2 - y / 1000.
            return new LineLoad(Dead, BeamOn(edge), edge, z1: -2, z2: -8, directionType: direction);
        }

        [Fact]
        public void ForcesAlongLineAndArcLoads()
        {
            var ramp = Ramp();
            // At y = 1500 the ramp gives -2 + (-8 - -2) * 1500 / 6000 = -3.5.
            Assert.True(ramp.GetForcesAtPoint(Geo.P(0, 1500), out _, out _, out var z));
            Assert.Equal(-3.5, z, 9);   // a quarter of the way: -2 + (-6) / 4
            Assert.True(ramp.GetForcesAtPoint(Geo.P(0, 6000), out _, out _, out z));
            Assert.Equal(-8, z, 9);
            // A point one unit off the line is not on the load: the call returns false and the out
            // value is set to 0.
            Assert.False(ramp.GetForcesAtPoint(Geo.P(1, 1500), out _, out _, out z));
            Assert.Equal(0, z);

            // 0 to 9 along a quarter circle, either way round: a third of the arc gives 3
            foreach (var arc in new[] { Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(90), Geo.P(0, 0), false), Geo.Arc(Geo.OnCircle(90), Geo.OnCircle(0), Geo.P(0, 0), true) })
            {
                var load = new LineLoad(Dead, BeamOn(arc), arc, x1: 0, x2: 9);
                // The counterclockwise arc from 0° reaches 30° after a third of its sweep, and the
                // clockwise arc from 90° reaches 60° after a third, so the value follows the
                // direction of travel: 0 + 9 / 3 = 3.
                Assert.True(load.GetForcesAtPoint(arc.Clockwise ? Geo.OnCircle(60) : Geo.OnCircle(30), out var x, out _, out _));
                Assert.Equal(3, x, 9);
            }
        }

        [Fact]
        public void LineLoadSplitsAtPoints()
        {
            var ramp = Ramp();
            // Multiplier and eccentricity are set before splitting so the test can check that both
            // pieces take them over.
            ramp.Multiplier = 1.5;
            ramp.EccType = eEccType.EccType_TR;
            Assert.True(ramp.SplitLoadByPoint(Geo.P(0, 1500), out var first, out var second));
            // Both pieces hold the value at the split point, -3.5, so the split load stays
            // continuous.
            Assert.Equal(new[] { -2, -3.5, -3.5, -8 }, new[] { first.Z1, first.Z2, second.Z1, second.Z2 });
            Assert.Equal(new[] { 1.5, 1.5 }, new[] { first.Multiplier, second.Multiplier });
            Assert.Equal(new[] { eEccType.EccType_TR, eEccType.EccType_TR }, new[] { first.EccType, second.EccType });
            Geo.Near(Geo.P(0, 0), first.Edge.StartNode.Value);
            Geo.Near(Geo.P(0, 1500), first.Edge.EndNode.Value);
            Geo.Near(Geo.P(0, 6000), second.Edge.EndNode.Value);
            Assert.Same(Dead, second.LoadCase);
            Assert.Same(ramp.StructuralObject, first.StructuralObject);
            Assert.True(first.IsValid() && second.IsValid());

            // A split at the start point still succeeds, but there is no first piece and the
            // second is the original load itself, not a copy; a split at the end mirrors this.
            Assert.True(ramp.SplitLoadByPoint(Geo.P(0, 0), out first, out second));
            Assert.Null(first);
            Assert.Same(ramp, second);
            Assert.True(ramp.SplitLoadByPoint(Geo.P(0, 6000), out first, out second));
            Assert.Same(ramp, first);
            Assert.Null(second);
            // A point off the line cannot split the load.
            Assert.False(ramp.SplitLoadByPoint(Geo.P(5, 1500), out _, out _));

            // the points may come in any order; at 4500 the load is -2 + (-6) * 3/4 = -6.5
            Assert.True(ramp.SplitLoadByTwoPoints(Geo.P(0, 4500), Geo.P(0, 1500), out first, out var middle, out var last));
            Assert.Equal(new[] { -2, -3.5, -3.5, -6.5, -6.5, -8 }, new[] { first.Z1, first.Z2, middle.Z1, middle.Z2, last.Z1, last.Z2 });
            Geo.Near(Geo.P(0, 4500), middle.Edge.EndNode.Value);
            // One point off the line is enough for the whole two-point split to fail.
            Assert.False(ramp.SplitLoadByTwoPoints(Geo.P(0, 4500), Geo.P(1, 1500), out _, out _, out _));
            // Both points at the end leave the original load as the first piece and no last piece.
            Assert.True(ramp.SplitLoadByTwoPoints(Geo.P(0, 6000), Geo.P(0, 6000), out first, out middle, out last));
            Assert.Same(ramp, first);
            Assert.Null(last);

            // a load in a user coordinate system keeps that system in both halves
            var user = new Plane(Geo.P(0, 0), Vector3D.globalY, -1 * Vector3D.globalX);
            ramp.SetUserCoordinateSystem(user);
            Assert.True(ramp.SplitLoadByPoint(Geo.P(0, 1500), out first, out second));
            Assert.Equal(eLoadDirectionType.UserCoordSys, second.DirectionType);
            Geo.Near(user, first.LocalCoordinateSystem.Value);
            Geo.Near(user, second.LocalCoordinateSystem.Value);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ArcLoadSplitsIntoTwoArcs(bool clockwise)
        {
            var arc = clockwise ? Geo.Arc(Geo.OnCircle(90), Geo.OnCircle(0), Geo.P(0, 0), true) : Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(90), Geo.P(0, 0), false);
            var load = new LineLoad(Dead, BeamOn(arc), arc, x1: 0, x2: 9);
            Assert.True(load.SplitLoadByPoint(Geo.OnCircle(60), out var first, out var second));
            // From the start to 60°, the counterclockwise arc from 0° sweeps 60° and the clockwise
            // arc from 90° sweeps 30°, so X2 is 9 * 60 / 90 = 6 or 9 * 30 / 90 = 3.
            var travelled = clockwise ? 30 : 60;
            Assert.Equal(9.0 * travelled / 90, first.X2, 9);
            // The second piece starts at the value where the first ends.
            Assert.Equal(first.X2, second.X1);
            Geo.Near(arc.StartPoint, ((Arc)first.Edge).StartPoint);
            Geo.Near(Geo.OnCircle(60), ((Arc)first.Edge).EndPoint);
            Geo.Near(arc.EndPoint, ((Arc)second.Edge).EndPoint);
            // The expected length uses a radius of 10: 60° gives π / 3 * 10 ≈ 10.472.
            Assert.Equal(travelled * Math.PI / 180 * 10, first.Edge.Length, 9);
        }

        /// <summary>
        /// Each row gives four polygon corners as x, y, z triples, then the start and end distances
        /// along the load of the pieces on the polygon and of the pieces off it, in order.
        /// </summary>
        [Theory]
        // a square from y=1000 to 3000 across the load: in, through, out
        [InlineData(new double[] { -1000, 1000, 0, 1000, 1000, 0, 1000, 3000, 0, -1000, 3000, 0 }, new double[] { 1000, 3000 }, new double[] { 0, 1000, 3000, 6000 })]
        // a square holding the load's start: the first piece is on it
        [InlineData(new double[] { -1000, -1000, 0, 1000, -1000, 0, 1000, 3000, 0, -1000, 3000, 0 }, new double[] { 0, 3000 }, new double[] { 3000, 6000 })]
        // a wall from z=1000 to 3000 across a vertical load
        [InlineData(new double[] { -1000, 0, 1000, 1000, 0, 1000, 1000, 0, 3000, -1000, 0, 3000 }, new double[] { 1000, 3000 }, new double[] { 0, 1000, 3000, 6000 })]
        // a diamond with two corners on the load: each corner is met by two of its edges
        [InlineData(new double[] { 0, 1000, 0, 1000, 2000, 0, 0, 3000, 0, -1000, 2000, 0 }, new double[] { 1000, 3000 }, new double[] { 0, 1000, 3000, 6000 })]
        // a square above the load's plane
        [InlineData(new double[] { -1000, 1000, 100, 1000, 1000, 100, 1000, 3000, 100, -1000, 3000, 100 }, new double[0], new double[0])]
        public void LineLoadSplitsByPolygon(double[] corners, double[] overlapped, double[] remained)
        {
            // Each run of three numbers becomes one corner point.
            var polygon = Geo.Polygon(Enumerable.Range(0, 4).Select(i => Geo.At(corners.Skip(3 * i).ToArray())).ToArray());
            // Only the wall row has y = 0 at its first two corners; that polygon stands in the y =
            // 0 plane, so its load runs up the Z axis.
            var vertical = corners[1] == 0 && corners[4] == 0;
            var edge = new Line(Geo.P(0, 0), vertical ? Geo.P(0, 0, 6000) : Geo.P(0, 6000));
            var load = new LineLoad(Dead, BeamOn(edge), edge, z1: -2, z2: -8);

            // The split reports true only when some part of the load lies on the polygon; in the
            // row with the square 100 above the load, both lists stay empty.
            Assert.Equal(overlapped.Length > 0, load.SplitLoadByPolygon(polygon, out var on, out var off));
            double Along(Point3D p) => (p - Geo.P(0, 0)).Length;
            // Start and end distances of all pieces are flattened into one list and rounded to 6
            // decimals so that floating error does not fail the comparison.
            Assert.Equal(overlapped, on.SelectMany(l => new[] { Along(l.Edge.StartNode.Value), Along(l.Edge.EndNode.Value) }).Select(d => Math.Round(d, 6)));
            Assert.Equal(remained, off.SelectMany(l => new[] { Along(l.Edge.StartNode.Value), Along(l.Edge.EndNode.Value) }).Select(d => Math.Round(d, 6)));
            // each piece carries the ramp's values at its ends: -2 - 6 * distance / 6000
            Assert.All(on.Concat(off), l => Assert.Equal(-2 - Along(l.Edge.EndNode.Value) / 1000, l.Z2, 9));
        }

        /// <summary>
        /// EndA measures from the load's start and EndB from its end, so EndB 1000 on the 6000 load
        /// gives y = 5000; Relative measures from the start point, giving 1000 + 2000 = 3000.
        /// </summary>
        [Theory]
        [InlineData(eEnd.EndA, 1000, eEnd.EndB, 2000, new double[] { 1000, 4000 })]
        [InlineData(eEnd.EndB, 1000, eEnd.EndA, 500, new double[] { 5000, 500 })]
        [InlineData(eEnd.EndA, 1000, eEnd.Relative, 2000, new double[] { 1000, 3000 })]   // the end measured from the start point
        [InlineData(eEnd.Relative, 1000, eEnd.Relative, 2000, null)]                     // the start cannot be relative
        public void RealStartAndEndPoints(eEnd end1, double pos1, eEnd end2, double pos2, double[] ys)
        {
            var load = Ramp();
            load.End1 = end1;
            load.Pos1 = pos1;
            load.End2 = end2;
            load.Pos2 = pos2;
            Assert.Equal(ys != null, load.TryGetRealStartPoint(out var start));
            Assert.Equal(ys != null, load.TryGetRealEndPoint(out var end));
            // When both lookups fail, the out points are expected to be the global origin.
            Geo.Near(ys == null ? Point3D.GlobalOrigo : Geo.P(0, ys[0]), start);
            Geo.Near(ys == null ? Point3D.GlobalOrigo : Geo.P(0, ys[1]), end);
        }

        [Fact]
        public void LoadTransferSurfaceGivenBeamsKeepsThemBySelection()
        {
            // The beam lies on the first edge of the surface's rectangle.
            var beam = BeamOn(new Line(Geo.P(0, 0), Geo.P(4000, 0)));
            var surface = new LoadTransferSurface(Geo.Polygon(Geo.P(0, 0), Geo.P(4000, 0), Geo.P(4000, 3000), Geo.P(0, 3000)), new[] { beam });
            Assert.Same(beam, surface.Beams.Single());
            // Passing beams to the constructor sets the definition type to BySelection.
            Assert.Equal(eBeamDefType.BySelection, surface.BeamDefType);
        }

        [Fact]
        public void NodeLoadTakesItsBeamEdgeUnlessGivenOne()
        {
            var edge = new Line(Geo.P(0, 0), Geo.P(0, 6000));
            var beam = BeamOn(edge);
            // Without an edge argument, the node load takes the beam's own edge instance.
            Assert.Same(edge, new NodeLoad(Dead, beam, new Node(Geo.P(0, 3000)), z: -10).Edge);
            var given = new Line(Geo.P(0, 0), Geo.P(0, 3000));
            Assert.Same(given, new NodeLoad(Dead, beam, new Node(Geo.P(0, 3000)), given, z: -10).Edge);
        }

        [Fact]
        public void LocalDirectionTakesTheEdgeSystem()
        {
            var load = Ramp();
            // In global direction the system is near the global XY plane.
            Geo.Near(Plane.GlobalXY, load.LocalCoordinateSystem.Value);
            load.DirectionType = eLoadDirectionType.Local;
            // The local system is the edge's own object, not a copy.
            Assert.Same(load.Edge.LocalCoordinateSystem, load.LocalCoordinateSystem);
            // the line along +Y: local x is global Y, local y is -X
            Geo.Near(Vector3D.globalY, load.LocalCoordinateSystem.X);
            Geo.Near(-1 * Vector3D.globalX, load.LocalCoordinateSystem.Y);
            // Switching back to global restores the global XY plane.
            load.DirectionType = eLoadDirectionType.Global;
            Geo.Near(Plane.GlobalXY, load.LocalCoordinateSystem.Value);

            // on a plate: a reference edge gives its own system, any other line the plate's
            var plate = new Plate(Geo.Polygon(Geo.P(0, 0, 3000), Geo.P(6000, 0, 3000), Geo.P(6000, 4000, 3000), Geo.P(0, 4000, 3000)), SampleModels.S355(), 12, 500);
            // Edges[1] runs from (6000, 0) to (6000, 4000), one of the plate polygon's own edges.
            var onEdge = new LineLoad(Dead, plate, plate.Polygon.Edges[1], z1: -1);
            // This line lies inside the plate but is no polygon edge, so it falls back to the
            // plate's system.
            var inside = new LineLoad(Dead, plate, new Line(Geo.P(1000, 1000, 3000), Geo.P(2000, 1000, 3000)), z1: -1);
            onEdge.DirectionType = inside.DirectionType = eLoadDirectionType.Local;
            Assert.Same(plate.Polygon.Edges[1].LocalCoordinateSystem, onEdge.LocalCoordinateSystem);
            Assert.Same(plate.LocalCoordinateSystem, inside.LocalCoordinateSystem);
        }

        [Fact]
        public void SurfaceLoadLocalDirectionTakesThePolygonSystem()
        {
            var plate = new Plate(Geo.Polygon(Geo.P(0, 0, 3000), Geo.P(6000, 0, 3000), Geo.P(6000, 4000, 3000), Geo.P(0, 4000, 3000)), SampleModels.S355(), 12, 500);
            var part = Geo.Polygon(Geo.P(0, 0, 3000), Geo.P(0, 2000, 3000), Geo.P(2000, 2000, 3000), Geo.P(2000, 0, 3000));
            // This load covers only a 2000 by 2000 corner of the plate, given as its own polygon.
            var own = new UniformSurfaceLoad(plate, Dead, z: -1, polygon: part);
            var whole = new UniformSurfaceLoad(plate, Dead, z: -1);
            // Before the direction changes, the load uses the global XY plane.
            Geo.Near(Plane.GlobalXY, own.LocalCoordinateSystem.Value);
            own.DirectionType = whole.DirectionType = eLoadDirectionType.Local;
            // With a polygon of its own, the load takes that polygon's system; without one, it
            // takes the plate's.
            Assert.Same(part.LocalCoordinateSystem, own.LocalCoordinateSystem);
            Assert.Same(plate.LocalCoordinateSystem, whole.LocalCoordinateSystem);
        }

        [Fact]
        public void LoadGroupsStartWithTheEurocodeFactors()
        {
            var permanent = new LoadGroupData.Permanent("G");
            Assert.Equal(new[] { 1.35, 1.0 }, new[] { permanent.UnfavorableFactor, permanent.FavorableFactor }.Select(f => Math.Round(f, 6)));
            // Converting a float to double keeps its binary error, so 0.7f becomes 0.699999988…;
            // rounding to 6 places lets the exact decimals match.
            void Factors(double[] expected, float safety, float psi0, float psi1, float psi2) =>
                Assert.Equal(expected, new[] { safety, psi0, psi1, psi2 }.Select(f => Math.Round((double)f, 6)));
            // A variable group built without arguments gets 1.5, 0.7, 0.5 and 0.3.
            var imposed = new LoadGroupData.Variable();
            Factors(new[] { 1.5, 0.7, 0.5, 0.3 }, imposed.SafetyFactor, imposed.CombinationFactor, imposed.FrequentLoadFactor, imposed.QuasiPermanentFactor);
            var snow = new LoadGroupData.Snow();
            Factors(new[] { 1.5, 0.5, 0.2, 0 }, snow.SafetyFactor, snow.CombinationFactor, snow.FrequentLoadFactor, snow.QuasiPermanentFactor);
            var wind = new LoadGroupData.Wind();
            Factors(new[] { 1.5, 0.6, 0.2, 0 }, wind.SafetyFactor, wind.CombinationFactor, wind.FrequentLoadFactor, wind.QuasiPermanentFactor);
            var crane = new LoadGroupData.Crane();
            Factors(new[] { 1.35, 1.0, 0.9, 0 }, crane.SafetyFactor, crane.CombinationFactor, crane.FrequentLoadFactor, crane.QuasiPermanentFactor);
            Assert.Equal(eFireCombinationFacQ1.LG_FIRE_Psi21Q1, new LoadGroupData.Fire().FireCombinationFacQ1);
            // The seven group kinds report these types in this order.
            Assert.Equal(new[] { eLoadGroupType.LGType_EN_P, eLoadGroupType.LGType_EN_T, eLoadGroupType.LGType_EN_S, eLoadGroupType.LGType_EN_W, eLoadGroupType.LGType_EN_C, eLoadGroupType.LGType_EN_A, eLoadGroupType.LGType_EN_AS },
                new[] { permanent.LoadGroupType, imposed.LoadGroupType, snow.LoadGroupType, wind.LoadGroupType, crane.LoadGroupType, new LoadGroupData.Accidental().LoadGroupType, new LoadGroupData.AccidentalSnow().LoadGroupType });
            // given factors replace the defaults
            var office = new LoadGroupData.Variable(0.6f, 0.4f, 0.2f, true, "Q");
            // The three given factors replace the combination, frequent and quasi-permanent
            // defaults, and the safety factor stays at 1.5.
            Factors(new[] { 1.5, 0.6, 0.4, 0.2 }, office.SafetyFactor, office.CombinationFactor, office.FrequentLoadFactor, office.QuasiPermanentFactor);
        }

        [Fact]
        public void CombinationListsItsCasesAndFactors()
        {
            var live = new LoadCase(new LoadGroupData.Variable(), name: "Live");
            var uls = new LoadCombination("ULS", LoadCombinationType.ULS_Other);
            var sls = new LoadCombination("SLS", LoadCombinationType.ULS_Other);
            // Creating an item is enough to register it with the given combination; LoadCases and
            // LoadModifiers follow the order of creation.
            new LoadCombItem(uls, Dead, 1.35);
            var liveItem = new LoadCombItem(uls, live, 1.5);
            Assert.Equal(new[] { Dead, live }, uls.LoadCases);
            Assert.Equal(new[] { 1.35, 1.5 }, uls.LoadModifiers);
            Assert.Equal(2, uls.LoadCombItems.Count);
            // an item moved to another combination leaves the first
            liveItem.LoadCombination = sls;
            Assert.Equal(new[] { Dead }, uls.LoadCases);
            Assert.Equal(new[] { 1.5 }, sls.LoadModifiers);
        }
    }
}
