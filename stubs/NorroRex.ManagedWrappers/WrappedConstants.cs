// Stand-in for NorroRex's native section engine (NorroRex.ManagedWrappers), which cannot be had here; it computes outlines/plates from the macro values.
// The enums carry the member names (and values) of the library's NorroRex.Constants enums, so EnumUtil.ConvertEnumByName works both ways.
namespace NorroRex.ManagedWrappers
{
    public static class WrappedConstants
    {
        public enum eShapingMethod
        {
            INVALID = -1,
            ShapingMethod_ColdFormed = 1,
            ShapingMethod_PressBroken = 2,
            ShapingMethod_OtherColdFormed = 3,
            ShapingMethod_HotRolled = 4,
            ShapingMethod_Welded = 5
        }

        public enum SectionType
        {
            INVALID = -1,
            Steel_Standard = 1,
            Steel_StandardMacro = 2,
            Steel_Builtup = 3,
            Steel_Plated = 4,
            Steel_Model = 5,
            Steel_Riveted = 6,
            Concrete = 7,
            Composite = 8,
            Composite_Beam = 9,
            Timber = 10,
            Special_BRB = 11
        }

        public enum eThicknessToleranceType
        {
            INVALID = -1,
            ThicknessTolerance_Manual = 1,
            ThicknessTolerance_Normal = 2,
            ThicknessTolerance_Special = 3
        }

        public enum PlateEccentricity
        {
            INVALID = -1,
            Left = 1,
            Right = 2,
            Center = 3
        }

        public enum PlateBucklingType
        {
            INVALID = -1,
            SectionDrafter_PlateCalcEff = 1,
            SectionDrafter_PlateCalcEff_Rolled = 2,
            SectionDrafter_PlateCalcEff_Welded = 3,
            SectionDrafter_PlateFullyEffective = 4,
            SectionDrafter_PlateNonEffective = 5,
            SectionDrafter_Dummy = 6
        }

        public enum SecDraft_SectionType
        {
            INVALID = -1,
            SecDraft_GeneralShape = 1,
            SecDraft_GeneralPlate = 2,
            SecDraft_OnePlate = 3
        }

        public enum EdgeStiffnerType
        {
            Stiffener_Edge_OneFolding = 1,
            Stiffener_Edge_TwoFoldings = 2
        }

        public enum IntermediateStiffnerType
        {
            Stiffener_Inter_Rounded = 1,
            Stiffener_Inter_Plate = 2,
            Stiffener_Inter_Triangle = 3
        }

        public enum eEnd
        {
            EndA = 0,
            EndB = 1,
            Relative = 2
        }

        public enum PlateSide
        {
            INVALID = -1,
            Left = 1,
            Right = 2
        }

        public enum DesignCode
        {
            INVALID = -1,
            Standard_EN1993_1_1 = 1,
            Standard_EN1993_1_3 = 2,
            Standard_EN1993_1_5 = 3
        }

        public enum BucklingCurve
        {
            INVALID = -1,
            UNSET = 0,
            BucklingCurve_A0 = 1,
            BucklingCurve_A = 2,
            BucklingCurve_B = 3,
            BucklingCurve_C = 4,
            BucklingCurve_D = 5
        }

        public enum eLTB_CalcMode
        {
            INVALID = -1,
            LTB_GeneralCase = 1,
            LTB_RolledWelded = 2
        }

        public enum SectionGeometryClosedness
        {
            INVALID = -1,
            SectionType_Unknown = 1,
            SectionType_Open = 2,
            SectionType_Closed = 3
        }

        public enum eSectionShape
        {
            INVALID = -1,
            SectionShape_FreeForm = 1,
            SectionShape_ParallelFlanged_I,
            SectionShape_SlopeFlanged_I,
            SectionShape_HotRolled_L,
            SectionShape_RHS,
            SectionShape_HotRolled_C,
            SectionShape_HotRolled_U,
            SectionShape_Welded_I,
            SectionShape_CHS,
            SectionShape_Plate,
            SectionShape_Welded_Box,
            SectionShape_Cable,
            SectionShape_C,
            SectionShape_Z,
            SectionShape_U,
            SectionShape_L
        }

        public enum TredMethod
        {
            INVALID = -1,
            DesignStiffener_Tred_Auto_SigmaCr = 1,
            DesignStiffener_Tred_Manual_SigmaCr = 2,
            DesignStiffener_Tred_SigmaCr_K = 3,
            DesignStiffener_Tred_Manual = 4
        }

        public enum DesignStiffenerType
        {
            INVALID = -1,
            DesignStiffener_IntermediateSingle = 1,
            DesignStiffener_IntermediateDouble = 2,
            DesignStiffener_EdgeSingleFolded = 3,
            DesignStiffener_EdgeDoubleFolded = 4
        }
    }
}
