/*
 * Smooth is 0 and so the default; User is 3.
 */
namespace NorroRex.ModelObjects.Load.Wind {
    public enum FrictionType {
        Smooth = 0,
        Rough = 1,
        VeryRough = 2,
        User = 3
    }
}
