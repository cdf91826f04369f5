namespace NorroRex.Serialization {
    /// <summary>
    /// an interface to mark an object as serializable object.
    /// A serializable object stores the data required to read and write
    /// the object implementing the iSerializable interface.
    /// </summary>
    public interface ISerializable {
        /// <summary>
        /// Saves the object into a serializer(CSDB)
        /// </summary>
        /// <param name="serializer">Saver. Implements ISerializer</param>
        void Serialize(ISerializer serializer);
    }
}
