/*
 * Holds a line as two endpoints, A and B, fixed at construction.
 */
namespace NorroRex.MathObjects
{
    public struct Line3d
    {
        public readonly Point3d A;

        public readonly Point3d B;

        public Line3d(Point3d a, Point3d b)
        {
            A = a;
            B = b;
        }
    }
}
