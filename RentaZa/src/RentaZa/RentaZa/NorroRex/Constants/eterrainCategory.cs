namespace NorroRex.Constants {
    /// <summary>
    /// Eterrain category (see EC1 for more info)
    /// </summary>
    public enum eterrainCategory {
        /// <summary>
        /// Values equal the category numeral and match wind Category 0 to 4.
        /// </summary>
        Zero = 0,

        I = 1,

        II = 2,

        III = 3,

        IV = 4
    }
}
