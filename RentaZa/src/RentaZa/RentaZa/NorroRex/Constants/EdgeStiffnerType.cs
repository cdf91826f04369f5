namespace NorroRex.Constants {
    /// <summary>
    /// Defines the way the edge stiffener is made
    /// </summary>
    public enum EdgeStiffnerType {
        /// <summary>
        /// Edge stiffener with one folding
        /// </summary>
        Stiffener_Edge_OneFolding = 1,

        /// <summary>
        /// EDge stiffener with two foldings
        /// </summary>
        Stiffener_Edge_TwoFoldings = 2,
    }
}
