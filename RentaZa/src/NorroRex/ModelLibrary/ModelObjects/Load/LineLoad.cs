/*
 * Represents a distributed force along a structural edge, written out under the MEMBERFORCE names.
 * Its x, y and z intensities vary linearly from (X1, Y1, Z1) at the edge's start to (X2, Y2, Z2)
 * at its end. The load holds references to a load case, the loaded structural object, the edge and
 * a coordinate system it owns; DirectionType decides whether that system is global XY, a user
 * plane or one taken from the edge or plate. Point queries turn End/Pos pairs into real points and
 * interpolate forces. The split methods cut the load at one point, two points or a polygon
 * boundary into new loads that keep the same linear profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZa.Serialization.Desc;
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    [CustomSerializedName("MEMBERFORCE")]
    public class LineLoad: ModelObjectWithName, ILoad, IPortionable, ILocalCoordinateSystem
    {
        /// <summary>
        /// Created with eReferenceType.eOwn, so the coordinate system belongs to this load; every
        /// other reference below is created as eNotSet.
        /// </summary>
        private readonly ModObjRef<CoordinateSystem> _localCoordSys;
        private readonly ModObjRef<LoadCase> _loadCase;
        private readonly ModObjRef<IEdge> _edge;
        private readonly ModObjRef<IStructuralObject> _structuralObject;
        /// <summary>
        /// Backing field for DirectionType, whose setter also rebuilds or re-derives the local
        /// coordinate system.
        /// </summary>
        private eLoadDirectionType _directionType;

        [CustomSerializedName("MEMBERFORCE_Name")]
        public override string Name { get; set; }

        [CustomSerializedName("MEMBERFORCE_MatrixID")]
        public CoordinateSystem LocalCoordinateSystem => _localCoordSys;

        [CustomSerializedName("MEMBERFORCE_LoadCaseID")]
        public LoadCase LoadCase { get => _loadCase; set => _loadCase.Set(value); }

        [CustomSerializedName("MEMBERFORCE_EdgeID")]
        public IEdge Edge { get => _edge.Get; set => _edge.Set(value); }

        [CustomSerializedName("MEMBERFORCE_ForceOnID")]
        public IStructuralObject StructuralObject { get => _structuralObject.Get; set => _structuralObject.Set(value); }

        [CustomSerializedName("MEMBERFORCE_DirType")]
        public eLoadDirectionType DirectionType
        {
            get => _directionType;
            set
            {
                // Stored before anything else, because HandleValueChange reads DirectionType to
                // decide whether to act.
                _directionType = value;
                if (value == eLoadDirectionType.Local)
                {
                    HandleValueChange(this, EventArgs.Empty);
                }
                else
                {
                    // Global and UserCoordSys both land here with a fresh global XY system owned
                    // by OwnerGuid; SetUserCoordinateSystem then overwrites its plane.
                    _localCoordSys.Set(new CoordinateSystem(Plane.GlobalXY, OwnerGuid));
                }
            }
        }

        [CustomSerializedUnit(Unit.kN_over_m)]
        [CustomSerializedName("MEMBERFORCE_X1")]
        public double X1 { get; set; }

        [CustomSerializedUnit(Unit.kN_over_m)]
        [CustomSerializedName("MEMBERFORCE_Y1")]
        public double Y1 { get; set; }

        [CustomSerializedUnit(Unit.kN_over_m)]
        [CustomSerializedName("MEMBERFORCE_Z1")]
        public double Z1 { get; set; }

        [CustomSerializedUnit(Unit.kN_over_m)]
        [CustomSerializedName("MEMBERFORCE_X2")]
        public double X2 { get; set; }

        [CustomSerializedUnit(Unit.kN_over_m)]
        [CustomSerializedName("MEMBERFORCE_Y2")]
        public double Y2 { get; set; }

        [CustomSerializedUnit(Unit.kN_over_m)]
        [CustomSerializedName("MEMBERFORCE_Z2")]
        public double Z2 { get; set; }

        [CustomSerializedName("MEMBERFORCE_End1")]
        public eEnd End1 { get; set; }

        [CustomSerializedName("MEMBERFORCE_Pos1")]
        public double Pos1 { get; set; }

        [CustomSerializedName("MEMBERFORCE_Pos2")]
        public double Pos2 { get; set; }

        [CustomSerializedName("MEMBERFORCE_End2")]
        public eEnd End2 { get; set; } = eEnd.EndB;

        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("MEMBERFORCE_EccY")]
        public double EccY { get; set; }

        [CustomSerializedUnit(Unit.mm)]
        [CustomSerializedName("MEMBERFORCE_EccZ")]
        public double EccZ { get; set; }

        [CustomSerializedName("MEMBERFORCE_MulFac")]
        public double Multiplier { get; set; } = 1;

        [CustomSerializedName("MEMBERFORCE_EccType")]
        public eEccType EccType { get; set; } = eEccType.EccType_C;

        public LineLoad()
        {
            _localCoordSys = new ModObjRef<CoordinateSystem>(this, eReferenceType.eOwn);
            // Starts with a default system so LocalCoordinateSystem is not null before any
            // direction type is set.
            _localCoordSys.Set(new CoordinateSystem());
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            // The edge and structural-object references are given HandleValueChange, which is how
            // a Local load re-derives its system from the edge or plate; the load case reference
            // gets no handler.
            _edge = new ModObjRef<IEdge>(this, HandleValueChange, eReferenceType.eNotSet);
            _structuralObject = new ModObjRef<IStructuralObject>(this, HandleValueChange, eReferenceType.eNotSet);
        }

        public LineLoad(LoadCase loadCase, IStructuralObject structuralObject, IEdge edge = null, double x1 = 0, double y1 = 0,
            double z1 = 0, double x2 = 0, double y2 = 0, double z2 = 0, double multiplier = 1, eEnd end1 = eEnd.EndA,
            eEnd end2 = eEnd.EndB, double pos1 = 0, double pos2 = 0, eEccType eccType = eEccType.EccType_C,
            double eccY = 0, double eccZ = 0, eLoadDirectionType directionType = eLoadDirectionType.Global, string name = "")
            : this()
        {
            // Assigned through the property so the setter's coordinate-system logic runs; the
            // remaining values are plain assignments.
            DirectionType = directionType;
            LoadCase = loadCase;
            StructuralObject = structuralObject;
            Edge = edge;
            X1 = x1;
            Y1 = y1;
            Z1 = z1;
            X2 = x2;
            Y2 = y2;
            Z2 = z2;
            Multiplier = multiplier;
            End1 = end1;
            End2 = end2;
            Pos1 = pos1;
            Pos2 = pos2;
            EccType = eccType;
            EccY = eccY;
            EccZ = eccZ;
            Name = name;
        }

        private LineLoad(LoadCase loadCase, IStructuralObject structuralObject, Guid instanceGuid, 
           Guid ownerGuid, CoordinateSystem plane,
            IEdge edge = null, double x1 = 0, double y1 = 0, double z1 = 0, double x2 = 0, double y2 = 0, double z2 = 0,
            double multiplier = 1, eEnd end1 = eEnd.EndA, eEnd end2 = eEnd.EndB, double pos1 = 0, double pos2 = 0,
            eEccType eccType = eEccType.EccType_C, double eccY = 0, double eccZ = 0,
            eLoadDirectionType directionType = eLoadDirectionType.Global, string name = "") : this(loadCase, structuralObject, edge, x1, y1, z1, x2, y2, z2, multiplier, end1, end2, pos1, pos2, eccType, eccY, eccZ, directionType, name)
        {
            // Runs after the public constructor, so these identifiers replace whatever that chain
            // produced.
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;

            // A supplied system replaces the one the chain created; otherwise the existing system
            // is kept and only re-owned with ownerGuid.
            if (plane != null)
            {
                _localCoordSys.Set(plane);
            }
            else
            {
                _localCoordSys.Get.SetOwnerGuid(ownerGuid, false);
            }
        }

        public void SetUserCoordinateSystem(Plane plane)
        {
            // Going through the setter gives this load its own new CoordinateSystem object, so the
            // next line changes only that object's plane and not one shared with another load.
            DirectionType = eLoadDirectionType.UserCoordSys;
            LocalCoordinateSystem.Value = plane;
        }

         public bool TryGetRealStartPoint(out Point3D startPoint)
        {
            Point3D point = Point3D.GlobalOrigo;
            // Pos1 is measured from the start node when End1 is EndA, otherwise from the end node,
            // and the last argument tells the edge which way to move. A Relative End1, a missing
            // edge or a failed translation all give false with the global origin.
            if (End1 != eEnd.Relative && (Edge?.TryGetPointTranslatedAlongEdge(out point, End1 == eEnd.EndA? Edge.StartNode.Value : Edge.EndNode.Value, Pos1, End1 == eEnd.EndA) ?? false))
            {
                startPoint = point;
                return true;
            }
            startPoint = Point3D.GlobalOrigo;
            return false;
        }

        public bool TryGetRealEndPoint(out Point3D endPoint)
        {
            Point3D point = Point3D.GlobalOrigo;
            // An absolute End2 is resolved the same way as End1, using Pos2.
            if (End2 != eEnd.Relative && 
                (Edge?.TryGetPointTranslatedAlongEdge(out point, End2 == eEnd.EndA ? Edge.StartNode.Value : Edge.EndNode.Value, Pos2, End2 ==eEnd.EndA) ?? false))
            {
                endPoint = point;
                return true;
            }

            // A Relative End2 measures Pos2 forward from the real start point. If End1 is itself
            // Relative, there is no start point and this also fails.
            if (End2 == eEnd.Relative && TryGetRealStartPoint(out point))
            {
                if (Edge?.TryGetPointTranslatedAlongEdge(out point, point, Pos2, true) ?? false)
                {
                    endPoint = point;
                    return true;
                }
            }
 
            endPoint = Point3D.GlobalOrigo;
            return false;
        }

        /// <summary>
        /// Acts only for Local direction. For a plate, the edge's own system is used when the edge
        /// is the plate's reference edge, and the plate's system otherwise. Any other object takes
        /// the edge's system, which becomes null when there is no edge.
        /// </summary>
        private void HandleValueChange(object sender, EventArgs e)
        {
            if (DirectionType == eLoadDirectionType.Local)
            {
                if (StructuralObject is Plate plate)
                {
                    _localCoordSys.Set(plate.IsReferenceEdge(Edge) ? Edge?.LocalCoordinateSystem : plate.LocalCoordinateSystem);
                }
                else
                {
                    _localCoordSys.Set(Edge?.LocalCoordinateSystem);
                }
            }
        }

        public override bool IsValid()
        {
            // A load counts only if every reference is valid, End1 is absolute, the multiplier is
            // non-zero and at least one of the six components is non-zero.
            return LocalCoordinateSystem?.IsValid() == true 
                && LoadCase?.IsValid() == true 
                && StructuralObject?.IsValid() == true 
                && LoadCase?.IsValid() == true 
                && End1 != eEnd.Relative 
                && Multiplier != 0 
                && (X1 != 0 || Y1 != 0 || Z1 != 0 || X2 != 0 || Y2 != 0 || Z2 != 0);
        }

        /// <summary>
        /// Gets the force values of this load in x, y and z direction. Fails and returns false if <paramref name="point"/> is not on this load.
        /// </summary>
        /// <param name="point">The point where the forces should be returned</param>
        /// <param name="x">The force value in x coordinate if <paramref name="point"/> is on this load else 0</param>
        /// <param name="y">The force value in y coordinate if <paramref name="point"/> is on this load else 0</param>
        /// <param name="z">The force value in z coordinate if <paramref name="point"/> is on this load else 0</param>
        /// <returns>True, if <paramref name="point"/> is on this load else false.</returns>
        public bool GetForcesAtPoint(Point3D point, out double x, out double y, out double z)
        {
            // The outputs are zeroed first, so callers see 0 whenever false is returned.
            x = y = z= 0;
            if (!Edge.IsPointOnEdge(point, Values.EPS))
                return false;

            // Interpolation runs over the whole edge from its start node and ignores End1/End2 and
            // Pos1/Pos2. Multiplier is not applied to the results.
            switch (Edge)
            {
                case Line line:
                    double distance = (point - line.StartNode.Value).Length;
                    x =  X1 + (X2 - X1) * distance / line.Length;
                    y =  Y1 + (Y2 - Y1) * distance / line.Length;
                    z = Z1 + (Z2 - Z1) * distance / line.Length;
                    return true;
                case Arc arc:
                    // On an arc, the swept angle up to the point divided by the arc's total angle
                    // plays the role of distance over length.
                    arc.GetRadianAtPoint(point, out double radian);
                    x = X1 + (X2 - X1) * radian / arc.AngleRadian;
                    y = Y1 + (Y2 - Y1) * radian / arc.AngleRadian;
                    z = Z1 + (Z2 - Z1) * radian / arc.AngleRadian;
                    return true;
                // Edge types other than Line and Arc give false even though the point lies on the
                // edge.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Splits the load at a specific point. Fails when <paramref name="point"/> is not on this load.
        /// </summary>
        /// <param name="point">The point where this load should be split</param>
        /// <param name="startLoad">The first split load</param>
        /// <param name="endLoad">The second split load</param>
        /// <returns>True, if <paramref name="point"/> is on this edge else false.</returns>
        public bool SplitLoadByPoint(Point3D point, out LineLoad startLoad, out LineLoad endLoad)
        {
            // Fresh instances are assigned first so both outputs are non-null when the point is
            // not on the edge.
            startLoad = new LineLoad();
            endLoad = new LineLoad();

            if (!Edge.IsPointOnEdge(point, Values.EPS))
                return false;

            // A point at the start node produces no front piece, and endLoad is this very instance
            // rather than a copy; the end-node case below mirrors this.
            if (point.EqualsWithTolerance(Edge.StartNode.Value, Values.EPS))
            {
                startLoad = null;
                endLoad = this;
                return true;
            }

            if (point.EqualsWithTolerance(Edge.EndNode.Value, Values.EPS))
            {
                endLoad = null;
                startLoad = this;
                return true;
            }

            // The interpolated value at the cut becomes the end value of the front piece and the
            // start value of the back piece, so the two pieces together keep the original linear
            // profile.
            GetForcesAtPoint(point, out double middleX, out double middleY, out double middleZ);
            endLoad.EccY = startLoad.EccY = EccY;
            endLoad.EccZ = startLoad.EccZ = EccZ;
            endLoad.EccType = startLoad.EccType = EccType;
            endLoad.Multiplier = startLoad.Multiplier = Multiplier;
            endLoad.LoadCase = startLoad.LoadCase = this.LoadCase;
            endLoad.Name = startLoad.Name = Name;
            endLoad.StructuralObject = startLoad.StructuralObject = StructuralObject;
            // DirectionType is copied but End1, End2, Pos1 and Pos2 are not, so both pieces keep
            // their constructor defaults for those.
            endLoad.DirectionType = startLoad.DirectionType = DirectionType;
            // A user plane has to be copied explicitly, because the setter alone leaves each piece
            // with a global XY system.
            if (DirectionType == eLoadDirectionType.UserCoordSys)
            {
                startLoad.SetUserCoordinateSystem(LocalCoordinateSystem.Value);
                endLoad.SetUserCoordinateSystem(LocalCoordinateSystem.Value);
            }
            startLoad.X1 = X1;
            startLoad.Y1 = Y1;
            startLoad.Z1 = Z1;
            startLoad.X2 = endLoad.X1 = middleX;
            startLoad.Y2 = endLoad.Y1 = middleY;
            startLoad.Z2 = endLoad.Z1 = middleZ;
            endLoad.X2 = X2;
            endLoad.Y2 = Y2;
            endLoad.Z2 = Z2;

            // Each piece gets a new edge object running from one end of the original edge to the
            // cut point. The properties above are already copied when an unsupported edge type
            // returns false.
            switch (Edge)
            {
                case Line line:
                    startLoad.Edge = new Line(line.StartNode.Value, point);
                    endLoad.Edge = new Line(point, line.EndNode.Value);
                    break;
                case Arc arc:
                    arc.GetRadianAtPoint(point, out double middlePointAngleRad);
                    int clockWise = arc.Clockwise ? 1 : -1;
                    // Example: with a start angle of 90° and 30° swept to the point, a clockwise
                    // arc (sign 1) is cut at 60°, and a counter-clockwise arc (sign -1) is cut at
                    // 120°.
                    double middleAngleRad = arc.StartAngleRad - clockWise * middlePointAngleRad;
                    startLoad.Edge = new Arc(arc.Radius, arc.StartAngleRad, 
                        middleAngleRad, arc.Plane, arc.Clockwise);
                    endLoad.Edge = new Arc(arc.Radius, middleAngleRad,
                        arc.EndAngleRad, arc.Plane, arc.Clockwise);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Splits this load by two points if they are on this edge else fails.
        /// </summary>
        /// <param name="firstPoint">First point to split load</param>
        /// <param name="secondPoint">Second point to split load</param>
        /// <param name="startLoad">The first split load where the start point of load is inside.</param>
        /// <param name="midLoad">The middle split load in the middle of first and second point.</param>
        /// <param name="endLoad">The last split load. This is where the end point of load is inside.</param>
        /// <returns>True, if the split is successful else false.</returns>
        public bool SplitLoadByTwoPoints(Point3D firstPoint, Point3D secondPoint, out LineLoad startLoad, out LineLoad midLoad, out LineLoad endLoad)
        {
            // Fresh instances make every output non-null if the points are rejected.
            startLoad = new LineLoad();
            midLoad = new LineLoad();
            endLoad = new LineLoad();

            Point3D start = Edge.StartNode.Value;
            // The points are ordered by straight-line distance from the edge's start, so
            // firstPoint is the nearer one whichever way they were passed.
            if ((start - firstPoint).Length > (start - secondPoint).Length)
            {
                Point3D temp = firstPoint;
                firstPoint = secondPoint;
                secondPoint = temp;
            }

            if (!Edge.IsPointOnEdge(firstPoint, Values.EPS) || !Edge.IsPointOnEdge(secondPoint, Values.EPS))
            {
                return false;
            }

            // The result is not checked here because both points were already confirmed to be on
            // the edge. When firstPoint is the start node, startLoad is null and restLoad is this
            // load.
            SplitLoadByPoint(firstPoint, out startLoad, out LineLoad restLoad);
            // A null rest means firstPoint is the end node, so nothing is left to split and
            // startLoad is this load.
            if (restLoad == null)
            {
                midLoad = endLoad = null;
                return true;
            }
            // The second cut is made on the shorter back piece; its new edge still contains
            // secondPoint.
            restLoad.SplitLoadByPoint(secondPoint, out midLoad, out endLoad);
            return true;
        }

        /// <summary>
        /// Splits this <see cref="LineLoad"/> into two or more <see cref="LineLoad"/> depending on how many times its edge intersects the polygon.
        /// </summary>
        /// <param name="polygon">The intersection polygon.</param>
        /// <param name="overlappedLoads">List of split loads which are in the intersection area.</param>
        /// <param name="remainedLoads">List of split loads which are outside the intersection area.</param>
        /// <returns>True, if intersection was found and split done, else false.</returns>
        public bool SplitLoadByPolygon(Polygon polygon, out List<LineLoad> overlappedLoads, out List<LineLoad> remainedLoads)
        {
            // The lists are created up front, so both are empty, not null, when the edge is not in
            // the polygon's plane.
            overlappedLoads = new List<LineLoad>();
            remainedLoads = new List<LineLoad>();

            // The polygon's plane is given by its local origin O and normal Z.
            if (!Edge.IsOnPlane(polygon.LocalCoordinateSystem.O, polygon.LocalCoordinateSystem.Z, 
                Values.EPS))
                return false;

            var intersectedPoints = GetIntersectionPoints(polygon);
            Point3D loadStartPoint = Edge.StartNode.Value;
            Point3D loadEndPoint = Edge.EndNode.Value;
            // Crossings are sorted by straight-line distance from the load's start so the walk
            // below meets them in order along a line edge.
            intersectedPoints.Sort((p1, p2) =>
            {
                Vector3D v = p1 - loadStartPoint;
                double distance1 = v.Length;
                double distance2 = (p2 - loadStartPoint).Length;
                return distance1.CompareTo(distance2);
            });
            // Tells whether the first piece lies inside; each crossing after that flips the state.
            bool overlapped = IsOverlapped(polygon, loadStartPoint, loadEndPoint);
            LineLoad remainedLoad = this;
            foreach (var intersectedPoint in intersectedPoints)
            {
                // Skipping a point equal to the current piece's start drops the start itself and
                // repeated crossings, such as the same point reported by two polygon edges meeting
                // at a vertex.
                if (!intersectedPoint.EqualsWithTolerance(remainedLoad.Edge.StartNode.Value, Values.EPS))
                {
                    // A crossing at the load's end point would leave an empty last piece, so the
                    // walk stops there.
                    if (intersectedPoint.EqualsWithTolerance(loadEndPoint, Values.EPS))
                        break;

                    // Example: a line from 0 to 10 whose start is outside a polygon covering 3 to
                    // 6 gives [0,3] remained, [3,6] overlapped, then [6,10] remained after the
                    // loop.
                    remainedLoad.SplitLoadByPoint(intersectedPoint, out LineLoad startLoad, out LineLoad endLoad);
                    if (overlapped)
                        overlappedLoads.Add(startLoad);
                    else
                        remainedLoads.Add(startLoad);
                    remainedLoad = endLoad;
                    overlapped = !overlapped;
                    if (remainedLoad == null)
                        break;
                }

            }

            // The last piece, or the whole load when there are no crossings, goes into the list
            // matching the final state.
            if (overlapped)
                overlappedLoads.Add(remainedLoad);
            else
                remainedLoads.Add(remainedLoad);

            // True only if some part of the load lies inside the polygon; the remained list may be
            // filled either way.
            return overlappedLoads.Count > 0;
        }

        /// <summary>
        /// Collects crossings of the load's edge with every polygon edge. The result may hold
        /// duplicates and is unsorted; SplitLoadByPolygon sorts it and skips repeats.
        /// </summary>
        private List<Point3D> GetIntersectionPoints(Polygon intersectionPolygon)
        {
            List<Point3D> intersectedPoints = new List<Point3D>();
            List<IntersectionData> intersectionDatas = new List<IntersectionData>();

            foreach (var edges in intersectionPolygon.Edges)
            {
                intersectionDatas.AddRange(edges.Intersect(Edge, Values.EPS));
            }
            foreach (var intersectionData in intersectionDatas)
            {
                // Only single-point intersections are kept, so a stretch where the load runs along
                // a polygon edge adds no split point.
                if (intersectionData.IsSinglePoint)
                {
                    if (intersectionData.SinglePoint is Point3D point)
                        intersectedPoints.Add(point);
                }
            }
            return intersectedPoints;
        }

        /// <summary>
        /// The start point alone cannot tell which side the load heads into when it lies on the
        /// boundary, so the point at parameter 0.001 along the edge must pass IsPointOnPolygon as
        /// well.
        /// </summary>
        private bool IsOverlapped(Polygon intersectionPolygon, Point3D loadStartPoint, Point3D loadEndPoint)
        {
            bool overlapped = false;
            Point3D middlePoint;
            // If the edge cannot be evaluated at that parameter, the load is treated as starting
            // outside.
            if (Edge.EvaluateEdgeAtParameter(out middlePoint, 0.001))
                overlapped = intersectionPolygon.IsPointOnPolygon(loadStartPoint, Values.EPS) &&
                             intersectionPolygon.IsPointOnPolygon(middlePoint, Values.EPS);
            return overlapped;
        }

        /// <summary>
        /// Hands the whole object to the serializer, which receives the MEMBERFORCE names and units
        /// set by the attributes above.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
