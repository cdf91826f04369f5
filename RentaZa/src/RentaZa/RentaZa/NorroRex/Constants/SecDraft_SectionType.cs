namespace NorroRex.Constants {
    /// <summary>
    /// Types of the design drafter sections
    /// </summary>
    public enum SecDraft_SectionType {
        /// <summary>
        /// Invalid
        /// </summary>
        INVALID = -1,

        /// <summary>
        /// General shape section
        /// </summary>
        SecDraft_GeneralShape = 1,

        /// <summary>
        /// General plate section
        /// </summary>
        SecDraft_GeneralPlate = 2,

        /// <summary>
        /// One plate section (sample)
        /// </summary>
        SecDraft_OnePlate = 3
    }
}
