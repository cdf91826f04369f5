namespace NorroRex.Constants {
    /// <summary>
    /// Way of tapering
    /// </summary>
    public enum TaperingFormat {
        /// <summary>
        /// Same numbers as HaunchPlacement: Bottom 0, middle option 1, Top 2.
        /// </summary>
        Bottom = 0,
        Centric = 1,
        Top = 2
    }
}
