using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using ModelComparer.ObjectComparators.ComparisonParameters;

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
        return true;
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
