namespace NorroRex.Constants {
    /// <summary>
    /// Plate side related to the original section
    /// </summary>
    public enum PlateSide {
        /// <summary>
        /// 0 is unnamed, so an unassigned PlateSide is neither INVALID nor a side.
        /// </summary>
        INVALID = -1,

        /// <summary>
        /// Left
        /// </summary>
        Left = 1,

        /// <summary>
        /// Right
        /// </summary>
        Right = 2
    }
}
