/*
 * Declares contracts for reporting deserialization problems: a handler receives callbacks for
 * unresolved references, wrong reference types and unmatched enum values, each given the attribute
 * descriptor involved, while an error log exposes errors and warnings as separate read-only lists.
 */
using NorroRex.ModelObjects;
using RentaZa.Serialization.Diff.DynamicDesc;
using System;
using System.Collections.Generic;

namespace NorroRex.Serialization.CSDBDeserialization
{
    public interface IErrorHandler
    {
        void RefObjNotFound<T>(DynamicAttrDesc attrDesc, Guid referencedGuid);
        void RefObjIncorrectType<T>(DynamicAttrDesc attrDesc, Type actual, Guid referencedGuid);
        void NoCorrespondingEnumFound<T>(DynamicAttrDesc attrDesc, string enumValueStr);
        void NoEnumValueDefinitionInSchema<T>(DynamicAttrDesc attrDesc, int enumValue);
        /// <summary>
        /// Takes the deserializer as a delegate; the class constraint allows a null return.
        /// </summary>
        T TryDeserializing<T>(IDeserializationProxy proxy, Func<T> deserializerFunc) where T : class, IModelObject;
    }

    public interface IError
    {
        IOwnedInstance Obj { get; }
        string Message { get; }
        DynamicObjDesc ObjDesc { get; }
    }

    public interface IErrorLog
    {
        IReadOnlyList<IError> Errors { get; }
        IReadOnlyList<IError> Warnings { get; }
    }
}
