using NorroRex.MathObjects;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using static NorroRex.Constants.Values;

namespace NorroRex.ModelObjects.Geometry
{
    /// <summary>
    /// Represents a Plane in 3D euclidean space (but not unbounded since it's a finite object).
    /// </summary>
    public class CSPlane : CSModelObject
    {
        #region FIELDS
        private Plane value;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the value of the plane.
        /// </summary>
        public Plane Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                // Every assignment through Value raises a change notification, including the ones
                // made by the public constructors, even when the new plane equals the old one.
                this.OnValueChanged(null, null);
            }
        }

        /// <summary>
        /// Get plane base origo point.
        /// </summary>
        public Point3d O
        {
            get
            {
                // O, X, Y and Z read from the current Value on every call, so they always reflect
                // the latest assignment.
                return Value.O;
            }
        }

        /// <summary>
        /// Get plane base X vector (local X axis)
        /// </summary>
        public Vector3d X
        {
            get
            {
                return Value.X;
            }
        }

        /// <summary>
        /// Get plane base Y vector (local Y axis)
        /// </summary>
        public Vector3d Y
        {
            get
            {
                return Value.Y;
            }
        }

        /// <summary>
        /// Get plane base Z vector (local Z axis)
        /// </summary>
        public Vector3d Z
        {
            get
            {
                return Value.Z;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Serialize object via passed serializer helper object.
        /// </summary>
        /// <param name="serializer">Serializer object that stores all serialized data into a single buffer.</param>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// Check if CSPlane values are valid
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            return true;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Parameterless constructor: builds a plane with a hard set origo point (0, 0, 0) and the
        /// axis' are the global X Y and Z axis.
        /// Use in cases like for special Proxy objects or as data objects.
        /// </summary>
        public CSPlane()
        {
            // Goes through the Value setter, so even the default plane raises a change
            // notification on construction.
            this.Value = Plane.GlobalXY;
        }

        /// <summary>
        /// Constructor: Builds a plane from an origo point and the local X and Y axes.
        /// </summary>
        /// <param name="x">The local X axis.</param>
        /// <param name="y">The local Y axis</param>
        /// <param name="o">The origo point.</param>
        public CSPlane(Vector3d x, Vector3d y, Point3d o)
        {
            // Plane takes the origo first, then X and Y, while this constructor receives them as
            // x, y, o. Keep the order straight when editing either signature.
            this.Value = new Plane(o, x, y);
        }

        /// <summary>
        /// Constructor for making a CSPlane from a 3D Plane.
        /// </summary>
        /// <param name="coordinateSystem">The Plane object.</param>
        public CSPlane(Plane coordinateSystem)
        {
            this.Value = coordinateSystem;
        }

        /// <summary>
        /// Constructor for making a CSPlane from a 3D Plane.
        /// </summary>
        /// <param name="coordinateSystem">The Plane object.</param>
        /// <param name="ownerGuid">GUID to use as this object's Owner GUID (if equal to Guid.Empty it will default to null)</param>
        public CSPlane(Plane coordinateSystem, Guid ownerGuid) : this(coordinateSystem)
        {
            // The chained constructor has already assigned Value, so the change notification fires
            // before the owner GUID is set here.
            this.OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Constructor: Builds a plane from an origo point and the local X and Y axes.
        /// </summary>
        /// <param name="x">The local X axis.</param>
        /// <param name="y">The local Y axis</param>
        /// <param name="o">The origo point.</param>
        /// <param name="ownerGuid">GUID to use as this object's Owner GUID (if equal to Guid.Empty it will default to null)</param>
        public CSPlane(Vector3d x, Vector3d y, Point3d o, Guid ownerGuid) : this(x, y, o)
        {
            // As with the other owner constructor, the Value assignment and its notification
            // happen in the chained constructor before this owner GUID is set.
            this.OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Constructor used for deserializing: sets the plane without raising a change notification.
        /// </summary>
        /// <param name="value">The Plane object.</param>
        /// <param name="instanceGuid">GUID to use as this object's Instance GUID</param>
        /// <param name="ownerGuid">GUID to use as this object's Owner GUID</param>
        private CSPlane(Plane value, Guid instanceGuid, Guid ownerGuid)
        {
            // This assigns the backing field directly instead of the Value property, so no change
            // notification is raised while deserializing. The GUIDs are restored from the proxy
            // rather than generated.
            this.value = value;
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }
        #endregion
        #region Special Member Funcitons

        /// <summary>
        /// Creates a string representation of the CSCoordinateSystem
        /// </summary>
        /// <returns>The String.</returns>
        public override string ToString()
        {
            return "CSCoordinateSystem: " + this.Value.ToString() + " Guid: " + this.InstanceGuid;
        }
        #endregion

        /// <summary>
        /// Sets the passed owner's guid recursively on itself and to all children CSModelObjects.
        /// </summary>
        /// <param name="ownerGuid">Guid to set as owner.</param>
        /// <param name="alreadyDone">Warning! For internal use only! Used for remembering recursion states.</param>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
        {
        }

        #region Proxy

        /// <summary>
        /// Proxy class for serializing and storing CSPlane objects.
        /// </summary>
        public class CSMatrixProxy : CSModelObjectProxy<CSPlane>
        {
            #region Properties

            /// <summary>
            /// Get or set the xx coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Xx { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the xy coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Xy { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the xz coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Xz { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the yx coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Yx { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the yy coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Yy { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the yz coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Yz { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the zx coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Zx { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the zy coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Zy { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the zz coefficient of this CSCoordinateSystem's Plane (double) value.
            /// </summary>
            public double Zz { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the origo's x coordinate.
            /// </summary>
            public double Ox { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the origo's y coordinate.
            /// </summary>
            public double Oy { get; set; } = double.NaN;

            /// <summary>
            /// Get or set the origo's z coordinate.
            /// </summary>
            public double Oz { get; set; } = double.NaN;

            #endregion

            #region Methods

            /// <summary>
            /// Calls appropriate private constructor for deserializing.
            /// </summary>
            /// <returns>CSCoordinateSystem object.</returns>
            protected override CSPlane DeserializeDerived()
            {
                // NaN is the "not set" marker for every coefficient. If any one of the twelve
                // values is still NaN, no plane is built and null is returned.
                if (this.IsSetDerived)
                {
                    // Each axis is read from its own three properties: Xx, Xy and Xz are the x, y
                    // and z components of the X axis, and likewise for Y and Z.
                    Vector3d vx = new Vector3d(this.Xx, this.Xy, this.Xz);
                    Vector3d vy = new Vector3d(this.Yx, this.Yy, this.Yz);
                    Vector3d vz = new Vector3d(this.Zx, this.Zy, this.Zz);
                    // The stored Z axis is only checked, never used to build the plane. X cross Y
                    // must equal Z within tolerance, or deserialization throws instead of
                    // producing a plane. For example, X = (1, 0, 0) and Y = (0, 1, 0) give (0, 0,
                    // 1), so a stored Z of (0, 0, -1) is rejected.
                    if (!vx.CrossProduct(vy).EqualsWithTolerance(vz))
                    {
                        throw new ArithmeticException("Deserialized plane vectors do not create a right handed coordinate system.");
                    }
                    // Only the origo and the X and Y axes go into the Plane. Z served only for the
                    // handedness check above.
                    return new CSPlane(
                        new Plane(
                            new Point3d(this.Ox, this.Oy, this.Oz),     // Origo point
                            vx,                             // X axis
                            vy),                            // Y axis
                        this.InstanceGuid,
                        this.OwnerGuid);
                }
                // A proxy with any unset coefficient deserializes to null, so callers must handle
                // a null result.
                return null;
            }

            /// <summary>
            /// Get a value indicating whether this proxy is set
            /// </summary>
            protected override bool IsSetDerived
                => !double.IsNaN(this.Xx) && !double.IsNaN(this.Xy) && !double.IsNaN(this.Xz)
                && !double.IsNaN(this.Yx) && !double.IsNaN(this.Yy) && !double.IsNaN(this.Yz)
                && !double.IsNaN(this.Zx) && !double.IsNaN(this.Zy) && !double.IsNaN(this.Zz)
                && !double.IsNaN(this.Ox) && !double.IsNaN(this.Oy) && !double.IsNaN(this.Oz);

            #endregion
        }
        #endregion
    }
}
