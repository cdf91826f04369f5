namespace NorroRex.Constants {
    /// <summary>
    /// Type of the effective stiffener
    /// </summary>
    public enum DesignStiffenerType {
        /// <summary>
        /// No member is 0, so an unassigned field holds 0, not INVALID; validation must reject
        /// both.
        /// </summary>
        INVALID = -1,
        /// <summary>
        /// Single edge stiffner or intermediate
        /// </summary>
        DesignStiffener_IntermediateSingle = 1,

        /// <summary>
        /// Double edge stiffner or intermediate
        /// </summary>
        DesignStiffener_IntermediateDouble = 2,

        /// <summary>
        /// Single folded edge 
        /// </summary>
        DesignStiffener_EdgeSingleFolded = 3,

        /// <summary>
        /// Double folded edge 
        /// </summary>
        DesignStiffener_EdgeDoubleFolded = 4,
    }
}
