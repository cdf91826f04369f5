/*
 * Keeps eDirectionType's values for Global, Local and UserCoordSys and adds Projected as 4.
 */
namespace NorroRex.Constants {
    public enum eLoadDirectionType {
        Global = 0,
        Local = 1,
        UserCoordSys = 3,
        Projected = 4
    }
}
