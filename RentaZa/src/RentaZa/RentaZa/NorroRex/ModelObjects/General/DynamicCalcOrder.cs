/*
 * Din1stOrder is 0 and so the default; Din2ndOrder is 1.
 */
namespace NorroRex.ModelObjects.General {
    public enum DynamicCalcOrder {
        Din1stOrder = 0,
        Din2ndOrder = 1
    }
}
