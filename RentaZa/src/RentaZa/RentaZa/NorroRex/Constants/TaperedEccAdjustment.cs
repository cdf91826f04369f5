namespace NorroRex.Constants {
    /// <summary>
    /// Eccentricity adjustment accordin to the tapered format
    /// </summary>
    public enum TaperedEccAdjustment {
        /// <summary>
        /// SecSmaller is 0, so an unassigned field means SecSmaller, not SecOriginal.
        /// </summary>
        SecSmaller = 0,
        SecBigger = 1,
        SecOriginal = 2
    }
}
