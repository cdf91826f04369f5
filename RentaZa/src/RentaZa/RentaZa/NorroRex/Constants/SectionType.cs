namespace NorroRex.Constants {
    /// <summary>
    /// Section type enum (options in the GUI)
    /// </summary>
    public enum SectionType {
        /// <summary>
        /// Values 1 to 11 are explicit; 0 is no member, so an unassigned field is not INVALID.
        /// </summary>
        INVALID = -1,
        Steel_Standard = 1,
        Steel_StandardMacro = 2,
        Steel_Builtup = 3,
        Steel_Plated = 4,
        Steel_Model = 5,
        Steel_Riveted = 6,
        Concrete = 7,
        Composite = 8,
        /// <summary>
        /// Multi material composite beam
        /// </summary>
        Composite_Beam = 9,
        Timber = 10,
        Special_BRB = 11
    }
}
