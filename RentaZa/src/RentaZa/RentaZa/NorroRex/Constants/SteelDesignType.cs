/*
 * Only Unset has an explicit value, 0; the rest count up by one, from EN1993_1_1_General as 1 to
 * EN1993_1_1_BeamDesigner as 9.
 */
namespace NorroRex.Constants {
    public enum SteelDesignType {
        Unset = 0,

        EN1993_1_1_General,

        EN1993_1_1_Pure,

        EN1993_1_1_Plastic,

        EN1993_1_1_Conservative,

        EN1993_1_1_ShearBuckling,

        EN1993_1_1_Stability,

        EN1993_1_1_StableLength,

        EN1993_1_1_OSRM,

        EN1993_1_1_BeamDesigner
    }
}
