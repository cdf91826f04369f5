using System;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects {
    /// <summary>
    /// Abstract base for PONTUS standard model objects :Object, StructuralObject, PhysicalObject, ComplexObject, ResultObject, LoadObject
    /// </summary>
    public interface IModelObject : IOwnedInstance, IOwnedObject, IInstanceObject, IValidable, ISerializable {
        ModelObject AsModelObject { get; }

        /// <summary>
        /// A class also implementing IStructuralValue can serve both with one event unless it
        /// implements them explicitly.
        /// </summary>
        event EventHandler ValueChanged;
    }
}
