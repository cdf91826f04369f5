/*
 * EndA is 0 and so the default; EndB is 1 and Relative is 2.
 */
namespace NorroRex.Constants {
    public enum eEnd {
        EndA = 0,
        EndB = 1,
        Relative = 2
    }
}
