/*
 * Global is 0 and the default, and UserCoordSys is 3, which leaves 2 unused.
 */
namespace NorroRex.Constants {
    public enum eDirectionType {
        Global = 0,
        Local = 1,
        UserCoordSys = 3
    }
}
