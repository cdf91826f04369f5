/*
 * Warping_NotSet is 0 and so the default; the other three take 1 to 3.
 */
namespace NorroRex.ModelObjects.General.Portions {
    public enum FrameCornerType {
        Warping_NotSet = 0,
        Warping_Equal = 1,
        Warping_Reverse = 2,
        Warping_Zero = 3
    }
}
