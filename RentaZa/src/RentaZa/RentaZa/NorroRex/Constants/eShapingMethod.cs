namespace NorroRex.Constants {
    /// <summary>
    /// Type of the section making
    /// </summary>
    public enum eShapingMethod {
        /// <summary>
        /// Implicit values 1 to 5; ShapingMethod_Welded is 5.
        /// </summary>
        INVALID = -1,
        ShapingMethod_ColdFormed = 1,
        ShapingMethod_PressBroken,
        ShapingMethod_OtherColdFormed,
        ShapingMethod_HotRolled,
        ShapingMethod_Welded
    }
}
