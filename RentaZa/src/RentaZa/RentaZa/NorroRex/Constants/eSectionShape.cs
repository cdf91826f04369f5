namespace NorroRex.Constants {
    /// <summary>
    /// Section shape type
    /// </summary>
    public enum eSectionShape {
        /// <summary>
        /// Members from FreeForm on are numbered implicitly, 1 to 16; inserting one shifts all
        /// later values. For example, SectionShape_Welded_I is 8.
        /// </summary>
        INVALID = -1,
        // Unknown, not specified shape
        SectionShape_FreeForm = 1,

        // I shape (iprofile) with parallel flanges
        SectionShape_ParallelFlanged_I,

        // I shape (iprofile) with teetered flanges
        SectionShape_SlopeFlanged_I,

        // Angle shape (sarokvas)
        SectionShape_HotRolled_L,

        // Rectangular or square hollow section (zrt, sln.csg)
        SectionShape_RHS,

        // Channel shape (utprofil)
        SectionShape_HotRolled_C,
        /// <summary>
        /// Shares the comment above with HotRolled_C; its value is 7.
        /// </summary>
        SectionShape_HotRolled_U,

        // Welded I shape
        SectionShape_Welded_I,

        // Circular hollow section (kr, kr.csv)
        SectionShape_CHS,

        // Plate
        SectionShape_Plate,

        // Welded box
        SectionShape_Welded_Box,

        // Cable
        SectionShape_Cable,

        // C profile (DExcel)
        SectionShape_C,

        // Z profile (DExcel)
        SectionShape_Z,

        // U profile (DExcel)
        SectionShape_U,

        // L profile (DExcel)
        SectionShape_L
    }
}
