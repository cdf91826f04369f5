/*
 * Marks mass cases as model objects, with no members beyond IModelObject.
 */
namespace NorroRex.ModelObjects.Load {
    public interface IMassCase : IModelObject {
    }
}
