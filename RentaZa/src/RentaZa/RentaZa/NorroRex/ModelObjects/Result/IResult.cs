/*
 * Model object for results that exposes a read-only OriginObject of type IModelObject.
 */
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Result {
    public interface IResult : IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable {
        IModelObject OriginObject { get; }
    }
}
