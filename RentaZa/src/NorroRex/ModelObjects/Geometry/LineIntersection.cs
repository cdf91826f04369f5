/*
 * Computes where a fixed Line meets another Line or an Arc, returning a list of IntersectionData.
 * The list is empty on a miss, holds a point for a crossing or touch, and holds a Line when
 * parallel segments overlap. Line-line work first asks IsIntersection, which rejects non-coplanar
 * pairs and then runs an orientation test built on GetOrientation; only pairs that pass go on to
 * the overlap, shared-endpoint or projection steps. Line-arc work projects the arc centre onto the
 * line and derives zero, one or two points from the radius. The Line under test is set once in the
 * constructor and read by every method.
 */
using System;
using System.Collections.Generic;
using NorroRex.MathObjects;
using static NorroRex.MathObjects.MathUtil;

namespace NorroRex.ModelObjects.Geometry
{
    public class LineIntersection : IIntersection
    {
        /// <summary>
        /// Result of GetOrientation for a point r relative to the directed pair p→q, measured
        /// around a given normal.
        /// </summary>
        private enum Orientation
        {
            Clockwise,
            Counterclockwise,
            Collinear
        }

        readonly Line line;

        /// <summary>
        /// The orientation is the sign of -((q-p)×(r-q))·normal: a positive value gives Clockwise,
        /// and zero or negative gives Counterclockwise. The collinear test takes precedence
        /// whenever any one of the three points lies within tolerance of the Line through the other
        /// two, so near-degenerate triples do not depend on the tiny sign of val.
        /// </summary>
        private Orientation GetOrientation(Point3D p, Point3D q, Point3D r, Vector3D normal, double tolerance = 1e-4)
        {
            double val = -(q - p).CrossProduct(r - q).DotProduct(normal);

            if (new Line(p, q).PointDistanceFromLine(r, tolerance).EqualsWithTolerance(0.0, tolerance) ||
                new Line(p, r).PointDistanceFromLine(q, tolerance).EqualsWithTolerance(0.0, tolerance) ||
                new Line(r, q).PointDistanceFromLine(p, tolerance).EqualsWithTolerance(0.0, tolerance))
            {
                return Orientation.Collinear;
            }

            return (val > 0) ? Orientation.Clockwise : Orientation.Counterclockwise;
        }

        public IList<IntersectionData> Intersect(Line other, double tolerance = 1e-4)
        {
            List<IntersectionData> result = new List<IntersectionData>();
            if (!IsIntersection(other, tolerance))
            {
                return result;
            }

            // Parallel pairs that passed IsIntersection share a carrier line, so the result is
            // either a touching endpoint or an overlapping segment. Containment is tested first:
            // if one segment lies wholly on the other, the contained segment is returned as the
            // overlap.
            if (line.IsParalell(other.LineVector, tolerance))
            {
                if (line.IsPointOnEdge(other.StartNode.Value) && line.IsPointOnEdge(other.EndNode.Value))
                {
                    result.Add(new IntersectionData(line, other, other));
                    return result;
                }
                if (other.IsPointOnEdge(line.StartNode.Value) && other.IsPointOnEdge(line.EndNode.Value))
                {
                    result.Add(new IntersectionData(line, other, line));
                    return result;
                }
                // Shared endpoints give a single point only when the segments extend away from
                // each other. Equal starts or equal ends need differing unit vectors, which for
                // parallel lines means opposite directions; end-to-start joins need the same
                // direction. Otherwise the segments overlap and fall through.
                if (line.StartNode.Value.EqualsWithTolerance(other.StartNode.Value))
                {
                    if (!line.LineVector.UnitVector.EqualsWithTolerance(other.LineVector.UnitVector))
                    {
                        result.Add(new IntersectionData(line, other, line.StartNode.Value, false));
                        return result;
                    }
                }
                if (line.EndNode.Value.EqualsWithTolerance(other.EndNode.Value))
                {
                    if (!line.LineVector.UnitVector.EqualsWithTolerance(other.LineVector.UnitVector))
                    {
                        result.Add(new IntersectionData(line, other, line.EndNode.Value, false));
                        return result;
                    }
                }
                if (line.EndNode.Value.EqualsWithTolerance(other.StartNode.Value))
                {
                    if (line.LineVector.UnitVector.EqualsWithTolerance(other.LineVector.UnitVector))
                    {
                        result.Add(new IntersectionData(line, other, line.EndNode.Value, false));
                        return result;
                    }
                }
                if (line.StartNode.Value.EqualsWithTolerance(other.EndNode.Value))
                {
                    if (line.LineVector.UnitVector.EqualsWithTolerance(other.LineVector.UnitVector))
                    {
                        result.Add(new IntersectionData(line, other, line.StartNode.Value, false));
                        return result;
                    }
                }

                // In a partial overlap, the overlap runs from the endpoint of other lying on line
                // to the endpoint of line lying on other. Example: line (0,0)-(10,0), other
                // (5,0)-(15,0): other's start is on line but line's start is not on other, so the
                // overlap is (10,0)-(5,0).
                if (line.IsPointOnEdge(other.StartNode.Value))
                {
                    if (other.IsPointOnEdge(line.StartNode.Value))
                    {
                        result.Add(new IntersectionData(line, other, new Line(line.StartNode.Value, other.StartNode.Value)));
                    }
                    else
                    {
                        result.Add(new IntersectionData(line, other, new Line(line.EndNode.Value, other.StartNode.Value)));
                    }
                }
                else if (other.IsPointOnEdge(line.StartNode.Value))
                {
                    result.Add(new IntersectionData(line, other, new Line(line.StartNode.Value, other.EndNode.Value)));
                }
                else
                {
                    result.Add(new IntersectionData(line, other, new Line(line.EndNode.Value, other.EndNode.Value)));
                }

                return result;
            }
            else if (line.StartNode.Value.EqualsWithTolerance(other.StartNode.Value, tolerance))
            {
                result.Add(new IntersectionData(line, other, line.StartNode.Value, false, tolerance));
                return result;
            }
            else if (line.StartNode.Value.EqualsWithTolerance(other.EndNode.Value, tolerance))
            {
                result.Add(new IntersectionData(line, other, line.StartNode.Value, false, tolerance));
                return result;
            }
            else if (line.EndNode.Value.EqualsWithTolerance(other.StartNode.Value, tolerance))
            {
                result.Add(new IntersectionData(line, other, line.EndNode.Value, false, tolerance));
                return result;
            }
            else if (line.EndNode.Value.EqualsWithTolerance(other.EndNode.Value, tolerance))
            {
                result.Add(new IntersectionData(line, other, line.EndNode.Value, false, tolerance));
                return result;
            }
            else
            {
                // P and Q are the projections of other's endpoints onto line, and a and b are the
                // endpoints' distances from those projections. With the endpoints on opposite
                // sides, the crossing splits PQ in the ratio a:b by similar triangles.
                var P = line.ProjectPointOntoEdge(other.StartNode.Value);
                var Q = line.ProjectPointOntoEdge(other.EndNode.Value);
                var a = (other.StartNode.Value - P).Length;
                var b = (other.EndNode.Value - Q).Length;
                var c = (P - Q).Length;
                // A c near zero means both projections coincide, so P is the crossing point; this
                // also avoids taking the unit vector of a zero-length Q-P.
                if (0.0.EqualsWithTolerance(c))
                {
                    result.Add(new IntersectionData(line, other, P, false, tolerance));
                    return result;
                }
                var u = (Q - P).UnitVector;
                // Example: line on the x axis, other from (2,3,0) to (6,-1,0): P=(2,0,0),
                // Q=(6,0,0), a=3, b=1, c=4, h=4·3/4=3, so R=(5,0,0).
                var h = c * a / (a + b);
                var R = P + u * h;
                result.Add(new IntersectionData(line, other, R, false, tolerance));
                return result;
            }
        }

        /// <summary>
        /// Segments can only meet when coplanar, so a fourth point off the plane of the first three
        /// rejects the pair early. When those three points are collinear no plane exists and the
        /// check is skipped.
        /// </summary>
        private bool IsIntersection(Line other, double tolerance = 1e-4)
        {
            Point3D p1 = line.StartNode.Value;
            Point3D q1 = line.EndNode.Value;
            Point3D p2 = other.StartNode.Value;
            Point3D q2 = other.EndNode.Value;

            if (!Point3D.IsCollinear(line.StartNode.Value,line.EndNode.Value,other.StartNode.Value, tolerance))
            {
                var plane = new Plane(line.StartNode.Value, line.EndNode.Value, other.StartNode.Value);
                if (!plane.IsPointOnPlane(other.EndNode.Value, tolerance))
                {
                    return false;
                }

            }

            // The normal is the cross product of the two directions, giving all four orientation
            // calls the same reference side. For parallel segments it is zero, so val is zero, no
            // call returns Clockwise, and only the collinear cases below can succeed.
            Vector3D normal = (q1 - p1).CrossProduct(q2 - p2);
            Orientation o1 = GetOrientation(p1, q1, p2, normal, tolerance);
            Orientation o2 = GetOrientation(p1, q1, q2, normal, tolerance);
            Orientation o3 = GetOrientation(p2, q2, p1, normal, tolerance);
            Orientation o4 = GetOrientation(p2, q2, q1, normal, tolerance);

            // Each segment's endpoints fall on different sides of the other segment, which is a
            // proper crossing.
            if (o1 != o2 && o3 != o4)
                return true;

            // In the collinear cases, a point lined up with the other pair counts only if it also
            // lies on that segment within tolerance.
            if (o1 == Orientation.Collinear && line.IsPointOnEdge(p2, tolerance))
                return true;

            if (o2 == Orientation.Collinear && line.IsPointOnEdge(q2, tolerance))
                return true;

            if (o3 == Orientation.Collinear && other.IsPointOnEdge(p1, tolerance))
                return true;

            if (o4 == Orientation.Collinear && other.IsPointOnEdge(q1, tolerance))
                return true;

            return false;
        }


        /// <summary>
        /// The distance diff from the arc centre to its projection on line decides the case: equal
        /// to the radius is a tangent, greater is a miss, and smaller gives up to two points. The
        /// tangent and miss checks run first, so the square root below never sees a negative
        /// argument.
        /// </summary>
        public IList<IntersectionData> Intersect(Arc arc, double tolerance = 1e-4)
        {
            List<IntersectionData> result = new List<IntersectionData>();
            var projectedPoint = line.ProjectPointOntoEdge(arc.OrigoPoint);
            var diff = (projectedPoint - arc.OrigoPoint).Length;

            if (diff.EqualsWithTolerance(arc.Radius, tolerance))
            {
                if (arc.IsPointOnEdge(projectedPoint, tolerance) && line.IsPointOnEdge(projectedPoint, tolerance))
                {
                    // The tangent point is recorded with true, where the two crossing points below
                    // pass false.
                    result.Add(new IntersectionData(line, arc, projectedPoint,true, tolerance));
                    return result;
                }
                else
                {
                    return result;
                }
            }

            if (diff > arc.Radius)
            {
                return result;
            }

            // This is the half-chord length by Pythagoras: radius 5 and diff 3 give 4, so the
            // candidates lie 4 units either way along line from the projected point. Each
            // candidate is kept only if it lies on both the arc and the segment, so the result
            // holds zero, one or two points.
            var length = Math.Sqrt(arc.Radius * arc.Radius - diff * diff);
            var deltaVector = line.LineVector.UnitVector * length;
            var referencePoint = projectedPoint + deltaVector;
            var referencePoint2 = projectedPoint + deltaVector * -1;

            if (arc.IsPointOnEdge(referencePoint, tolerance) && line.IsPointOnEdge(referencePoint, tolerance))
            {
                result.Add(new IntersectionData(line, arc, referencePoint, false, tolerance));
            }

            if (arc.IsPointOnEdge(referencePoint2, tolerance) && line.IsPointOnEdge(referencePoint2, tolerance))
            {
                result.Add(new IntersectionData(line, arc, referencePoint2, false, tolerance));
            }

            return result;
        }

        /// <summary>
        /// Stores the segment that every Intersect call tests against.
        /// </summary>
        public LineIntersection(Line _line)
        {
            line = _line;
        }
    }
}
