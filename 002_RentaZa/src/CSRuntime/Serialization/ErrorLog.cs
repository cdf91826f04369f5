using NorroRex.ModelObjects;
using NorroRex.Serialization.Diff;
using System;
using System.Collections.Generic;

namespace NorroRex.Serialization
{
    public interface IErrorHandler
    {
        void RefObjNotFound<T>(DynamicAttrDesc attrDesc, Guid referencedGuid);
        void RefObjIncorrectType<T>(DynamicAttrDesc attrDesc, Type actual, Guid referencedGuid);
        void NoCorrespoindingEnumFound<T>(DynamicAttrDesc attrDesc, string enumValueStr);
        void NoEnumValueDefinitionInSchema<T>(DynamicAttrDesc attrDesc, int enumValue);
        T TryDeserializing<T>(IDeserializationProxy proxy, Func<T> deserializerFunc) where T : class, ICSModelObject;
    }

    public interface IError
    {
        IDeserializationProxy Obj { get; }
        string Message { get; }
        ObjDesc ObjDesc { get; }
    }

    public interface IErrorLog
    {
        IReadOnlyList<IError> Errors { get; }
        IReadOnlyList<IError> Warnings { get; }
    }
}
