/*
 * Plane held as an orthonormal frame: origin O, in-plane axes X and Y, and unit normal Z, stored
 * in a Matrix4x4. All constructors and operators here end in the origin-and-two-vectors
 * constructor, which normalises X and rebuilds Y and Z from it, so callers and transforms can pass
 * in raw axes. Point tests and projection rely on Z being that unit normal.
 */
using NorroRex.Constants;
namespace NorroRex.MathObjects
{
    // This structure represents a rigid 3D Cartesian Coordinate System
    // The Matrix4x4 contains the right handed coordinate system with the 
    // rotational part in the undermost 3x3 matrix
    // The displacement in the bottom row [x,y,z, 1]
    // if [e^, v^, n^, o] = {[X], [Y], [Z], [O]}
    public struct Plane
    {
        private readonly Matrix4x4 value;
        public Vector3D X => value.X;
        public Vector3D Y => value.Y;
        public Vector3D Z => value.Z;
        public Point3D O => (Point3D)value.O;

        public Matrix4x4 Value => value;

        public Plane(Point3D origo, Vector3D xAxis, Vector3D yAxis)
        {
            // X is the unit xAxis, Z the unit normal of xAxis × yAxis, and Y = Z × X, the part of
            // yAxis perpendicular to X. Example: x (2,0,0) and y (1,1,0) give X (1,0,0), Y
            // (0,1,0), Z (0,0,1). Parallel or zero axes give a zero cross product, from which no Y
            // or Z direction can be derived.
            value = new Matrix4x4(xAxis.UnitVector, (xAxis.CrossProduct(yAxis)).CrossProduct(xAxis).UnitVector, 
                (xAxis.CrossProduct(yAxis)).UnitVector, (Vector3D)origo);
        }

        /// <summary>
        /// Plane through the given point, parallel to global XY, with axes (1,0,0) and (0,1,0).
        /// </summary>
        public Plane(Point3D XYPlaneOrigin)
        {
            var tempX = new Point3D(XYPlaneOrigin.X + 1, XYPlaneOrigin.Y, XYPlaneOrigin.Z);
            var tempY = new Point3D(XYPlaneOrigin.X, XYPlaneOrigin.Y + 1, XYPlaneOrigin.Z);
            this = new Plane(XYPlaneOrigin, (tempX - XYPlaneOrigin), (tempY - XYPlaneOrigin));
        }

        public Plane(Point3D origo, Point3D a, Point3D b) : this(origo, a - origo, b - origo){}

        public override string ToString()
        {
            return value.ToString();
        }

        /// <summary>
        /// Moves the origin only; the axes are already unit and perpendicular, so the constructor
        /// reproduces them apart from rounding.
        /// </summary>
        public static Plane operator +(Plane plane, Vector3D displacement)
        {
            return new Plane(plane.O + displacement, plane.X, plane.Y);
        }

        public static Plane operator -(Plane plane, Vector3D displacement)
        {
            return new Plane(plane.O - displacement, plane.X, plane.Y);
        }

        /// <summary>
        /// Exact comparison of the whole frame; MathUtil.EqualsWithTolerance gives a tolerant one.
        /// </summary>
        public static bool operator ==(Plane a, Plane b)
        {
            return a.Value == b.Value;
        }

        public static bool operator !=(Plane a, Plane b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is Plane)
            {
                var other = (Plane) obj;
                return other == this;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Z is left out of the hash; for planes built by the constructors it follows from X
            // and Y.
            return MathUtil.ShiftAndWrap(O.GetHashCode(), 4) ^ MathUtil.ShiftAndWrap(X.GetHashCode(), 2) ^ Y.GetHashCode();
        }
        public bool OrientationEqualsWithTolerance(Plane other, double tolerance = Values.EPS)
        {
            return MathUtil.PlaneOrientationEqualsWithTolerance(this, other, tolerance);
        }

        /// <summary>
        /// Rotates about an axis through the global origin, so O moves too unless it lies on that
        /// axis.
        /// </summary>
        public Plane Rotate(Vector3D axis, double angleRad)
        {
            var temp = value.Rotate(axis, angleRad);
            return new Plane((Point3D)temp.O, temp.X, temp.Y);
        }
        /// <summary>
        /// Turns only the axes and keeps the current origin.
        /// </summary>
        public Plane RotateAbs(Vector3D axis, double angleRad)
        {
            var temp = value.Rotate(axis, angleRad);
            return new Plane((Point3D)value.O, temp.X, temp.Y);
        }

        /// <summary>
        /// Uses the Plane-by-Transform product, in which the transform's frame is read in this
        /// plane's local coordinates.
        /// </summary>
        public Plane Transform(Transform transform)
        {
            return this * transform;
        }

        public Plane TransformAbs(Transform transform)
        {
            // The origin takes the full transform while the axes take only its rotation, because a
            // translation must not change directions.
            var newO = O * transform;
            var upper3x3 = transform.GetRotationOnly();
            var newX = X * upper3x3;
            var newY = Y * upper3x3;
            return new Plane(newO, newX, newY);
        }

        public bool IsPointOnPlane(Point3D point, double tolerance = Values.EPS)
        {
            // The origin is tested first because a zero difference vector has no direction.
            if(MathUtil.EqualsWithTolerance(point, O, tolerance)) 
                return true;

            var vec = point - O;
            // vec is crossed with X, or with Y when vec runs along X and that cross product would
            // vanish; the result is parallel to Z only when vec lies in the plane. On global XY,
            // vec (0,3,0) gives (0,0,3), on the plane, and vec (0,0,1) gives (0,-1,0), off it.
            var u = vec.IsParalell(X, tolerance) ? Y.CrossProduct(vec) : X.CrossProduct(vec);
            return u.IsParalell(Z, tolerance);
        }

        public Point3D ProjectPointOntoPlane(Point3D point)
        {
            var p = point - this.O;

            // Z is a unit normal, so l is the signed distance from the plane; with O at the origin
            // and Z (0,0,1), point (1,2,5) gives l = 5 and the projection (1,2,0).
            double l = this.Z.DotProduct(p);
            return point - this.Z * l;
        }

        public static Plane GlobalXY => new Plane(Point3D.GlobalOrigo, Vector3D.globalX, Vector3D.globalY);

        /// <summary>
        /// Each row of the transform is carried through the plane's axes and the plane's origin is
        /// added, so the transform is applied first and the plane second, as in Matrix4x4.Concat;
        /// the result goes back through the constructor.
        /// </summary>
        public static Plane operator *(Plane M1, Transform M2)
        {
            var result = new Matrix4x4(
                    new Vector3D(M2.X.X * M1.X.X + M2.X.Y * M1.Y.X + M2.X.Z * M1.Z.X, M2.X.X * M1.X.Y + M2.X.Y * M1.Y.Y + M2.X.Z * M1.Z.Y, M2.X.X * M1.X.Z + M2.X.Y * M1.Y.Z + M2.X.Z * M1.Z.Z),
                    new Vector3D(M2.Y.X * M1.X.X + M2.Y.Y * M1.Y.X + M2.Y.Z * M1.Z.X, M2.Y.X * M1.X.Y + M2.Y.Y * M1.Y.Y + M2.Y.Z * M1.Z.Y, M2.Y.X * M1.X.Z + M2.Y.Y * M1.Y.Z + M2.Y.Z * M1.Z.Z),
                    new Vector3D(M2.Z.X * M1.X.X + M2.Z.Y * M1.Y.X + M2.Z.Z * M1.Z.X, M2.Z.X * M1.X.Y + M2.Z.Y * M1.Y.Y + M2.Z.Z * M1.Z.Y, M2.Z.X * M1.X.Z + M2.Z.Y * M1.Y.Z + M2.Z.Z * M1.Z.Z),
                    new Vector3D(M2.O.X * M1.X.X + M2.O.Y * M1.Y.X + M2.O.Z * M1.Z.X + 1 * M1.O.X, M2.O.X * M1.X.Y + M2.O.Y * M1.Y.Y + M2.O.Z * M1.Z.Y + 1 * M1.O.Y, M2.O.X * M1.X.Z + M2.O.Y * M1.Y.Z + M2.O.Z * M1.Z.Z + 1 * M1.O.Z)
                    );
            return new Plane((Point3D)result.O, result.X, result.Y);
        }
    }
}
