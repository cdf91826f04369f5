/*
 * EN1991_1_4_Qp_Normal is 0 and so the default; the two German variants are 1 and 2.
 */
namespace NorroRex.ModelObjects.Load.Wind {
    public enum CalculationMode {
        EN1991_1_4_Qp_Normal = 0,
        EN1991_1_4_GermanNA_Qp_Simple = 1,
        EN1991_1_4_GermanNA_Qp_Mixed = 2
    }
}
