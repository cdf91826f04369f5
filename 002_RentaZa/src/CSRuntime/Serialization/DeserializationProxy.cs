using System;
using NorroRex.MathObjects;
using NorroRex.ModelObjects;

namespace NorroRex.Serialization
{
    public interface IDeserializationProxy
    {
        Guid InstanceGuid { get; set; }
        Type TargetType { get; }
        bool IsSet { get; }
    }

    public interface IDeserializationProxy<T> : IDeserializationProxy
    {
        T Deserialize(IErrorHandler errorHandler);
    }
}
