/*
 * Row-vector transform wrapping a Matrix4x4 behind a private constructor, so instances come from
 * the factories: translation, rotation about an axis, a plane's frame, or the mapping between two
 * planes. Products compose through the Matrix4x4 product, and GetInverse relies on the rotation
 * rows being orthonormal.
 */
using System;
using System.Linq;

namespace NorroRex.MathObjects
{
    // This structure represents a matrix used when transforming 3D space
    // Since the rotation matrices are always orthonormal, their transpose A^ is equal with their inverse A^(-1)
    public struct Transform 
    {
        private readonly Matrix4x4 value;
        public Vector3D X => value.X;
        public Vector3D Y => value.Y;
        public Vector3D Z => value.Z;
        public Point3D O => (Point3D)value.O;

        private Transform(Matrix4x4 matrix)
        {
            this.value = matrix;   
        }

        public Transform GetRotationOnly()
        {
            return new Transform(new Matrix4x4(X, Y, Z, new Vector3D(0, 0, 0)));
        }

        public Transform GetInverse()
        {
            // Transposes the rotation and sets the origin to minus O read along each axis; a
            // translation by (3,0,0) inverts to (-3,0,0).
            return new Transform(new Matrix4x4(
                new Vector3D(X.X, Y.X, Z.X),
                new Vector3D(X.Y, Y.Y, Z.Y),
                new Vector3D(X.Z, Y.Z, Z.Z),
                new Vector3D(-X.DotProduct(value.O), -Y.DotProduct(value.O), -Z.DotProduct(value.O))
                ));
        }

        public static Transform Translation(Vector3D translation)
        {
            return new Transform(new Matrix4x4(new Vector3D(1,0,0), new Vector3D(0,1,0), new Vector3D(0,0,1),
                translation));
        }

        public static Transform Translation(double x, double y, double z)
        {
            return new Transform(new Matrix4x4(new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 1),
                new Vector3D(x, y, z)));
        }

        public static Transform WorldToPlane(Plane plane)
        {
            // Wraps the plane's frame matrix as it is, without inverting it.
            return new Transform(plane.Value);
        }

        public static Transform operator *(Transform a, Transform b)
        {
            // Uses the Matrix4x4 product, so b is applied first and a second.
            return new Transform(a.value * b.value);
        }

        public static Transform PlaneToPlane(Plane from, Plane to)
        {
            // Because of that product order, the inverse of from is applied first and to's frame
            // second.
            return new Transform(to.Value) * (new Transform(from.Value)).GetInverse();
        }
        public static Transform CreateRotationTransform(Vector3D axis, double angleRad)
        {
            // The axis is normalised, so its length does not matter.
            var uVector = axis.UnitVector;

            // Rodrigues' formula
            var cosAngle = Math.Cos(angleRad);
            var eminCos = 1 - cosAngle;
            var sinAngle = Math.Sin(angleRad);

            // Rows are the images of the global axes; for axis (0,0,1) at π/2 they are (0,1,0),
            // (-1,0,0) and (0,0,1), matching Matrix4x4.ZrotateRad.
            var col1 = new Vector3D(
                cosAngle + uVector.X * uVector.X * eminCos, 
                uVector.X * uVector.Y * eminCos + uVector.Z * sinAngle, 
                uVector.X * uVector.Z * eminCos - uVector.Y * sinAngle);

            var col2 = new Vector3D(
                uVector.X * uVector.Y * eminCos - uVector.Z * sinAngle,
                cosAngle + uVector.Y * uVector.Y * eminCos,
                uVector.Y * uVector.Z * eminCos + uVector.X * sinAngle);

            var col3 = new Vector3D(
                uVector.X * uVector.Z * eminCos + uVector.Y * sinAngle,
                uVector.Y * uVector.Z * eminCos - uVector.X * sinAngle,
                cosAngle + uVector.Z * uVector.Z * eminCos);

            return new Transform(new Matrix4x4(col1, col2, col3, new Vector3D(0,0,0)));
        }
    }
}
