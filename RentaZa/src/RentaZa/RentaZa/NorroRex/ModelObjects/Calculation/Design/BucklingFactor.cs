/*
 * First is 1, Choosen is 2 and Auto is 3, so the default 0 names no member.
 */
namespace NorroRex.ModelObjects.Calculation.Design {
    public enum BucklingFactor {
        First = 1,
        Choosen,
        Auto
    }
}
