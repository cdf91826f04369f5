namespace NorroRex.Constants {
    /// <summary>
    /// Release type (fix, free, elastic) of the release parameters
    /// </summary>
    public enum eReleaseType {
        /// <summary>
        /// Fix is 1, Free 2, Elastic 3 by implicit numbering; 0 is unnamed.
        /// </summary>
        INVALID = -1,

        /// <summary>
        /// Slab
        /// </summary>
        Fix = 1,

        /// <summary>
        /// Hinge
        /// </summary>
        Free,

        /// <summary>
        /// Spring
        /// </summary>
        Elastic
    }
}
