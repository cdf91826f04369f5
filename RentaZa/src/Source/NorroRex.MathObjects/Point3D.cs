/*
 * Immutable point wrapping a Vector3D that defines affine arithmetic: point minus point gives a
 * Vector3D, and point plus or minus a vector gives a point. A Transform is applied through the
 * wrapped vector. Equality is exact, while IsOnPlane and IsCollinear use an absolute tolerance.
 */
using System;
using NorroRex.Constants;

namespace NorroRex.MathObjects
{
    public readonly struct Point3D
    {
        private readonly Vector3D value;
        public double X => value.X;
        public double Y => value.Y;
        public double Z => value.Z;

        public static readonly Point3D GlobalOrigo = new Point3D(0, 0, 0);

        public static explicit operator Point3D(Vector3D v)
        {
            return new Point3D(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Z defaults to 0, so planar points can be given by X and Y alone.
        /// </summary>
        public Point3D(double x, double y, double z = 0)
        {
            value = new Vector3D(x, y, z);
        }

        public static Vector3D operator -(Point3D one, Point3D two)
        {
            return new Vector3D(one.X - two.X, one.Y - two.Y, one.Z - two.Z);
        }

        public static Point3D operator +(Point3D one, Vector3D two)
        {
            return new Point3D(one.X + two.X, one.Y + two.Y, one.Z + two.Z);
        }

        public static Point3D operator +(Vector3D one, Point3D two)
        {
            return new Point3D(one.X + two.X, one.Y + two.Y, one.Z + two.Z);
        }

        public static Point3D operator -(Point3D one, Vector3D two)
        {
            return new Point3D(one.X - two.X, one.Y - two.Y, one.Z - two.Z);
        }

        /// <summary>
        /// Delegates to the Vector3D-by-Transform product and casts the result back to a point.
        /// </summary>
        public static Point3D operator *(Point3D V, Transform M)
        {
            return (Point3D)(V.value * M);
        }

        public Point3D Transform(Transform M)
        {
            return this * M;
        }

        public static bool operator ==(Point3D a, Point3D b)
        {
            // Exact, so points 1e-12 apart are not equal; MathUtil.EqualsWithTolerance is the
            // tolerant comparison.
            return (a - b).Length == 0;
        }

        public static bool operator !=(Point3D a, Point3D b)
        {
            return !(a - b).Length.Equals(0);
        }

        public override bool Equals(object obj)
        {
            return obj is Point3D && this == (Point3D) obj;
        }

        public double Distance(Point3D origin)
        {
            return Math.Sqrt((this.X - origin.X) * (this.X - origin.X) + (this.Y - origin.Y) * (this.Y - origin.Y) + (this.Z - origin.Z) * (this.Z - origin.Z));
        }
        public bool IsOnPlane(Point3D origo, Vector3D normal, double tolerance = Values.EPS)
        {
            // d is the distance from the plane multiplied by the normal's length, so with a
            // non-unit normal the tolerance is compared with that scaled value.
            var d = normal.DotProduct(origo - this);
            return MathUtil.EqualsWithTolerance(this, origo, tolerance) ||
                   MathUtil.EqualsWithTolerance(0, d, tolerance);
        }

        public static bool IsCollinear(Point3D a, Point3D b, Point3D c, double tolerance = Values.EPS)
        {
            // If any two points coincide within tolerance, only two distinct points remain, and
            // two points always lie on one line.
            if (MathUtil.EqualsWithTolerance(a, b, tolerance)
                || MathUtil.EqualsWithTolerance(a, c, tolerance)
                || MathUtil.EqualsWithTolerance(c, b, tolerance))
                return true;

            // two points determine a line so relative direction must be enough to determine wheter the set is collinear or not
            var normA = a - b;
            var normC = c - b;
            // Directions from b to a and from b to c; for a (1,1,0), b (0,0,0) and c (2,2,0) they
            // are (1,1,0) and (2,2,0), which are parallel.
            return normA.IsParalell(normC, tolerance);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
