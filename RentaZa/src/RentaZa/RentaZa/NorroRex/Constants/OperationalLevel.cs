/*
 * Operational levels A to D take the values 1 to 4, and Unset is 0, so an unassigned field reads
 * as Unset.
 */
namespace NorroRex.Constants {
    /// <summary>
    /// LGD EQ operational level
    /// </summary>
    public enum OperationalLevel {
        Unset = 0,
        MSZ27003_1_5_OperationalLevel_A = 1,
        MSZ27003_1_5_OperationalLevel_B = 2,
        MSZ27003_1_5_OperationalLevel_C = 3,
        MSZ27003_1_5_OperationalLevel_D = 4
    }
}
