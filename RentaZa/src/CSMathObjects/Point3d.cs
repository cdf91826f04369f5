using NorroRex.ManagedWrappers;
using System;
using System.Linq;

namespace NorroRex.MathObjects
{
    /// <summary>
    /// Differs from Vector3d only in type signatures and math operations.
    /// Subtracting two points gives a vector from the second point to the first one.
    /// Adding a vector to a point, gives a new point in the direction of the vector, away from the origin of the local coord sys
    /// </summary>
    public readonly struct Point3d
    {
        public static readonly Point3d GlobalOrigo = new Point3d(0, 0, 0);
        /// <summary>
        /// Coordinates are stored in a Vector3d, so hashing and formatting match Vector3d exactly.
        /// </summary>
        readonly Vector3d value;
        public double X => value.X;
        public double Y => value.Y;
        public double Z => value.Z;
        public static explicit operator Point3d(Vector3d v) => new Point3d(v.X, v.Y, v.Z);
        public static explicit operator Point3d(csVector csVector) => new Point3d(csVector.X, csVector.Y, csVector.Z);
        public Point3d(double x, double y, double z) { this.value = new Vector3d(x, y, z); }
        public static Vector3d operator -(Point3d one, Point3d two) { return new Vector3d(one.X - two.X, one.Y - two.Y, one.Z - two.Z); }
        public static Point3d operator +(Point3d one, Vector3d two) { return new Point3d(one.X + two.X, one.Y + two.Y, one.Z + two.Z); }
        public static Point3d operator +(Vector3d one, Point3d two) { return new Point3d(one.X + two.X, one.Y + two.Y, one.Z + two.Z); }
        public static Point3d operator -(Point3d one, Vector3d two) { return new Point3d(one.X - two.X, one.Y - two.Y, one.Z - two.Z); }
        /// <summary>
        /// Only the X, Y and Z members of M are applied. The point is mapped like a direction about
        /// the global origin, with no offset added.
        /// </summary>
        public static Point3d operator *(Point3d V, Transform M) => (Point3d)(V.value * M);
        public Point3d Transform(Transform M) => this * M;
        /// <summary>
        /// Exact equality: only a distance of exactly zero counts. Computed points usually need
        /// EqualsWithTolerance. A point holding NaN never equals itself.
        /// </summary>
        public static bool operator ==(Point3d a, Point3d b) { return (a - b).Length == 0; }
        public static bool operator !=(Point3d a, Point3d b) { return (a - b).Length != 0; }
        public override bool Equals(object obj) { if (obj is Point3d p) { return this == p; } else return false; }
        public double Distance(Point3d origin)
        {
            return Math.Sqrt((X - origin.X) * (X - origin.X) + (Y - origin.Y) * (Y - origin.Y) + (Z - origin.Z) * (Z - origin.Z));
        }
        /// <summary>
        /// Tests whether a - b is parallel to c - b. If a or c coincides with b, a zero-length
        /// vector yields NaN and the result is false.
        /// </summary>
        public static bool IsCollinear(Point3d a, Point3d b, Point3d c, double tolerance = 0.0001)
        {
            var u = a - b;
            var v = c - b;
            return u.IsParalell(v, tolerance);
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
