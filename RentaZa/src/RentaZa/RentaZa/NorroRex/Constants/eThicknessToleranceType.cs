namespace NorroRex.Constants {
    /// <summary>
    /// Dimsensional tolerance of the sheet based on the producer (Manual/Normal/Special)
    /// </summary>
    public enum eThicknessToleranceType {
        /// <summary>
        /// 0 is unnamed, so an unassigned tolerance type is neither INVALID nor Manual.
        /// </summary>
        INVALID = -1,

        /// <summary>
        /// Manual setting
        /// </summary>
        ThicknessTolerance_Manual = 1,

        /// <summary>
        /// EN 10143
        /// </summary>
        ThicknessTolerance_Normal = 2,

        /// <summary>
        /// EN 10143
        /// </summary>
        ThicknessTolerance_Special = 3
    }
}
