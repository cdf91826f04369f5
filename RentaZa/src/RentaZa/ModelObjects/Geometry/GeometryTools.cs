/*
 * Turns a sequence of points into consecutive line segments, optionally closing the chain back to
 * the first point.
 */
using System.Collections.Generic;
using System.Linq;
using NorroRex.MathObjects;

namespace NorroRex.ModelObjects.Geometry
{
    public static class GeometryTools
    {
        public static List<Line> LineChainFromPoints(IEnumerable<Point3D> points, bool close = true)
        {
            List<Line> ret = new List<Line>();
            // Fewer than two points give an empty list even when close is set; otherwise n points
            // give n − 1 lines plus one closing line, so A, B, C closed gives AB, BC, CA.
            if (points.Count() >= 2)
            {
                Line lastLine = new Line(points.First(), points.ElementAt(1));
                ret.Add(lastLine);

                foreach (var pt in points.Skip(2))
                {
                    lastLine = new Line(lastLine.EndNode.Value, pt);
                    ret.Add(lastLine);
                }
            }

            if (close && ret.Count > 0)
            {
                ret.Add(new Line(ret.Last().EndNode.Value, ret.First().StartNode.Value));
            }

            return ret;
        }
    }
}
