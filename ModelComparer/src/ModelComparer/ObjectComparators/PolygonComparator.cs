/*
 * Compares two polygons by type, edges and holes, each part only when its switch is on, and stops
 * at the first mismatch. Edges are matched pairwise by list position through a default
 * EdgeComparator, and holes are matched pairwise by position through the same edge check.
 */
using System.Linq;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using ModelComparer.ObjectComparators.ComparisonParameters;

namespace ModelComparer.ObjectComparators;

public class PolygonComparator : IModelObjectComparator
{
    public PolygonComparator()
    {
    }

    public PolygonComparator(PolygonComparisonParameters parameters)
    {
        Parameters = parameters;
    }

    public PolygonComparisonParameters Parameters { get; set; } = new();

    public bool AreEqual(ModelObject a, ModelObject b)
    {
        return a is Polygon aPolygon &&
               b is Polygon bPolygon &&
               AreEqual(aPolygon, bPolygon);
    }

    public bool AreEqual(Polygon a, Polygon b)
    {
        return (Parameters.CompareTypes ? PolygonTypesAreEqual(a, b) : true) &&
               (Parameters.CompareEdges ? EdgesAreEqual(a, b) : true) &&
               (Parameters.CompareHoles ? HolesAreEqual(a, b) : true);
    }

    private static bool PolygonTypesAreEqual(Polygon a, Polygon b)
    {
        return a.PolygonType == b.PolygonType;
    }

    private static bool EdgesAreEqual(Polygon a, Polygon b)
    {
        // The count check comes first because Zip stops at the shorter list and would otherwise
        // ignore extra edges.
        return a.Edges.Count == b.Edges.Count && CompareEdges(a, b);
    }

    private static bool CompareEdges(Polygon a, Polygon b)
    {
        foreach (var (aEdge, bEdge) in a.Edges.Zip(b.Edges, (aEdge, bEdge) => (aEdge, bEdge)))
            if (!new EdgeComparator().AreEqualEdges(aEdge, bEdge))
                return false;
        return true;
    }

    public static bool HolesAreEqual(Polygon a, Polygon b)
    {
        // Public and static, so it ignores Parameters; each hole is compared by its edges only,
        // not by type or by holes of its own.
        return a.Holes.Count == b.Holes.Count && CompareHoles(a, b);
    }

    private static bool CompareHoles(Polygon a, Polygon b)
    {
        foreach (var (aHole, bHole) in a.Holes.Zip(b.Holes, (aHole, bHole) => (aHole, bHole)))
            if (!EdgesAreEqual(aHole, bHole))
                return false;
        return true;
    }
}
