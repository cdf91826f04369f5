/*
 * Steel material contract that adds one read-only double, Fy, to the material, model-object and
 * naming interfaces.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Material {
    public interface ISteel : IMaterial, IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable, IName {
        double Fy { get; }
    }
}
