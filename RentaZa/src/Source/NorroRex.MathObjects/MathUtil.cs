/*
 * Tolerance-based comparisons for numbers, points, vectors and planes, angle normalisation and
 * unit conversion, plus a bit rotation used by the GetHashCode methods of Matrix4x4 and Plane. The
 * default tolerance is Values.EPS, an absolute distance; only EqualsWithPercentageTolerance uses a
 * relative one.
 */
using System;
using NorroRex.Constants;

namespace NorroRex.MathObjects
{
    public static class MathUtil
    {
        public static bool EqualsWithPercentageTolerance(this double a, double b, double tolerance)
        {
            // Relative difference measured against a, or against b when a is zero; tolerance is a
            // fraction, so a 100, b 103 and tolerance 0.05 give 0.03, which passes. When a is zero
            // and b is not, the ratio is exactly 1.
            if(a.Equals(b))
                return true;

            if(a != 0)
                return Math.Abs((b - a) / a) <= tolerance;
            return b == 0 || Math.Abs((a - b) / b) <= tolerance;
        }

        public static bool EqualsWithTolerance(this Vector3D a, Vector3D b, double tolerance = Values.EPS)
        {
            return Math.Abs((a - b).Length) <= tolerance;
        }

        public static bool EqualsWithTolerance(this Plane a, Plane b, double tolerance = Values.EPS)
        {
            // Origin and all three axes must each lie within tolerance, measured as the length of
            // the difference vector.
            if (Math.Abs((a.O - b.O).Length) <= tolerance)
            {
                if (Math.Abs((a.X - b.X).Length) <= tolerance)
                {
                    if (Math.Abs((a.Y - b.Y).Length) <= tolerance)
                    {
                        if (Math.Abs((a.Z - b.Z).Length) <= tolerance)
                        {
                            return true;
                        }

                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Like the plane comparison above but ignores the origin, so planes shifted in parallel
        /// with equal axes match.
        /// </summary>
        public static bool PlaneOrientationEqualsWithTolerance(Plane a, Plane b, double tolerance = Values.EPS)
        {
            if (Math.Abs((a.X - b.X).Length) <= tolerance)
            {
                if (Math.Abs((a.Y - b.Y).Length) <= tolerance)
                {
                    if (Math.Abs((a.Z - b.Z).Length) <= tolerance)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        public static bool EqualsWithTolerance(this Point3D a, Point3D b, double tolerance = Values.EPS)
        {
            return Math.Abs((a - b).Length) <= tolerance;
        }

        public static bool EqualsWithTolerance(this double a, double b, double tolerance = Values.EPS)
        {
            // The exact check first lets equal infinities match, where their difference would be
            // NaN and fail the subtraction test.
            if (a.Equals(b))
                return true;
            return Math.Abs(a - b) <= tolerance;
        }

        public static double NormaliseAngleRadInclusive(double angleRad)
        {
            // Gives a result in [0, 2π] with 2π kept as it is; -π/2 becomes 3π/2 and 5π becomes π.
            if(angleRad < 0)
                return angleRad % (2 * Math.PI) + (2 * Math.PI);
            if(angleRad > 2 * Math.PI)
                return angleRad % (2 * Math.PI);
            return angleRad;
        }

        public static double NormaliseAngleDegInclusive(double angleDeg)
        {
            // Degree form of the inclusive version: -90 becomes 270, 360 stays 360 and 720 becomes
            // 0.
            if (angleDeg < 0)
                return angleDeg % 360 + 360;
            if (angleDeg > 360)
                return angleDeg % 360;
            return angleDeg;
        }

        public static double NormaliseAngleDeg(double angleDeg)
        {
            if (angleDeg < 0)
                return angleDeg % 360 + 360;
            // Unlike the inclusive version, 360 itself maps to 0.
            if (angleDeg >= 360)
                return angleDeg % 360;
            return angleDeg;
        }

        public static double NormaliseAngleRad(this double angleRad)
        {
            if (angleRad < 0)
                return angleRad % (2 * Math.PI) + (2 * Math.PI);
            if (angleRad >= 2 * Math.PI)
                return angleRad % (2 * Math.PI);
            return angleRad;
        }

        public static double RadToDeg(this double rad)
        {
            return rad / (2 * Math.PI) * 360;
        }

        public static double DegToRad(this double deg)
        {
            return (deg / 360) * (2 * Math.PI);
        }

        public static bool IsNaN(this double value)
        {
            return double.IsNaN(value);
        }

        public static int ShiftAndWrap(int value, int positions)
        {
            // Rotates left by positions modulo 32, the mask keeping the shift in 0..31. With 0, C#
            // masks the right shift by 32 down to 0, so wrapped equals the number and the value
            // comes back unchanged. Example: 0x80000001 rotated by 1 gives 0x00000003.
            positions = positions & 0x1F;

            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }
    }
}
