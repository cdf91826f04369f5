/*
 * Exposes the Guid of the owning object as a read-only property.
 */
using System;

namespace NorroRex.ModelObjects {
    public interface IOwnedObject {
        Guid OwnerGuid { get; }
    }
}
