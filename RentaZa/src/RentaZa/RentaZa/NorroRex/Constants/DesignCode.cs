namespace NorroRex.Constants {
    /// <summary>
    /// Type of the design code (for REIS XML)
    /// </summary>
    public enum DesignCode {
        /// <summary>
        /// Members start at 1, so default(DesignCode), value 0, is neither INVALID nor any
        /// standard.
        /// </summary>
        INVALID = -1,
        /// <summary>
        /// EUROCODE: Design of steel structures, EN 1993
        /// </summary>
        Standard_EN1993_1_1 = 1,
        /// <summary>
        /// EUROCODE: Design of steel structures, EN 1993
        /// </summary>
        Standard_EN1993_1_3 = 2,
        /// <summary>
        /// EUROCODE: Design of steel structures, EN 1993
        /// </summary>
        Standard_EN1993_1_5 = 3
    }
}
