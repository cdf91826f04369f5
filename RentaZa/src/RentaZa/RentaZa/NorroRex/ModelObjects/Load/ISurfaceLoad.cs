/*
 * Narrows ILoad to a separate surface-load type that adds no members.
 */
namespace NorroRex.ModelObjects.Load {
    public interface ISurfaceLoad : ILoad {
    }
}
