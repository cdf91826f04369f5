/*
 * normal is 0 and so the default; hole is the only other member.
 */
namespace NorroRex.ModelObjects.Geometry {
    public enum POLYGON_type {
        normal = 0,
        hole = 0x80
    }
}
