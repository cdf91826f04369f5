/*
 * Decides whether two plates match by running only the checks switched on in its parameters:
 * material, outline through a default PolygonComparator, thickness with tolerance, and area
 * computed here. The first failing check stops the rest, and a non-Plate argument makes the
 * ModelObject overload return false.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using ModelComparer.ObjectComparators.ComparisonParameters;
using System;
using System.Linq;

namespace ModelComparer.ObjectComparators;

public class PlateComparator : IModelObjectComparator
{
    public PlateComparator()
    {
    }

    public PlateComparator(PlateComparisonParameters parameters)
    {
        Parameters = parameters;
    }

    public PlateComparisonParameters Parameters { get; set; } = new();

    public bool AreEqual(Plate a, Plate b)
    {
        return (Parameters.CompareMaterial ? MaterialsAreEqual(a, b) : true) &&
               (Parameters.ComparePosition ? PositionsAreEqual(a, b) : true) &&
               (Parameters.CompareArea ? AreasAreEqual(a, b) : true) &&
               (Parameters.CompareThickness ? ThicknessesAreEqual(a, b) : true);
    }

    public bool AreEqual(ModelObject a, ModelObject b)
    {
        return a is Plate aPlate &&
               b is Plate bPlate &&
               AreEqual(aPlate, bPlate);
    }

    private static bool MaterialsAreEqual(Plate a, Plate b)
    {
        return new MaterialComparator().AreEqual(a.Material, b.Material);
    }

    private static bool AreasAreEqual(Plate a, Plate b)
    {
        return Area(a.Polygon).EqualsWithTolerance(Area(b.Polygon));
    }

    private static double Area(Polygon polygon)
    {
        // Magnitudes are taken before subtracting, so edge direction does not matter; for example,
        // a 4 by 3 outline with one 1 by 1 hole gives 12 - 1 = 11.
        return Math.Abs(SignedArea(polygon)) - polygon.Holes.Sum(hole => Math.Abs(SignedArea(hole)));
    }

    // The area inside the edges in the polygon's plane, positive when they run counterclockwise: the chords' shoelace sum,
    // and each arc's circular segment, which an arc turning counterclockwise adds and one turning clockwise takes away.
    private static double SignedArea(Polygon polygon)
    {
        Plane plane = polygon.LocalCoordinateSystem.Value;
        double area = 0;
        foreach (IEdge edge in polygon.Edges)
        {
            Vector3D start = edge.StartNode.Value - plane.O;
            Vector3D end = edge.EndNode.Value - plane.O;
            // Chord term (x1·y2 − x2·y1)/2 in plane coordinates; for example, (4,0) to (4,3) gives
            // 12/2 = 6, and any edge starting at the origin gives 0.
            area += (start.DotProduct(plane.X) * end.DotProduct(plane.Y) - end.DotProduct(plane.X) * start.DotProduct(plane.Y)) / 2;
            if (edge is Arc arc)
            {
                // Circular segment between arc and chord, r²(θ − sin θ)/2; a half circle of radius
                // 1 gives (π − 0)/2 ≈ 1.57.
                double segment = arc.Radius * arc.Radius * (arc.AngleRadian - Math.Sin(arc.AngleRadian)) / 2;
                // The arc turns counterclockwise in the polygon's plane when its clockwise flag
                // disagrees with whether its own normal points the same way as the plane's.
                area += arc.Clockwise != (arc.Plane.Z.DotProduct(plane.Z) > 0) ? segment : -segment;
            }
        }
        return area;
    }

    private static bool ThicknessesAreEqual(Plate a, Plate b)
    {
        return a.Thickness.EqualsWithTolerance(b.Thickness);
    }

    private static bool PositionsAreEqual(Plate a, Plate b)
    {
        return new PolygonComparator().AreEqual(a.Polygon, b.Polygon);
    }
}
