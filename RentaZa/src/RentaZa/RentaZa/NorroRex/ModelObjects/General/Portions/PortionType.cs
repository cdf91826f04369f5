/*
 * Portion is 0 and so the default; Storey is 1 and Portion2D is 2.
 */
namespace NorroRex.ModelObjects.General.Portions {
    public enum PortionType {
        Portion = 0,
        Storey = 1,
        Portion2D = 2
    }
}
