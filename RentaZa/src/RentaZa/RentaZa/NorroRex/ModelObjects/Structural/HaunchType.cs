namespace NorroRex.ModelObjects.Structural {
    /// <summary>
    /// There are two types of haunches in SD.
    /// Welded: a uniform extension of the web and the flange. 
    /// Rolled: an extension by a small cross section (rolled profile). 
    /// </summary>
    public enum HaunchType {
        /// <summary>
        /// Welded: a uniform extension of the web and the flange. 
        /// </summary>
        HaunchWelded = 0,

        /// <summary>
        /// Rolled: an extension by a small cross section (rolled profile). 
        /// </summary>
        HaunchRolled = 1
    }
}
