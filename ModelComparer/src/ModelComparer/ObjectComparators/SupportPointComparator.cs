using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using ModelComparer.ObjectComparators.ComparisonParameters.Support;

#if ModelComparerNet48
using NorroRex.MathObjects;
#else

using NorroRex.MathObjects;

#endif

namespace ModelComparer.ObjectComparators;

public class SupportPointComparator : IModelObjectComparator
{
    public SupportPointComparator()
    {
    }

    public SupportPointComparator(SupportPointComparisonParameters parameters)
    {
        Parameters = parameters;
    }

    public SupportPointComparisonParameters Parameters { get; set; } = new();

    public bool AreEqual(ModelObject a, ModelObject b)
    {
        return a is SupportPoint aPoint &&
               b is SupportPoint bPoint &&
               AreEqual(aPoint, bPoint);
    }

    private bool AreEqual(SupportPoint a, SupportPoint b)
    {
        return (Parameters.ComparePosition ? PositionsAreEqual(a, b) : true) &&
               (Parameters.CompareDegreesOfFreedom ? DegreesOfFreedomAreEqual(a, b) : true);
    }

    private static bool PositionsAreEqual(SupportPoint a, SupportPoint b)
    {
        return EccentricitiesAreEqual(a, b) && NodeCoordinatesAreEqual(a, b);
    }

    private static bool EccentricitiesAreEqual(SupportPoint a, SupportPoint b)
    {
        return a.EccType == b.EccType &&
               a.EccZ.EqualsWithTolerance(b.EccZ) &&
               a.EccY.EqualsWithTolerance(b.EccY);
    }

    private static bool NodeCoordinatesAreEqual(SupportPoint a, SupportPoint b)
    {
        return a.Point.EqualsWithTolerance(b.Point);
    }

    private static bool DegreesOfFreedomAreEqual(SupportPoint a, SupportPoint b)
    {
        return
            (a.Support.X.Equals(b.Support.X) || a.Support.X.EqualsWithTolerance(b.Support.X)) &&
            (a.Support.Y.Equals(b.Support.Y) || a.Support.Y.EqualsWithTolerance(b.Support.Y)) &&
            (a.Support.Z.Equals(b.Support.Z) || a.Support.Z.EqualsWithTolerance(b.Support.Z)) &&
            (a.Support.XX.Equals(b.Support.XX) || a.Support.XX.EqualsWithTolerance(b.Support.XX)) &&
            (a.Support.YY.Equals(b.Support.YY) || a.Support.YY.EqualsWithTolerance(b.Support.YY)) &&
            (a.Support.ZZ.Equals(b.Support.ZZ) || a.Support.ZZ.EqualsWithTolerance(b.Support.ZZ)) &&
            (a.Support.W.Equals(b.Support.W) || a.Support.W.EqualsWithTolerance(b.Support.W)) &&
            CoordinateSystemAreEqualAreEqual(a, b);
    }

    private static bool CoordinateSystemAreEqualAreEqual(SupportPoint a, SupportPoint b)
    {
        return a.CoordinateSystem.EqualsWithTolerance(b.CoordinateSystem);
    }
}
