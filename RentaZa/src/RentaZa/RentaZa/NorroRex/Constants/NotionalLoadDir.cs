namespace NorroRex.Constants {
    /// <summary>
    /// Notional direction of the load
    /// </summary>
    public enum NotionalLoadDir {
        /// <summary>
        /// Most unfavourable direction for each combination
        /// </summary>
        DirAuto = 0,

        /// <summary>
        /// Notional direction is X, positive
        /// </summary>
        Positive_X = 1,

        /// <summary>
        /// Notional direction is X, negative
        /// </summary>
        Negative_X = 2,

        /// <summary>
        /// Notional direction is Y, positive
        /// </summary>
        Positive_Y = 3,

        /// <summary>
        /// Notional direction is Y, negative
        /// </summary>
        Negative_Y = 4,

        /// <summary>
        /// Notional direction is Z, positive
        /// </summary>
        Positive_Z = 5,

        /// <summary>
        /// Notional direction is Z, negative
        /// </summary>
        Negative_Z = 6
    }
}
