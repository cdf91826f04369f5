using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;

#if ModelComparerNet48
using NorroRex.MathObjects;
#else

using NorroRex.MathObjects;

#endif

namespace ModelComparer.ObjectComparators;

public class UniformSurfaceLoadComparator : IModelObjectComparator
{
    public UniformSurfaceLoadComparator()
    {
    }

    public UniformSurfaceLoadComparator(UniformSurfaceLoadComparisonParameters parameters)
    {
        Parameters = parameters;
    }

    public UniformSurfaceLoadComparisonParameters Parameters { get; set; } = new();

    public bool AreEqual(ModelObject a, ModelObject b)
    {
        return a is UniformSurfaceLoad aLoad &&
               b is UniformSurfaceLoad bLoad &&
               AreEqual(aLoad, bLoad);
    }

    private bool AreEqual(UniformSurfaceLoad a, UniformSurfaceLoad b)
    {
        return (Parameters.CompareLoadCase ? LoadCasesAreEqual(a, b) : true) &&
               (Parameters.ComparePosition ? PositionsAreEqual(a, b) : true) &&
               (Parameters.CompareLoadIntensity ? LoadIntensitiesAreEqual(a, b) : true);
    }

    private static bool LoadCasesAreEqual(UniformSurfaceLoad a, UniformSurfaceLoad b)
    {
        return a.LoadCase != null && b.LoadCase != null && a.LoadCase.InstanceGuid.Equals(b.LoadCase.InstanceGuid);
    }

    private static bool PositionsAreEqual(UniformSurfaceLoad a, UniformSurfaceLoad b)
    {
        return PolygonsAreEqual(a.Polygon, b.Polygon);
    }

    private static bool PolygonsAreEqual(Polygon a, Polygon b)
    {
        return new PolygonComparator().AreEqual(a, b);
    }

    private static bool LoadIntensitiesAreEqual(UniformSurfaceLoad a, UniformSurfaceLoad b)
    {
        return a.Multiplier.EqualsWithTolerance(b.Multiplier) &&
               a.LocalCoordinateSystem.Value.EqualsWithTolerance(b.LocalCoordinateSystem.Value) &&
               LoadsAreEqual(a, b);
    }

    private static bool LoadsAreEqual(UniformSurfaceLoad a, UniformSurfaceLoad b)
    {
        return a.X.EqualsWithTolerance(b.X) && a.Y.EqualsWithTolerance(b.Y) && a.Z.EqualsWithTolerance(b.Z);
    }
}
