using System;

namespace NorroRex.Constants {
    /// <summary>
    /// Type of the finite elment of stick
    /// </summary>
    [Obsolete]
    public enum eLineFiniteElement {
        /// <summary>
        /// Marked Obsolete, so every use raises a compiler warning. Values run 1 to 3.
        /// </summary>
        Beam_column_warping = 1,
        Beam_column,
        Tension_bar
    }
}
