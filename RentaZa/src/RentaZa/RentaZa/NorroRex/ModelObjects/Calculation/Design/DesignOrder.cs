/*
 * FirstOrder is 0 and so the default; HighestOrder is 1.
 */
namespace NorroRex.ModelObjects.Calculation.Design {
    public enum DesignOrder {
        FirstOrder,
        HighestOrder
    }
}
