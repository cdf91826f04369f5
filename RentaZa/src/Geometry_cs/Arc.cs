/*
 * Represents a circular arc as a base plane whose origin is the centre, a radius, start and end
 * angles measured from the plane's X axis about its Z axis, and a sense flag. Points, lengths and
 * sub-arcs are derived from these by rotating the X axis. Three Node objects and a local
 * coordinate system mirror that state: HandleValueChange rewrites them from the angles when the
 * arc or one of them changes, then CalcLocalCoordSys rebuilds the local system from the chord.
 * Deserialisation goes through the nested proxy and the private constructor, which turn node
 * positions back into angles. Point tests, parameter evaluation and intersection dispatch serve
 * the IEdge members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Geometry
{
    public class Arc : ModelObjectWithLayer, IEdge
    {
        /// <summary>
        /// Collects the serialised parts of an arc and rebuilds it through the private constructor.
        /// </summary>
        public class CSArcProxy : CSModelObjectLayeredProxy<Arc>
        {
            public Node Start { get; set; }
            public Node End { get; set; }
            public Node Origo { get; set; }
            public CoordinateSystem LocalCoordsys { get; set; }
            public bool? Clockwise { get; set; }
            /// <summary>
            /// The coordinate system is left out of this check because the private constructor
            /// replaces a null one with a default; Clockwise is nullable so an absent value can be
            /// told apart from false.
            /// </summary>
            protected override bool IsSetDerived => Start != null && End != null && Origo != null && Clockwise.HasValue;

            protected override Arc DeserializeLayeredDerived()
            {
                // Returns null instead of throwing when any required part is missing.
                return !IsSet ? null : new Arc(LocalCoordsys, Start, End, Origo, InstanceGuid, OwnerGuid, Clockwise.Value);
            }
        }

        // corresponding points
        private Node _startCSPoint = new Node(0, 0, 0);
        private Node _endCSPoint = new Node(0, 0, 0);
        private Node _origoCSPoint = new Node(0, 0, 0);

        /// <summary>
        /// Origin is the arc centre, X is the zero-angle direction and Z the axis the angles turn
        /// about; each derived point is plane.X times radius, rotated about plane.Z, plus plane.O.
        /// </summary>
        private Plane plane;

        /// <summary>
        /// Both angles are normalised by their setters; the sweep between them depends on the
        /// clockwise flag, see AngleRadian.
        /// </summary>
        private double startAngleRad;

        private double endAngleRad;

        private double radius;

        /// <summary>
        /// When true the arc runs from the start angle towards smaller angles, which MidPoint and
        /// TryGetPointTranslatedAlongEdge express as a negative rotation about plane.Z.
        /// </summary>
        private bool clockwise;

        /// <summary>
        /// Rebuilt by CalcLocalCoordSys on each change: the arc plane for a full circle, otherwise
        /// a frame at the chord midpoint with X along the chord.
        /// </summary>
        private CoordinateSystem _LocalCoordinateSystem = new CoordinateSystem();
        public CoordinateSystem LocalCoordinateSystem => _LocalCoordinateSystem;


        public Point3D StartPoint
        {
            get
            {
                // The radius-scaled X axis is rotated about the normal and the centre added;
                // EndPoint and MidPoint use the same formula with other angles.
                Transform rot = MathObjects.Transform.CreateRotationTransform(plane.Z, startAngleRad);

                return plane.X * radius * rot + plane.O;
            }
        }

        public Point3D EndPoint
        {
            get
            {
                Transform rot = MathObjects.Transform.CreateRotationTransform(plane.Z, endAngleRad);

                return plane.X * radius * rot + plane.O;
            }
        }

        public Point3D MidPoint
        {
            get
            {
                // Dividing the sweep by -2 for clockwise arcs makes half the sweep a negative
                // rotation: a clockwise arc starting at 0 with sweep π is rotated by -π/2.
                int clockD = clockwise ? -2 : 2;
                Transform rot = MathObjects.Transform.CreateRotationTransform(plane.Z, startAngleRad + (AngleRadian / clockD));

                return plane.X * radius * rot + plane.O;
            }
        }

        public Point3D OrigoPoint
        {
            get
            {
                return plane.O;
            }
        }

        public Node StartNode
        {
            get { return _startCSPoint; }
        }

        /// <summary>
        /// A full circle ends where it starts, so the start node is returned for both ends.
        /// </summary>
        public Node EndNode { get { return IsCircle ? _startCSPoint : _endCSPoint; } }

        public Node OrigoNode
        {
            get { return _origoCSPoint; }
            set
            {
                // Moves the centre to the node's point while keeping the plane's axes; the Plane
                // setter raises the change that later writes plane.O into _origoCSPoint.
                Plane = new Plane(value.Value, plane.X, plane.Y);
            }
        }

        public bool Clockwise
        {
            get { return clockwise; }
            set
            {
                clockwise = value;
                OnValueChanged();
            }
        }

        public double AngleRadian
        {
            get
            {
                // Counterclockwise sweep is end minus start, clockwise is start minus end, then
                // normalised; angles 0.5 and 2.0 give 1.5 counterclockwise and -1.5 before
                // normalisation clockwise.
                double angleDif = MathUtil.NormaliseAngleRadInclusive(clockwise ? startAngleRad - endAngleRad : endAngleRad - startAngleRad);

                return angleDif;
            }
        }

        public double AngleDeg
        {
            get { return MathUtil.RadToDeg(AngleRadian); }
        }

        public Plane Plane
        {
            get
            {
                return plane;
            }
            set
            {
                plane = value;
                OnValueChanged();
            }
        }

        public double Radius
        {
            get { return radius; }
            set
            {
                radius = value;
                OnValueChanged();
            }
        }

        public double StartAngleRad
        {
            get
            {
                return startAngleRad;
            }
            set
            {
                // Any value is accepted and normalised, so IsCircle can compare the resulting
                // sweep with 2π.
                startAngleRad = MathUtil.NormaliseAngleRadInclusive(value);
                OnValueChanged();
            }
        }

        public double StartAngleDeg
        {
            get { return MathUtil.RadToDeg(StartAngleRad); }
        }

        public double EndAngleRad
        {
            get { return endAngleRad; }
            set
            {
                endAngleRad = MathUtil.NormaliseAngleRadInclusive(value);
                OnValueChanged();
            }
        }

        public double EndAngleDeg
        {
            get { return MathUtil.RadToDeg(EndAngleRad); }
        }

        public double Length
        {
            // Arc length is sweep times radius, e.g. radius 2 and sweep π/2 give π.
            get { return AngleRadian * Radius; }
        }

        /// <summary>
        /// Full-circle test within Values.EPS of 2π; it decides which node EndNode returns, how the
        /// local coordinate system is built and whether IsPointOnEdge checks angles at all.
        /// </summary>
        public bool IsCircle => Math.Abs(AngleRadian - (2.0 * Math.PI)) < Values.EPS;

        public Plane StartCrossSectionPlane
        {
            get
            {
                // Only the local system's X and Y are used, placed at the centre; the plane is
                // turned about its normal by the angle GetAbsoluteAngleRad measures from its Y
                // axis to the vector from the start point to the centre, then moved to the start
                // point. EndCrossSectionPlane and GetCrossSectionPlaneAtPoint repeat this for
                // other points.
                Plane oPlane = new Plane(LocalCoordinateSystem.Value.O, LocalCoordinateSystem.Value.X, LocalCoordinateSystem.Value.Y);
                Plane arcCircularPlane = new Plane(plane.O, oPlane.X, oPlane.Y);
                Transform R = MathObjects.Transform.CreateRotationTransform(arcCircularPlane.Z, arcCircularPlane.Y.GetAbsoluteAngleRad(OrigoPoint - StartPoint, arcCircularPlane.Z));
                arcCircularPlane = arcCircularPlane * R;
                return new Plane(StartPoint, arcCircularPlane.X, arcCircularPlane.Y);
            }
        }

        public Plane EndCrossSectionPlane
        {
            get
            {
                Plane oPlane = LocalCoordinateSystem.Value;
                Plane arcCircularPlane = new Plane(plane.O, oPlane.X, oPlane.Y);
                Transform R = MathObjects.Transform.CreateRotationTransform(arcCircularPlane.Z, arcCircularPlane.Y.GetAbsoluteAngleRad(OrigoPoint - EndPoint, arcCircularPlane.Z));
                arcCircularPlane = arcCircularPlane * R;
                return new Plane(EndPoint, arcCircularPlane.X, arcCircularPlane.Y);
            }
        }

        public BoundingBox BoundingBox
        {
            get
            {
                // The four corners of the square around the whole circle in the arc plane are
                // used, so the box covers the full circle whatever the arc's extent.
                Point3D a = OrigoPoint + (Plane.Y * Radius) + (Plane.X * Radius);
                Point3D b = OrigoPoint + -Plane.Y * Radius + (Plane.X * Radius);
                Point3D c = OrigoPoint + Plane.Y * Radius - (Plane.X * Radius);
                Point3D d = OrigoPoint + -Plane.Y * Radius - Plane.X * Radius;

                return new BoundingBox(a, c) + b + d;
            }
        }

        public Arc()
        {
            // Each node, the local system and the arc's own ValueChanged event report to
            // HandleValueChange, so any change resyncs the mirrored state.
            _startCSPoint.ValueChanged += HandleValueChange;
            _endCSPoint.ValueChanged += HandleValueChange;
            _origoCSPoint.ValueChanged += HandleValueChange;
            _LocalCoordinateSystem.ValueChanged += HandleValueChange;
            ValueChanged += HandleValueChange;
        }

        public Arc(double radius, double startAngleRad, double endAngleRad, Plane plane, bool clockwise = true)
        {
            // These setters run before any handler is attached; the OnValueChanged call after
            // subscribing is the one that can reach HandleValueChange and fill the nodes and local
            // coordinate system.
            Plane = plane;
            Radius = radius;
            StartAngleRad = startAngleRad;
            EndAngleRad = endAngleRad;
            Clockwise = clockwise;
            _startCSPoint.ValueChanged += HandleValueChange;
            _endCSPoint.ValueChanged += HandleValueChange;
            _origoCSPoint.ValueChanged += HandleValueChange;
            _LocalCoordinateSystem.ValueChanged += HandleValueChange;
            ValueChanged += HandleValueChange;
            OnValueChanged();
        }

        public Arc(double radius, double startAngleRad, double endAngleRad, Plane plane, Guid ownerGUID, bool clockwise = true) : this(radius, startAngleRad, endAngleRad, plane, clockwise)
        {
            SetOwnerGuid(ownerGUID);
        }

        public Point3D GetMiddlePointOnArc()
        {
            // The point lies one radius from the centre along the local Y axis, which for an open
            // arc is perpendicular to the chord; the clockwise flag picks the side.
            var rad = clockwise ? radius : -radius;
            return (OrigoNode.Value + _LocalCoordinateSystem.Value.Y * rad);
        }

        /// <summary>
        /// Sets the orientation of the local cs origin planes. XY must be parallel to circular base plane.
        /// </summary>
        /// <param name="target">New orientation</param>
        /// <exception cref="ArgumentException">Thrown if the Z axis of the new orientation is not parallel to the circle base plane normal</exception>
        public void SetLocalCSCoordSysOrientation(Plane target)
        {
            if (target.Z.IsParalell(plane.Z))
            {
                // A parallel but opposite normal is accepted by flipping the arc first, so the arc
                // plane's normal matches the target before the orientation is stored.
                if (!target.Z.UnitVector.EqualsWithTolerance(plane.Z))
                {
                    FlipPlane();
                }
                // The handler is detached while writing, otherwise HandleValueChange would run
                // CalcLocalCoordSys and replace the orientation just set.
                LocalCoordinateSystem.ValueChanged -= HandleValueChange;
                _LocalCoordinateSystem.Value = new Plane(plane.O, target.X, target.Y);
                LocalCoordinateSystem.ValueChanged += HandleValueChange;
            }
            else
            {
                throw new ArgumentException("New orientation must have same xy plane as the circle base plane.");
            }
        }

        public void FlipPlane()
        {
            // The sense is toggled and both angles mirrored to 2π minus their values to match the
            // negated Y axis; only the angle setters raise change notifications.
            clockwise = !clockwise;
            plane = new Plane(plane.O, plane.X, plane.Y * -1);
            StartAngleRad = (2 * Math.PI) - startAngleRad;
            EndAngleRad = (2 * Math.PI) - endAngleRad;
        }

        private void CalcLocalCoordSys()
        {
            // Detached for the write so setting the value does not call HandleValueChange, which
            // would call this method again.
            LocalCoordinateSystem.ValueChanged -= HandleValueChange;
            if (IsCircle)
            {
                LocalCoordinateSystem.Value = Plane;
            }
            else
            {
                Vector3D chord = EndPoint - StartPoint;
                // Negating chord × normal gives an in-plane vector perpendicular to the chord:
                // start (-1,0,0), end (1,0,0) and Z (0,0,1) give chord (2,0,0) and ortho (0,2,0),
                // so the frame sits at the origin with X (1,0,0) and Y (0,1,0).
                Vector3D ortho = -1 * chord.CrossProduct(Plane.Z);
                Point3D middlePoint = StartPoint + chord / 2;

                LocalCoordinateSystem.Value = new Plane(middlePoint, chord.UnitVector, ortho.UnitVector);
            }

            LocalCoordinateSystem.ValueChanged += HandleValueChange;
        }

        protected void HandleValueChange(object sender, EventArgs e)
        {
            // Nodes are detached while written so their own events do not re-enter this handler.
            // The values come from plane, radius and angles, so a direct edit of a node lands here
            // and is replaced by the computed point; the nodes follow the arc, not the reverse.
            _startCSPoint.ValueChanged -= HandleValueChange;
            _endCSPoint.ValueChanged -= HandleValueChange;
            _origoCSPoint.ValueChanged -= HandleValueChange;
            _startCSPoint.Value = StartPoint;
            _endCSPoint.Value = EndPoint;
            _origoCSPoint.Value = plane.O;
            _startCSPoint.ValueChanged += HandleValueChange;
            _endCSPoint.ValueChanged += HandleValueChange;
            _origoCSPoint.ValueChanged += HandleValueChange;
            CalcLocalCoordSys();
        }

        public override bool IsValid()
        {
            // Arcs referenced by structural objects must be at least Values.EPS_LINE long; the
            // negated comparison below also rejects a NaN length.
            if (BackRefs.Any(r => r.ReferenceHolder is IStructuralObject) && Length < Constants.Values.EPS_LINE)
            {
                return false;
            }
            if (!(Length >= Values.EPS))
            {
                return false;
            }
            if (InstanceGuid == Guid.Empty)
            {
                return false;
            }

            return base.IsValid();
        }

        public void Translate(double x, double y, double z)
        {
            // Shifting the plane moves the centre and with it every derived point; the Plane
            // setter raises the change.
            Plane += new Vector3D(x, y, z);
        }

        public override string ToString()
        {
            return "Arc, angle: " + ((AngleRadian) / (2 * Math.PI) * 360).ToString() + " Radius: " + Radius.ToString() + " InstanceGuid: " + InstanceGuid.ToString();
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // The owner is passed to the three nodes and the local coordinate system.
            SetOwnerGuidRecursive(ownerGuid, _startCSPoint, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, _endCSPoint, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, _origoCSPoint, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, _LocalCoordinateSystem, alreadyDone);
        }

        protected override void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone)
        {
            SetLayerRecursive(layer, _startCSPoint, alreadyDone);
            SetLayerRecursive(layer, _endCSPoint, alreadyDone);
            SetLayerRecursive(layer, _origoCSPoint, alreadyDone);
        }

        public bool IsPointOnEdge(Point3D point, double tolerance = Values.EPS)
        {
            var distVect = point - OrigoPoint;

            // Distance and in-plane tests use Values.EPS; a point at the radius in the plane of a
            // full circle is accepted without an angle check.
            if (distVect.Length.EqualsWithTolerance(Radius, Values.EPS) && distVect.DotProduct(plane.Z).EqualsWithTolerance(0, Values.EPS))
            {
                if (IsCircle)
                {
                    return true;
                }

                // The point's angle from plane.X about plane.Z, normalised like the stored angles
                // so the end comparisons below line up.
                double ptAngle = plane.X.GetAbsoluteAngleRad(distVect, plane.Z, Values.EPS).NormaliseAngleRad();

                if ((ptAngle.EqualsWithTolerance(StartAngleRad.NormaliseAngleRad(), Values.EPS)) || ptAngle.EqualsWithTolerance(EndAngleRad.NormaliseAngleRad(), Values.EPS))
                {
                    return true;
                }

                // Builds an increasing interval: a clockwise arc covers the counterclockwise range
                // from its end angle to its start angle. Clockwise start 1.0, end 0.2 gives
                // startRad 0.2 and endRad 7.283, which the loop below brings back to 1.0.
                double startRad = clockwise ? EndAngleRad : StartAngleRad;
                double endRad = clockwise ? StartAngleRad + Math.PI * 2 : EndAngleRad;

                // An interval that wraps past zero is unwound: counterclockwise start 5.5, end 0.5
                // gives endRad 6.783, and a point at 0.2 is lifted to 6.483 below and found
                // inside.
                if (startRad > endRad)
                {
                    endRad += Math.PI * 2;
                }

                while (startRad + Math.PI * 2 < endRad)
                {
                    endRad -= Math.PI * 2;
                }

                if (endRad > (2 * Math.PI) && ptAngle < startRad)
                {
                    ptAngle += Math.PI * 2;
                }

                return (startRad <= ptAngle && ptAngle <= endRad);
            }

            return false;
        }


        /// <summary>
        /// Checks if the point is on the arc, and gives the corresponding plane.
        /// </summary>
        /// <param name="crossSectionPlane">
        /// A plane at the given point which is the orthogonal cross section of a tangential plane of the arc.
        /// </param>
        /// <param name="point">The point to check</param>
        /// <returns>True if the point is on the arc, false otherwise</returns>
        public bool GetCrossSectionPlaneAtPoint(out Plane crossSectionPlane, Point3D point)
        {

            Plane oPlane = new Plane(plane.O, LocalCoordinateSystem.Value.X, LocalCoordinateSystem.Value.Y);
            Plane arcCircularPlane = new Plane(plane.O, oPlane.X, oPlane.Y);
            // Same construction as StartCrossSectionPlane, at the given point; crossSectionPlane
            // is filled even when the point is off the arc, so the return value must be checked.
            Transform R = MathObjects.Transform.CreateRotationTransform(arcCircularPlane.Z, arcCircularPlane.Y.GetAbsoluteAngleRad(OrigoPoint - point, arcCircularPlane.Z));
            arcCircularPlane = arcCircularPlane * R;

            Plane crossSectionPlaneTemp = new Plane(point, arcCircularPlane.X, arcCircularPlane.Y);

            crossSectionPlane = crossSectionPlaneTemp;
            return IsPointOnEdge(point);
        }

        public bool TryGetPointTranslatedAlongEdge(out Point3D newPoint, Point3D referencePoint, double translation, bool towardsEndpoint = true)
        {
            // Distance over radius gives the turn angle, e.g. 1 along a radius-2 arc is 0.5 rad; a
            // clockwise arc moved towards its end and a counterclockwise arc moved towards its
            // start both turn negatively.
            double tranAngle = translation / Radius;
            Transform rot = MathObjects.Transform.CreateRotationTransform(Plane.Z, Clockwise == towardsEndpoint ? -tranAngle : tranAngle);
            newPoint = (referencePoint - OrigoPoint) * rot + OrigoPoint;
            // The point is produced either way; the result only says whether it landed on the arc.
            return IsPointOnEdge(newPoint);
        }

        public bool EvaluateEdgeAtParameter(out Point3D newPoint, double parameter)
        {
            // parameter * Length / Radius equals parameter * AngleRadian, so 0.5 on a sweep of π/2
            // rotates the start point by π/4; the parameter is not range-checked here.
            double tranAngle = (parameter * Length) / Radius;
            Transform rot = MathObjects.Transform.CreateRotationTransform(Plane.Z, Clockwise ? -tranAngle : tranAngle);
            newPoint = (StartPoint - OrigoPoint) * rot + OrigoPoint;
            return IsPointOnEdge(newPoint);
        }

        public bool GetRadianAtParameter(out double radian, double parameter)
        {
            if (parameter > 1 || parameter < 0)
            {
                radian = 0;
                return false;
            }
            var dir = clockwise ? -1 : 1;
            // Absolute angle at the parameter: start 0.5, sweep 1.0 and parameter 0.5 give 1.0
            // counterclockwise, 0.0 clockwise.
            radian = (startAngleRad + parameter * AngleRadian * dir).NormaliseAngleRad();
            return true;
        }


        public static bool BuildCSArc(out Arc arc, Plane coordinateSystem, Point3D start, Point3D end, Point3D origo, Guid ownerGuid, bool clockwise = true)
        {
            try
            {
                // Wraps the inputs in new nodes and a coordinate system owned by ownerGuid, with a
                // fresh instance guid; any exception yields false and a null arc.
                arc = new Arc
                    (
                        new CoordinateSystem(coordinateSystem, ownerGuid),
                        new Node(start, ownerGuid),
                        new Node(end, ownerGuid),
                        new Node(origo, ownerGuid),
                        Guid.NewGuid(),
                        ownerGuid,
                        clockwise
                    );
                return true;
            }
            catch
            {
                arc = null;
                return false;
            }
        }

        /// <summary>
        /// True if this in on Plane given by origo and normal vector.
        /// </summary>
        /// <param name="origo">Any point on the plane</param>
        /// <param name="normal">Plane normal</param>
        /// <param name="tolerance">Distance tolerance</param>
        public bool IsOnPlane(Point3D origo, Vector3D normal, double tolerance = Values.EPS)
        {
            // The centre on the plane plus parallel normals places the whole arc on it.
            return Plane.O.IsOnPlane(origo, normal, tolerance) && Plane.Z.IsParalell(normal, tolerance);
        }


        public bool AreOnSamePlane(Line line)
        {
            // Only the line's two end nodes are tested against the arc plane.
            return Plane.IsPointOnPlane(line.StartNode.Value)
                && Plane.IsPointOnPlane(line.EndNode.Value);
        }

        public IList<IntersectionData> Intersect(IEdge other, double tolerance = Values.EPS)
        {
            // Double dispatch: the other edge receives this arc wrapped as an ArcIntersection and
            // does the work, while the next overload lets an intersection object handle the arc
            // directly.
            return other.Intersect(new ArcIntersection(this), tolerance);
        }

        public IList<IntersectionData> Intersect(IIntersection other, double tolerance = Values.EPS)
        {
            return other.Intersect(this, tolerance);
        }

        public IEdge Transform(Transform transformation)
        {
            Plane plane = Plane.TransformAbs(transformation);
            // Only the plane is transformed; radius, angles and sense are reused, with layer,
            // owner and dynamic attributes copied over.
            Arc arc = new Arc(Radius, StartAngleRad, endAngleRad, plane, Clockwise)
            {
                Layer = Layer,
                OwnerGuid = OwnerGuid
            };
            foreach (var attrKVP in DynamicAttrs)
            {
                arc.DynamicAttrs.Add(attrKVP.Key, attrKVP.Value);
            }
            return arc;
        }

        public bool EvaluateEdgeBetweenParameters(out IEdge newEdge, double startParameter, double endParameter)
        {
            newEdge = null;
            if (startParameter < 0 || startParameter > 1 || endParameter < 0 || endParameter > 1)
            {
                return false;
            }
            // Equal or reversed parameters are refused, so the sub-arc always runs in this arc's
            // direction.
            if (startParameter >= endParameter)
            {
                return false;
            }
            if (GetRadianAtParameter(out var startRad, startParameter) && GetRadianAtParameter(out var endRad, endParameter))
            {
                // Both parameters become absolute angles, and the sub-arc keeps this arc's plane
                // and sense.
                newEdge = new Arc(Radius, startRad, endRad, Plane, Clockwise);
                return true;
            }

            return false;
        }

        public bool GetRadianAtPoint(Point3D point, out double rad)
        {
            rad = 0;
            if (!IsPointOnEdge(point))
            {
                return false;
            }
            if (point.EqualsWithTolerance(StartPoint))
            {
                // Unlike GetRadianAtParameter, the result is measured from the start along the
                // arc: 0 at the start, AngleRadian at the end.
                rad = 0;
                return true;
            }
            if (point.EqualsWithTolerance(EndPoint))
            {
                rad = AngleRadian;
                return true;
            }
            Vector3D a = point - OrigoPoint;
            Vector3D x = StartPoint - OrigoPoint;
            // A point one tenth along the arc and the start direction define the axis v, so the
            // angle follows the arc's own sense rather than the plane normal.
            EvaluateEdgeAtParameter(out var p, 0.1);
            Vector3D y = p - OrigoPoint;
            Vector3D v = y.CrossProduct(x);
            rad = a.GetAbsoluteAngleRad(x, v);
            return true;
        }

        public IEdge Reverse()
        {
            // Swapping the angles and toggling the sense traces the same points from the other
            // end.
            Arc arc = new Arc(Radius, EndAngleRad, StartAngleRad, Plane, !Clockwise)
            {
                Layer = Layer,
                OwnerGuid = OwnerGuid
            };
            foreach (var attrKVP in DynamicAttrs)
            {
                arc.DynamicAttrs.Add(attrKVP.Key, attrKVP.Value);
            }
            return arc;
        }

        private Arc(CoordinateSystem cSCoordinateSystem, Node start, Node end, Node origo, Guid instGuid, Guid ownerGuid, bool clockwise)
        {
            // A missing coordinate system is replaced by a default one with the same owner, which
            // lets the proxy deserialise without one.
            if (cSCoordinateSystem == null)
            {
                cSCoordinateSystem = new CoordinateSystem();
                cSCoordinateSystem.SetOwnerGuid(ownerGuid, recursive: false);
            }

            plane = new Plane(origo.Value, cSCoordinateSystem.Value.X, cSCoordinateSystem.Value.Y);
            // Radius comes from the start point only; the end point's distance to the centre is
            // not used.
            radius = (start.Value - origo.Value).Length;
            this.clockwise = clockwise;

            Vector3D planeOrtho, startOrtho;


            // acos of the dot product with plane.X lies in [0, π]; the side is kept when X ×
            // direction matches plane.Z, else 2π minus it is used. With X (1,0,0), Z (0,0,1) and
            // direction (0,-1,0), acos gives π/2, the cross product is (0,0,-1) and the angle
            // becomes 3π/2.
            planeOrtho = (plane.X.UnitVector.CrossProduct(((end.Value - origo.Value).UnitVector)));
            startOrtho = (plane.X.UnitVector.CrossProduct((start.Value - origo.Value).UnitVector));

            // Passing the same node as start and end makes a full circle: the plane is turned so
            // its X axis points at the start, and the end angle becomes 2π while the start angle
            // stays zero.
            if (object.ReferenceEquals(start, end))
            {
                plane = plane.RotateAbs(plane.Z, plane.X.GetAbsoluteAngleRad(start.Value - origo.Value, plane.Z));
                EndAngleRad = 2 * Math.PI;
            }
            else
            {
                if (planeOrtho.UnitVector.EqualsWithTolerance(plane.Z.UnitVector))
                {
                    EndAngleRad = Math.Acos(plane.X.UnitVector.DotProduct((end.Value - origo.Value).UnitVector));
                }
                else
                {
                    EndAngleRad = 2 * Math.PI - Math.Acos(plane.X.UnitVector.DotProduct((end.Value - origo.Value).UnitVector));
                }

                if (startOrtho.UnitVector.EqualsWithTolerance(plane.Z.UnitVector))
                {
                    StartAngleRad = Math.Acos(plane.X.UnitVector.DotProduct((start.Value - origo.Value).UnitVector));
                }
                else
                {
                    StartAngleRad = 2 * Math.PI - Math.Acos(plane.X.UnitVector.DotProduct((start.Value - origo.Value).UnitVector));
                }
            }

            // The passed nodes and coordinate system are adopted by reference, so the caller's
            // objects become the arc's mirrored state and are rewritten by HandleValueChange.
            _startCSPoint = start;
            _endCSPoint = end;
            _origoCSPoint = origo;
            _LocalCoordinateSystem = cSCoordinateSystem;

            _startCSPoint.ValueChanged += HandleValueChange;
            _endCSPoint.ValueChanged += HandleValueChange;
            _origoCSPoint.ValueChanged += HandleValueChange;
            _LocalCoordinateSystem.ValueChanged += HandleValueChange;
            ValueChanged += HandleValueChange;

            OwnerGuid = ownerGuid;
            InstanceGuid = instGuid;
            // With the handlers attached, this notification lets HandleValueChange write the
            // computed points into the adopted nodes and rebuild the local coordinate system.
            OnValueChanged();
        }

    }
}
