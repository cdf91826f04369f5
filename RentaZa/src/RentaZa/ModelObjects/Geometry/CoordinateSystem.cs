/*
 * Wraps a Plane (an origin plus X, Y and Z axes) as a model object and raises the value-changed
 * notification whenever the plane is replaced through Value. The nested proxy rebuilds an instance
 * from twelve stored numbers, checking that the axes form a right-handed frame first. It then uses
 * the private constructor, which sets the field without raising the notification.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Geometry
{
    public class CoordinateSystem : ModelObject
    {
        /// <summary>
        /// Backing plane; the private constructor writes it directly so that no change notification
        /// fires during deserialization.
        /// </summary>
        private Plane value;

        public Plane Value
        {
            get => value;
            // Every assignment, even of an equal plane, raises the change notification.
            set
            {
                this.value = value;
                OnValueChanged(null, null);
            }
        }

        public Point3D O => Value.O;

        public Vector3D X => Value.X;

        public Vector3D Y => Value.Y;

        public Vector3D Z => Value.Z;

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// No checks are made, so any plane is accepted.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public CoordinateSystem()
        {
            this.Value = Plane.GlobalXY;
        }

        /// <summary>
        /// The plane is built from the origin and the X and Y axes; Z is not passed in.
        /// </summary>
        public CoordinateSystem(Vector3D x, Vector3D y , Point3D o)
        {
            Value = new Plane(o, x, y);
        }

        public CoordinateSystem(Plane coordinateSystem)
        {
            Value = coordinateSystem;
        }

        public CoordinateSystem(Plane coordinateSystem, Guid ownerGuid) : this(coordinateSystem)
        {
            OwnerGuid = ownerGuid;
        }

        public CoordinateSystem(Vector3D x, Vector3D y, Point3D o, Guid ownerGuid) : this(x, y, o)
        {
            OwnerGuid = ownerGuid;
        }

        public override string ToString()
        {
            return "CSCoordinateSystem: " + Value.ToString() + " Guid: " + InstanceGuid.ToString();
        }

        /// <summary>
        /// Holds no child model objects, so there is nothing to pass the owner on to.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {

        }

        private CoordinateSystem(Plane value, Guid instanceGuid, Guid ownerGuid)
        {
            this.value = value;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Serialization proxy; every component starts as NaN so that an unset field can be told
        /// apart from a real zero.
        /// </summary>
        public class CSMatrixProxy:CSModelObjectProxy<CoordinateSystem>
        {
            protected override CoordinateSystem DeserializeDerived()
            {
                if (IsSetDerived)
                {
                    Vector3D x = new Vector3D(Xx, Xy, Xz);
                    Vector3D y = new Vector3D(Yx, Yy, Yz);
                    Vector3D z = new Vector3D(Zx, Zy, Zz);

                    // The stored Z serves only as a check: X × Y must match it within tolerance,
                    // otherwise an ArithmeticException rejects the data.
                    if (!x.CrossProduct(y).EqualsWithTolerance(z))
                    {
                        throw new ArithmeticException("Deserialized plane vectors do not create a right handed coordinate system.");
                    }

                    return new CoordinateSystem(new Plane(new Point3D(Ox, Oy, Oz), x, y), InstanceGuid, OwnerGuid);
                }

                // Null is returned while any of the twelve components is still NaN.
                return null;
            }

            protected override bool IsSetDerived
            {
                get
                {
                    return !(double.IsNaN(Xx) ||
                    double.IsNaN(Xy) ||
                    double.IsNaN(Xz) ||
                    double.IsNaN(Yx) ||
                    double.IsNaN(Yy) ||
                    double.IsNaN(Yz) ||
                    double.IsNaN(Zx) ||
                    double.IsNaN(Zy) ||
                    double.IsNaN(Zz) ||
                    double.IsNaN(Ox) ||
                    double.IsNaN(Oy) ||
                    double.IsNaN(Oz));
                }
            }

            public double Xx { get; set; } = double.NaN;
            public double Xy { get; set; } = double.NaN;
            public double Xz { get; set; } = double.NaN;

            public double Yx { get; set; } = double.NaN;
            public double Yy { get; set; } = double.NaN;
            public double Yz { get; set; } = double.NaN;

            public double Zx { get; set; } = double.NaN;
            public double Zy { get; set; } = double.NaN;
            public double Zz { get; set; } = double.NaN;

            public double Ox { get; set; } = double.NaN;
            public double Oy { get; set; } = double.NaN;
            public double Oz { get; set; } = double.NaN;
        }
    }
}
