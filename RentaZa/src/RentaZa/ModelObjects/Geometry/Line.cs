/*
 * A straight model edge between two owned nodes, with a local coordinate system kept in step with
 * them. A change to either node, to the frame reference or to the line itself reruns
 * CalcLocalCoordSys, which centres the frame at the midpoint. The class supplies the edge
 * operations the geometry code relies on: distance and on-edge tests, parametric evaluation,
 * projection, transformed or reversed copies, and intersection by double dispatch through
 * LineIntersection. The nested proxy restores a line from its stored nodes and frame.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System.Collections.Generic;
using System.Linq;
using System;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Geometry
{
    public class Line : ModelObjectWithLayer, IEdge
    {
        /// <summary>
        /// The references are created with eOwn, so the line owns its nodes and its frame.
        /// </summary>
        private ModObjRef<Node> _start;
        private ModObjRef<Node> _end;
        private ModObjRef<CoordinateSystem> _localCSCoordSys;

        public CoordinateSystem LocalCoordinateSystem => _localCSCoordSys;

        /// <summary>
        /// The setters copy the given node's point into the existing node rather than replacing it,
        /// so the owned node object stays the same.
        /// </summary>
        public Node StartNode { get => _start; set => _start.Get.Value = value.Value; }
        public Node EndNode { get => _end; set => _end.Get.Value = value.Value; }

        public double Length => (_end.Get.Value - _start.Get.Value).Length;

        /// <summary>
        /// Computed as start minus end, so it points from the end toward the start; a missing node
        /// yields NaN components.
        /// </summary>
        public Vector3D LineVector => (StartNode?.Value ?? new Point3D(double.NaN, double.NaN, double.NaN)) -
                                      (EndNode?.Value ?? new Point3D(double.NaN, double.NaN, double.NaN));
        
        /// <summary>
        /// Cross-section planes reuse the local frame's X and Y axes, moved onto the node.
        /// </summary>
        public Plane StartCrossSectionPlane => new Plane(StartNode.Value, LocalCoordinateSystem.Value.X, LocalCoordinateSystem.Value.Y);

        public Plane EndCrossSectionPlane => new Plane(EndNode.Value, LocalCoordinateSystem.Value.X, LocalCoordinateSystem.Value.Y);

        public BoundingBox BoundingBox
        {
            get
            {
                // Unset when either node is missing.
                return StartNode?.Value is Point3D start && EndNode?.Value is Point3D end
                    ? new BoundingBox(start, end)
                    : BoundingBox.Unset;
            }
        }

        public Line()
        {
            this._start = new ModObjRef<Node>(this, eReferenceType.eOwn);
            this._end = new ModObjRef<Node>(this, eReferenceType.eOwn);
            this._localCSCoordSys = new ModObjRef<CoordinateSystem>(this, eReferenceType.eOwn);

            this._start.Set(new Node());
            this._end.Set(new Node());
            this._localCSCoordSys.Set(new CoordinateSystem());
            // Every one of these change sources reruns CalcLocalCoordSys.
            this._end.ValueChanged += HandleValueChange;
            this._start.ValueChanged += HandleValueChange;
            this._localCSCoordSys.ValueChanged += HandleValueChange;
            this.ValueChanged += HandleValueChange;
        }

        /// <summary>
        /// Once both points are placed, the frame is computed explicitly.
        /// </summary>
        public Line(Point3D start, Point3D end) : this()
        {
            this._start.Get.Value = start;
            this._end.Get.Value = end;
            this.ValueChanged += HandleValueChange;
            CalcLocalCoordSys();
        }

        public Line(Point3D start, Point3D end, Guid ownerGuid) : this(start, end)
        {
            this.SetOwnerGuid(ownerGuid, true);
        }

        protected void HandleValueChange(object sender, EventArgs e)
        {
            CalcLocalCoordSys();
        }

        public override string ToString()
        {
            return "CS Line from: " + this._start.Get.ToString() + " To: " + this._end.Get.ToString() + " Guid: " + InstanceGuid.ToString();
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        private void CalcLocalCoordSys()
        {
            // The frame's origin is the midpoint; its axes come from rotating about Z by the
            // vertical angle and then about Y by the negated horizontal angle of the start-to-end
            // vector.
            Vector3D diff = this._end.Get.Value - this._start.Get.Value;
            diff.GetCSAngles(out double horizontalAngle, out double verticalAngle);

            Matrix4x4 ztr = Matrix4x4.ZrotateRad(verticalAngle);
            Matrix4x4 ytr = Matrix4x4.YrotateRad(-horizontalAngle);
            ztr = Matrix4x4.Concat(ztr, ytr);

            var value = new Plane(this._start.Get.Value + (this._end.Get.Value - this._start.Get.Value) * 0.5, ztr.X, ztr.Y);

            // The handler is detached around the assignment so that setting the frame does not
            // call HandleValueChange and re-enter this method.
            _localCSCoordSys.ValueChanged -= HandleValueChange;
            LocalCoordinateSystem.Value = value;
            _localCSCoordSys.ValueChanged += HandleValueChange;
        }

        public override bool IsValid()
        {
            // A line referenced by a structural object needs at least EPS_LINE length; every line
            // needs at least EPS length and a non-empty InstanceGuid before the base checks run.
            if (BackRefs.Any(r => r.ReferenceHolder is IStructuralObject) && Length < Constants.Values.EPS_LINE)
            {
                return false;
            }

            if (Length < Values.EPS || this.InstanceGuid == Guid.Empty)
            {
                return false;
            }

            return base.IsValid();
        }

        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // The owner is passed to the frame and both nodes, while layers below go only to the
            // nodes.
            SetOwnerGuidRecursive(ownerGuid, LocalCoordinateSystem, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, StartNode, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, EndNode, alreadyDone);
        }

        protected override void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone)
        {
            SetLayerRecursive(layer, StartNode, alreadyDone);
            SetLayerRecursive(layer, EndNode, alreadyDone);
        }

        public bool IsPointOnEdge(Point3D point, double tolerance = Values.EPS)
        {
            return PointDistanceFromLine(point, tolerance).EqualsWithTolerance(0, tolerance);
        }

        public double PointDistanceFromLine(Point3D point, double tolerance = Values.EPS)
        {
            Point3D lineStart = StartNode.Value;
            Point3D lineEnd = EndNode.Value;
            // Holds the segment length, which is squared in the divisor below.
            double lineLenghtSquared = (lineStart - lineEnd).Length;
            if (lineLenghtSquared.EqualsWithTolerance(0, tolerance))
            {
                // A zero-length segment reduces to the distance from its start.
                return (point - lineStart).Length;
            }

            // Clamping the projection parameter to [0, 1] measures distance to the segment; for
            // example, start (0,0,0), end (10,0,0) and point (15,3,0) give 150/100 = 1.5, clamped
            // to 1, so the distance is √(25+9) ≈ 5.83.
            double positionAlongLineRatio = Math.Max(0, Math.Min(1, (point - lineStart).DotProduct(lineEnd - lineStart) / (lineLenghtSquared * lineLenghtSquared)));
            Point3D projection = lineStart + positionAlongLineRatio * (lineEnd - lineStart);
            return (point - projection).Length;
        }

        public bool IsParalell(Vector3D direction, double tolerance = Values.EPS)
        {
            return LineVector.IsParalell(direction, tolerance);
        }

        public bool GetCrossSectionPlaneAtPoint(out Plane plane, Point3D point)
        {
            // The plane is built for any point; the return value says whether that point is on the
            // line.
            plane = new Plane(point, LocalCoordinateSystem.Value.X, LocalCoordinateSystem.Value.Y);
            return IsPointOnEdge(point);
        }

        public bool TryGetPointTranslatedAlongEdge(out Point3D newPoint, Point3D referencePoint, double translation, bool towardsEndpoint)
        {
            // Moves from referencePoint toward the end, or toward the start, by translation,
            // capped at the distance to that endpoint so the result cannot pass it.
            var startToEndDirection = towardsEndpoint ? EndNode.Value - referencePoint : StartNode.Value - referencePoint;
            newPoint = referencePoint + ( startToEndDirection.UnitVector * ((startToEndDirection.Length < translation) ? startToEndDirection.Length : translation) );
            return IsPointOnEdge(newPoint);
        }

        public bool EvaluateEdgeAtParameter(out Point3D newPoint, double parameter)
        {
            // The parameter is a fraction of the length measured from the start: length 10 and
            // parameter 0.25 give a point 2.5 along.
            return TryGetPointTranslatedAlongEdge(out newPoint, StartNode.Value, Length * parameter, true);
        }

        public void Translate(double x, double y, double z)
        {
            StartNode.Value *= MathObjects.Transform.Translation(x, y, z);
            EndNode.Value *= MathObjects.Transform.Translation(x, y, z);
        }

        public bool IsOnPlane(Point3D origo, Vector3D normal, double tolerance = Values.EPS)
        {
            return StartNode.Value.IsOnPlane(origo, normal, tolerance) && EndNode.Value.IsOnPlane(origo, normal, tolerance);
        }

        public IList<IntersectionData> Intersect(IEdge other, double tolerance = Values.EPS)
        {
            // Double dispatch: this line is wrapped in LineIntersection and handed to the other
            // edge, which calls back for its own type.
            return other.Intersect(new LineIntersection(this), tolerance);
        }

        public IList<IntersectionData> Intersect(IIntersection other, double tolerance = Values.EPS)
        {
            return other.Intersect(this, tolerance);
        }

        public Point3D ProjectPointOntoEdge(Point3D point)
        {
            // Projects onto the infinite line without clamping, so the result can lie beyond the
            // ends; the sign of LineVector cancels because the direction is used twice.
            Vector3D lineToPoint = point - StartNode.Value;
            Vector3D directionOfLine = LineVector.UnitVector;
            double vectorProduct = lineToPoint.DotProduct(directionOfLine);
            Vector3D pointOnLineAtNormalDistance = directionOfLine * vectorProduct;
            return StartNode.Value + pointOnLineAtNormalDistance;
        }

        public IEdge Transform(Transform transformation)
        {
            // The copy carries the layer, the owner and every dynamic attribute entry, while
            // getting its own nodes and frame.
            Line ret = new Line(StartNode.Value * transformation, EndNode.Value * transformation)
            {
                Layer = Layer,
                OwnerGuid = OwnerGuid
            };

            foreach (var kvp in DynamicAttrs)
            {
                ret.DynamicAttrs.Add(kvp.Key, kvp.Value);
            }

            return ret;
        }

        public bool EvaluateEdgeBetweenParameters(out IEdge newEdge, double startParameter, double endParameter)
        {
            newEdge = null;

            // Requires 0 ≤ start < end ≤ 1; the new line carries no layer, owner or dynamic
            // attributes.
            if ((startParameter < 0d || startParameter > 1d) || (endParameter < 0d || endParameter > 1d) || startParameter >= endParameter)
            {
                return false;
            }

            if (EvaluateEdgeAtParameter(out var startPoint, startParameter) && EvaluateEdgeAtParameter(out var endPoint, endParameter))
            {
                newEdge = new Line(startPoint, endPoint);
                return true;
            }

            return false;
        }

        public IEdge Reverse()
        {
            // The endpoints are swapped, and the layer, owner and dynamic attributes are copied as
            // in Transform.
            Line reversed = new Line(EndNode.Value, StartNode.Value)
            {
                Layer = Layer,
                OwnerGuid = OwnerGuid
            };

            foreach (var kvp in DynamicAttrs)
            {
                reversed.DynamicAttrs.Add(kvp.Key, kvp.Value);
            }

            return reversed;
        }

        /// <summary>
        /// Deserialization constructor: the handlers are detached while the stored nodes and frame
        /// are set, so the deserialized frame is not recalculated during setup, and they are
        /// reattached at the end.
        /// </summary>
        private Line(Node startPoint, Node endPoint, CoordinateSystem cSCoordinateSystem, Guid instanceGuid, Guid? ownerGuid) : this()
        {
            this._end.ValueChanged -= HandleValueChange;
            this._start.ValueChanged -= HandleValueChange;
            this._localCSCoordSys.ValueChanged -= HandleValueChange;
            this.ValueChanged -= HandleValueChange;

            this._start.Set(startPoint);
            this._end.Set(endPoint);
            this._localCSCoordSys.Set(cSCoordinateSystem);
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid ?? Guid.Empty;
            this._end.ValueChanged += HandleValueChange;
            this._start.ValueChanged += HandleValueChange;
            this._localCSCoordSys.ValueChanged += HandleValueChange;
            this.ValueChanged += HandleValueChange;
        }

        /// <summary>
        /// The proxy yields null unless start, end and frame are all present; a null owner becomes
        /// Guid.Empty.
        /// </summary>
        public class CSLineProxy : CSModelObjectLayeredProxy<Line>
        {
            public Node Start { get; set; }
            public Node End { get; set; }

            public CoordinateSystem CSCoordinateSystem { get; set; }

            protected override Line DeserializeLayeredDerived()
            {
                if (IsSetDerived)
                {
                    return new Line(Start, End, CSCoordinateSystem, InstanceGuid, OwnerGuid);
                }
                return null;
            }

            protected override bool IsSetDerived
            {
                get => !(Start is null || End is null || CSCoordinateSystem is null);
            }
        }
    }
}
