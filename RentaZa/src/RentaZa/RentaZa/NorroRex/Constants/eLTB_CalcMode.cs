namespace NorroRex.Constants {
    /// <summary>
    /// 0 is unnamed, so an unassigned mode is neither INVALID nor a case.
    /// </summary>
    public enum eLTB_CalcMode {
        INVALID = -1,

        /// <summary>
        /// Way of eGeneral
        /// </summary>
        LTB_GeneralCase = 1,

        /// <summary>
        /// Way of eRolled/eWelded
        /// </summary>
        LTB_RolledWelded = 2
    }
}
