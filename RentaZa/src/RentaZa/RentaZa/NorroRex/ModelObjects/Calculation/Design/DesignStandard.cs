/*
 * EN_1993_1_1 is 0, so an unassigned value reads as EN_1993_1_1, not UndefinedStd.
 */
namespace NorroRex.ModelObjects.Calculation.Design {
    public enum DesignStandard {
        UndefinedStd = -1,
        EN_1993_1_1 = 0,
        AISC_2010 = 1,
        MSZ_27003_1_5 = 2
    }
}
