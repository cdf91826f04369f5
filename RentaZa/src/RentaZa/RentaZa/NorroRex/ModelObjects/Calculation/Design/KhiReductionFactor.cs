/*
 * SmallerBetween_Khi_KhiLT is 0 and so the default; the interpolation option is 1.
 */
namespace NorroRex.ModelObjects.Calculation.Design {
    public enum KhiReductionFactor {
        SmallerBetween_Khi_KhiLT,
        InterpolateBetween_Khi_KhiLT
    }
}
