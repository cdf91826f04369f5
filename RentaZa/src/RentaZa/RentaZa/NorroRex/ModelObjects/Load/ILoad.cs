using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load {
    /// <summary>
    /// Lists IModelObject's base interfaces again, which adds nothing to the contract.
    /// </summary>
    public interface ILoad : IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable, IPortionable {
        /// <summary>
        /// LoadCase owns the load.
        /// </summary>
        LoadCase LoadCase { get; }
    }
}
