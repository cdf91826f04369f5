/*
 * Computes where the wrapped arc meets a line or another arc and returns the results as a list of
 * IntersectionData. Line queries are handed to LineIntersection. Arc–arc queries run through a
 * fixed sequence of cases: centres too far apart, external touching, the same circle (an angular
 * overlap), coplanar crossing, parallel planes, and finally non-coplanar arcs. The non-coplanar
 * case is reduced to line–arc intersections along the line where the two planes meet. Every
 * reported point must lie on both arcs within the tolerance.
 */
using NorroRex.MathObjects;
using System;
using System.Collections.Generic;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Geometry
{
    public class ArcIntersection : IIntersection
    {
        /// <summary>
        /// Arc given to the constructor; every query treats it as the first edge of the result.
        /// </summary>
        private Arc arc;

        /// <summary>
        /// Swaps roles: the line is wrapped in LineIntersection, which tests it against this arc.
        /// </summary>
        public IList<IntersectionData> Intersect(Line line, double tolerance = Values.EPS)
        {
            LineIntersection lineIntersect = new LineIntersection(line);
            return lineIntersect.Intersect(arc, tolerance);
        }

        public IList<IntersectionData> Intersect(Arc other, double tolerance = Values.EPS)
        {
            List<IntersectionData> returnVal = new List<IntersectionData>();

            double distanceOfCenters = (arc.OrigoPoint - other.OrigoPoint).Length;
            
            // Direction from this centre toward the other, used for the external contact point and
            // for the coplanar chord construction.
            Vector3D unitVectorOfCentersFromArc = (other.OrigoPoint - arc.OrigoPoint).UnitVector;
            
            // Point on this arc's circle facing the other centre; when the circles touch from
            // outside, this is their only contact point.
            Point3D symmetryPointOfArc2ToExtremumPoint = arc.OrigoPoint + unitVectorOfCentersFromArc * arc.Radius;
            
            // If the centres are farther apart than the summed radii plus tolerance, the circles
            // cannot meet, so the list stays empty.
            if (distanceOfCenters - tolerance > arc.Radius + other.Radius)
            {
                return returnVal;
            }

            // External tangency counts only if the contact point lies within both arcs' spans, and
            // it is then reported as one tangential point.
            if (MathUtil.EqualsWithTolerance(distanceOfCenters, arc.Radius + other.Radius, tolerance)
                && arc.IsPointOnEdge(symmetryPointOfArc2ToExtremumPoint, tolerance) && other.IsPointOnEdge(symmetryPointOfArc2ToExtremumPoint, tolerance))
            {
                returnVal.Add(new IntersectionData(arc, other, symmetryPointOfArc2ToExtremumPoint, true, tolerance));
                return returnVal;
            }

            // Same centre, same radius and the same plane put both arcs on one circle, so any
            // result is a shared stretch of arc rather than points.
            if (MathUtil.EqualsWithTolerance(arc.OrigoPoint, other.OrigoPoint, tolerance)
                && MathUtil.EqualsWithTolerance(arc.Radius, other.Radius, tolerance)
                && arc.IsOnPlane(other.OrigoPoint, other.LocalCoordinateSystem.Z, tolerance))
            {
                // A full circle contains the whole of the other arc on that circle, so the other
                // arc itself is the overlap; the next branch is the mirror case.
                if (arc.IsCircle)
                {
                    returnVal.Add(new IntersectionData(arc, other, other, tolerance));
                    return returnVal;
                }

                if (other.IsCircle)
                {
                    returnVal.Add(new IntersectionData(arc, other, arc, tolerance));
                    return returnVal;
                }

                // Angle from this plane's X axis to the other's, about this arc's normal; adding
                // it to the other arc's angles expresses them in this arc's frame.
                double rotationOtherToArcPlane = arc.Plane.X.GetAbsoluteAngleRad(other.Plane.X, arc.Plane.Z);
                // Both arcs are made clockwise so that their angles decrease from start to end.
                Arc clockwisedArc = arc.Clockwise ? arc : (Arc)arc.Reverse();
                Arc clockwisedOther = other.Clockwise ? other : (Arc)other.Reverse();

                double arcStart = clockwisedArc.StartAngleRad;
                // Forces end below start; for example, start 0.5 and end 1.0 gives end 1.0 − 2π ≈
                // −5.28, a clockwise sweep of about 5.78 rad.
                double arcEnd = clockwisedArc.StartAngleRad > clockwisedArc.EndAngleRad ? clockwisedArc.EndAngleRad : clockwisedArc.EndAngleRad - 2 * Math.PI;

                double otherStart = clockwisedOther.StartAngleRad;
                double otherEnd = clockwisedOther.StartAngleRad > clockwisedOther.EndAngleRad ? clockwisedOther.EndAngleRad : clockwisedOther.EndAngleRad - 2 * Math.PI;


                otherStart = otherStart + rotationOtherToArcPlane;
                otherEnd = otherEnd + rotationOtherToArcPlane;

                // The two loops move otherStart into (arcEnd, arcEnd + 2π], shifting otherEnd by
                // the same amount; for example, arcEnd −1 and otherStart 10 become 10 − 2π ≈ 3.72.
                while (otherStart > arcEnd + 2 * Math.PI)
                {
                    otherStart = otherStart - 2 * Math.PI;
                    otherEnd = otherEnd - 2 * Math.PI;
                }

                while (otherStart <= arcEnd)
                {
                    otherStart = otherStart + 2 * Math.PI;
                    otherEnd = otherEnd + 2 * Math.PI;
                }

                // With decreasing angles, the shared range runs from the lower start down to the
                // higher end; if the lower start is already below the higher end, the spans share
                // nothing.
                double minStart = Math.Min(arcStart, otherStart);
                double maxEnd = Math.Max(arcEnd, otherEnd);

                if (minStart < maxEnd)
                {
                    return returnVal;
                }

                // The overlap is rebuilt in this arc's plane; a non-circle whose ends coincide has
                // no length and is dropped.
                Arc overlap = new Arc(clockwisedArc.Radius, minStart, maxEnd, clockwisedArc.Plane, true);
                if (!overlap.IsCircle && MathUtil.EqualsWithTolerance(overlap.StartPoint, overlap.EndPoint))
                {
                    return returnVal;
                }

                IntersectionData intersectionData = new IntersectionData(arc, other, overlap, tolerance);
                returnVal.Add(intersectionData);

                return returnVal;
            }

            if (arc.IsOnPlane(other.OrigoPoint, other.LocalCoordinateSystem.Z, tolerance))
            {
                // Coplanar arcs on different circles use the two-circle construction: a = (d² +
                // r1² − r2²)/(2d) is the distance from this centre to the common chord, and h =
                // √(r1² − a²) is the half-chord; for example, d 10, r1 6, r2 8 give a 3.6 and h
                // 4.8.
                double distanceOfCenterPointFromIntersection = (distanceOfCenters * distanceOfCenters + arc.Radius * arc.Radius - other.Radius * other.Radius) / (2 * distanceOfCenters);
                Point3D centerPointInIntersection = arc.OrigoPoint + unitVectorOfCentersFromArc * distanceOfCenterPointFromIntersection;

                // The chord runs in-plane, perpendicular to the line of centres, obtained as this
                // arc's normal crossed with that line.
                Vector3D directionPerpendicular = arc.LocalCoordinateSystem.Z.CrossProduct(unitVectorOfCentersFromArc);

                Line possibleIntersectionLine = new Line(centerPointInIntersection, centerPointInIntersection + directionPerpendicular);

                double distanceFromDualIntersectionPoints = Math.Sqrt(arc.Radius * arc.Radius - distanceOfCenterPointFromIntersection * distanceOfCenterPointFromIntersection);

                // The two candidates lie at ±h along the chord; each is kept only if it lies on
                // both arcs, so zero, one or two points can result.
                Point3D intersectionPoint1 = centerPointInIntersection + (possibleIntersectionLine.LineVector.UnitVector * distanceFromDualIntersectionPoints);
                Point3D intersectionPoint2 = centerPointInIntersection + (possibleIntersectionLine.LineVector.UnitVector * distanceFromDualIntersectionPoints * -1);

                if (arc.IsPointOnEdge(intersectionPoint1, tolerance) && other.IsPointOnEdge(intersectionPoint1, tolerance))
                {
                    returnVal.Add(new IntersectionData(arc, other, intersectionPoint1, false, tolerance));
                }

                if (arc.IsPointOnEdge(intersectionPoint2, tolerance) && other.IsPointOnEdge(intersectionPoint2, tolerance))
                {
                    returnVal.Add(new IntersectionData(arc, other, intersectionPoint2, false, tolerance));
                }

                return returnVal;
            }

            // Parallel normals here mean separate parallel planes, since coplanar arcs were
            // handled above, so nothing meets.
            if (arc.LocalCoordinateSystem.Z.IsParalell(other.LocalCoordinateSystem.Z, tolerance))
            {
                return returnVal;
            }

            // Non-coplanar arcs can only meet on the line shared by both planes, whose direction
            // is the cross product of the normals.
            Vector3D planeIntersectionDirection = arc.Plane.Z.CrossProduct(other.Plane.Z).UnitVector;

            // Uses this arc's X axis, or Y when X is within 45° of the shared-line direction, so
            // the helper line from the centre crosses the other plane at a point on the shared
            // line.
            Vector3D directionFromIntersectionToAnyArcPoint = (Math.Abs(planeIntersectionDirection.DotProduct(arc.Plane.X)) > Math.Cos(Math.PI / 4) ? arc.Plane.Y : arc.Plane.X);
            Point3D pointOnIntersectionLine =  Intersect(other.Plane, new Line(arc.OrigoPoint, arc.OrigoPoint + directionFromIntersectionToAnyArcPoint), tolerance);

            // Segment through that point, reaching 2·radius each way, which is then intersected
            // with each arc.
            Line intersectionLine = new Line(pointOnIntersectionLine + planeIntersectionDirection * 2 * arc.Radius, pointOnIntersectionLine + planeIntersectionDirection * -2 * arc.Radius);

            IList<IntersectionData> dataOfIntersectionOnArc = intersectionLine.Intersect(arc);
            IList<IntersectionData> dataOfIntersectionOnOther = intersectionLine.Intersect(other);

            // A single tangential hit on either arc decides the result: the out list holds the
            // tangent point if it lies on both arcs and stays empty otherwise.
            if (TryGetTangentialIntersection(dataOfIntersectionOnArc, arc, other, out returnVal, tolerance) || TryGetTangentialIntersection(dataOfIntersectionOnOther, arc, other, out returnVal, tolerance))
            {
                return returnVal;
            }
            // Otherwise, points where the segment crosses this arc are kept when they also lie on
            // the other arc.
            foreach (IntersectionData d in dataOfIntersectionOnArc)
            {
                if (d.SinglePoint is Point3D p)
                {
                    if (arc.IsPointOnEdge(p, tolerance) && other.IsPointOnEdge(p, tolerance))
                    {
                        returnVal.Add(new IntersectionData(arc, other, p, false, tolerance));
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Line–plane intersection: t = n·(planeOrigin − lineStart) / n·direction along the unit
        /// direction; the line must not be parallel to the plane, or the divisor is zero.
        /// </summary>
        private Point3D Intersect(Plane plane, Line line, double tolerance = Values.EPS)
        {
            Vector3D planeNormal = plane.Z;
            Vector3D planeRelativeCenter = plane.O - Plane.GlobalXY.O;
            Vector3D originRelativeStart = line.StartNode.Value - Plane.GlobalXY.O;
            Vector3D lineDirection = line.LineVector.UnitVector;

            double intersectionDistance = (planeNormal.DotProduct(planeRelativeCenter) - planeNormal.DotProduct(originRelativeStart)) / planeNormal.DotProduct(lineDirection);
            return line.StartNode.Value + lineDirection * intersectionDistance;
        }

        public ArcIntersection(Arc _arc)
        {
            arc = _arc;
        }

        /// <summary>
        /// Returns true only when the list holds exactly one tangential entry, which tells the
        /// caller to stop; result then holds that point only if it lies on both arcs. Any other
        /// list returns false with result empty.
        /// </summary>
        internal static bool TryGetTangentialIntersection(IList<IntersectionData> intersections, Arc checkedArc, Arc otherArc, out List<IntersectionData> result, double tol = Values.EPS)
        {
            result = new List<IntersectionData>();

            if (intersections.Count == 1)
            {
                if (intersections[0].Tangential)
                {
                    if (intersections[0].SinglePoint is Point3D p)
                    {
                        if (checkedArc.IsPointOnEdge(p, tol) && otherArc.IsPointOnEdge(p, tol))
                        {
                            result.Add(new IntersectionData(checkedArc, otherArc, p, true, tol));
                        }
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
