namespace NorroRex.ModelObjects.Structural {
    /// <summary>
    /// The offset direction of the haunch.
    /// </summary>
    public enum HaunchPlacement {
        /// <summary>
        /// Bottom 0 and Top 2 match TaperingFormat's numbering.
        /// </summary>
        Bottom = 0,
        Symmetric = 1,
        Top = 2
    }
}
