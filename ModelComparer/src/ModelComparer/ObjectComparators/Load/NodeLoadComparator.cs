using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;

#if ModelComparerNet48
using NorroRex.MathObjects;
#else

using NorroRex.MathObjects;

#endif

namespace ModelComparer.ObjectComparators;

public class NodeLoadComparator : IModelObjectComparator
{
    private static readonly EdgeComparator EdgeComparator = new();

    public NodeLoadComparator()
    {
    }

    public NodeLoadComparator(NodeLoadComparisonParameters parameters)
    {
        Parameters = parameters;
    }

    public NodeLoadComparisonParameters Parameters { get; set; } = new();

    public bool AreEqual(ModelObject a, ModelObject b)
    {
        return a is NodeLoad aLoad &&
               b is NodeLoad bLoad &&
               AreEqual(aLoad, bLoad);
    }

    private bool AreEqual(NodeLoad a, NodeLoad b)
    {
        return (Parameters.CompareLoadCase ? LoadCasesAreEqual(a, b) : true) &&
               (Parameters.CompareLoadIntensity ? LoadIntensitiesAreEqual(a, b) : true) &&
               (Parameters.ComparePosition ? PositionsAreEqual(a, b) : true);
    }

    private static bool LoadCasesAreEqual(NodeLoad a, NodeLoad b)
    {
        return a.LoadCase != null && b.LoadCase != null && a.LoadCase.InstanceGuid.Equals(b.LoadCase.InstanceGuid);
    }

    private static bool LoadIntensitiesAreEqual(NodeLoad a, NodeLoad b)
    {
        return a.Multiplier.EqualsWithTolerance(b.Multiplier) &&
               a.LocalCoordinateSystem.Value.EqualsWithTolerance(b.LocalCoordinateSystem.Value) &&
               a.X.EqualsWithTolerance(b.X) &&
               a.Y.EqualsWithTolerance(b.Y) &&
               a.Z.EqualsWithTolerance(b.Z) &&
               a.Mx.EqualsWithTolerance(b.Mx) &&
               a.My.EqualsWithTolerance(b.My) &&
               a.Mz.EqualsWithTolerance(b.Mz);
    }

    private static bool PositionsAreEqual(NodeLoad a, NodeLoad b)
    {
        return a.EccType == b.EccType &&
               a.EccZ.EqualsWithTolerance(b.EccZ) &&
               a.EccY.EqualsWithTolerance(b.EccY) &&
               a.Point.Value.EqualsWithTolerance(b.Point.Value) &&
               EdgeComparator.PositionsAreEqual(a.Edge, b.Edge);
    }
}
