namespace NorroRex.Constants {
    /// <summary>
    /// Rules for determine the efficiency of the plate stiffners
    /// </summary>
    public enum PlateBucklingType {
        /// <summary>
        /// Values 1 to 6 are explicit and 0 is unnamed, so an unassigned field reads 0, not
        /// INVALID. A new member needs a fresh number; reusing one aliases an existing member.
        /// </summary>
        INVALID = -1,

        /// <summary>
        /// Effective plate with stiffeners
        /// </summary>
        SectionDrafter_PlateCalcEff = 1,

        /// <summary>
        /// Effective plate with stiffeners rolled according EC1993-1-5 Appendix E
        /// </summary>
        SectionDrafter_PlateCalcEff_Rolled = 2,

        /// <summary>
        /// Effective plate with stiffeners welded according EC1993-1-5 Appendix D
        /// </summary>
        SectionDrafter_PlateCalcEff_Welded = 3,

        /// <summary>
        /// Plate with stiffeners totally efficient
        /// </summary>
        SectionDrafter_PlateFullyEffective = 4,

        /// <summary>
        /// Plate with stiffeners totally non-efficient
        /// </summary>
        SectionDrafter_PlateNonEffective = 5,

        /// <summary>
        /// Semi effective plate with stiffeners tested with amplitudes
        /// </summary>
        SectionDrafter_Dummy = 6
    }
}
