namespace NorroRex.Constants {
    /// <summary>
    /// Way of the intermediat stiffeners
    /// </summary>
    public enum IntermediateStiffnerType {
        /// <summary>
        /// Intermediate stiffener made by hollow round cross section
        /// </summary>
        Stiffener_Inter_Rounded = 1,

        /// <summary>
        /// Intermediate stiffener made by rectangle plate
        /// </summary>
        Stiffener_Inter_Plate = 2,

        /// <summary>
        /// Intermediate stiffener made by triangle cross section
        /// </summary>
        Stiffener_Inter_Triangle = 3,


    }
}
