/*
 * Tests the geometry and math library with xUnit: lines, arcs, their intersections, polygons with
 * holes, transforms, planes, matrices, vectors, bounding boxes, angle normalisation and tolerant
 * comparison. Geo holds the builders and tolerance asserts that the test classes share. The static
 * fixtures Line68, Quarter and Ell are shared across tests in a class, so a test that moves
 * geometry in place builds its own instance. Inline data carries points as double arrays or loose
 * coordinates, because attribute arguments cannot hold Point3D values.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using RentaZa.Serialization.Errors;
using System;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    /// <summary>
    /// Points, arcs and assertions the geometry, load and member tests share.
    /// </summary>
    public static class Geo
    {
        /// <summary>
        /// z defaults to 0, so two-argument points lie in the global XY plane.
        /// </summary>
        public static Point3D P(double x, double y, double z = 0) => new Point3D(x, y, z);

        /// <summary>The point at <paramref name="deg"/> degrees on a circle of radius <paramref name="r"/> about the origin, in XY.</summary>
        public static Point3D OnCircle(double deg, double r = 10) => new Point3D(r * Math.Cos(deg * Math.PI / 180), r * Math.Sin(deg * Math.PI / 180), 0);

        /// <summary>
        /// The build result is asserted rather than returned, so a failed construction fails the
        /// test at the call site. The plane defaults to global XY, and Guid.Empty is passed as the
        /// Guid argument.
        /// </summary>
        public static Arc Arc(Point3D start, Point3D end, Point3D centre, bool clockwise, Plane? cs = null)
        {
            // Plane? is a nullable struct, so the ?? falls back to GlobalXY whenever no plane is
            // given.
            Assert.True(ModelObjects.Geometry.Arc.BuildCSArc(out var arc, cs ?? Plane.GlobalXY, start, end, centre, Guid.Empty, clockwise));
            return arc;
        }

        /// <summary>A full circle as a file builds it: start and end are one node.</summary>
        public static Arc Circle(Point3D start, Point3D centre)
        {
            // The same Node object is used as both Start and End, which is how a full circle is
            // told apart from an arc. Its radius follows from the distance between the start and
            // the centre.
            var node = new Node(start);
            // Deserialize turns the proxy into an Arc, taking its errors through a chain of
            // handlers that ends in BasicErrorHandler.
            return new Arc.CSArcProxy { InstanceGuid = Guid.NewGuid(), Start = node, End = node, Origo = new Node(centre), Clockwise = false, LocalCoordsys = new CoordinateSystem(Plane.GlobalXY) }
                .Deserialize(new SpecificErrorHandler(null, null, new BasicErrorHandler()));
        }

        /// <summary>
        /// LineChainFromPoints closes the chain by default, so the last corner is joined back to
        /// the first.
        /// </summary>
        public static Polygon Polygon(params Point3D[] corners) => new Polygon(GeometryTools.LineChainFromPoints(corners));

        /// <summary>
        /// The tolerance defaults to 1e-6, and the failure message shows both points, because a
        /// bare Assert.True would not.
        /// </summary>
        public static void Near(Point3D expected, Point3D actual, double tolerance = 1e-6) =>
            Assert.True(expected.EqualsWithTolerance(actual, tolerance), $"expected {expected}, got {actual}");

        public static void Near(Vector3D expected, Vector3D actual, double tolerance = 1e-6) =>
            Assert.True(expected.EqualsWithTolerance(actual, tolerance), $"expected {expected}, got {actual}");

        public static void Near(Plane expected, Plane actual, double tolerance = 1e-6) =>
            Assert.True(expected.EqualsWithTolerance(actual, tolerance), $"expected {expected}, got {actual}");

        /// <summary>
        /// Reads only the first three entries, which lets a test pass a point as an InlineData
        /// array.
        /// </summary>
        public static Point3D At(double[] xyz) => new Point3D(xyz[0], xyz[1], xyz[2]);
    }

    /// <summary>
    /// Most cases use the 6-8-10 right triangle, so lengths, parameters and distances come out as
    /// whole or short decimal numbers.
    /// </summary>
    public class GeometryLineTests
    {
        /// <summary>
        /// Shared by the tests in this class and never moved in place. The test that calls
        /// Translate builds its own line.
        /// </summary>
        private static readonly Line Line68 = new Line(Geo.P(0, 0), Geo.P(6, 8));

        [Fact]
        public void LineEvaluatesCutsReversesMovesAndTransforms()
        {
            // The length is sqrt(6² + 8²) = 10.
            Assert.Equal(10, Line68.Length);
            // Parameters are fractions of the length, so 0.5 lands at the midpoint (3,4).
            Assert.True(Line68.EvaluateEdgeAtParameter(out var mid, 0.5));
            Geo.Near(Geo.P(3, 4), mid);
            // Parameters 0.2 and 0.6 map to 0.2·(6,8) = (1.2,1.6) and 0.6·(6,8) = (3.6,4.8).
            Assert.True(Line68.EvaluateEdgeBetweenParameters(out var part, 0.2, 0.6));
            Geo.Near(Geo.P(1.2, 1.6), part.StartNode.Value);
            Geo.Near(Geo.P(3.6, 4.8), part.EndNode.Value);
            // A reversed parameter pair is refused, and the out edge is null rather than left
            // holding the earlier part.
            Assert.False(Line68.EvaluateEdgeBetweenParameters(out part, 0.6, 0.2));
            Assert.Null(part);
            // Reverse swaps the ends, so the old end (6,8) becomes the start.
            Geo.Near(Geo.P(6, 8), Line68.Reverse().StartNode.Value);

            // rotate a quarter turn about Z first, then move 10 along X: (6,8) -> (-8,6) -> (2,6)
            var moved = Line68.Transform(Transform.Translation(10, 0, 0) * Transform.CreateRotationTransform(Vector3D.globalZ, Math.PI / 2));
            // The start (0,0) is unchanged by the rotation and is then moved 10 along X.
            Geo.Near(Geo.P(10, 0), moved.StartNode.Value);
            Geo.Near(Geo.P(2, 6), moved.EndNode.Value);

            // A fresh line is needed here because Translate changes the line in place, and doing
            // it to Line68 would alter the shared fixture.
            var line = new Line(Geo.P(0, 0), Geo.P(6, 8));
            line.Translate(1, 2, 3);
            // (6,8,0) + (1,2,3) = (7,10,3).
            Geo.Near(Geo.P(7, 10, 3), line.EndNode.Value);
        }

        /// <summary>
        /// Each row gives the starting end, the distance, the direction, the expected point and the
        /// expected return value.
        /// </summary>
        [Theory]
        [InlineData(true, 5, true, 3, 4, true)]      // from the start towards the end
        [InlineData(false, 5, false, 3, 4, true)]    // from the end towards the start
        [InlineData(true, 15, true, 6, 8, true)]     // past the end: stops at the end
        [InlineData(true, -5, true, -3, -4, false)]  // backwards off the edge
        public void LinePointTranslatedAlongEdge(bool fromStart, double translation, bool towardsEnd, double x, double y, bool onEdge)
        {
            var from = fromStart ? Line68.StartNode.Value : Line68.EndNode.Value;
            // The point is set even when the call returns false. The -5 row still gives (-3,-4),
            // which lies on the extension before the start.
            Assert.Equal(onEdge, Line68.TryGetPointTranslatedAlongEdge(out var point, from, translation, towardsEnd));
            // With the unit direction (0.6,0.8), 5 along the line gives (3,4). The 15 row expects
            // (6,8) and true, so the point is held at the end.
            Geo.Near(Geo.P(x, y), point);
        }

        /// <summary>
        /// The line direction is (0.6,0.8). For (-1,7) the projection is -0.6 + 5.6 = 5, so the
        /// foot is (3,4) and the distance is sqrt(16 + 9) = 5. For (8,-6) the projection is 0, so
        /// the foot is the start. For (9,12) it is 15 &gt; 10, so the foot is the end, at distance
        /// sqrt(9 + 16) = 5.
        /// </summary>
        [Theory]
        [InlineData(-1, 7, 5)]    // foot (3,4) inside the line
        [InlineData(8, -6, 10)]   // foot before the start: distance to (0,0)
        [InlineData(9, 12, 5)]    // foot past the end: distance to (6,8)
        public void PointDistanceFromLineIsToTheNearestPointOfTheSegment(double x, double y, double distance)
        {
            // Compared to 9 decimal places, since the distances come from square roots.
            Assert.Equal(distance, Line68.PointDistanceFromLine(Geo.P(x, y)), 9);
            // No row has distance 0, so each row here expects IsPointOnEdge to be false.
            Assert.Equal(distance == 0, Line68.IsPointOnEdge(Geo.P(x, y)));
        }

        [Fact]
        public void PointDistanceFromAZeroLengthLineIsToItsPoint()
        {
            // The distance from (1,1) to (4,5) is a 3-4-5 triangle, so it is 5, with no division
            // by the zero length.
            Assert.Equal(5, new Line(Geo.P(1, 1), Geo.P(1, 1)).PointDistanceFromLine(Geo.P(4, 5)), 9);
        }

        /// <summary>
        /// Each row gives the end of a line starting at the origin and the expected X, Y and Z
        /// axes. In every row Z = X × Y; for example (0,0,1) × (0,1,0) = (-1,0,0) for the column.
        /// </summary>
        [Theory]
        [InlineData(new double[] { 6, 8, 0 }, new double[] { 0.6, 0.8, 0 }, new double[] { -0.8, 0.6, 0 }, new double[] { 0, 0, 1 })]
        [InlineData(new double[] { 0, 0, 3 }, new double[] { 0, 0, 1 }, new double[] { 0, 1, 0 }, new double[] { -1, 0, 0 })]    // column
        [InlineData(new double[] { 0, 0, -3 }, new double[] { 0, 0, -1 }, new double[] { 0, 1, 0 }, new double[] { 1, 0, 0 })]   // column drawn downwards
        [InlineData(new double[] { 3, 0, 4 }, new double[] { 0.6, 0, 0.8 }, new double[] { 0, 1, 0 }, new double[] { -0.8, 0, 0.6 })]
        public void LineLocalSystemRunsAlongTheLineWithYHorizontal(double[] end, double[] x, double[] y, double[] z)
        {
            var cs = new Line(Geo.P(0, 0), Geo.At(end)).LocalCoordinateSystem.Value;
            // The origin is the start plus half the line's vector, that is, the midpoint.
            Geo.Near(Geo.P(0, 0) + (Geo.At(end) - Geo.P(0, 0)) * 0.5, cs.O);
            Geo.Near(new Vector3D(x[0], x[1], x[2]), cs.X);
            // For a vertical line there is no horizontal direction across it, and the rows expect
            // Y to be global Y whether the line is drawn up or down.
            Geo.Near(new Vector3D(y[0], y[1], y[2]), cs.Y);
            Geo.Near(new Vector3D(z[0], z[1], z[2]), cs.Z);
        }

        [Theory]
        [InlineData(1, true, false)]   // shorter than 2 mm under a beam
        [InlineData(1, false, true)]   // free line: only a zero length is wrong
        [InlineData(0, false, false)]
        public void LineValidity(double length, bool underBeam, bool valid)
        {
            var line = new Line(Geo.P(0, 0), Geo.P(length, 0));
            // The Beam is never stored: the test relies on its constructor linking the line to the
            // beam, which changes what IsValid checks.
            if (underBeam)
                new Beam(line, SampleModels.Section("IPE 200", SampleModels.S355()), Release.GetDefault(), Release.GetDefault());
            Assert.Equal(valid, line.IsValid());
        }
    }

    /// <summary>
    /// Quarter has radius 10, so its length is 10·(π/2) = 5π and a parameter t maps to 90·t
    /// degrees.
    /// </summary>
    public class GeometryArcTests
    {
        // a quarter circle, radius 10, counterclockwise from (10,0) to (0,10)
        private static readonly Arc Quarter = Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(90), Geo.P(0, 0), false);

        [Fact]
        public void ArcMeasuresEvaluatesCutsAndReverses()
        {
            // The angle is 90 degrees; compared to 9 decimal places because it comes from
            // trigonometry.
            Assert.Equal(90, Quarter.AngleDeg, 9);
            Assert.Equal(5 * Math.PI, Quarter.Length, 9);
            Geo.Near(Geo.OnCircle(45), Quarter.MidPoint);
            // Parameter 1/3 of a 90 degree sweep is 30 degrees.
            Assert.True(Quarter.EvaluateEdgeAtParameter(out var third, 1.0 / 3));
            Geo.Near(Geo.OnCircle(30), third);
            // The radian is measured from the start along the sweep, so the point at 60 degrees
            // gives π/3.
            Assert.True(Quarter.GetRadianAtPoint(Geo.OnCircle(60), out var rad));
            Assert.Equal(Math.PI / 3, rad, 9);
            Assert.True(Quarter.GetRadianAtPoint(Geo.OnCircle(90), out rad));
            Assert.Equal(Math.PI / 2, rad, 9);
            // The point at 120 degrees lies on the circle but outside the sweep, so the call
            // returns false.
            Assert.False(Quarter.GetRadianAtPoint(Geo.OnCircle(120), out _));

            Assert.True(Quarter.EvaluateEdgeBetweenParameters(out var half, 0.5, 1));
            Geo.Near(Geo.OnCircle(45), half.StartNode.Value);
            Geo.Near(Geo.OnCircle(90), half.EndNode.Value);
            // An end parameter of 1.5 lies beyond the arc, so the cut is refused.
            Assert.False(Quarter.EvaluateEdgeBetweenParameters(out _, 0.5, 1.5));

            // Reversing swaps the ends but keeps the same sweep, so the midpoint stays at 45
            // degrees.
            var reversed = (Arc)Quarter.Reverse();
            Geo.Near(Geo.OnCircle(90), reversed.StartPoint);
            Geo.Near(Geo.OnCircle(0), reversed.EndPoint);
            Geo.Near(Geo.OnCircle(45), reversed.MidPoint);
        }

        /// <summary>
        /// With radius 10, the length is 10 times the angle: 0.1 rad is 1 long, and 0 gives a
        /// zero-length arc that is invalid even without a beam.
        /// </summary>
        [Theory]
        [InlineData(0.1, true, false)]   // 1 long, shorter than 2 mm under a beam
        [InlineData(0.1, false, true)]
        [InlineData(0, false, false)]
        public void ArcValidity(double angleRad, bool underBeam, bool valid)
        {
            // A fresh arc per row, because attaching it to a beam changes its validity.
            var arc = new Arc(10, 0, angleRad, Plane.GlobalXY, false);
            if (underBeam)
                new Beam(arc, SampleModels.Section("IPE 200", SampleModels.S355()), Release.GetDefault(), Release.GetDefault());
            Assert.Equal(valid, arc.IsValid());
        }

        [Fact]
        public void ArcCentredOnItsStartIsNotValid()
        {
            // The centre coincides with the start while the end lies 10 away, so there is no
            // single radius. The test expects a NaN length and an invalid arc rather than an
            // exception.
            var arc = Geo.Arc(Geo.P(0, 0), Geo.P(10, 0), Geo.P(0, 0), false);
            Assert.True(double.IsNaN(arc.Length));
            Assert.False(arc.IsValid());
        }

        [Fact]
        public void ArcBuiltEmptyKeepsItsNodesOnItsValues()
        {
            // Only Radius, Plane and EndAngleRad are set. The start angle keeps its default, and
            // the nodes still follow the values: (10,0) and (0,10).
            var arc = new Arc { Radius = 10, Plane = Plane.GlobalXY, EndAngleRad = Math.PI / 2 };
            Geo.Near(Geo.OnCircle(0), arc.StartNode.Value);
            Geo.Near(Geo.OnCircle(90), arc.EndNode.Value);
            // The origin of the local system is the midpoint of the chord, ((10,0) + (0,10))/2 =
            // (5,5), not the arc's midpoint at about (7.07,7.07).
            Geo.Near(Geo.P(5, 5), arc.LocalCoordinateSystem.Value.O);
        }

        /// <summary>
        /// The arc runs clockwise from 30 degrees through 0 to 300, a 90 degree sweep. Angles 31,
        /// 100 and 299 lie on the other 270 degrees of the circle.
        /// </summary>
        [Theory]
        [InlineData(0, 10, 0, true)]      // clockwise from 30 deg down through 0 ...
        [InlineData(330, 10, 0, true)]    // ... to 300 deg
        [InlineData(300, 10, 0, true)]    // end point
        [InlineData(31, 10, 0, false)]
        [InlineData(100, 10, 0, false)]
        [InlineData(299, 10, 0, false)]
        [InlineData(0, 9, 0, false)]      // off the radius
        [InlineData(0, 10, 1, false)]     // off the plane
        public void PointOnClockwiseArcAcrossZeroAngle(double deg, double r, double z, bool onArc)
        {
            var arc = Geo.Arc(Geo.OnCircle(30), Geo.OnCircle(300), Geo.P(0, 0), true);
            // The point is lifted off the XY plane by z, so the last row checks that points off
            // the plane are rejected even when they sit above the arc.
            Assert.Equal(onArc, arc.IsPointOnEdge(Geo.OnCircle(deg, r) + new Vector3D(0, 0, z)));
        }

        /// <summary>
        /// Along radius 10, a length of 2.5π is 0.25π rad = 45 degrees, and 7.5π is 135 degrees.
        /// </summary>
        [Theory]
        [InlineData(true, 2.5, true, 45, true)]      // 2.5 pi along a radius of 10 is 45 deg
        [InlineData(false, 2.5, false, 45, true)]    // back from the end towards the start
        [InlineData(true, 7.5, true, 135, false)]    // past the end: off the arc
        public void ArcPointTranslatedAlongEdge(bool fromStart, double piTimes, bool towardsEnd, double deg, bool onArc)
        {
            var from = fromStart ? Quarter.StartPoint : Quarter.EndPoint;
            // Starting at the end and moving towards the start by 2.5π lands at 90 - 45 = 45
            // degrees.
            Assert.Equal(onArc, Quarter.TryGetPointTranslatedAlongEdge(out var point, from, piTimes * Math.PI, towardsEnd));
            // The past-the-end row still expects the point at 135 degrees, so the point is set
            // even when the call returns false.
            Geo.Near(Geo.OnCircle(deg), point);
        }

        /// <summary>
        /// The centre is fixed at (5,5) and each start lies 3 away, so the radius is always 3,
        /// whichever side the start is on.
        /// </summary>
        [Theory]
        [InlineData(8, 5)]   // start at 0 deg of the centre
        [InlineData(5, 8)]   // 90 deg
        [InlineData(2, 5)]   // 180 deg
        [InlineData(5, 2)]   // 270 deg
        public void FullCircleFromOneNodeKeepsCentreAndStart(double x, double y)
        {
            var circle = Geo.Circle(Geo.P(x, y), Geo.P(5, 5));
            Assert.True(circle.IsCircle);
            // The circumference is 2π·3 = 6π.
            Assert.Equal(6 * Math.PI, circle.Length, 9);
            Geo.Near(Geo.P(5, 5), circle.OrigoPoint);
            Geo.Near(Geo.P(x, y), circle.StartPoint);
            Geo.Near(Geo.P(x, y), circle.StartNode.Value);
            // (5,8) and (5,2) are the top and bottom of the circle of radius 3 about (5,5).
            Assert.True(circle.IsPointOnEdge(Geo.P(5, 8)) && circle.IsPointOnEdge(Geo.P(5, 2)));
        }

        [Fact]
        public void ArcInVerticalPlaneMovesAndTurnsInGlobalAxes()
        {
            // Plane X is global X and plane Y is global Z, so counterclockwise in this plane goes
            // from +X up through +Z.
            var xz = new Plane(Geo.P(0, 0), Vector3D.globalX, Vector3D.globalZ);
            var arc = Geo.Arc(Geo.P(10, 0, 0), Geo.P(-10, 0, 0), Geo.P(0, 0), false, xz);
            Geo.Near(Geo.P(0, 0, 10), arc.MidPoint);
            // Translate moves the arc in place, shifting the centre and the nodes by (0,0,5).
            arc.Translate(0, 0, 5);
            Geo.Near(Geo.P(0, 0, 5), arc.OrigoPoint);
            Geo.Near(Geo.P(10, 0, 5), arc.StartNode.Value);

            // a quarter turn about X takes Y to Z
            var turned = (Arc)Quarter.Transform(Transform.CreateRotationTransform(Vector3D.globalX, Math.PI / 2));
            // The start (10,0,0) lies on the rotation axis and stays; the end (0,10,0) is carried
            // to (0,0,10).
            Geo.Near(Geo.P(10, 0, 0), turned.StartPoint);
            Geo.Near(Geo.P(0, 0, 10), turned.EndPoint);
            // The start (10,0,0) moved by (1,2,3) gives (11,2,3).
            var shifted = Quarter.Transform(Transform.Translation(1, 2, 3));
            Geo.Near(Geo.P(11, 2, 3), shifted.StartNode.Value);
        }
    }

    /// <summary>
    /// Each result carries SinglePoint for a crossing or Overlap for a shared stretch, plus flags
    /// for tangency and for hits at edge ends.
    /// </summary>
    public class GeometryIntersectionTests
    {
        /// <summary>
        /// The first three numbers are the start and the last three the end.
        /// </summary>
        private static Line L(double[] a) => new Line(new Point3D(a[0], a[1], a[2]), new Point3D(a[3], a[4], a[5]));

        /// <summary>
        /// Each row gives two lines as six numbers each, and the expected crossing, with null when
        /// no intersection is expected.
        /// </summary>
        [Theory]
        [InlineData(new double[] { 0, 0, 0, 10, 0, 0 }, new double[] { 5, -5, 0, 5, 5, 0 }, new double[] { 5, 0, 0 })]
        [InlineData(new double[] { 0, 0, 0, 10, 0, 0 }, new double[] { 5, 0, -5, 5, 0, 5 }, new double[] { 5, 0, 0 })]      // vertical plane y=0
        [InlineData(new double[] { 0, 0, 0, 10, 10, 0 }, new double[] { 2, 2, -4, 6, 6, 4 }, new double[] { 4, 4, 0 })]     // vertical plane x=y
        [InlineData(new double[] { 0, 0, 0, 10, 0, 0 }, new double[] { 10, -5, 0, 10, 5, 0 }, new double[] { 10, 0, 0 })]   // touching at an end
        [InlineData(new double[] { 0, 0, 0, 10, 0, 0 }, new double[] { 5, 1, -5, 5, 1, 5 }, null)]                         // skew
        [InlineData(new double[] { 0, 0, 0, 10, 0, 0 }, new double[] { 11, -5, 0, 11, 5, 0 }, null)]                       // would cross beyond the end
        [InlineData(new double[] { 0, 0, 0, 10, 0, 0 }, new double[] { 0, 2, 0, 10, 2, 0 }, null)]                         // parallel
        [InlineData(new double[] { 0, 0, 0, 5, 0, 0 }, new double[] { 5, 0, 0, 9, 0, 0 }, new double[] { 5, 0, 0 })]        // collinear, end to start
        public void LinesCrossAtOnePoint(double[] a, double[] b, double[] expected)
        {
            // The third row crosses at (4,4,0), the midpoint of b, which lies on a because a runs
            // along x = y.
            var result = L(a).Intersect(L(b));
            // A null expected point means the result list must be empty, not that it holds a null
            // entry.
            if (expected == null)
            {
                Assert.Empty(result);
                return;
            }
            var hit = Assert.Single(result);
            Geo.Near(Geo.At(expected), hit.SinglePoint.Value);
            // Comparing x alone works because every line a starts at the origin and its end is
            // told apart by x. Only the rows meeting at x = 10 for a 10-long a, and at x = 5 for
            // the 5-long a, expect an end-point hit.
            Assert.Equal(expected[0] == a[3], hit.IsOnEdgeEndPoint);
            // No row meets a at its start, so this flag is expected false throughout.
            Assert.False(hit.IsOnEdgeStartPoint);
        }

        /// <summary>
        /// Each row gives the second line and the x range expected to be shared with the line from
        /// (0,0) to (10,0).
        /// </summary>
        [Theory]
        [InlineData(new double[] { 5, 0, 0, 15, 0, 0 }, 5, 10)]   // partly overlapping
        [InlineData(new double[] { 2, 0, 0, 4, 0, 0 }, 2, 4)]     // inside the first
        [InlineData(new double[] { -2, 0, 0, 12, 0, 0 }, 0, 10)]  // holding the first
        public void CollinearLinesOverlap(double[] b, double from, double to)
        {
            var hit = Assert.Single(new Line(Geo.P(0, 0), Geo.P(10, 0)).Intersect(L(b)));
            Assert.True(hit.IsOverlap);
            // The ends are sorted because the direction of the overlap edge is not asserted.
            var ends = new[] { hit.Overlap.StartNode.Value.X, hit.Overlap.EndNode.Value.X }.OrderBy(x => x);
            Assert.Equal(new[] { from, to }, ends);
        }

        /// <summary>
        /// For the upper half circle of radius 10, the line y = 5 meets the circle at x = ±sqrt(100
        /// - 25) = ±8.660. The row that starts at x = 0 reaches only the positive hit, and y = 10
        /// touches at the top.
        /// </summary>
        [Theory]
        [InlineData(-20, 5, 20, 5, new double[] { 8.660254037844386, -8.660254037844386 }, 5, false)]
        [InlineData(0, 5, 20, 5, new double[] { 8.660254037844386 }, 5, false)]
        [InlineData(-20, 10, 20, 10, new double[] { 0 }, 10, true)]   // tangent at the top
        [InlineData(-20, -5, 20, -5, new double[0], 0, false)]        // crosses the circle, not the arc
        public void LineCrossesUpperHalfCircle(double x1, double y1, double x2, double y2, double[] xs, double y, bool tangent)
        {
            var half = Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(180), Geo.P(0, 0), false);
            var line = new Line(Geo.P(x1, y1), Geo.P(x2, y2));
            // Both call orders are checked, and each must give the same hits.
            foreach (var result in new[] { line.Intersect(half), half.Intersect(line) })
            {
                // The x values are rounded to 6 places and sorted, since the order of the hits is
                // not fixed.
                Assert.Equal(xs.Select(x => Math.Round(x, 6)).OrderBy(x => x), result.Select(d => Math.Round(d.SinglePoint.Value.X, 6)).OrderBy(x => x));
                // In both orders d.Edge is the line, whichever object Intersect was called on. On
                // the row with no hits, Assert.All passes on the empty list.
                Assert.All(result, d => { Assert.Equal(y, d.SinglePoint.Value.Y, 9); Assert.Equal(tangent, d.Tangential); Assert.Same(line, d.Edge); });
            }
        }

        [Fact]
        public void ArcsInOnePlaneCrossOrTouch()
        {
            var upper = Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(180), Geo.P(0, 0), false);
            // circle r=12 about (10,0): x^2+y^2=100 and (x-10)^2+y^2=144 give x=2.8, y=+-9.6; only the upper point is on both arcs
            var upper12 = Geo.Arc(Geo.P(22, 0), Geo.P(-2, 0), Geo.P(10, 0), false);
            // Only (2.8, 9.6) is expected; (2.8, -9.6) lies on both circles but below the upper
            // arc.
            Geo.Near(Geo.P(2.8, 9.6), Assert.Single(upper.Intersect(upper12)).SinglePoint.Value);
            // lower half of the circle r=10 about (20,0) touches the first at (10,0)
            var touching = Geo.Arc(Geo.P(30, 0), Geo.P(10, 0), Geo.P(20, 0), true);
            // The circles touch where their centres' joining line meets both, at (10,0), which is
            // the end of the touching arc and the start of the upper arc.
            var touch = Assert.Single(upper.Intersect(touching));
            Geo.Near(Geo.P(10, 0), touch.SinglePoint.Value);
            Assert.True(touch.Tangential);
        }

        /// <summary>
        /// Each row gives two arcs of radius 10 about the origin, in degrees with a clockwise flag,
        /// and the expected common range. from == to marks rows with no overlap.
        /// </summary>
        [Theory]
        [InlineData(0, 90, false, 45, 135, false, 45, 90)]
        [InlineData(0, 90, false, 135, 45, true, 45, 90)]     // the other one drawn clockwise
        [InlineData(300, 30, false, 0, 90, false, 0, 30)]     // across the zero angle
        [InlineData(0, 90, false, 10, 20, false, 10, 20)]     // one inside the other
        [InlineData(270, 350, false, 330, 10, false, 330, 350)] // only the other one across the zero angle
        [InlineData(0, 90, false, 180, 270, false, 0, 0)]     // apart
        [InlineData(0, 90, false, 90, 180, false, 0, 0)]      // end to start: the code gives no overlap of zero length
        public void ArcsOnOneCircleOverlap(double s1, double e1, bool cw1, double s2, double e2, bool cw2, double from, double to)
        {
            // Both arcs share the centre and radius, so the intersection is a stretch of the
            // circle rather than points.
            var result = Geo.Arc(Geo.OnCircle(s1), Geo.OnCircle(e1), Geo.P(0, 0), cw1).Intersect(Geo.Arc(Geo.OnCircle(s2), Geo.OnCircle(e2), Geo.P(0, 0), cw2));
            if (from == to)
            {
                Assert.Empty(result);
                return;
            }
            var overlap = Assert.Single(result).Overlap;
            // The expected length is the shared angle in radians times 10; for example 300→30
            // against 0→90 shares 0→30, which is π/6·10 ≈ 5.236.
            Assert.Equal((to - from) * Math.PI / 180 * 10, overlap.Length, 9);
            // Checks both ends and the middle rather than the direction, since an overlap may run
            // either way.
            Assert.True(overlap.IsPointOnEdge(Geo.OnCircle(from)) && overlap.IsPointOnEdge(Geo.OnCircle(to)) && overlap.IsPointOnEdge(Geo.OnCircle((from + to) / 2)));
        }

        /// <summary>
        /// Both planes have X along global X. The second axis is +Z or -Z, so the plane's normal,
        /// and with it which way counts as clockwise, flips between the rows.
        /// </summary>
        [Theory]
        [InlineData(1)]    // vertical plane with normal -Y
        [InlineData(-1)]   // vertical plane with normal +Y
        public void ArcsInCrossingPlanesMeetOnTheirCommonLine(double yDirection)
        {
            // upper half circle in XZ and right half circle in XY, both radius 10 about the origin: they share (10,0,0) only
            var xz = new Plane(Geo.P(0, 0), Vector3D.globalX, new Vector3D(0, 0, yDirection));
            // With the plane's Y along -Z, the arc must be drawn clockwise to pass through +Z,
            // which is why the clockwise flag follows the sign.
            var vertical = Geo.Arc(Geo.P(10, 0), Geo.P(-10, 0), Geo.P(0, 0), yDirection < 0, xz);
            Geo.Near(Geo.P(0, 0, 10), vertical.MidPoint);
            // Counterclockwise from -90 to 90 degrees is the right half, through (10,0,0).
            var horizontal = Geo.Arc(Geo.OnCircle(-90), Geo.OnCircle(90), Geo.P(0, 0), false);
            Geo.Near(Geo.P(10, 0, 0), Assert.Single(vertical.Intersect(horizontal)).SinglePoint.Value);
            // Both call orders must find the single shared point.
            Geo.Near(Geo.P(10, 0, 0), Assert.Single(horizontal.Intersect(vertical)).SinglePoint.Value);
        }
    }

    /// <summary>
    /// Ell is concave, so a ray from a point can cross its outline several times, along edges or
    /// through corners.
    /// </summary>
    public class GeometryPolygonTests
    {
        // an L: the square 4x4 without its upper right quarter
        private static readonly Polygon Ell = Geo.Polygon(Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 2), Geo.P(2, 2), Geo.P(2, 4), Geo.P(0, 4));

        [Theory]
        [InlineData(1, 1, 0, true)]
        [InlineData(3, 1, 0, true)]
        [InlineData(1, 3, 0, true)]
        [InlineData(1, 2, 0, true)]    // the ray runs along an edge
        [InlineData(3, 3, 0, false)]   // in the notch
        [InlineData(2, 3, 0, true)]    // on an edge
        [InlineData(5, 1, 0, false)]   // outside the bounding box
        [InlineData(1, 1, 1, false)]   // off the plane
        public void PointOnConcavePolygon(double x, double y, double z, bool inside)
        {
            // Points on an edge count as on the polygon, and a point off its plane never does.
            Assert.Equal(inside, Ell.IsPointOnPolygon(Geo.P(x, y, z)));
        }

        /// <summary>
        /// The diamond's corners are (0,±2) and (±2,0), so a point is inside when |x| + |y| ≤ 2;
        /// (1,1.5) gives 2.5 and is outside.
        /// </summary>
        [Theory]
        [InlineData(0, 0, true)]
        [InlineData(1.5, 0, true)]
        [InlineData(-1.5, 0, true)]   // the ray leaves through a corner
        [InlineData(-3, 0, false)]    // the ray runs through two corners
        [InlineData(1, 1.5, false)]
        public void PointOnDiamondWhereTheRayMeetsCorners(double x, double y, bool inside)
        {
            var diamond = Geo.Polygon(Geo.P(0, -2), Geo.P(2, 0), Geo.P(0, 2), Geo.P(-2, 0));
            Assert.Equal(inside, diamond.IsPointOnPolygon(Geo.P(x, y)));
        }

        [Theory]
        [InlineData(2, 0, 1, true)]
        [InlineData(2, 0, 0, true)]    // on the bottom edge
        [InlineData(5, 0, 1, false)]
        [InlineData(2, 1, 1, false)]   // off the plane
        public void PointOnWall(double x, double y, double z, bool inside)
        {
            // The wall lies in the plane y = 0, spanning 4 along X and 3 along Z.
            var wall = Geo.Polygon(Geo.P(0, 0, 0), Geo.P(4, 0, 0), Geo.P(4, 0, 3), Geo.P(0, 0, 3));
            Assert.Equal(inside, wall.IsPointOnPolygon(Geo.P(x, y, z)));
        }

        /// <summary>
        /// The circle has centre (5,5) and radius 10, from the start (15,5).
        /// </summary>
        [Theory]
        [InlineData(5, 5, true)]
        [InlineData(12, 12, true)]    // 9.9 from the centre
        [InlineData(16, 5, false)]
        public void PointOnCircle(double x, double y, bool inside)
        {
            // (12,12) is sqrt(49 + 49) ≈ 9.9 from the centre and lies inside, while (16,5) is 11
            // away and lies outside.
            Assert.Equal(inside, new Polygon(Geo.Circle(Geo.P(15, 5), Geo.P(5, 5))).IsPointOnPolygon(Geo.P(x, y)));
        }

        [Fact]
        public void EdgeAtPointIsFoundOnTheOutlineAndOnHoles()
        {
            // The hole's edges in order are (1,1)-(1,2), (1,2)-(2,2), (2,2)-(2,1) and (2,1)-(1,1),
            // so (2,1.5) lies on edge 2.
            var hole = new Polygon(GeometryTools.LineChainFromPoints(new[] { Geo.P(1, 1), Geo.P(1, 2), Geo.P(2, 2), Geo.P(2, 1) }), POLYGON_type.hole);
            var plate = new Polygon(GeometryTools.LineChainFromPoints(new[] { Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 3), Geo.P(0, 3) }), new[] { hole }, Guid.Empty);
            // Assert.Same shows the search returns the polygon's own edge objects, not copies.
            // (4,1) lies on edge 1, from (4,0) to (4,3).
            Assert.Same(plate.Edges[1], plate.GetEdgeAtPoint(Geo.P(4, 1)));
            Assert.Same(hole.Edges[2], plate.GetEdgeAtPoint(Geo.P(2, 1.5)));
            // (3,1) lies inside the plate but on no edge, so the result is null.
            Assert.Null(plate.GetEdgeAtPoint(Geo.P(3, 1)));
        }

        [Fact]
        public void PointInAHoleIsNotOnThePolygonAndHolesMoveWithIt()
        {
            var hole = new Polygon(GeometryTools.LineChainFromPoints(new[] { Geo.P(1, 1), Geo.P(1, 2), Geo.P(2, 2), Geo.P(2, 1) }), POLYGON_type.hole);
            var plate = new Polygon(GeometryTools.LineChainFromPoints(new[] { Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 3), Geo.P(0, 3) }), new[] { hole }, Guid.Empty);
            // (1.5,1.5) is inside the outline but inside the hole too, so it is not on the
            // polygon.
            Assert.False(plate.IsPointOnPolygon(Geo.P(1.5, 1.5)));
            Assert.True(plate.IsPointOnPolygon(Geo.P(2, 1.5)));    // on the hole's edge
            Assert.True(plate.IsPointOnPolygon(Geo.P(3, 1.5)));

            var moved = plate.Transform(Transform.Translation(0, 0, 7));
            // The moved polygon keeps exactly one hole, and that hole keeps its hole type.
            Assert.Equal(POLYGON_type.hole, Assert.Single(moved.Holes).PolygonType);
            Assert.False(moved.IsPointOnPolygon(Geo.P(1.5, 1.5, 7)));
        }

        [Fact]
        public void PolygonValidityAndTransform()
        {
            Assert.True(Ell.IsValid());
            // With close: false the last corner is not joined back, so the outline is open and
            // invalid.
            Assert.False(new Polygon(GeometryTools.LineChainFromPoints(new[] { Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 3), Geo.P(0, 3) }, close: false)).IsValid());
            // The corner lifted to z = 1 makes the outline non-planar.
            Assert.False(Geo.Polygon(Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 3, 1), Geo.P(0, 3)).IsValid());
            Assert.True(new Polygon(Geo.Circle(Geo.P(15, 5), Geo.P(5, 5))).IsValid());
            var halfDisc = new Polygon(Geo.Arc(Geo.OnCircle(0), Geo.OnCircle(180), Geo.P(0, 0), false));
            // A single open arc gives two edges, while the half disc is still valid.
            Assert.Equal(2, halfDisc.Edges.Count);
            Assert.True(halfDisc.IsValid());

            var moved = Ell.Transform(Transform.Translation(0, 0, 7));
            Assert.Equal(6, moved.Edges.Count);
            // Edge 4 of Ell runs from (2,4), here lifted to z = 7.
            Geo.Near(Geo.P(2, 4, 7), moved.Edges[4].StartNode.Value);
            Assert.True(moved.IsPointOnPolygon(Geo.P(1, 3, 7)));
            Assert.False(moved.IsPointOnPolygon(Geo.P(3, 3, 7)));
        }

        [Fact]
        public void LineChainJoinsThePointsInOrder()
        {
            // Three points closed give three lines: 4 + 3 + the closing 5 = 12.
            var closed = GeometryTools.LineChainFromPoints(new[] { Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 3) });
            Assert.Equal(new[] { 0.0, 4, 4 }, closed.Select(l => l.StartNode.Value.X));
            Assert.Equal(new[] { 4.0, 4, 0 }, closed.Select(l => l.EndNode.Value.X));
            Assert.Equal(12, closed.Sum(l => l.Length), 9);
            // Left open, the same three points give only two lines.
            Assert.Equal(2, GeometryTools.LineChainFromPoints(new[] { Geo.P(0, 0), Geo.P(4, 0), Geo.P(4, 3) }, close: false).Count);
        }
    }

    public class GeometryMathTests
    {
        [Fact]
        public void TransformsRotateMoveInvertAndMapPlanes()
        {
            // A quarter turn about Z takes (x,y,z) to (-y,x,z), so (1,2,3) → (-2,1,3).
            var quarter = Transform.CreateRotationTransform(Vector3D.globalZ, Math.PI / 2);
            Geo.Near(Geo.P(-2, 1, 3), Geo.P(1, 2, 3) * quarter);
            // a third of a turn about (1,1,1) cycles the axes
            Geo.Near(Geo.P(0, 1, 0), Geo.P(1, 0, 0) * Transform.CreateRotationTransform(new Vector3D(1, 1, 1), 2 * Math.PI / 3));

            // In the product the right-hand transform acts first: (1,2,3) turns to (-2,1,3), then
            // moves to (-1,3,6).
            var both = Transform.Translation(1, 2, 3) * quarter;   // turn first, then move
            Geo.Near(Geo.P(-1, 3, 6), Geo.P(1, 2, 3) * both);
            Geo.Near(Geo.P(1, 2, 3), Geo.P(-1, 3, 6) * both.GetInverse());

            // The target's X is global Y and its Y is -global X. (1,0,0) maps to O + 1·X = (1,2,3)
            // + (0,1,0) = (1,3,3).
            var target = new Plane(Geo.P(1, 2, 3), Vector3D.globalY, -1 * Vector3D.globalX);
            Geo.Near(Geo.P(1, 3, 3), Geo.P(1, 0, 0) * Transform.PlaneToPlane(Plane.GlobalXY, target));
            // The reverse mapping takes the point back to (1,0,0).
            Geo.Near(Geo.P(1, 0, 0), Geo.P(1, 3, 3) * Transform.PlaneToPlane(target, Plane.GlobalXY));
        }

        [Fact]
        public void PlanesTurnMoveAndHoldPoints()
        {
            var plane = new Plane(Geo.P(5, 5, 0), Vector3D.globalX, Vector3D.globalY);
            // Rotate carries the origin round the global Z axis, taking (5,5,0) to (-5,5,0), while
            // RotateAbs keeps the origin and turns only the axes.
            var aboutWorld = plane.Rotate(Vector3D.globalZ, Math.PI / 2);
            var aboutOwn = plane.RotateAbs(Vector3D.globalZ, Math.PI / 2);
            Geo.Near(Geo.P(-5, 5, 0), aboutWorld.O);
            Geo.Near(Geo.P(5, 5, 0), aboutOwn.O);
            Geo.Near(Vector3D.globalY, aboutOwn.X);
            Geo.Near(-1 * Vector3D.globalX, aboutOwn.Y);
            // A Y given as (1,1,0) against X = (1,0,0) keeps only its part square to X, leaving
            // (0,1,0).
            Geo.Near(Vector3D.globalY, new Plane(Geo.P(0, 0), Vector3D.globalX, new Vector3D(1, 1, 0)).Y);   // Y is made square to X

            // a vertical plane y=2 with X along global X and Y up: its normal is -Y
            var wall = new Plane(Geo.P(0, 2, 0), Vector3D.globalX, Vector3D.globalZ);
            Geo.Near(new Vector3D(0, -1, 0), wall.Z);
            // The plane holds every point with y = 2, whatever x and z are.
            Assert.True(wall.IsPointOnPlane(Geo.P(3, 2, 7)));
            Assert.True(wall.IsPointOnPlane(Geo.P(3, 2, 0)));    // along the plane's X
            Assert.False(wall.IsPointOnPlane(Geo.P(3, 3, 7)));
            // Projection moves the point along the normal, so y goes from 5 to 2.
            Geo.Near(Geo.P(3, 2, 7), wall.ProjectPointOntoPlane(Geo.P(3, 5, 7)));
            // Transform moves along the plane's own axes, TransformAbs along the global ones
            Geo.Near(Geo.P(0, 2, 1), wall.Transform(Transform.Translation(0, 1, 0)).O);
            // TransformAbs moves along the global axes, giving an origin of (0,3,0).
            Geo.Near(Geo.P(0, 3, 0), wall.TransformAbs(Transform.Translation(0, 1, 0)).O);
            // Adding a vector moves the origin in global terms, as TransformAbs does.
            Geo.Near(Geo.P(0, 3, 0), (wall + new Vector3D(0, 1, 0)).O);
            // The orientation comparison ignores the origin, so a moved copy compares equal.
            Assert.True(wall.OrientationEqualsWithTolerance(wall + new Vector3D(4, 4, 4)));
            Assert.False(wall.OrientationEqualsWithTolerance(aboutOwn));
        }

        [Fact]
        public void MatricesRotateConcatenateAndMove()
        {
            // After a quarter turn about Z, the matrix's X axis is global Y.
            var z90 = Matrix4x4.ZrotateRad(Math.PI / 2);
            Geo.Near(new Vector3D(0, 1, 0), z90.X);
            var y90 = Matrix4x4.YrotateRad(Math.PI / 2);
            // A quarter turn about Y takes X to -Z.
            Geo.Near(new Vector3D(0, 0, -1), y90.X);
            // the rows of the second, turned by the first: X (0,0,-1) stays, Y (0,1,0) -> (-1,0,0)
            var both = Matrix4x4.Concat(z90, y90);
            Geo.Near(new Vector3D(0, 0, -1), both.X);
            Geo.Near(new Vector3D(-1, 0, 0), both.Y);
            // The * operator on matrices gives the same result as Concat.
            Assert.Equal(both, z90 * y90);
            // A further quarter turn about Z makes 180 degrees in all, so X becomes -X.
            Geo.Near(new Vector3D(-1, 0, 0), z90.Rotate(Vector3D.globalZ, Math.PI / 2).X);
            // Adding a vector sets the origin to (1,2,3), and the translation then moves it 10
            // along X.
            Geo.Near(new Vector3D(11, 2, 3), ((z90 + new Vector3D(1, 2, 3)) * Transform.Translation(10, 0, 0)).O);
            Assert.True(Matrix4x4.GlobalCoordinateSystem.IsCartesian);
        }

        /// <summary>
        /// The first two vectors are a and b and the next three the normal. The angle is read
        /// turning from a to b about the normal; seen from below (normal -Z), the 90 degree turn
        /// reads as 270.
        /// </summary>
        [Theory]
        [InlineData(1, 0, 0, 0, 1, 0, 0, 0, 1, 90)]
        [InlineData(1, 0, 0, 0, 1, 0, 0, 0, -1, 270)]   // seen from below
        [InlineData(1, 0, 0, -1, 0, 0, 0, 0, 1, 180)]
        [InlineData(1, 0, 0, 1, 0, 0, 0, 1, 0, 0)]
        [InlineData(0, 1, 0, 0, 0, 1, 1, 0, 0, 90)]     // in the vertical plane x=0
        public void AbsoluteAngleTurnsAboutTheNormal(double ax, double ay, double az, double bx, double by, double bz, double nx, double ny, double nz, double deg)
        {
            // Compared in degrees to 9 places, after RadToDeg.
            Assert.Equal(deg, new Vector3D(ax, ay, az).GetAbsoluteAngleRad(new Vector3D(bx, by, bz), new Vector3D(nx, ny, nz)).RadToDeg(), 9);
        }

        [Fact]
        public void VectorsMultiplyAndCompare()
        {
            Assert.Equal(new Vector3D(0, 0, 1), Vector3D.globalX.CrossProduct(Vector3D.globalY));
            // 1·(-4) + 2·5 + 3·(-6) = -12.
            Assert.Equal(-12, new Vector3D(1, 2, 3).DotProduct(new Vector3D(-4, 5, -6)));
            Assert.Equal(5, new Vector3D(3, 4).Length);
            Assert.True(new Vector3D(1, 1, 0).IsParalell(new Vector3D(-2, -2, 0)));
            Assert.False(new Vector3D(1, 1, 0).IsParalell(new Vector3D(1, 1.1, 0)));
            // The test expects an ArgumentException when the normal equals the first vector.
            Assert.Throws<ArgumentException>(() => Vector3D.globalX.GetAbsoluteAngleRad(Vector3D.globalY, Vector3D.globalX));
            // The smaller angle is unsigned, so (1,-1,0) gives 45 degrees, not 315.
            Assert.Equal(Math.PI / 4, new Vector3D(1, 0, 0).GetSmallerAngleRad(new Vector3D(1, -1, 0)), 9);
        }

        /// <summary>
        /// Each row gives a vector and the expected alpha and beta in degrees. For (-1,-1,√2) the
        /// horizontal length is √2, which equals z, so alpha is 45 degrees, and the azimuth points
        /// into the third quadrant at 225.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 0, 0, 45)]
        [InlineData(-1, -1, 1.4142135623730951, 45, 225)]
        [InlineData(1, -1, 0, 0, 315)]
        [InlineData(0, 0, -5, -90, 0)]      // column
        [InlineData(1e-7, 0, 5, 90, 0)]     // nearly a column
        public void ElevationAndAzimuth(double x, double y, double z, double alphaDeg, double betaDeg)
        {
            // For vertical vectors the rows expect an azimuth of 0, since there is no horizontal
            // direction to measure.
            new Vector3D(x, y, z).GetCSAngles(out var alpha, out var beta);
            Assert.Equal(alphaDeg, alpha.RadToDeg(), 6);
            Assert.Equal(betaDeg, beta.RadToDeg(), 6);
        }

        [Fact]
        public void PointsLieOnPlanesAndLines()
        {
            // The differences (3,4,12) give sqrt(9 + 16 + 144) = 13.
            Assert.Equal(13, Geo.P(1, 2, 3).Distance(Geo.P(4, 6, 15)), 9);
            Assert.True(Geo.P(3, 2, 9).IsOnPlane(Geo.P(0, 2, 0), Vector3D.globalY));
            // A point 0.001 off the plane is beyond the tolerance.
            Assert.False(Geo.P(3, 2.001, 9).IsOnPlane(Geo.P(0, 2, 0), Vector3D.globalY));
            Assert.True(Point3D.IsCollinear(Geo.P(0, 0, 0), Geo.P(1, 1, 1), Geo.P(-3, -3, -3)));
            // Coincident points count as collinear with any third point.
            Assert.True(Point3D.IsCollinear(Geo.P(0, 0, 0), Geo.P(0, 0, 0), Geo.P(5, 1, 2)));
            Assert.False(Point3D.IsCollinear(Geo.P(0, 0, 0), Geo.P(1, 1, 1), Geo.P(1, 1, 2)));
        }

        [Fact]
        public void BoundingBoxesGrowAndContain()
        {
            // The corners may be given in any order. Adding a point grows the box, giving min
            // (-2,-1,-3) and max (5,4,2), so the centre is (1.5,1.5,-0.5).
            var box = new BoundingBox(Geo.P(3, -1, 2), Geo.P(-2, 4, 0)) + Geo.P(5, 0, -3);
            Geo.Near(Geo.P(-2, -1, -3), box.Min);
            Geo.Near(Geo.P(5, 4, 2), box.Max);
            Geo.Near(Geo.P(1.5, 1.5, -0.5), box.Center);
            // 0.00005 past the max still counts as contained, while 0.1 past does not.
            Assert.True(box.Contains(Geo.P(5.00005, 4, 2)));
            Assert.False(box.Contains(Geo.P(5.1, 4, 2)));
            Assert.False(BoundingBox.Unset.Set);
            // Adding a point to an unset box yields a box at that point, not one reaching from
            // some default corner.
            Geo.Near(Geo.P(1, 2, 3), (BoundingBox.Unset + Geo.P(1, 2, 3)).Max);
            Assert.Equal(box.Max, (BoundingBox.Unset + box).Max);
            var unit = new BoundingBox(Geo.P(0, 0, 0), Geo.P(1, 1, 1));
            // Boxes that touch only at the corner (1,1,1) count as sharing volume.
            Assert.True(unit.HasCommonVolume(new BoundingBox(Geo.P(1, 1, 1), Geo.P(2, 2, 2))));
            Assert.False(unit.HasCommonVolume(new BoundingBox(Geo.P(1.1, 0, 0), Geo.P(2, 2, 2))));
            Assert.True(box.Contains(unit));
        }

        [Fact]
        public void AnglesNormaliseAndTolerancesCompare()
        {
            // Radian angles are normalised to [0, 2π): -π/2 becomes 1.5π, 5π becomes π and 2π
            // becomes 0.
            Assert.Equal(1.5 * Math.PI, MathUtil.NormaliseAngleRad(-Math.PI / 2), 9);
            Assert.Equal(Math.PI, MathUtil.NormaliseAngleRad(5 * Math.PI), 9);
            Assert.Equal(0, MathUtil.NormaliseAngleRad(2 * Math.PI), 9);
            // The inclusive variant keeps 2π as it is instead of wrapping it to 0.
            Assert.Equal(2 * Math.PI, MathUtil.NormaliseAngleRadInclusive(2 * Math.PI), 9);
            Assert.Equal(270, MathUtil.NormaliseAngleDeg(-90), 9);
            // 450 degrees wraps once to 90.
            Assert.Equal(90, MathUtil.NormaliseAngleDeg(450), 9);
            Assert.Equal(0, MathUtil.NormaliseAngleDeg(360), 9);
            Assert.Equal(360, MathUtil.NormaliseAngleDegInclusive(360), 9);
            Assert.Equal(180, Math.PI.RadToDeg(), 9);
            Assert.Equal(Math.PI / 6, 30.0.DegToRad(), 9);

            // The default tolerance accepts a difference of 0.00005 but not 0.0002, and an
            // explicit 0.001 accepts the larger difference.
            Assert.True(1.00005.EqualsWithTolerance(1));
            Assert.False(1.0002.EqualsWithTolerance(1));
            Assert.True(1.0002.EqualsWithTolerance(1, 0.001));
            // Within 2 % of 100: 101 passes, 103 does not.
            Assert.True(100.0.EqualsWithPercentageTolerance(101, 0.02));
            Assert.False(100.0.EqualsWithPercentageTolerance(103, 0.02));
            // Two zeros are equal, although a percentage of zero is zero.
            Assert.True(0.0.EqualsWithPercentageTolerance(0, 0.02));
            Assert.False(0.0.EqualsWithPercentageTolerance(1, 0.5));   // measured against the other value: 100 %
            // Points use the same default tolerance per coordinate: 0.00009 off in z passes,
            // 0.0002 fails.
            Assert.True(Geo.P(1, 1, 1).EqualsWithTolerance(Geo.P(1, 1, 1.00009)));
            Assert.False(Geo.P(1, 1, 1).EqualsWithTolerance(Geo.P(1, 1, 1.0002)));
        }
    }
}
