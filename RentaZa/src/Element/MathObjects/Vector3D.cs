using System;

namespace NorroRex.MathObjects
{
    /// <summary>
    /// Vector3D is used to represent direction vector in 3D space.
    /// </summary>
    public readonly struct Vector3D
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3D"/> struct.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="z">The z.</param>
        public Vector3D(double x, double y, double z = 0)
        {
            // Z defaults to 0, so the two-argument constructor gives a vector in the XY plane.
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Gets our X coordinate.
        /// </summary>
        public readonly double X;
        /// <summary>
        /// Gets our Y coordinate.
        /// </summary>
        public readonly double Y;
        /// <summary>
        /// Gets our Z coordinate.
        /// </summary>
        public readonly double Z;

        /// <summary>
        /// Gets the length of the vector.
        /// </summary>
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// A unit vector along the global X axis.
        /// </summary>
        public static readonly Vector3D globalX = new(1, 0, 0);

        /// <summary>
        /// A unit vector along the global Y axis.
        /// </summary>
        public static readonly Vector3D globalY = new(0, 1, 0);

        /// <summary>
        /// A unit vector along the global Z axis.
        /// </summary>
        public static readonly Vector3D globalZ = new(0, 0, 1);

        /// <summary>
        /// A point in global space that represents the global origin.
        /// It has a 0.0 coordinate along each axis.
        /// </summary>
        public static readonly Vector3D globalO = new(0, 0, 0);

        public static explicit operator Vector3D(Point3D v)
        {
            return new Vector3D(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Makes the difference of two vectors.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="two">The two.</param>
        /// <returns>Vector3D.</returns>
        public static Vector3D operator -(Vector3D one, Vector3D two)
        {
            return new Vector3D(one.X - two.X, one.Y - two.Y, one.Z - two.Z);
        }

        /// <summary>
        /// The opposite vector.
        /// </summary>
        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.X, -v.Y, -v.Z);
        }

        /// <summary>
        /// Adds two vectors.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="two">The two.</param>
        /// <returns>Vector3D.</returns>
        public static Vector3D operator +(Vector3D one, Vector3D two)
        {
            return new Vector3D(one.X + two.X, one.Y + two.Y, one.Z + two.Z);
        }

        /// <summary>
        /// Multiplies the specified vector by the specified double.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="two">The two.</param>
        /// <returns>Vector3D.</returns>
        public static Vector3D operator *(Vector3D one, double two)
        {
            return new Vector3D(one.X * two, one.Y * two, one.Z * two);
        }

        public static Vector3D operator *(double two, Vector3D one)
        {
            return new Vector3D(one.X * two, one.Y * two, one.Z * two);
        }

        /// <summary>
        /// The row vector is multiplied by the axes of M, then M.O is added, so the translation
        /// applies. For example, (1,0,0) with identity axes and O=(5,0,0) gives (6,0,0).
        /// </summary>
        public static Vector3D operator *(Vector3D V, Transform M)
        {
            return new Vector3D
            (
                M.X.X * V.X + M.Y.X * V.Y + M.Z.X * V.Z + M.O.X,
                M.X.Y * V.X + M.Y.Y * V.Y + M.Z.Y * V.Z + M.O.Y,
                M.X.Z * V.X + M.Y.Z * V.Y + M.Z.Z * V.Z + M.O.Z
            );
        }

        /// <summary>
        /// Divides the specified vector by the specified double.
        /// </summary>
        /// <param name="one">The one.</param>
        /// <param name="two">The two.</param>
        /// <returns>Vector3D.</returns>
        public static Vector3D operator /(Vector3D one, double two)
        {
            return new Vector3D(one.X / two, one.Y / two, one.Z / two);
        }

        /// <summary>
        /// Determins whether two points are equal.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>Equality.</returns>
        public static bool operator ==(Vector3D a, Vector3D b)
        {
            // The comparison is exact, with no tolerance. If any component is NaN, == is false and
            // != is true.
            return (a - b).Length == 0.0;
        }

        /// <summary>
        /// Determines whether two points are not equal.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>Non-equality.</returns>
        public static bool operator !=(Vector3D a, Vector3D b)
        {
            return (a - b).Length != 0.0;
        }

        /// <summary>
        /// Determines whether two points are equal.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Equality.</returns>
        public override bool Equals(Object obj)
        {
            return obj is Vector3D && this == (Vector3D)obj;

        }

        public override int GetHashCode()
        {
            return MathUtil.ShiftAndWrap(X.GetHashCode(),4) 
                   ^ MathUtil.ShiftAndWrap(Y.GetHashCode(), 2) 
                   ^ Z.GetHashCode();
        }

        /// <summary>
        /// Finds the distance of two points.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns>System.Double representing the distance between two supplied points.</returns>
        public double Distance(Vector3D origin)
        {
            return Math.Sqrt((X - origin.X) * (X - origin.X) + (Y - origin.Y) * (Y - origin.Y) + (Z - origin.Z) * (Z - origin.Z));
        }

        /// <summary>
        /// Gets the unit vector.
        /// </summary>
        public Vector3D UnitVector => this / Length;

        /// <summary>
        /// Cross product of two vectors.
        /// </summary>
        public Vector3D CrossProduct(Vector3D other)
        {
            return new Vector3D(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        /// <summary>
        /// Dot product of two vectors.
        /// </summary>
        public double DotProduct(Vector3D other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }
        /// <summary>
        /// The absolute dot product is used, so opposite directions also count as parallel.
        /// </summary>
        public bool IsParalell(Vector3D other, double tolerance = Constants.Values.EPS)
            => MathUtil.EqualsWithTolerance(Math.Abs(UnitVector.DotProduct(other.UnitVector)), 1.0, tolerance);
        /// <summary>
        /// The test uses the directions from b to a and from b to c.
        /// </summary>
        public static bool IsCollinear(Vector3D a, Vector3D b, Vector3D c, double tolerance = Constants.Values.EPS)
        {
            var ba = a - b;
            var bc = c - b;
            return ba.IsParalell(bc, tolerance);
        }

        /// <summary>
        /// The dot product is clamped to [-1, 1] because rounding can push it slightly outside, and
        /// Acos would then return NaN. The result lies in [0, π].
        /// </summary>
        public double GetSmallerAngleRad(Vector3D b)
            => Math.Acos(Math.Min(1, Math.Max(-1, UnitVector.DotProduct(b.UnitVector))));

        public double GetAbsoluteAngleRad(Vector3D b, Vector3D normalVector, double tolerance = Constants.Values.EPS)
        {
            // For example, this=X and b=Y with normalVector=Z gives π/2. With normalVector=-Z the
            // same pair gives 3π/2.
            double result = GetSmallerAngleRad(b);
            var normal = CrossProduct(b).UnitVector;
            bool full_plain_angle = MathUtil.EqualsWithTolerance(Math.Abs(result), Math.PI, tolerance);
            // At angles of 0 or π the cross product is zero and its unit vector is NaN, so the
            // perpendicularity check is skipped.
            if (Math.Abs(result) > tolerance && !full_plain_angle && !normalVector.IsParalell(normal))
                throw new ArgumentException("Incorrect normalVector. Argument has to be perpendicular to both angle vectors.");

            // if navigation direction is inverted then we use the second part of the angle
            if (!full_plain_angle && MathUtil.EqualsWithTolerance(normal, -1 * normalVector.UnitVector, tolerance))
                result = 2 * Math.PI - result;
            return result;
        }
    

    public void GetCSAngles(out double alpha, out double beta, bool column = false)
        {
            // alpha is the angle from the XY plane. For (3, 0, 4), Length is 5, alpha is
            // Asin(0.8), and the horizontal length used for beta is 3.
            double absCosAlpha = Math.Abs(Z / Length);
            // Clamping to 1.0 keeps rounding from pushing Asin out of its domain.
            alpha = Math.Asin(absCosAlpha > 1.0 ? 1.0 : absCosAlpha);
            beta = Math.Sqrt(X * X + Y * Y);
            if (beta != 0.0)
            {
                absCosAlpha = Math.Abs(X / beta);
                beta = Math.Asin(absCosAlpha > 1.0 ? 1.0 : absCosAlpha);
            }
            // A zero-length vector divides 0 by 0. The resulting NaN angle is replaced by 0.
            if (double.IsNaN(alpha))
                alpha = 0.0;
            if (double.IsNaN(beta))
                beta = 0.0;
            // The sign quadrant of X and Y picks the constant and the sign used to place beta.
            if (X < 0.0)
            {
                if (Y < 0.0)
                    beta = 4.71238898038469 - beta;
                else
                    beta = 1.57079632679489674358 + beta;
            }
            else if (Y < 0.0)
                beta = 4.71238898038469 + beta;
            else
                beta = 1.57079632679489674358 - beta;
            if (Z < 0.0)
                alpha = -alpha;
            // Columns get a fixed alpha whose sign follows Z, and beta becomes 0, whatever the
            // values computed above.
            if (column || IsColumn())
            {
                if (Z < 0.0)
                    alpha = -1.57079632679489674358;
                else
                    alpha = 1.57079632679489674358;
                beta = 0.0;
            }
        }
     
        /// <summary>
        /// Z is checked against the tolerance first, so the ratios below are never computed for a Z
        /// close to zero.
        /// </summary>
        public bool IsColumn() =>
             !MathUtil.EqualsWithTolerance(Z, 0.0, Constants.Values.EPS)
                     && Math.Abs(X / Z) < Constants.Values.isColumnLimit
                     && Math.Abs(Y / Z) < Constants.Values.isColumnLimit;
        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return X.ToString(NorroRex.Constants.Values.NumericFormat) + "; " + Y.ToString(NorroRex.Constants.Values.NumericFormat) + "; " + Z.ToString(NorroRex.Constants.Values.NumericFormat);
        }

    }
}
