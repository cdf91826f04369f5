/*
 * Gives an implementing object a read-only Guid for its instance.
 */
using System;

namespace NorroRex.ModelObjects {
    public interface IInstanceObject {
        Guid InstanceGuid { get; }
    }
}
