/*
 * Point is 0 and so the default; Line is 1.
 */
namespace NorroRex.ModelObjects.Structural {
    public enum eLinkType {
        Point = 0,
        Line = 1
    }
}
