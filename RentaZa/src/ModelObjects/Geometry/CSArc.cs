using NorroRex.Constants;
using NorroRex.ManagedWrappers;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using static NorroRex.Constants.Values;

namespace NorroRex.ModelObjects.Geometry
{
    /// <summary>
    /// Represents an arc in 3D. Even arcs are described with planes their origos are used as translations for the plane origo points.
    /// </summary>
    public class CSArc : CSModelObjectEdge
    {
        #region FIELDS

        /// <summary>
        /// Specifies the base plane for the arc. The start and the end angles are measured from plane.X direction.
        /// </summary>
        private Plane plane;

        /// <summary>
        /// Measured from plane. Describes start angle for arc parametrization in radians.
        /// </summary>
        private double startAngleRad;

        /// <summary>
        /// Measured from plane. Describes end angle for arc parametrization in radians.
        /// </summary>
        private double endAngleRad;

        /// <summary>
        /// Describes radius for arc parametrization.
        /// </summary>
        private double radius;

        /// <summary>
        /// Describes if the arc's backbone travels in clockwise or counterclockwise direction from start to end.
        /// </summary>
        private bool clockwise;

        #endregion

        #region GENERATED PROPERTIES

        /// <summary>
        /// Get the arc's start position (not CS Point)
        /// </summary>
        public Point3d StartPoint
        {
            get
            {
                Transform rotationMatrix = Transform.CreateRotationTransform(this.plane.Z, startAngleRad);
                return plane.X * radius * rotationMatrix + plane.O;
            }
        }

        /// <summary>
        /// Get the arc's end position (not CS Point)
        /// </summary>
        public Point3d EndPoint
        {
            get
            {
                Transform rotationMatrix = Transform.CreateRotationTransform(this.plane.Z, endAngleRad);
                return plane.X * radius * rotationMatrix + plane.O;
            }
        }

        /// <summary>
        /// Get the arc's middle position (not CS Point)
        /// </summary>
        public Point3d MidPoint
        {
            get
            {
                Transform rotationMatrix = Transform.CreateRotationTransform(this.plane.Z, this.clockwise ? startAngleRad - AngleRadian / 2 : startAngleRad + AngleRadian / 2);
                return plane.X * radius * rotationMatrix + plane.O;
            }
        }

        /// <summary>
        /// Get the centerpoint of the arc (not CS Point)
        /// </summary>
        public Point3d OrigoPoint
        {
            get
            {
                return this.plane.O;
            }
        }

        /// <summary>
        /// Get the CS's start point
        /// </summary>
        public override CSPoint3d StartCSPoint
        {
            get { return this._startCSPoint; }
        }

        /// <summary>
        /// Get the CS's end point (the start point for circles)
        /// </summary>
        public override CSPoint3d EndCSPoint
        {
            get
            {
                return this.IsCircle ? this._startCSPoint : this._endCSPoint;
            }
        }

        /// <summary>
        /// Get or set the CS's origo point
        /// </summary>
        public CSPoint3d OrigoCSPoint
        {
            get { return this._origoCSPoint; }
            set
            {
                this.Plane = new Plane(value.Value, plane.X, plane.Y);
            }
        }

        /// <summary>
        /// Get or set the CS's Direction
        /// </summary>
        public bool Clockwise
        {
            get
            {
                return clockwise;
            }
            set
            {
                this.clockwise = value;
                this.OnValueChanged(null, null);
            }
        }

        /// <summary>
        /// Get or set the Arc's local coordinate system (readonly)
        /// </summary>
        public override CSPlane LocalCSCoordSys
        {
            get
            {
                return this._LocalCoordinateSystem;
            }
            protected set
            {
                this.SetLocalCSCoordSysOrientation(value.Value);
            }
        }

        /// <summary>
        /// Get the edge's Angle in radians
        /// </summary>
        public double AngleRadian
        {
            get
            {
                double angle = this.clockwise
                    ? StartAngleRad - EndAngleRad
                    : EndAngleRad - StartAngleRad;
                return CSMathUtil.NormaliseAngleRadInclusive(angle);
            }
        }

        /// <summary>
        /// Get the edge's Angle in degrees
        /// </summary>
        public double AngleDeg
        {
            get
            {
                return CSMathUtil.RadToDeg(AngleRadian);
            }
        }

        /// <summary>
        /// Get or set the edge's corresponding Plane
        /// </summary>
        public Plane Plane
        {
            get { return this.plane; }
            set
            {
                this.plane = value;
                this.OnValueChanged(null, null);
            }
        }

        /// <summary>
        /// Get or set the edge's radius
        /// </summary>
        public double Radius
        {
            get
            {
                return this.radius;
            }
            set
            {
                this.radius = value;
                this.OnValueChanged(null, null);
            }
        }

        /// <summary>
        /// Get or set the edge's start angle's measure in radians w.r.t plane X
        /// </summary>
        public double StartAngleRad
        {
            get
            {
                return startAngleRad;
            }
            set
            {
                this.startAngleRad = CSMathUtil.NormaliseAngleRadInclusive(value);
                this.OnValueChanged(null, null);
            }
        }

        /// <summary>
        /// Get the start angle in degrees w.r.t plane X
        /// </summary>
        public double StartAngleDeg
        {
            get
            {
                return CSMathUtil.RadToDeg(StartAngleRad);
            }
        }

        /// <summary>
        /// Get or set the end angle's measure in radians w.r.t plane X
        /// </summary>
        public double EndAngleRad
        {
            get { return this.endAngleRad; }
            set
            {
                this.endAngleRad = CSMathUtil.NormaliseAngleRadInclusive(value);
                this.OnValueChanged(null, null);
            }
        }

        /// <summary>
        /// Get the end angle in degrees w.r.t plane X
        /// </summary>
        public double EndAngleDeg
        {
            get
            {
                return CSMathUtil.RadToDeg(EndAngleRad);
            }
        }

        /// <summary>
        /// Get the CS's length
        /// </summary>
        public override double Length
        {
            get
            {
                return this.AngleRadian * this.Radius;
            }
        }

        /// <summary>
        /// Get flag if the edge is a full circle
        /// </summary>
        public bool IsCircle
        {
            get
            {
                return Math.Abs(this.AngleRadian - 2 * Math.PI) < EPS_POINT;
            }
        }

        /// <summary>
        /// Get the start cross section plane
        /// </summary>
        public override Plane StartCrossSectionPlane
        {
            get
            {
                Plane temp = new Plane(LocalCSCoordSys.Value.O, LocalCSCoordSys.Value.X, LocalCSCoordSys.Value.Y);
                Plane pLocalCopy = new Plane(this.plane.O, temp.X, temp.Y);
                Transform rotationMatrix = Transform.CreateRotationTransform(pLocalCopy.Z, pLocalCopy.Y.GetAbsoluteAngleRad(this.OrigoPoint - StartPoint, pLocalCopy.Z));
                Plane currentCalculation = pLocalCopy * rotationMatrix;
                return new Plane(StartPoint, currentCalculation.X, currentCalculation.Y);
            }
        }

        /// <summary>
        /// Get the end cross section plane
        /// </summary>
        public override Plane EndCrossSectionPlane
        {
            get
            {
                Plane temp = this.LocalCSCoordSys.Value;
                Plane pLocalCopy = new Plane(this.plane.O, temp.X, temp.Y);
                Transform rotationMatrix = Transform.CreateRotationTransform(pLocalCopy.Z, pLocalCopy.Y.GetAbsoluteAngleRad(this.OrigoPoint - EndPoint, pLocalCopy.Z));
                Plane currentCalculation = pLocalCopy * rotationMatrix;
                return new Plane(this.EndPoint, currentCalculation.X, currentCalculation.Y);
            }
        }

        #endregion

        #region FIELDS
        /// <summary>
        /// CSArc's start CS Point storage
        /// </summary>
        private CSPoint3d _startCSPoint = new CSPoint3d(0, 0, 0);

        /// <summary>
        /// CSArc's end CS Point storage
        /// </summary>
        private CSPoint3d _endCSPoint = new CSPoint3d(0, 0, 0);

        /// <summary>
        /// CSArc's origo CS Point storage
        /// </summary>
        private CSPoint3d _origoCSPoint = new CSPoint3d(0, 0, 0);

        /// <summary>
        /// CSArc's Local Coordinate System storage
        /// </summary>
        private CSPlane _LocalCoordinateSystem = new CSPlane();
        #endregion
        #region CONSTRUCTORS
        /// <summary>
        /// Create an empty arc and subscribe to the changes of its points and local coordinate system.
        /// </summary>
        public CSArc()
        {
            this._startCSPoint.ValueChanged += this.HandleValueChange;
            this._endCSPoint.ValueChanged += this.HandleValueChange;
            this._origoCSPoint.ValueChanged += this.HandleValueChange;
            this._LocalCoordinateSystem.ValueChanged += this.HandleValueChange;
            this.ValueChanged += this.HandleValueChange;
        }

        /// <summary>
        /// Construct new Arc from properties
        /// </summary>
        /// <param name="radius">Radius</param>
        /// <param name="startAngleRad">Start angle in radians</param>
        /// <param name="endAngleRad">End angle in radians</param>
        /// <param name="plane">Corresponding plane</param>
        /// <param name="clockwise">Clockwise or Counterclockwise direction</param>
        public CSArc(double radius, double startAngleRad, double endAngleRad, Plane plane, bool clockwise = true)
        {
            this.Plane = plane;
            this.Radius = radius;
            this.StartAngleRad = startAngleRad;
            this.EndAngleRad = endAngleRad;
            this.Clockwise = clockwise;

            this._startCSPoint.ValueChanged += this.HandleValueChange;
            this._endCSPoint.ValueChanged += this.HandleValueChange;
            this._origoCSPoint.ValueChanged += this.HandleValueChange;
            this._LocalCoordinateSystem.ValueChanged += this.HandleValueChange;
            this.ValueChanged += this.HandleValueChange;
            this.OnValueChanged(null, null);
        }

        /// <summary>
        /// Construct new Arc from properties
        /// </summary>
        /// <param name="radius">Radius</param>
        /// <param name="startAngleRad">Start angle in radians</param>
        /// <param name="endAngleRad">End angle in radians</param>
        /// <param name="plane">Corresponding plane</param>
        /// <param name="ownerGUID">This CS's owner's instance GUID aka ParentGUID</param>
        /// <param name="clockwise">Clockwise or Counterclockwise direction</param>
        public CSArc(double radius, double startAngleRad, double endAngleRad, Plane plane, Guid ownerGUID, bool clockwise = true) :
            this(radius, startAngleRad, endAngleRad, plane, clockwise)
        {
            this.SetOwnerGuid(ownerGUID, true); // special case: we want the supplied GUID to be set
        }

        #endregion

        #region Constructors from MathObjects

        /// <summary>
        /// Creates an Arc from an mcsArc data object. <b>Creates a new instance GUID</b>
        /// </summary>
        /// <param name="mcsArc">the data object</param>
        /// <returns>a new Arc</returns>
        internal static CSArc FromWrapper(mcsArc mcsArc)
        {
            if(mcsArc.IsCircle)
            {
                CSPoint3d temp = new CSPoint3d((Point3d)mcsArc.GetA);
                return new CSArc(
                    new CSPlane((Plane)mcsArc.GetMatrix), 
                    temp,
                    temp,
                    new CSPoint3d((Point3d)mcsArc.GetC),
                    Guid.NewGuid(),
                    Guid.Empty,
                    mcsArc.Clockwise);
            }
            return new CSArc(mcsArc);
        }

        /// <summary>
        /// Create new Arc from mcsArc data object. This will create and set a new instance GUID on the new arc.
        /// </summary>
        /// <param name="mcsArc">The mcsArc data object</param>
        private CSArc(mcsArc mcsArc) :
            this(
                new CSPlane((Plane)mcsArc.GetMatrix),
                new CSPoint3d((Point3d)mcsArc.GetA),
                new CSPoint3d((Point3d)mcsArc.GetB),
                new CSPoint3d((Point3d)mcsArc.GetC),
                Guid.NewGuid(),
                Guid.Empty,
                mcsArc.Clockwise)
        { }

        #endregion
        #region METHODS

        /// <summary>
        /// Get the middle point between start and end CS points.
        /// </summary>
        /// <returns></returns>
        public Point3d GetMiddlePointOnArc()
        {
            return this.OrigoCSPoint.Value + this._LocalCoordinateSystem.Value.Y * (this.clockwise ? this.Radius : -this.Radius);
        }

        /// <summary>
        /// Set the CS's local x axis direction. The argument's global xy plane has to be equal to this CS's global xy plane.
        /// </summary>
        /// <param name="target">The new local orientation system</param>
        public void SetLocalCSCoordSysOrientation(Plane target)
        {
            if (target.Z.IsParalell(this.plane.Z))
            {
                if (!target.Z.UnitVector.EqualsWithTolerance(this.plane.Z))
                {
                    this.FlipPlane();
                }
                this.LocalCSCoordSys.ValueChanged -= this.HandleValueChange;
                this._LocalCoordinateSystem.Value = new Plane(this.plane.O, target.X, target.Y);
                this.LocalCSCoordSys.ValueChanged += this.HandleValueChange;
                return;
            }
            throw new ArgumentException("New orientation must have same xy plane as the circle base plane.");
        }

        /// <summary>
        /// Flips the plane around the local x axis and flips the direction of the arc and recalculates the start and end angles
        /// </summary>
        public void FlipPlane()
        {
            this.clockwise = !this.clockwise;
            this.plane = new Plane(this.plane.O, this.plane.X, -1 * this.plane.Y);
            this.StartAngleRad = (Math.PI * 2) - this.startAngleRad;
            this.EndAngleRad = (Math.PI * 2) - this.endAngleRad;
        }

        /// <summary>
        /// Recalculates the local orientation based on the geometrical characteristics
        /// </summary>
        private void CalcLocalCoordSys()
        {
            this.LocalCSCoordSys.ValueChanged -= this.HandleValueChange;

            if (this.IsCircle)
            {
                // Default CS for circles is same as the base plane
                this.LocalCSCoordSys.Value = this.plane;
            }

            else
            {   
                Vector3d ux, uy;                                    // The arc lies on and is defined on a plane with x and y axis directions:
                ux = this.EndPoint - this.StartPoint;               //      X axis is the direction from start to end
                uy = -1 * ux.CrossProduct(this.plane.Z);            //      Y axis is a vector perpendicular to both X and the base plane's Z as well
                Point3d origo = this.StartPoint + (ux / 2);         // The origo is the arc's midpoint (the chord's midpoint)

                this.LocalCSCoordSys.Value = new Plane(origo, ux.UnitVector, uy.UnitVector);

            }

            this.LocalCSCoordSys.ValueChanged += this.HandleValueChange;
        }

        /// <summary>
        /// Updates all the CS points based on the start and end angles and plane's geometry
        /// </summary>
        /// <param name="sender">Who sent the event</param>
        /// <param name="e">The event arguments</param>
        protected void HandleValueChange(object sender, EventArgs e)
        {
            this._startCSPoint.ValueChanged -= this.HandleValueChange;
            this._endCSPoint.ValueChanged -= this.HandleValueChange;
            this._origoCSPoint.ValueChanged -= this.HandleValueChange;

            this._startCSPoint.Value = this.StartPoint;
            this._endCSPoint.Value = EndPoint;
            this._origoCSPoint.Value = this.plane.O;

            this._startCSPoint.ValueChanged += this.HandleValueChange;
            this._endCSPoint.ValueChanged += this.HandleValueChange;
            this._origoCSPoint.ValueChanged += this.HandleValueChange;

            this.CalcLocalCoordSys();
        }

        /// <summary>
        /// Check if this CS meets all geometrical requirements on all levels: local topology is OK, there are no duplicated points, lenght of the edges are sufficiently high etc.
        /// </summary>
        /// <returns>Flag if the CS is valid, false if there is a fatal issue with it, so it can't be added to a BaseModel</returns>
        public override bool IsValid()
        {
            if (this.BackRefs.Any(r => r.Get is IStructuralObject)) // only for SO-s
            {
                if (this.Length < EPS_LINE) return false;
            }

            if (this.Length < EPS_POINT || this.InstanceGuid == Guid.Empty) return false;

            return true;
        }

        /// <summary>
        /// Nice print
        /// </summary>
        /// <returns>output string</returns>
        public override string ToString()
        {
            return "CSArc, angle: " + this.AngleRadian / (Math.PI * 2) * 360 + " Radius: " + this.Radius + " InstanceGuid: " + this.InstanceGuid;
        }

        /// <summary>
        /// Recursively serialize  object using passed serializer object.
        /// </summary>
        /// <param name="serializer">Serializer object used for serializing objects.</param>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// Sets the passed owner's guid recursively on itself and to all children CSModelObjects.
        /// </summary>
        /// <param name="ownerGuid">Guid to set as owner.</param>
        /// <param name="alreadyDone">
        /// Warning! For internal use only! Used for remembering recursion states.
        /// </param>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
        {
            SetOwnerGuidRecursive(ownerGuid, this._startCSPoint, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, this._endCSPoint, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, this._origoCSPoint, alreadyDone);
            SetOwnerGuidRecursive(ownerGuid, this._LocalCoordinateSystem, alreadyDone);
        }

        /// <summary>
        /// Sets the passed layer recursively on itself and to all children CSModelObjects.
        /// </summary>
        /// <param name="layer">Layer to set as owner.</param>
        /// <param name="alreadyDone">Warning! For internal use only! Used for remembering recursion states.</param>
        protected override void SetLayerRecursiveDerived(CSModelObject layer, HashSet<CSModelObjectLayered> alreadyDone)
        {
            SetLayerRecursive(layer, this._startCSPoint, alreadyDone);
            SetLayerRecursive(layer, this._endCSPoint, alreadyDone);
            SetLayerRecursive(layer, this._origoCSPoint, alreadyDone);
        }

        /// <summary>
        /// Check if point is on edge
        /// </summary>
        /// <param name="point">Point</param>
        /// <param name="tolerance">Allowed tolerance</param>
        /// <returns>Point lies on edge</returns>
        public override bool IsPointOnEdge(Point3d point, double tolerance = EPS_POINT)
        {
            Vector3d v = point - this.OrigoPoint;        
            if (CSMathUtil.EqualsWithTolerance(v.Length, this.Radius, EPS_POINT) &&         // Distance from origo point should be equal to the radius
                CSMathUtil.EqualsWithTolerance(v.DotProduct(this.plane.Z), 0, EPS_POINT))   // Vector from origo to test point should be parallel to base plane
            {
                if (IsCircle) return true;

                double testPointAngle = this.plane.X.GetAbsoluteAngleRad(v, this.plane.Z);  // get angle between base plane axes and test point
                testPointAngle = CSMathUtil.NormaliseAngleRad(testPointAngle);
                if (CSMathUtil.EqualsWithTolerance(testPointAngle, StartAngleRad) || CSMathUtil.EqualsWithTolerance(testPointAngle, EndAngleRad)) return true; // If start or end point it's already in variation
                if (clockwise && CSMathUtil.NormaliseAngleRad(StartAngleRad - testPointAngle) <= AngleRadian) return true;
                if (!clockwise && CSMathUtil.NormaliseAngleRad(testPointAngle - StartAngleRad) <= AngleRadian) return true;
            }
            return false;
        }

        public override bool GetCrossSectionPlaneAtPoint(out Plane crossSectionPlane, Point3d point)
        {
            Plane pLocalCopy = new Plane(this.plane.O, this.LocalCSCoordSys.Value.X, this.LocalCSCoordSys.Value.Y);
            Transform rotationMatrix = Transform.CreateRotationTransform(pLocalCopy.Z, pLocalCopy.Y.GetAbsoluteAngleRad(this.OrigoPoint - point, pLocalCopy.Z));
            Plane currentCalculation = pLocalCopy * rotationMatrix;
            crossSectionPlane = new Plane(point, currentCalculation.X, currentCalculation.Y);
            return IsPointOnEdge(point, EPS_POINT);
        }

        /// <summary>
        /// Calculates a point that is on the CS (arc) by the translation given as argument. Return null if such a point doesnt exist
        /// </summary>
        /// <param name="newPoint">The translated point, if it is on the CS. Equal to the reference point otherwise.</param>
        /// <param name="referencePoint">The reference point</param>
        /// <param name="translation">How much the point is to be translated in length in the edge's direction</param>
        /// <param name="towardsEndpoint">Is the translation towards the CS's end point or away?</param>
        /// <returns>True if the new point is on the CS, false if a new point can't be calculated</returns>
        public override bool TryGetPointTranslatedAlongEdge(out Point3d newPoint, Point3d referencePoint, double translation, bool towardsEndpoint = true)
        {
            double angle = translation / this.Radius;   // angle coresponding the the translation
            Transform rot = Transform.CreateRotationTransform(this.Plane.Z, (this.Clockwise == towardsEndpoint) ? -angle : angle);
            newPoint = (referencePoint - this.OrigoPoint) * rot + this.OrigoPoint;
            return IsPointOnEdge(newPoint, EPS_POINT);
        }

        /// <summary>
        /// Calculates a point on the StructuralLine as per the parameter: 0-1 being the start-end points on the cs edge.
        /// </summary>
        /// <param name="newPoint">Found point at the parameter.</param>
        /// <param name="parameter">Value for the parameter between 0 (start point) and 1 (end point).</param>
        /// <returns>True if the new point is inside the StructuralLine, false if a new point can't be calculated</returns>
        public override bool EvaluateEdgeAtParameter(out Point3d newPoint, double parameter)
        {
            double angle = (parameter * this.Length) / this.Radius;
            Transform rot = Transform.CreateRotationTransform(this.Plane.Z, this.Clockwise ? -angle : angle);
            newPoint = (this.StartPoint - this.OrigoPoint) * rot + this.OrigoPoint;
            return IsPointOnEdge(newPoint, EPS_POINT);
        }

        #endregion
        #region Private Constructors

        /// <summary>
        /// Constructors: the others are essentially the same basically by calling this method.
        /// User by generic proxy classes and custom constructors.
        /// </summary>
        /// <param name="cSCoordinateSystem">The CSCoordinateSystem object</param>
        /// <param name="start">Start point</param>
        /// <param name="end">End point</param>
        /// <param name="origo">Center point</param>
        /// <param name="instGuid">GUID to use as this object's Instance GUID</param>
        /// <param name="ownerGuid">GUID to use as this object's Owner GUID (if equal to Guid.Empty it will default to null)</param>
        /// <param name="clockwise">Clockwise or Counterclockwise direction</param>
        private CSArc(CSPlane cSCoordinateSystem, CSPoint3d start, CSPoint3d end, CSPoint3d origo, Guid instGuid, Guid ownerGuid, bool clockwise)
        {
            if(cSCoordinateSystem == null)
            {
                cSCoordinateSystem = new CSPlane();
                cSCoordinateSystem.SetOwnerGuid(ownerGuid, false); // Deep set
            }
            // Member mapping: maps certain properties of the arc and plane
            this.plane = new Plane(origo.Value, cSCoordinateSystem.Value.X, cSCoordinateSystem.Value.Y);  // Origo point will be moved
            this.radius = ((start.Value - origo.Value)).Length;                                 // Radius can be calculated from the distance between one point and the centerpoint.
            this.clockwise = clockwise;

            // Calculate angles between one, vectors on the plane's base and vectors for the current arc
            Vector3d arc1, arc2;                                                              // 2 vectors that point AWAY from the center of the arc towards the start and the end point
            arc1 = (this.plane.X.UnitVector).CrossProduct((end.Value - origo.Value).UnitVector);
            arc2 = (this.plane.X.UnitVector).CrossProduct((start.Value - origo.Value).UnitVector);

            if (ReferenceEquals(start, end))
            {
                this.plane = this.plane.Rotate(this.plane.Z, this.plane.X.GetAbsoluteAngleRad(start.Value - origo.Value, this.plane.Z));     // Edge case: start and end points are the same and chord is a circle. Base plane's origo is rotated towards the start point
                this.EndAngleRad = Math.PI * 2;                                                  // startAngle is initialized to 0, which is correct
            }
            else
            {
                // Normal case: the direction of the angles with respect to the base plane is calculated by seeing if the normal of the base plane is the same as the arc normals,
                // in which case the angle between the two vectors is proper. If flipped, a 360 degrees + angle normal is used (so that full arcs can be made)
                if ((arc1.UnitVector).EqualsWithTolerance(this.plane.Z.UnitVector))
                {
                    this.EndAngleRad = Math.Acos(this.plane.X.UnitVector.DotProduct((end.Value - origo.Value).UnitVector));
                }
                else
                {
                    this.EndAngleRad = (Math.PI * 2) - Math.Acos(this.plane.X.UnitVector.DotProduct((end.Value - origo.Value).UnitVector));
                }
                if ((arc2.UnitVector).EqualsWithTolerance(this.plane.Z.UnitVector))
                {
                    this.StartAngleRad = Math.Acos(this.plane.X.UnitVector.DotProduct((start.Value - origo.Value).UnitVector));
                }
                else
                {
                    this.StartAngleRad = (Math.PI * 2) - Math.Acos(this.plane.X.UnitVector.DotProduct((start.Value - origo.Value).UnitVector));
                }
            }

            // Set backing fields for endpoints - do not use constructor as they will be recreated
            this._startCSPoint = start;
            this._endCSPoint = end;
            this._origoCSPoint = origo;
            this._LocalCoordinateSystem = cSCoordinateSystem;

            // Subscribe to local events
            this._startCSPoint.ValueChanged += this.HandleValueChange;
            this._endCSPoint.ValueChanged += this.HandleValueChange;
            this._origoCSPoint.ValueChanged += this.HandleValueChange;
            this._LocalCoordinateSystem.ValueChanged += this.HandleValueChange;
            this.ValueChanged += this.HandleValueChange;

            // Set properties from constructor parameters
            this.OwnerGuid = ownerGuid;
            this.InstanceGuid = instGuid;

            this.OnValueChanged(null, null);
        }
        #endregion
        /// <summary>
        /// Proxy class for storing and serializing CSArc objects.
        /// </summary>
        public class CSArcProxy : CSModelObjectLayeredProxy<CSArc>
        {
            #region Properties
            /// <summary>
            /// Get a value indicating whether this proxy is set
            /// </summary>
            protected override bool IsSetDerived
            {
                get
                {
                    return this.Start != null && this.End != null && this.Origo != null && this.Clockwise != null;
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Get or set start point of the arc.
            /// </summary>
            public CSPoint3d Start { get; set; }

            /// <summary>
            /// Get or set end point of the arc.
            /// </summary>
            public CSPoint3d End { get; set; }

            /// <summary>
            /// Get or set center point of the arc.
            /// </summary>
            public CSPoint3d Origo { get; set; }

            /// <summary>
            /// Get or set the local coordinatesystem of this CSArc.
            /// </summary>
            public CSPlane LocalCoordsys { get; set; }

            /// <summary>
            /// Get or set the clockwise value of this CSArc
            /// </summary>
            public bool? Clockwise { get; set; }
            #endregion

            #region Methods

            /// <summary>
            /// Calls appropriate private constructor for deserializing.
            /// </summary>
            /// <returns>CSArc object.</returns>
            protected override CSArc DeserializeLayeredDerived()
                => this.IsSet ?
                    new CSArc(
                        this.LocalCoordsys,
                        this.Start,
                        this.End,
                        this.Origo,
                        this.InstanceGuid,
                        this.OwnerGuid,
                        this.Clockwise.Value) : null;
            #endregion
        }
    }
}
