namespace NorroRex.Constants {
    /// <summary>
    /// Method of the EQ loads determination
    /// </summary>
    public enum eLG_EQType {
        /// <summary>
        /// Notset
        /// </summary>
        LG_EQ_NotSet = 1,

        /// <summary>
        /// Based on the response spectrum
        /// </summary>
        LG_EQ_ResSpectr = 2,

        /// <summary>
        /// Manual given
        /// </summary>
        LG_EQ_Manual = 3
    }
}
