/*
 * LGType_Invalid is 1 and the rest count up to LGType_NTC_P_NS as 12, so LGType_EN_P is 2 here
 * while in MassGroupType it is 1.
 */
namespace NorroRex.Constants {
    /// <summary>
    /// Loadcase type eliste
    /// </summary>
    public enum eLoadGroupType {
        LGType_Invalid = 1,
        LGType_EN_P,
        LGType_EN_T,
        LGType_EN_C,
        LGType_EN_A,
        LGType_EN_E,
        LGType_EN_M,
        LGType_EN_W,
        LGType_EN_S,
        LGType_EN_AS,
        LGType_EN_Fire,
        LGType_NTC_P_NS
    }
}
