/*
 * Lists the individual steel check forms. No member has an explicit value, so Unset is 0 and the
 * default, and each later member is one more than the one before it.
 */
namespace NorroRex.Constants {
    public enum SteelDesignSubform {
        Unset,

        /// <summary>
        /// Counting from Unset, EN1993_GeneralElastic is 1 and EN1993_PureTension is 2, so
        /// inserting, removing or reordering any member shifts the number of every member after it.
        /// </summary>
        EN1993_GeneralElastic,

        EN1993_PureTension,
        EN1993_PureCompression,
        EN1993_PureBendY,
        EN1993_PureBendZ,
        EN1993_PureShearY,
        EN1993_PureShearZ,
        EN1993_PureTorsion,

        EN1993_PlastInterVTShearY_IH,
        EN1993_PlastInterVTShearZ_IH,
        EN1993_PlastInterVTShearY_U,
        EN1993_PlastInterVTShearZ_U,
        EN1993_PlastInterVTShearY_RHS,
        EN1993_PlastInterVTShearZ_RHS,

        EN1993_PlastInterMVTBendY,
        EN1993_PlastInterMVTBendZ,
        EN1993_PlastInterMNVTBendY_Rect,
        EN1993_PlastInterMNVTBendZ_Rect,
        EN1993_PlastInterMNVTBendY_IH,
        EN1993_PlastInterMNVTBendZ_IH,
        EN1993_PlastInterMNVTBendY_RHS,
        EN1993_PlastInterMNVTBendZ_RHS,
        EN1993_PlastInterMNVTBendY_CHS,
        EN1993_PlastInterMNVTBendZ_CHS,
        EN1993_PlastInterMNVTBendYZ_IH,
        EN1993_PlastInterMNVTBendYZ_RHS,
        EN1993_PlastInterMNVTBendYZ_CHS,

        EN1993_ConservInter13,
        EN1993_ConservInter4,

        EN1993_ShearBuckling_Z,
        EN1993_ShearBuckling_Y,

        EN1993_GlobStability,
        EN1993_GlobStability_OSRM,

        /// <summary>
        /// The fire checks carry on the same count: EN1993_FirePureTension is 34 and
        /// EN1993_FireCritTemp is 42.
        /// </summary>
        EN1993_FirePureTension,
        EN1993_FirePureCompression,
        EN1993_FirePureBendY,
        EN1993_FirePureBendZ,
        EN1993_FirePureShearY,
        EN1993_FirePureShearZ,
        EN1993_FireConservInter13,
        EN1993_FireGeneral,
        EN1993_FireCritTemp,

        EN1993_KSpan,

        /// <summary>
        /// The stable-length members come last, as 44 to 48; members appended after them leave all
        /// earlier numbers unchanged.
        /// </summary>
        EN1993_StableLengthLateral1,
        EN1993_StableLengthLateral2,
        EN1993_StableLengthTorsional1,
        EN1993_StableLengthTorsional2,
        EN1993_StableLengthTorsional3,
    }
}
