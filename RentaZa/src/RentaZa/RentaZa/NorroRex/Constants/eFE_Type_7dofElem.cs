namespace NorroRex.Constants {
    /// <summary>
    /// Finite element types
    /// </summary>
    public enum eFE_Type_7dofElem {
        /// <summary>
        /// Types start at 1; value 0 is unassigned and matches no type.
        /// </summary>
        FE_Type_7dofElem = 1,
        FE_Type_6dofElem = 2,
        FE_Type_TensionBar = 3,
        FE_Type_Shell = 4
    }
}
