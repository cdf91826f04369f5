/*
 * The methods take 1 to 4 and INVALID is -1, so the default 0 names no member.
 */
namespace NorroRex.Constants {
    public enum TredMethod {
        INVALID = -1,
        DesignStiffener_Tred_Auto_SigmaCr = 1,
        DesignStiffener_Tred_Manual_SigmaCr = 2,
        DesignStiffener_Tred_SigmaCr_K = 3,
        DesignStiffener_Tred_Manual = 4
    }
}
