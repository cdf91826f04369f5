/*
 * Three-component double vector with arithmetic, dot and cross products, and rotation by the axis
 * vectors of a Transform. Equality is exact, while the parallel, collinear and angle methods
 * compare unit vectors with an absolute tolerance. GetAbsoluteAngleRad combines GetSmallerAngleRad
 * and CrossProduct to choose a turn direction about a normal. GetCSAngles derives an elevation and
 * a horizontal direction, and snaps vectors that IsColumn accepts.
 */
using NorroRex.Constants;
using NorroRex.ManagedWrappers;
using System;
using System.Linq;

namespace NorroRex.MathObjects
{
    /// <summary>
    /// Differs from Point3d only in type signatures and math operations.
    /// </summary>
    public struct Vector3d
    {
        public readonly static Vector3d globalX = new Vector3d(1, 0, 0);
        public readonly static Vector3d globalY = new Vector3d(0, 1, 0);
        public readonly static Vector3d globalZ = new Vector3d(0, 0, 1);
        public readonly static Vector3d globalO = new Vector3d(0, 0, 0);
        public readonly double X, Y, Z;
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        public static explicit operator Vector3d(Point3d v) => new Vector3d(v.X, v.Y, v.Z);
        public static Vector3d operator -(Vector3d one, Vector3d two) { return new Vector3d(one.X - two.X, one.Y - two.Y, one.Z - two.Z); }
        public static Vector3d operator +(Vector3d one, Vector3d two) { return new Vector3d(one.X + two.X, one.Y + two.Y, one.Z + two.Z); }
        public static Vector3d operator *(Vector3d one, double two) { return new Vector3d(one.X * two, one.Y * two, one.Z * two); }
        public static Vector3d operator *(double two, Vector3d one) { return new Vector3d(one.X * two, one.Y * two, one.Z * two); }
        /// <summary>
        /// Each result coordinate sums M.X, M.Y and M.Z scaled by the matching input coordinate, so
        /// these act as the images of the global axes and no translation is applied. For example,
        /// with M.X=(0,1,0), M.Y=(-1,0,0) and M.Z=(0,0,1), (1,0,0) becomes (0,1,0).
        /// </summary>
        public static Vector3d operator *(Vector3d V, Transform M) => new Vector3d(
                M.X.X * V.X + M.Y.X * V.Y + M.Z.X * V.Z,
                M.X.Y * V.X + M.Y.Y * V.Y + M.Z.Y * V.Z,
                M.X.Z * V.X + M.Y.Z * V.Y + M.Z.Z * V.Z
           );
        public static Vector3d operator /(Vector3d one, double two) { return new Vector3d(one.X / two, one.Y / two, one.Z / two); }
        /// <summary>
        /// Comparison is exact: any nonzero difference makes two vectors unequal. Tolerant checks
        /// go through CSMathUtil.EqualsWithTolerance.
        /// </summary>
        public static bool operator ==(Vector3d a, Vector3d b) { return (a - b).Length == 0; }
        public static bool operator !=(Vector3d a, Vector3d b) { return (a - b).Length != 0; }
        public static explicit operator Vector3d(csVector csVector) => new Vector3d(csVector.X, csVector.Y, csVector.Z);
        public override bool Equals(object obj) { if (obj is Vector3d v) { return this == v; } else return false; }
        public override int GetHashCode()
        {
            // Rotating X by 4 bits and Y by 2 before the XOR keeps swapped components, such as
            // (1,2,3) and (2,1,3), from cancelling into the same hash by construction.
            return CSMathUtil.ShiftAndWrap(X.GetHashCode(), 4) ^ CSMathUtil.ShiftAndWrap(Y.GetHashCode(), 2) ^ Z.GetHashCode();
        }
        public double Distance(Vector3d origin)
        {
            return Math.Sqrt((X - origin.X) * (X - origin.X) + (Y - origin.Y) * (Y - origin.Y) + (Z - origin.Z) * (Z - origin.Z));
        }
        /// <summary>
        /// A zero vector divides by zero here, and its NaN components carry into the parallel and
        /// angle methods.
        /// </summary>
        public Vector3d UnitVector => this / Length;
        public Vector3d CrossProduct(Vector3d other)
        {
            return new Vector3d(
                Y * other.Z - Z * other.Y,
                Z * other.X - X * other.Z,
                X * other.Y - Y * other.X
                );
        }
        public double DotProduct(Vector3d other) { return X * other.X + Y * other.Y + Z * other.Z; }
        /// <summary>
        /// Compares the absolute cosine with 1, so opposite directions also count as parallel. The
        /// tolerance bounds the cosine, not the angle.
        /// </summary>
        public bool IsParalell(Vector3d other, double tolerance = 0.0001)
        {
            return CSMathUtil.EqualsWithTolerance(Math.Abs(UnitVector.DotProduct(other.UnitVector)), 1, tolerance);
        }
        public static bool IsCollinear(Vector3d a, Vector3d b, Vector3d c, double tolerance = 0.0001)
        {
            var u = a - b;
            var v = c - b;
            return u.IsParalell(v, tolerance);
        }
        /// <summary>
        /// Returns the smaller angle between this and another vector in [0, pi]
        /// </summary>
        public double GetSmallerAngleRad(Vector3d b)
        {
            // Clamping keeps rounding from pushing the dot product past ±1, where Acos returns
            // NaN.
            return Math.Acos(Math.Min(1, Math.Max(-1, UnitVector.DotProduct(b.UnitVector))));
        }
        /// <summary>
        /// Returns the angle between this and another vector in [0, 2pi]
        /// if the vectors are parallel the smaller angle is returned without choosing a rotation direction
        /// </summary>
        /// <param name="b">Vector to rotate towards</param>
        /// <param name="normalVector">Normal of the plane defined by the two vectors</param>
        /// <param name="tolerance">The angle under and around it arbitrary rotation is given</param>
        public double GetAbsoluteAngleRad(Vector3d b, Vector3d normalVector, double tolerance = 0.0001)
        {
            double angle = GetSmallerAngleRad(b);
            Vector3d cross = CrossProduct(b).UnitVector;
            bool parallel = CSMathUtil.EqualsWithTolerance(Math.Abs(angle), Math.PI, tolerance);
            // The normal is checked only when the vectors are neither aligned nor opposite,
            // because otherwise their cross product has no usable direction. Either sign of the
            // normal passes.
            if (Math.Abs(angle) > tolerance && !parallel && !normalVector.IsParalell(cross, 0.0001))
            {
                throw new ArgumentException("Incorrect normalVector. Argument has to be perpendicular to both angle vectors.");
            }
            // A cross product pointing against the normal means a clockwise turn about it, so the
            // reflex angle is returned. For example, this=globalY, b=globalX and normal=globalZ
            // give a cross of -Z and a result of 2π-π/2=3π/2.
            if (!parallel && CSMathUtil.EqualsWithTolerance(cross, (-1) * normalVector, tolerance))
            {
                angle = 2 * Math.PI - angle;
            }
            return angle;
        }
        public void GetCSAngles(out double alpha, out double beta, bool column = false)
        {
            // Abs and the clamp keep the argument of Asin in [0,1]. A zero vector gives NaN here,
            // and it is reset to 0 below.
            double j = Math.Abs(Z / this.Length);
            alpha = Math.Asin(j > 1 ? 1 : j);
            // beta briefly holds the length of the XY projection. |X| divided by that length is
            // the sine of the angle from the Y axis.
            beta = Math.Sqrt((X * X) + (Y * Y));
            if (beta != 0)
            {
                j = Math.Abs(X / beta);
                beta = Math.Asin(j > 1 ? 1 : j);
            }
            if (double.IsNaN(alpha))
            {
                alpha = 0;
            }
            if (double.IsNaN(beta))
            {
                beta = 0;
            }
            // The quadrant cases turn that angle into the direction of the XY projection, measured
            // from +X in [0, 2π). For example, (-1,-1,z) gives 3π/2-π/4=5π/4. When X and Y are
            // both 0, beta ends at π/2 unless the column branch resets it.
            if (X < 0)
            {
                if (Y < 0)
                {
                    beta = 3 * Math.PI / 2 - beta;
                }
                else
                {
                    beta = Math.PI / 2 + beta;
                }
            }
            else
            {
                if (Y < 0)
                {
                    beta = 3 * Math.PI / 2 + beta;
                }
                else
                {
                    beta = Math.PI / 2 - beta;
                }
            }
            if (Z < 0)
            {
                alpha = -alpha;
            }

            // A column gets an elevation of ±π/2 by the sign of Z and a beta of 0. A forced column
            // with Z=0 gets +π/2.
            if (column || IsColumn())
            {
                if(Z < 0)
                {
                    alpha = -1 * Math.PI / 2;
                }
                else
                {
                    alpha = 1 * Math.PI / 2;
                }
                beta = 0;
            }
        }
        
        public bool IsColumn()
        {
            // Requires Z to be clearly nonzero, and both tilt tangents from vertical, X/Z and Y/Z,
            // to be below Values.isColumnLimit.
            return !CSMathUtil.EqualsWithTolerance(Z, 0) && (Math.Abs(X / Z) < Values.isColumnLimit && Math.Abs(Y / Z) < Values.isColumnLimit);
        }
        public override string ToString()
        {
            return X.ToString(Values.NumericFormat) + "; " + Y.ToString(Values.NumericFormat) + "; " + Z.ToString(Values.NumericFormat);
        }
    }
}
