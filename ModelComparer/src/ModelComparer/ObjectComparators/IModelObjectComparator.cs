/*
 * Per-type equality check; Compare passes the first model's object as a.
 */
using NorroRex.ModelObjects.General;

namespace ModelComparer.ObjectComparators
{
    public interface IModelObjectComparator
    {
        bool AreEqual(ModelObject a, ModelObject b);
    }
}
