/*
 * Ten eccentricity positions take 1 to 10 in the order of the closing comment, INVALID is -1, and
 * the default 0 names no member.
 */
namespace NorroRex.Constants {
    public enum eEccType {
        INVALID = -1,

        EccType_C = 1,

        EccType_BL = 2,

        EccType_BM = 3,

        EccType_BR = 4,

        EccType_ML = 5,

        EccType_MM = 6,

        EccType_MR = 7,

        EccType_TL = 8,

        EccType_TM = 9,

        EccType_TR = 10
        // Center, Bottom(.L,.M,.R), Middle(.L,.M,.R), Top(.L,.M,.R)
    }
}
