/*
 * Holds two points A and B; nothing is validated or derived from them.
 */
namespace NorroRex.MathObjects
{
    public struct Line3D
    {
        public readonly Point3D A;
        public readonly Point3D B;

        public Line3D(Point3D a, Point3D b)
        {
            A = a;
            B = b;
        }
    }
}
