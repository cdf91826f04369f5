/*
 * Makes layers a model object type; it adds no members of its own.
 */
namespace NorroRex.ModelObjects.General {
    public interface ILayer : IModelObject {
    }
}
