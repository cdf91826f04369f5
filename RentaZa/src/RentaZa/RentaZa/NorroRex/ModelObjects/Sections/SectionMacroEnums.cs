/*
 * Holds four enums for section macros. MacroType, StiffenerPlacement and StiffenerType number
 * their members from 0 in declaration order, so CFSAny and CFSEdgeTop are the defaults.
 */
namespace NorroRex.ModelObjects.Sections {
    public enum MacroType {
        Steel = 0,
        Concrete = 1,
        ReinforcedConcrete = 2
    }

    public enum StiffenerPlacement {
        CFSAny,
        CFSMiddleOnly,
        CFSHiddenEdge
    }

    public enum StiffenerType {
        CFSEdgeTop,
        CFSEdgeBottom,
        CFSFlangeTop,
        CFSFlangeBottom,
        CFSWeb
    }

    /// <summary>
    /// Each code carries an explicit value equal to the number that ends its name, with Unset as 0.
    /// The lines are grouped, not sorted, so eRolledIorH_1 sits below eHotCHS_8.
    /// </summary>
    public enum SectionMacroCode {
        Unset = 0,

        eColdCHS_19 = 19,
        eColdCWithStiffener_123 = 123,
        eColdL_113 = 113,
        eColdOmegaWithStiffener_126 = 126,
        eRHS_21 = 21,
        eSHS_20 = 20,
        eColdSigmaWithStiffener_124 = 124,
        eColdZetaWithStiffener_125 = 125,
        eColdZWithStiffener_122 = 122,

        eRolledAngle_3 = 3,
        eHotCHS_8 = 8,
        eFlateShape_10 = 10,
        eRolledIorH_1 = 1,
        eRolledParallelU_7 = 7,
        eHotRHS_4 = 4,
        eRoundBar_114 = 114,
        eHotSHS_11 = 11,
        eSquareSteel_22 = 22,
        eT_16 = 16,

        eWeldedC_119 = 119,
        eW_HalfMaltese_111 = 111,
        eW_Hat_112 = 112,
        eWeldedIorH_101 = 101,
        eW_Maltese_110 = 110,
        eWQSection_116 = 116,
        eWeldedIorH_Slant_118 = 118,
        eWeldedT_115 = 115,

        /// <summary>
        /// The last three codes, 406, 802 and 805, are higher than every code listed before them.
        /// </summary>
        eRectangular_406 = 406,
        eReinforcedRectangular_802 = 802,
        eReinforcedColumnRectangle_805 = 805
    };
}
