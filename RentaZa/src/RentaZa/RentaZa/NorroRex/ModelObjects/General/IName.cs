namespace NorroRex.ModelObjects.General {
    /// <summary>
    /// Interface, that implements a name getter function.
    /// </summary>
    public interface IName {
        /// <summary>
        /// Read-only here; setting a name is outside this interface.
        /// </summary>
        string Name { get; }
    }
}
