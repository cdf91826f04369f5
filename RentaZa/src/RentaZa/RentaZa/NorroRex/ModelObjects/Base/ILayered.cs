/*
 * Gets and sets an object's ILayer; SetLayer's recursive flag defaults to false.
 */
using NorroRex.ModelObjects.General;

namespace NorroRex.ModelObjects {
    public interface ILayered {
        ILayer Layer { get; }

        void SetLayer(ILayer layer, bool recursive = false);

        ModelObjectWithLayer AsCSModelObjectLayered { get; }
    }
}
