/*
 * Makes materials a model object type that declares no members of its own.
 */
namespace NorroRex.ModelObjects.Material {
    public interface IMaterial : IModelObject {
    }
}
