namespace NorroRex.Constants {
    /// <summary>
    /// Which Restraints should be considered for Ley Lateral Torsional Buckling/Stabilty Check.
    /// </summary>
    public enum eDistMethod { // powers of two bers
        /// <summary>
        /// Uniformly distributed
        /// </summary>
        DisMethodUniform = 1 << 0,

        /// <summary>
        /// Influences from object points
        /// </summary>
        DisMethodStructPoint = 1 << 1
    }
}
