namespace NorroRex.Constants {
    /// <summary>
    /// Type of the support
    /// </summary>
    public enum eSupportType {
        /// <summary>
        /// Support point
        /// </summary>
        SupportPoint = 0,
        /// <summary>
        /// SupportPoint is 0, so an unassigned eSupportType means a point support.
        /// </summary>
        SupportEdge = 1,
        SupportSurface = 2
    }
}
