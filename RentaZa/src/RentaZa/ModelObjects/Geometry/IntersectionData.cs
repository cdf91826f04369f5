/*
 * Immutable record of one intersection between two edges, holding either a single point or an
 * overlapping edge. Each constructor also records whether the result touches the start or end of
 * either input edge. Visit lets callers handle both shapes in one call.
 */
using System;
using NorroRex.MathObjects;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Geometry
{
    public readonly struct IntersectionData
    {
        private readonly Point3D? singlePoint;

        public Point3D? SinglePoint => singlePoint;
        public IEdge Overlap { get; }
        public double Tolerance { get; }

        public bool IsSinglePoint => SinglePoint.HasValue;

        public bool IsOverlap => !(Overlap is null);

        public IEdge Edge { get; }

        public IEdge Other { get; }

        public bool Tangential { get; }
        public bool IsOnEdgeStartPoint { get; }
        public bool IsOnEdgeEndPoint { get; }
        public bool IsOnOtherStartPoint { get; }
        public bool IsOnOtherEndPoint { get; }


        /// <summary>
        /// For a point result, each endpoint flag is set when that endpoint equals the point under
        /// EqualsWithTolerance, without passing tolerance; the tolerance argument is only stored.
        /// </summary>
        public IntersectionData(IEdge edge, IEdge other, Point3D singlePoint, bool tangential, double tolerance = Values.EPS)
        {
            Edge = edge;
            Other = other;
            this.singlePoint = singlePoint;
            Overlap = null;
            Tangential = tangential;
            Tolerance = tolerance;
            IsOnEdgeStartPoint = Edge.StartNode.Value.EqualsWithTolerance(singlePoint);
            IsOnEdgeEndPoint = Edge.EndNode.Value.EqualsWithTolerance(singlePoint);
            IsOnOtherStartPoint = Other.StartNode.Value.EqualsWithTolerance(singlePoint);
            IsOnOtherEndPoint = Other.EndNode.Value.EqualsWithTolerance(singlePoint);
        }

        /// <summary>
        /// For an overlap result, a flag is set when that input endpoint lies on the overlap within
        /// Values.EPS, so an edge lying wholly inside the overlap gets both of its flags.
        /// </summary>
        public IntersectionData(IEdge edge, IEdge other, IEdge overlap, double tolerance = Values.EPS)
        {
            Edge = edge;
            Other = other;
            Overlap = overlap;
            singlePoint = null;
            Tangential = false;
            Tolerance = tolerance;
            IsOnEdgeStartPoint = Overlap.IsPointOnEdge(Edge.StartNode.Value, Values.EPS);
            IsOnEdgeEndPoint = Overlap.IsPointOnEdge(Edge.EndNode.Value, Values.EPS);
            IsOnOtherStartPoint =  Overlap.IsPointOnEdge(Other.StartNode.Value, Values.EPS);
            IsOnOtherEndPoint = Overlap.IsPointOnEdge(Other.EndNode.Value, Values.EPS);
        }

        /// <summary>
        /// A point result goes to the first callback; anything else goes to the second, which
        /// receives Overlap.
        /// </summary>
        public TResult Visit<TResult>(Func<Point3D, TResult> pointIntersection, Func<IEdge, TResult> overlappingIntersection)
        {
            if (IsSinglePoint && SinglePoint is Point3D p)
            {
                return pointIntersection(p);
            }
            else
            {
                return overlappingIntersection(Overlap);
            }
        }
    }
}
