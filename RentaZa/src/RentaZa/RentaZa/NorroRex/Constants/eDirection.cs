/*
 * Members take 1 to 6 and INVALID is -1, so the default 0 names no member.
 */
namespace NorroRex.Constants {
    public enum eDirection {
        INVALID = -1,

        X = 1,

        Y = 2,

        Z = 3,

        L = 4,
        Positive = 5,
        Negative = 6
    }
}
