using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorroRex.Constants;
using static NorroRex.ModelObjects.General.ModelObject;

namespace NorroRex.ModelObjects.Geometry
{
    /// <summary>
    /// A closed loop of edges, optionally with hole polygons, that owns its edges, holes and a
    /// local coordinate system derived from the first edge.
    /// </summary>
    public class Polygon : ModelObjectWithLayer, ILocalCoordinateSystem
    {
        /// <summary>
        /// specifies if a polygon is a boundary or hole.
        /// </summary>
        private readonly POLYGON_type polygonType;

        /// <summary>
        /// Object reference list of the polygon edges. Owned by the polygon.
        /// </summary>
        private ModObjRefList<IEdge> _edges;

        /// <summary>
        /// Object reference list of the polygon holes. These are owned by the polygon and must have <see cref="PolygonType"/> hole.
        /// </summary>
        private ModObjRefList<Polygon> _holes;

        /// <summary>
        /// Defining the local coordinate system based on <see cref="Edges"/>.
        /// </summary>
        private ModObjRef<CoordinateSystem> _coordinateSystem;

        /// <summary>
        /// <see cref="POLYGON_type"/>.
        /// </summary>
        public POLYGON_type PolygonType
        {
            get => polygonType;
        }

        /// <summary>
        /// The edges of the polygon. Not null.
        /// </summary>
        public IReadOnlyList<IEdge> Edges
        {
            get => _edges;
        }

        /// <summary>
        /// The holes of the polygon.
        /// </summary>
        public IReadOnlyList<Polygon> Holes
        {
            get => _holes;
        }

        public CoordinateSystem LocalCoordinateSystem
        {
            get => _coordinateSystem;
        }

        /// <summary>
        /// Creates a polygon with no edges.
        /// </summary>
        public Polygon() : base()
        {
            // The edge list is owned by the polygon and gets OnValueChanged as its change
            // callback.
            _edges = new ModObjRefList<IEdge>(this, eReferenceType.eOwn, 0, OnValueChanged);

            _holes = new ModObjRefList<Polygon>(this, eReferenceType.eOwn, 0, OnValueChanged);

            // The coordinate system starts as a fresh default, so LocalCoordinateSystem is never
            // null. CalcLocalCoordSys returns early without edges, so an edgeless polygon keeps
            // this default.
            _coordinateSystem = new ModObjRef<CoordinateSystem>(this, OnValueChanged, eReferenceType.eOwn);
            _coordinateSystem.Set(new CoordinateSystem());
        }

        /// <summary>
        /// Creates a circle or a polygon with <paramref name="edges"/>.
        /// </summary>
        /// <param name="edges">The closed loop set of edges.</param>
        /// <param name="type">The polygon type.</param>
        public Polygon(IEnumerable<IEdge> edges, POLYGON_type type = POLYGON_type.normal) : this()
        {
            // Add edges
            foreach (IEdge edge in edges)
            {
                // Edges are kept in the given order and are not sorted, unlike SetEdges. IsClosed
                // later expects them already chained head to tail.
                _edges.Add(edge);
            }
            // polygonType is readonly, so only constructors can set it. The parameterless and arc
            // constructors leave it at the enum default.
            polygonType = type;
            CalcLocalCoordSys();
        }

        /// <summary>
        /// Creates a polygon with <paramref name="edges"/> and an owner.
        /// </summary>
        /// <param name="edges">The closed loop set of edges.</param>
        /// <param name="ownerGuid">The guid of the owner.</param>
        /// <param name="type">The polygon type.</param>
        public Polygon(IEnumerable<IEdge> edges, Guid ownerGuid, POLYGON_type type = POLYGON_type.normal) : this(edges, type)
        {
            OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Creates a polygon with <paramref name="edges"/>, <paramref name="holes"/> and an owner guid.
        /// </summary>
        /// <param name="edges">The closed loop set of edges.</param>
        /// <param name="holes">The set of holes.</param>
        /// <param name="ownerGuid">The guid of the owner.</param>
        public Polygon(IEnumerable<IEdge> edges, IEnumerable<Polygon> holes, Guid ownerGuid) : this(edges)
        {
            OwnerGuid = ownerGuid;
            // Throws ArgumentException if any hole is not of hole type.
            SetHoles(holes);
        }

        /// <summary>
        /// Creates a polygon from an arc. No owner.
        /// </summary>
        /// <param name="cSArc">The arc to be converted to polygon. An arc that is not a circle is closed with a line.</param>
        public Polygon(Arc cSArc) : this()
        {
            _edges.Add(cSArc);
            // A partial arc is closed with a line from its end back to its start, so IsClosed
            // holds for the resulting two edges.
            if (!cSArc.IsCircle)
            {
                Line closingLine = new Line(cSArc.EndPoint, cSArc.StartPoint);
                _edges.Add(closingLine);
            }
            CalcLocalCoordSys();
        }

        /// <summary>
        /// Sets the edges of the polygon. The order of the edges does not nessecarly has to match with the position in the list.
        /// Edges are sorted to a closed polygon.
        /// </summary>
        /// <param name="edges">The list of edges.</param>
        /// <returns>False if polygon could not be closed.</returns>
        public bool SetEdges(IEnumerable<IEdge> edges)
        {
            // Greedy chaining starts from the first given edge and repeatedly appends the first
            // remaining edge whose start matches the current end within tolerance. Edges are never
            // reversed, so an edge stored in the opposite direction never matches. An empty input
            // throws at toBeSorted[0].
            List<IEdge> sorted = new List<IEdge>();
            List<IEdge> toBeSorted = edges.ToList();

            sorted.Add(toBeSorted[0]);
            toBeSorted.RemoveAt(0);
            // Example with A(0→1), C(2→0), B(1→2): pass 0 appends B, pass 1 appends C, and pass 2
            // finds C ending at A's start, so the order A, B, C is stored. A single full circle
            // closes on pass 0.
            for (int i = 0; i < edges.Count(); i++)
            {
                // If the previous pass appended nothing, the chain broke and the polygon cannot be
                // closed.
                if (sorted.Count != i + 1) return false;
                for (int j = 0; j < toBeSorted.Count(); j++)
                {
                    if (sorted[i].EndNode.Value.EqualsWithTolerance(toBeSorted[j].StartNode.Value))
                    {
                        sorted.Add(toBeSorted[j]);
                        toBeSorted.RemoveAt(j);
                        break;
                    }
                }
                //if last edge node matches the first, finish
                if (sorted[i].EndNode.Value.EqualsWithTolerance(sorted[0].StartNode.Value))
                {
                    // The handler is detached so Clear and AddMultiple do not recalculate the
                    // coordinate system per change. The single OnValueChanged call after
                    // reattaching reports the whole replacement once.
                    ValueChanged -= HandleValueChange;
                    _edges.Clear();
                    _edges.AddMultiple(sorted);
                    ValueChanged += HandleValueChange;
                    OnValueChanged(null, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the holes. They have to be a valid clockwise polygons inside <see cref="Edges"/>.
        /// and their <see cref="LocalCoordinateSystem"/> has to be an exact copy of of the polygon.
        /// </summary>
        /// <param name="holes">The set of holes.</param>
        /// <exception cref="ArgumentException"></exception>
        public void SetHoles(IEnumerable<Polygon> holes)
        {
            // Existing holes are cleared first. If a later item throws, the holes added before it
            // stay and the earlier set is lost. Only PolygonType is checked here.
            _holes.Clear();
            foreach (Polygon item in holes)
            {
                if (item.PolygonType == POLYGON_type.hole)
                    _holes.Add(item);
                else
                    throw new ArgumentException("Can only set holes with hole type polygons!");
            }
        }

        public void SetCoordinateSystem(CoordinateSystem target)
        {
            //first check if the target coordinate system's XY plane is parallell with the polygon plane
            if (Math.Abs(Math.Abs(target.Value.Z.UnitVector.DotProduct(LocalCoordinateSystem.Value.Z.UnitVector)) - 1) > Values.EPS)
                throw new ArgumentException("Target coordinate system must have same XY plane as the polygon plane");
            // For a full circle, CalcLocalCoordSys takes its plane from the arc's own system, so
            // the arc is reoriented as well. The handler is detached meanwhile so no recalculation
            // overrides the target.
            if (_edges[0] is Arc cSArc && cSArc.IsCircle)
            {
                ValueChanged -= HandleValueChange;
                _coordinateSystem.Set(target);
                cSArc.SetLocalCSCoordSysOrientation(target.Value);
                ValueChanged += HandleValueChange;
            }
            else
            {
                _coordinateSystem.Set(target);
            }
        }

        /// <summary>
        /// Any value change recomputes the coordinate system from the current edges.
        /// </summary>
        private void HandleValueChange(object sender, EventArgs e)
        {
            CalcLocalCoordSys();
        }

        public override string ToString()
        {
            return "CS Polygon, Lines: " + _edges.Count + " Holes: " + Holes.Count + " Guid: " + InstanceGuid;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// Recalculates the <see cref="LocalCoordinateSystem"/> based on the first edge.
        /// </summary>
        private void CalcLocalCoordSys()
        {
            if (Edges.Count() == 0)
            {
                return;
            }
            Plane targetPlane;
            // A full circle has coinciding start and end, so its plane is taken from the arc
            // itself rather than built from points.
            if ((_edges[0] as Arc)?.IsCircle ?? false)
            {
                targetPlane = (_edges[0] as Arc).LocalCoordinateSystem.Value;
            }
            else
            {
                Point3D startPoint = _edges[0].StartNode.Value;
                Point3D endPoint = _edges[0].EndNode.Value;
                // For a line, midPoint starts equal to startPoint, so the search loop always runs
                // at least once.
                Point3D midPoint = (_edges[0] as Arc)?.GetMiddlePointOnArc() ?? startPoint;
                //This part makes sure that if the first segment is collinear, another point will be chosen, 
                //so the plane won't flip later on
                int i = 1;
                // A third point off the first edge's line is needed for a normal. Later edges are
                // tried in order, using an arc's midpoint or an edge's end node.
                while (startPoint.EqualsWithTolerance(midPoint) || Point3D.IsCollinear(startPoint, endPoint, midPoint))
                {
                    // If every candidate is collinear, the method returns with the coordinate
                    // system and the handler subscription unchanged.
                    if (i >= _edges.Count) { return; }
                    midPoint = (_edges[i] is Arc arc) ? arc.MidPoint : _edges[i].EndNode.Value;
                    i++;
                }

                // X points from the first edge's end toward its start.
                Vector3D edgeVecStartEnd = (startPoint - endPoint).UnitVector;
                Vector3D edgeVectorOtherToEndPoint = edgeVecStartEnd.CrossProduct((endPoint - midPoint).UnitVector).UnitVector;
                // yEdge is perpendicular to both X and the plane normal, so it lies in the polygon
                // plane.
                Vector3D yEdge = edgeVecStartEnd.CrossProduct(edgeVectorOtherToEndPoint).UnitVector;

                //Try to set the origin to the collective centre of the edges' startpoints
                Vector3D origin = new Vector3D(0, 0, 0);
                foreach (IEdge edge in Edges)
                {
                    origin += (Vector3D)edge.StartNode.Value;
                }
                origin /= Edges.Count();

                //construct the local coords from the polygon
                targetPlane = new Plane((Point3D)origin, edgeVecStartEnd, yEdge);
            }

            // Detaching before reattaching at the end keeps exactly one subscription however often
            // this runs. It is also what first subscribes the handler.
            ValueChanged -= HandleValueChange;

            //checks if the current local coord sys z direction is different than the targetplane's z direction. If they are the same only then
            //they should not be replaced
            if (!(LocalCoordinateSystem.Value.O.IsOnPlane(targetPlane.O, targetPlane.Z)
                && LocalCoordinateSystem.Value.Z.IsParalell(targetPlane.Z)))
            {
                LocalCoordinateSystem.Value = targetPlane;
            }

            // A system without an owner adopts the polygon's owner.
            if (LocalCoordinateSystem.OwnerGuid == Guid.Empty)
            {
                //local cs was added later (for example at reading from file)
                LocalCoordinateSystem.SetOwnerGuid(OwnerGuid);
            }

            ValueChanged += HandleValueChange;
        }

        /// <summary>
        /// Checks if it is a valid polygon. It must be closed and on one plane. And the edges must be on that plane.
        /// </summary>
        /// <returns>True if valid polygon.</returns>
        public override bool IsValid()
        {
            // IsOnePlane runs first and indexes the first edge, so a polygon without edges throws
            // instead of returning false.
            return IsOnePlane() && IsClosed() && base.IsValid();
        }

        private bool IsClosed()
        {
            return IsClosed(Edges);
        }

        private bool IsClosed(IEnumerable<IEdge> edges)
        {
            // A single edge is closed only when it is a full circle.
            if (edges.Count() == 1)
            {
                if ((edges.First() as Arc)?.IsCircle ?? false) return true;
                return false;
            }

            //testing if the beginning and the end are the same
            Point3D firstStartNode = edges.First().StartNode.Value;
            Point3D lastEndNode = edges.Last().EndNode.Value;
            if (!firstStartNode.EqualsWithTolerance(lastEndNode))
                return false;

            //testing if the end nodes are the next starting point
            Point3D firstEndNode = edges.First().EndNode.Value;
            List<IEdge> restEdges = edges.ToList();
            restEdges.RemoveAt(0);
            foreach (IEdge edge in restEdges)
            {
                if (!edge.StartNode.Value.EqualsWithTolerance(firstEndNode))
                    return false;
                firstEndNode = edge.EndNode.Value;
            }

            return true;
        }

        /// <summary>
        /// Checks if the polygon is on one plane.
        /// </summary>
        /// <returns>True if on plane.</returns>
        private bool IsOnePlane()
        {
            return IsOnePlane(Edges);
        }

        private bool IsOnePlane(IEnumerable<IEdge> edges)
        {
            List<IEdge> edgeList = edges.ToList<IEdge>();
            Point3D startPointA = edgeList[0].StartNode.Value;
            Point3D endPointA = edgeList[0].EndNode.Value;
            // The third plane point is the first arc midpoint found anywhere in the list, or else
            // the end of the first line not collinear with the first edge.
            Point3D getC()
            {
                foreach (var edge in edgeList)
                {
                    if (edge is Arc cSArc)
                    {
                        return cSArc.MidPoint;
                    }
                    else if (edge is Line cSLine)
                    {
                        if (!Point3D.IsCollinear(startPointA, endPointA, cSLine.EndNode.Value))
                        {
                            return cSLine.EndNode.Value;
                        }
                    }
                }
                return default;
            }
            Point3D pointC = getC();
            //if single edge, it cannot be collinear
            if (edgeList.Count == 1)
            {
                // A single full circle has equal start and end, so the point at parameter 0.3
                // supplies a second distinct point for the plane.
                if (edgeList[0] is Arc cSArc)
                {
                    cSArc.EvaluateEdgeAtParameter(out endPointA, 0.3);
                }
            }
            Plane planeA = new Plane(startPointA, endPointA - startPointA, pointC - startPointA);
            foreach (IEdge edge in edgeList)
            {
                if (!edge.IsOnPlane(planeA.O, planeA.Z))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsPointOnEdge(Point3D point, double tolerance = Values.EPS)
        {
            foreach (var edge in Edges)
            {
                if (edge.IsPointOnEdge(point, tolerance)) return true;
            }

            return false;
        }

        public bool IsPointOnPolygon(Point3D point, double tolerance = Values.EPS)
        {
            Plane polygonPlane = LocalCoordinateSystem.Value;
            // Points off the local plane are never on the polygon. Points on an outer edge always
            // count as on it.
            if (!polygonPlane.IsPointOnPlane(point, tolerance)) return false;
            if (IsPointOnEdge(point, tolerance)) return true;
            foreach (var hole in Holes)
            {
                // A point strictly inside a hole is outside. A point on a hole's edge continues to
                // the ray test.
                if (!hole.IsPointOnEdge(point, tolerance) && hole.IsPointOnPolygon(point, tolerance)) return false;
            }

            var boundingBox = BoundingBox;
            // The bounding box gives a quick reject before the ray test.
            if (!boundingBox.Contains(point, tolerance)) return false;
            Vector3D boundingDiagonalVector = boundingBox.Max - boundingBox.Min;
            double maxDim = boundingDiagonalVector.Length;
            // The ray runs along local X with the length of the box diagonal, so from any point in
            // the box it reaches past every edge.
            Point3D otherPoint = point + LocalCoordinateSystem.X * maxDim;
            Line line = new Line(point, otherPoint);
            int intersectionCounter = 0;
            foreach (var edge in Edges)
            {
                IList<IntersectionData> intersections = line.Intersect(edge, tolerance);
                // A single non-tangential hit with a full circle means the ray starts inside that
                // circle.
                if (edge is Arc arc && arc.IsCircle && intersections.Count == 1)
                {
                    var singleIntersection = intersections[0];
                    if (!singleIntersection.Tangential) return true;
                }
                foreach (var intersection in intersections)
                {
                    // Overlaps and tangential touches do not count as crossings.
                    if (!intersection.IsOverlap && !intersection.Tangential)
                    {
                        // A hit on an edge endpoint counts only when the edge leaves that endpoint
                        // below the ray. A vertex shared by two edges therefore counts once when
                        // the boundary crosses the ray, and zero or two times when it only
                        // touches.
                        if (intersection.IsOnOtherStartPoint)
                        {
                            if (OtherGoesDown(edge, line, true))
                                intersectionCounter++;
                        }
                        else if (intersection.IsOnOtherEndPoint)
                        {
                            if (OtherGoesDown(edge, line, false))
                                intersectionCounter++;
                        }
                        else
                            intersectionCounter++;
                    }
                }
            }
            return intersectionCounter % 2 == 1;

            //local functions
            bool OtherGoesDown(IEdge edge, Line other, bool startPoint)
            {
                Point3D pointOnOtherEnd = GetPointOnOtherEnd(edge, startPoint);
                bool goesDown = IsPointUnderLine(other, pointOnOtherEnd);
                return goesDown;
            }

            Point3D GetPointOnOtherEnd(IEdge edge, bool startPoint)
            {
                if (edge is Line cSLine)
                {
                    if (startPoint == true)
                        return cSLine.EndNode.Value;
                    else
                        return cSLine.StartNode.Value;
                }
                else if (edge is Arc cSArc)
                {
                    if (startPoint == true)
                    {
                        // For arcs, a point just past the endpoint (parameter 0.01 or 0.99) is
                        // tested instead of the far end, because an arc can bend back across the
                        // ray.
                        if (cSArc.EvaluateEdgeAtParameter(out Point3D evaluatedPoint, 0.01)) return evaluatedPoint;
                    }
                    else
                    {
                        if (cSArc.EvaluateEdgeAtParameter(out Point3D evaluatedPoint, 0.99)) return evaluatedPoint;
                    }
                }
                return default;
            }

            bool IsPointUnderLine(Line other, Point3D testedPoint)
            {
                // This plane contains the ray and the polygon normal, so its Z lies in the polygon
                // plane perpendicular to the ray. Below means the point's offset from it points
                // along that Z.
                Plane linePlane = new Plane(other.StartNode.Value, other.LineVector, LocalCoordinateSystem.Z);
                Point3D pointProjected = linePlane.ProjectPointOntoPlane(testedPoint);
                return linePlane.Z.EqualsWithTolerance((testedPoint - pointProjected).UnitVector);
            }
        }

        /// <summary>
        /// The same alreadyDone set is passed to every child: the coordinate system, the edges and
        /// the holes.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            SetOwnerGuidRecursive(ownerGuid, LocalCoordinateSystem, alreadyDone);
            foreach (ModelObject edge in _edges)
            {
                SetOwnerGuidRecursive(ownerGuid, edge, alreadyDone);
            }
            foreach (var hole in Holes)
            {
                SetOwnerGuidRecursive(ownerGuid, hole, alreadyDone);
            }
        }

        protected override void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone)
        {
            foreach (ModelObjectWithLayer edge in _edges)
            {
                SetLayerRecursive(layer, edge, alreadyDone);
            }
            foreach (var hole in Holes)
            {
                SetLayerRecursive(layer, hole, alreadyDone);
            }
        }

        /// <summary>
        /// The copy takes transformed edges, layer, owner, dynamic attributes and recursively
        /// transformed holes. Its coordinate system is recalculated from the new edges rather than
        /// transformed.
        /// </summary>
        public Polygon Transform(Transform transformation)
        {
            List<IEdge> transformedEdges = new List<IEdge>();
            foreach (var edge in Edges)
            {
                transformedEdges.Add(edge.Transform(transformation));
            }
            Polygon transformedPolygon = new Polygon(transformedEdges, polygonType)
            {
                Layer = Layer,
                OwnerGuid = OwnerGuid,
            };
            foreach (var item in DynamicAttrs)
            {
                transformedPolygon.DynamicAttrs.Add(item.Key, item.Value);
            }
            transformedPolygon.SetHoles(Holes.Select(hole => hole.Transform(transformation)).ToList());
            return transformedPolygon;
        }

        /// <summary>
        /// Sums the outer edges only; holes are not included.
        /// </summary>
        public double Length
        {
            get
            {
                double circumference = 0;
                foreach (IEdge edge in _edges) circumference += edge.Length;
                return circumference;
            }
        }

        public BoundingBox BoundingBox
        {
            get
            {
                // Built from the outer edges only; holes are not included.
                BoundingBox boundingBox = BoundingBox.Unset;
                foreach (var edge in Edges)
                {
                    boundingBox += edge.BoundingBox;
                }
                return boundingBox;
            }
        }

        /// <summary>
        /// Outer edges are searched before holes. The default tolerance is 0, unlike the EPS
        /// default elsewhere. Returns null when no edge contains the point.
        /// </summary>
        public IEdge GetEdgeAtPoint(Point3D point, double tolerance = 0)
        {
            foreach (var edge in Edges)
            {
                if (edge.IsPointOnEdge(point, tolerance)) return edge;
            }

            foreach (var hole in Holes)
            {
                var edge = hole.GetEdgeAtPoint(point, tolerance);
                if (edge != null) return edge;
            }

            return null;
        }

        public bool IsEdge(IEdge edge)
        {
            foreach (var item in Edges)
            {
                // IEdge is an interface, so == compares references: only the same edge object
                // matches.
                if (item == edge) return true;
            }
            foreach (var hole in Holes)
            {
                if (hole.IsEdge(edge)) return true;
            }
            return false;
        }

        /// <summary>
        /// Deserialization path with holes. The type is forced to normal.
        /// </summary>
        private Polygon(IEnumerable<IEdge> edges, IEnumerable<Polygon> holes, CoordinateSystem cSCoordinateSystem, Guid instGuid, Guid ownerGuid)
            : this(edges, cSCoordinateSystem, instGuid, ownerGuid, POLYGON_type.normal)
        {
            SetHoles(holes);
        }

        /// <summary>
        /// The chained constructor already computed a system. A stored one replaces it with the
        /// handler detached, so it is not recalculated away.
        /// </summary>
        private Polygon(IEnumerable<IEdge> edges, CoordinateSystem cSCoordinateSystem, Guid instGuid, Guid ownerGuid, POLYGON_type polygonType)
            : this(edges, ownerGuid, polygonType)
        {
            InstanceGuid = instGuid;
            if (cSCoordinateSystem != null)
            {
                ValueChanged -= HandleValueChange;
                _coordinateSystem.Set(cSCoordinateSystem);
                ValueChanged += HandleValueChange;
            }
            else
            {
                _coordinateSystem.Set(new CoordinateSystem());
                CalcLocalCoordSys();
            }
        }

        public class CSPolygonProxy : CSModelObjectLayeredProxy<Polygon>
        {
            public List<IEdge> Edges { get; set; } = new List<IEdge>();

            public List<Polygon> Holes { get; set; } = new List<Polygon>();

            public CoordinateSystem LocalCoordSys { get; set; }

            public POLYGON_type Polygon_Type { get; set; }

            protected override bool IsSetDerived
            {
                // A proxy without edges deserializes to null.
                get => Edges?.Count() > 0;
            }

            protected override Polygon DeserializeLayeredDerived()
            {
                if (IsSetDerived)
                {
                    if (Holes?.Count() > 0)
                    {
                        // Polygon_Type is not passed on this path, so a polygon with holes always
                        // comes back as normal.
                        return new Polygon(Edges, Holes, LocalCoordSys, InstanceGuid, OwnerGuid);
                    }
                    return new Polygon(Edges, LocalCoordSys, InstanceGuid, OwnerGuid, Polygon_Type);
                }
                return null;
            }
        }
    }
}
