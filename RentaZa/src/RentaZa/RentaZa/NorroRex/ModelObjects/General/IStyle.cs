namespace NorroRex.ModelObjects.General {
    /// <summary>
    /// Every drawable object has to implement the IStyle interface. In the Style declarations we stored
    /// not just the colors, but the graphical settings of the current object.
    /// </summary>
    public interface IStyle {
        /// <summary>
        /// An instance of the Style class. In the style declarations we stored
        /// not just the colors, but the graphical settings of the current object.
        /// </summary>
        Style Style { get; }
    }
}
