namespace NorroRex.Constants {
    /// <summary>
    /// Eccentricity rules of the plate stiffener
    /// </summary>
    public enum PlateEccentricity {
        /// <summary>
        /// Left 1 and Right 2 match PlateSide numerically; Center 3 has no PlateSide counterpart.
        /// </summary>
        INVALID = -1,

        /// <summary>
        /// Left
        /// </summary>
        Left = 1,

        /// <summary>
        /// Right
        /// </summary>
        Right = 2,

        /// <summary>
        /// Center
        /// </summary>
        Center = 3
    }
}
