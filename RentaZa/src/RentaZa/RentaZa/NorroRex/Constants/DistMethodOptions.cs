namespace NorroRex.Constants {
    /// <summary>
    /// Which Restraints should be considered for Ley Lateral Torsional Buckling/Stabilty Check.
    /// Can be multiple at once.
    /// </summary>
    public enum DistMethodOptions {
        /// <summary>
        /// 31 sets the five lowest bits, covering both eDistMethod flags (1 and 2).
        /// </summary>
        eLTSDistmethodAll = 31
    }
}
