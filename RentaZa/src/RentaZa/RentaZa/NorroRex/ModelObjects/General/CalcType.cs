/*
 * CalcElastic is 0 and so the default; CalcPlastic is 1.
 */
namespace NorroRex.ModelObjects.General {
    public enum CalcType {
        CalcElastic = 0,
        CalcPlastic = 1
    }
}
