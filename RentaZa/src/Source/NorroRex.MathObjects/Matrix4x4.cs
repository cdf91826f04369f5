/*
 * Rigid frame stored as three axis rows X, Y, Z and an origin row O, used with row vectors: local
 * coordinates (a,b,c) map to a·X + b·Y + c·Z + O. Frame products compose two such mappings, while
 * Rotate and the product with a Transform move a frame in world space. Plane and Transform wrap
 * this struct and reuse its products. Equality is exact per component, and the hash mixes all four
 * rows.
 */
using System;

namespace NorroRex.MathObjects
{
    // This structure represents a rigid 3D Cartesian Coordinate System
    // The Matrix4x4 contains the right handed coordinate system with the 
    // rotational part in the undermost 3x3 matrix
    // The displacement in the bottom row [x,y,z, 1]
    // if [e^, v^, n^, o] = {[X], [Y], [Z], [O]}
    public struct Matrix4x4
    {
        public readonly Vector3D X;
        public readonly Vector3D Y;
        public readonly Vector3D Z;
        public readonly Vector3D O;

        /// <summary>
        /// Identity frame made of the global axes and origin.
        /// </summary>
        public static readonly Matrix4x4 GlobalCoordinateSystem = 
            new Matrix4x4(Vector3D.globalX, Vector3D.globalY, Vector3D.globalZ, Vector3D.globalO);

        public bool IsCartesian
        {
            get
            {
                // Needs exactly unit-length axes and a Z equal to the normalised X × Y, all
                // compared with ==.
                if (X.Length == 1 && Y.Length == 1 && Z.Length == 1 && X.CrossProduct(Y).UnitVector == Z)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsRightHand
        {
            get
            {
                // Checks direction only: Z and X × Y are both normalised before comparing, so axis
                // lengths do not matter.
                if (Z.UnitVector == X.CrossProduct(Y).UnitVector)
                {
                    return true;
                }
                return false;
            }
        }
        public Matrix4x4(Vector3D x, Vector3D y, Vector3D z, Vector3D o)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.O = o;
        }

        /// <summary>
        /// Z is X × Y without normalising, so its length is |X||Y| times the sine of their angle;
        /// unit perpendicular X and Y give a unit Z.
        /// </summary>
        public Matrix4x4(Vector3D x, Vector3D y, Vector3D o)
        {
            this.X = x;
            this.Y = y;
            this.Z = x.CrossProduct(y);
            this.O = o;
        }

        public Matrix4x4(Matrix4x4 coordinateSystem)
        {
            this = new Matrix4x4();
            this.X = coordinateSystem.X;
            this.Y = coordinateSystem.Y;
            this.Z = coordinateSystem.Z;
            this.O = coordinateSystem.O;
        }

        /// <summary>
        /// Rows are the rotated global axes; at π/2, X goes to (0,1,0) and Y to (-1,0,0).
        /// </summary>
        public static Matrix4x4 ZrotateRad(double angle)
        {
            var x = new Vector3D(Math.Cos(angle), Math.Sin(angle), 0);
            var y = new Vector3D(-Math.Sin(angle), Math.Cos(angle), 0);
            var z = new Vector3D(0, 0, 1);
            var o = new Vector3D(0, 0, 0);

            return new Matrix4x4(x, y, z, o);
        }

        /// <summary>
        /// Turns about the global Y axis; at π/2, X goes to (0,0,-1) and Z to (1,0,0).
        /// </summary>
        public static Matrix4x4 YrotateRad(double angle)
        {
            var x = new Vector3D(Math.Cos(angle), 0, -Math.Sin(angle));
            var y = new Vector3D(0, 1, 0);
            var z = new Vector3D(Math.Sin(angle), 0, Math.Cos(angle));
            var o = new Vector3D(0, 0, 0);

            return new Matrix4x4(x, y, z, o);
        }

        /// <summary>
        /// Each row of M2 is carried through M1's axes and M1's origin is added to the origin row,
        /// so M2 is applied first and M1 second: M2 read as a frame in M1's local coordinates and
        /// written in M1's parent coordinates. Example: M1 with identity axes at (10,0,0) and M2
        /// with identity axes at (1,0,0) give origin (11,0,0).
        /// </summary>
        public static Matrix4x4 Concat(Matrix4x4 M1, Matrix4x4 M2)
        {
            var result = new Matrix4x4(
                    new Vector3D(M2.X.X * M1.X.X + M2.X.Y * M1.Y.X + M2.X.Z * M1.Z.X, M2.X.X * M1.X.Y + M2.X.Y * M1.Y.Y + M2.X.Z * M1.Z.Y, M2.X.X * M1.X.Z + M2.X.Y * M1.Y.Z + M2.X.Z * M1.Z.Z),
                    new Vector3D(M2.Y.X * M1.X.X + M2.Y.Y * M1.Y.X + M2.Y.Z * M1.Z.X, M2.Y.X * M1.X.Y + M2.Y.Y * M1.Y.Y + M2.Y.Z * M1.Z.Y, M2.Y.X * M1.X.Z + M2.Y.Y * M1.Y.Z + M2.Y.Z * M1.Z.Z),
                    new Vector3D(M2.Z.X * M1.X.X + M2.Z.Y * M1.Y.X + M2.Z.Z * M1.Z.X, M2.Z.X * M1.X.Y + M2.Z.Y * M1.Y.Y + M2.Z.Z * M1.Z.Y, M2.Z.X * M1.X.Z + M2.Z.Y * M1.Y.Z + M2.Z.Z * M1.Z.Z),
                    new Vector3D(M2.O.X * M1.X.X + M2.O.Y * M1.Y.X + M2.O.Z * M1.Z.X + M1.O.X, M2.O.X * M1.X.Y + M2.O.Y * M1.Y.Y + M2.O.Z * M1.Z.Y + M1.O.Y, M2.O.X * M1.X.Z + M2.O.Y * M1.Y.Z + M2.O.Z * M1.Z.Z + M1.O.Z)
                    );
            return result;
        }
        /// <summary>
        /// Same product as Concat: M2 is applied first and M1 second.
        /// </summary>
        public static Matrix4x4 operator *(Matrix4x4 M1, Matrix4x4 M2)
        {
            var result = new Matrix4x4(
                    new Vector3D(M2.X.X * M1.X.X + M2.X.Y * M1.Y.X + M2.X.Z * M1.Z.X, M2.X.X * M1.X.Y + M2.X.Y * M1.Y.Y + M2.X.Z * M1.Z.Y, M2.X.X * M1.X.Z + M2.X.Y * M1.Y.Z + M2.X.Z * M1.Z.Z),
                    new Vector3D(M2.Y.X * M1.X.X + M2.Y.Y * M1.Y.X + M2.Y.Z * M1.Z.X, M2.Y.X * M1.X.Y + M2.Y.Y * M1.Y.Y + M2.Y.Z * M1.Z.Y, M2.Y.X * M1.X.Z + M2.Y.Y * M1.Y.Z + M2.Y.Z * M1.Z.Z),
                    new Vector3D(M2.Z.X * M1.X.X + M2.Z.Y * M1.Y.X + M2.Z.Z * M1.Z.X, M2.Z.X * M1.X.Y + M2.Z.Y * M1.Y.Y + M2.Z.Z * M1.Z.Y, M2.Z.X * M1.X.Z + M2.Z.Y * M1.Y.Z + M2.Z.Z * M1.Z.Z),
                    new Vector3D(M2.O.X * M1.X.X + M2.O.Y * M1.Y.X + M2.O.Z * M1.Z.X + 1 * M1.O.X, M2.O.X * M1.X.Y + M2.O.Y * M1.Y.Y + M2.O.Z * M1.Z.Y + 1 * M1.O.Y, M2.O.X * M1.X.Z + M2.O.Y * M1.Y.Z + M2.O.Z * M1.Z.Z + 1 * M1.O.Z)
                    );
            return result;
        }

        /// <summary>
        /// Only the origin moves; the axes are kept.
        /// </summary>
        public static Matrix4x4 operator-(Matrix4x4 coordinateSystem, Vector3D displacement)
        {
            return new Matrix4x4(coordinateSystem.X, coordinateSystem.Y, coordinateSystem.Z, coordinateSystem.O - displacement);
        }

        public static Matrix4x4 operator+(Matrix4x4 coordinateSystem, Vector3D displacement)
        {
            return new Matrix4x4(coordinateSystem.X, coordinateSystem.Y, coordinateSystem.Z, coordinateSystem.O + displacement);
        }

        /// <summary>
        /// The rotation has no translation and turns about an axis through the global origin, so O
        /// turns along with the axes; a frame at (1,0,0) rotated by π/2 about Z ends at (0,1,0).
        /// </summary>
        public Matrix4x4 Rotate(Vector3D axis, double angleRad)
        {
            var rotMatrix = Transform.CreateRotationTransform(axis, angleRad);
            return this * rotMatrix;
        }
        /// <summary>
        /// The order here is the reverse of the frame product: the frame is applied first and the
        /// transform second, adding transform.O; a frame at (1,0,0) times a translation by (0,5,0)
        /// sits at (1,5,0).
        /// </summary>
        public static Matrix4x4 operator *(Matrix4x4 plane, Transform transform)
        {
            return new Matrix4x4(
                    new Vector3D(plane.X.X * transform.X.X + plane.X.Y * transform.Y.X + plane.X.Z * transform.Z.X, plane.X.X * transform.X.Y + plane.X.Y * transform.Y.Y + plane.X.Z * transform.Z.Y, plane.X.X * transform.X.Z + plane.X.Y * transform.Y.Z + plane.X.Z * transform.Z.Z),
                    new Vector3D(plane.Y.X * transform.X.X + plane.Y.Y * transform.Y.X + plane.Y.Z * transform.Z.X, plane.Y.X * transform.X.Y + plane.Y.Y * transform.Y.Y + plane.Y.Z * transform.Z.Y, plane.Y.X * transform.X.Z + plane.Y.Y * transform.Y.Z + plane.Y.Z * transform.Z.Z),
                    new Vector3D(plane.Z.X * transform.X.X + plane.Z.Y * transform.Y.X + plane.Z.Z * transform.Z.X, plane.Z.X * transform.X.Y + plane.Z.Y * transform.Y.Y + plane.Z.Z * transform.Z.Y, plane.Z.X * transform.X.Z + plane.Z.Y * transform.Y.Z + plane.Z.Z * transform.Z.Z),
                    new Vector3D(plane.O.X * transform.X.X + plane.O.Y * transform.Y.X + plane.O.Z * transform.Z.X + 1 * transform.O.X, plane.O.X * transform.X.Y + plane.O.Y * transform.Y.Y + plane.O.Z * transform.Z.Y + 1 * transform.O.Y, plane.O.X * transform.X.Z + plane.O.Y * transform.Y.Z + plane.O.Z * transform.Z.Z + 1 * transform.O.Z)
                    );
        }

        public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
        {
            // Exact comparison through Vector3D ==; the MathUtil tolerance methods compare
            // computed frames.
            return a.O == b.O && a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Matrix4x4 a, Matrix4x4 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is Matrix4x4)
            {
                var other = (Matrix4x4) obj;
                return other == this;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Each row hash is rotated by a different amount before XOR, so the result depends on
            // which row each hash came from and not only on the set of hashes.
            return MathUtil.ShiftAndWrap(O.GetHashCode(), 6) ^ MathUtil.ShiftAndWrap(X.GetHashCode(), 4) ^ MathUtil.ShiftAndWrap(Y.GetHashCode(), 2) ^ Z.GetHashCode();
        }

        public override string ToString()
        {
            return "X=" + this.X.ToString() + " Y=" + this.Y.ToString() + " Z=" + this.Z.ToString() + " O=" + this.O.ToString();
        }
    }
}
