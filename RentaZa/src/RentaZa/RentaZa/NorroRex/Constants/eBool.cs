/*
 * Three-state flag where FALSE is 0 and so the default, TRUE is 1 and eINVALID is -1.
 */
namespace NorroRex.Constants {
    public enum eBool {
        eINVALID = -1,

        FALSE = 0,

        TRUE = 1
    }
}
