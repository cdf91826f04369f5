namespace NorroRex.Constants {
    /// <summary>
    /// Type of the section geometry
    /// </summary>
    public enum SectionGeometryClosedness {
        /// <summary>
        /// Three distinct "no answer" values: INVALID -1, unassigned 0, SectionType_Unknown 1.
        /// </summary>
        INVALID = -1,
        SectionType_Unknown = 1,
        SectionType_Open = 2,
        SectionType_Closed = 3
    }
}
