/*
 * Static helpers for comparing doubles, vectors, points and planes within a tolerance, bringing
 * angles into one turn, converting between radians and degrees, and rotating the bits of an int.
 * Vector3d.GetHashCode uses the bit rotation to mix its component hashes. The methods keep no
 * state and do not depend on each other.
 */
using NorroRex.ManagedWrappers;
using System;
using System.Text;

namespace NorroRex.MathObjects
{
    public static class CSMathUtil
    {
        /// <summary>
        /// This is a relative test: the difference is divided by a, or by b when a is zero, so
        /// tolerance is a fraction. For example, a=100 and b=101 gives 0.01.
        /// </summary>
        public static bool EqualsWithPercentageTolerance(this double a, double b, double tolerance)
        {
            if (a != 0)
            {
                return (Math.Abs((b - a) / a) <= tolerance);
            }
            else
            {
                // When a is zero, any nonzero b gives a ratio of exactly 1.
                if (b == 0)
                {
                    return true;
                }
                else
                {
                    return (Math.Abs((a - b) / b) <= tolerance);
                }
            }
        }

        public static bool EqualsWithTolerance(Vector3d a, Vector3d b, double tolerance = 0.0001)
        {
            return (a - b).Length <= tolerance;
        }
        /// <summary>
        /// Planes match only when the origin and all three axes each lie within tolerance.
        /// PlaneOrientationEqualsWithTolerance skips the origin.
        /// </summary>
        public static bool EqualsWithTolerance(Plane a, Plane b, double tolerance = 0.0001)
        {
            return (a.O - b.O).Length <= tolerance
                && (a.X - b.X).Length <= tolerance
                && (a.Y - b.Y).Length <= tolerance
                && (a.Z - b.Z).Length <= tolerance;
        }
        public static bool PlaneOrientationEqualsWithTolerance(Plane a, Plane b, double tolerance = 0.0001)
        {
            return (a.X - b.X).Length <= tolerance
                && (a.Y - b.Y).Length <= tolerance
                && (a.Z - b.Z).Length <= tolerance;
        }
        public static bool EqualsWithTolerance(Point3d a, Point3d b, double tolerance = 0.0001)
        {
            return (a - b).Length <= tolerance;
        }
        public static bool EqualsWithTolerance(double a, double b, double tolerance = 0.0001)
        {
            return (Math.Abs(a - b) <= tolerance);
        }

        /// <summary>
        /// Angle in [0, 2*PI]
        /// </summary>
        public static double NormaliseAngleRadInclusive(double angleRad)
        {
            // C# % keeps the sign of the dividend, so the remainder lies in (-2π, 0] before 2π is
            // added. For example, -π/2 gives 3π/2.
            if (angleRad < 0)
            {
                return (angleRad % (2 * Math.PI)) + (2 * Math.PI);
            }
            else if (angleRad > 2 * Math.PI)
            {
                return angleRad % (2 * Math.PI);
            }
            else
            {
                return angleRad;
            }
        }
        /// <summary>
        /// Angle in [0, 2*PI)
        /// </summary>
        public static double NormaliseAngleRad(double angleRad)
        {
            if (angleRad < 0)
            {
                return (angleRad % (2 * Math.PI)) + (2 * Math.PI);
            }
            else if (angleRad >= 2 * Math.PI)
            {
                return angleRad % (2 * Math.PI);
            }
            else
            {
                return angleRad;
            }
        }
        public static double RadToDeg(double rad)
        {
            return rad / (2 * Math.PI) * 360;
        }
        public static double DegToRad(double deg)
        {
            return deg / 360 * (2 * Math.PI);
        }
        /// <summary>
        /// Rotates the 32 bits of value to the left. The count is masked to 0..31, and the bytes
        /// are reinterpreted as uint so that &gt;&gt; shifts in zeros. For example, 0x80000001
        /// rotated by 4 gives 0x00000018. A count of 0 returns value unchanged, because C# also
        /// masks the shift by 32 down to 0.
        /// </summary>
        public static int ShiftAndWrap(int value, int positions)
        {
            positions = positions & 0x1F;

            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            uint wrapped = number >> (32 - positions);
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }
    }
}
