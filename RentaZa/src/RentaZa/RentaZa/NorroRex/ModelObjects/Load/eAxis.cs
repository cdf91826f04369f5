/*
 * Holds four small enums. ThermalDirection starts at 1, so its default 0 names no member, while
 * the other three start at 0.
 */
namespace NorroRex.ModelObjects.Load {
    public enum ThermalDirection {
        TopBottom = 1,
        LeftRight = 2
    }

    public enum eAxis {
        X = 0,
        Y = 1,
        Z = 2
    }

    public enum eBeamDefType {
        BySelection = 0,
        ByPlane = 1
    }

    public enum eLinearityDirection {
        Local_X = 0,
        Local_Y = 1,
        CustomPlaneBy3Pts = 2
    }
}
