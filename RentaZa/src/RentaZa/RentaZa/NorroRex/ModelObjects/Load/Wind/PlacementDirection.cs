/*
 * Y is 0 and so the default; Z is 1.
 */
namespace NorroRex.ModelObjects.Load.Wind {
    public enum PlacementDirection {
        Y = 0,
        Z = 1
    }
}
