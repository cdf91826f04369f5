using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.General {
    /// <summary>
    /// After Clear the target stays in the model, and other refs returned by
    /// GetOwnersOfReferencedObj may still point to it. ReferenceHolder is the object holding this
    /// ref, not the target.
    /// </summary>
    public interface IModelObjectRef {
        /// <summary>
        /// Removes the reference to the stored object. The object is not removed from the model!
        /// </summary>
        void Clear();

        /// <summary>
        /// Type of the reference to the stored object.
        /// </summary>
        eReferenceType ReferenceType { get; }

        /// <summary>
        /// Stored object, can be null.
        /// </summary>
        IModelObject Get { get; }

        /// <summary>
        /// IModelObject that stores the ModelObjectRef.
        /// </summary>
        IModelObject ReferenceHolder { get; }

        /// <summary>
        /// A list of CSModelObjectRef which points to the object in "Get".
        /// There might be more than one object which uses the instance of the current
        /// ModelObjectRef, so be aware your model can be easily mess up.
        /// </summary>
        /// <returns>List of CSModelObjectRef which points to the object in "Get"</returns>
        List<IModelObjectRef> GetOwnersOfReferencedObj();
    }
}
