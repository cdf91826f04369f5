using System;
using System.Collections.Generic;
using NorroRex.ModelObjects;
using RentaZa.Serialization.Diff.DiffProxy;

namespace NorroRex.Serialization.CSDBDeserialization
{
    public interface IDeserializationProxy : IOwnedInstance
    {
        /// <summary>
        /// new redeclares the inherited GUIDs here with both getter and setter.
        /// </summary>
        new Guid InstanceGuid { get; set; }
        new Guid OwnerGuid { get; set; }
        Dictionary<string, IAttrProxy> DynamicAttrs { get; }
        Type TargetType { get; }
        bool IsSet { get; }
    }

    public interface IDeserializationProxy<T> : IDeserializationProxy
    {
        T Deserialize(IErrorHandler errorHandler);
    }
}
