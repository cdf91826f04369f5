/*
 * SmallestPerBeam is 0 and so the default; SmallestInModelPortion is 1.
 */
namespace NorroRex.ModelObjects.Calculation.Design {
    public enum AlphaUltKFactor {
        SmallestPerBeam,
        SmallestInModelPortion
    }
}
