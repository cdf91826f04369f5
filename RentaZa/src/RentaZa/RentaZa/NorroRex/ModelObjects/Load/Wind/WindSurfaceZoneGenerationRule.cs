/*
 * Auto is 0 and so the default; Manual is 1 and ManualOnly is 2.
 */
namespace NorroRex.ModelObjects.Load.Wind {
    public enum WindSurfaceZoneGenerationRule {
        Auto = 0,
        Manual = 1,
        ManualOnly = 2
    }
}
