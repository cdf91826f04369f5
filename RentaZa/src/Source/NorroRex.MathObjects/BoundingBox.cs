/*
 * Axis-aligned box kept as sorted Min and Max corners, with an inverted Unset box standing for
 * empty. Operator + grows a box by another box or by a point, so a caller can start from Unset and
 * add points one at a time to get their bounds. Contains and HasCommonVolume test points and boxes
 * against the corners with an additive tolerance.
 */
using System;
using NorroRex.Constants;

namespace NorroRex.MathObjects
{
    public readonly struct BoundingBox
    {
        private readonly Point3D _min;
        public Point3D Min => _min;
        public Point3D Max { get; }
        public Point3D Center => new Point3D((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);

        /// <summary>
        /// Sorts each coordinate of the two corners, so (3,0,5) and (1,2,4) give Min (1,0,4) and
        /// Max (3,2,5).
        /// </summary>
        public BoundingBox(Point3D a, Point3D b)
        {
            _min = new Point3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            Max = new Point3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }
		
		/// <summary>
		/// The parameter only separates this from the public constructor; the result has Max
		/// (-1,-1,-1) and a default Min, the inverted box that Unset returns.
		/// </summary>
		private BoundingBox(Point3D notUsedOnlyForOverloadResolution)
		{
            _min = new Point3D();
            Max = new Point3D(-1, -1, -1);
		}
		
		public static BoundingBox Unset => new BoundingBox(new Point3D());
		/// <summary>
		/// False when Min exceeds Max on any axis; this is how operator + tells an Unset box from a
		/// real one.
		/// </summary>
		public bool Set => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

        /// <summary>
        /// Unions two boxes; an unset operand is ignored and two unset ones give back a. Example:
        /// (0,0,0)-(1,1,1) plus (2,-1,0)-(3,0,0) gives (0,-1,0)-(3,1,1).
        /// </summary>
        public static BoundingBox operator +(BoundingBox a, BoundingBox b)
        {
            if (a.Set && b.Set)
                return new BoundingBox(new Point3D(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y), Math.Min(a.Min.Z, b.Min.Z)), new Point3D(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y), Math.Max(a.Max.Z, b.Max.Z)));
            if (a.Set)
                return a;
            if (b.Set)
                return b;
            return a;
        }
        public static BoundingBox operator +(BoundingBox a, Point3D b)
        {
            if (a.Set)
                return new BoundingBox(new Point3D(Math.Min(a.Min.X, b.X), Math.Min(a.Min.Y, b.Y), Math.Min(a.Min.Z, b.Z)), new Point3D(Math.Max(a.Max.X, b.X), Math.Max(a.Max.Y, b.Y), Math.Max(a.Max.Z, b.Z)));
            // An unset box grows into a zero-size box at the point, which later additions then
            // widen.
            return new BoundingBox(b, b);
        }

        public bool Contains(Point3D point, double tolerance = Values.EPS)
        {
            // Each axis passes if it is inside [Min, Max] or within tolerance of either bound;
            // with Min.X 0, Max.X 1 and tolerance 0.01, X 1.005 passes and X 1.02 fails.
            bool flag = point.X >= Min.X && point.X <= Max.X || MathUtil.EqualsWithTolerance(point.X, Max.X, tolerance) || MathUtil.EqualsWithTolerance(point.X, Min.X, tolerance);
            bool flag2 = point.Y >= Min.Y && point.Y <= Max.Y || MathUtil.EqualsWithTolerance(point.Y, Max.Y, tolerance) || MathUtil.EqualsWithTolerance(point.Y, Min.Y, tolerance);
            bool flag3 = point.Z >= Min.Z && point.Z <= Max.Z || MathUtil.EqualsWithTolerance(point.Z, Max.Z, tolerance) || MathUtil.EqualsWithTolerance(point.Z, Min.Z, tolerance);
            return flag && flag2 && flag3;
        }

        public bool Contains(BoundingBox other, double tolerance = Values.EPS)
        {
            // Both corners inside means the whole box is inside, since each axis range is checked
            // at its two ends.
            return Contains(other.Max, tolerance) && Contains(other.Min, tolerance);
        }

        public bool HasCommonVolume(BoundingBox other, double tolerance = Values.EPS)
        {
            // Boxes touching at a face count, because every test uses <=; the tolerance widens
            // this box's Max and the other box's Max.
            return other.Min.X <= Max.X + tolerance && Min.X <= other.Max.X + tolerance && other.Min.Y <= Max.Y + tolerance && Min.Y <= other.Max.Y + tolerance && other.Min.Z <= Max.Z + tolerance && Min.Z <= other.Max.Z + tolerance;
        }
    }
}
