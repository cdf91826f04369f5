/*
 * Declares the typed reads a schema-driven model reader offers on top of IDiffReader's raw stream
 * and untyped GetAttr. Each getter takes the DynamicAttrDesc of one attribute and returns a
 * scalar, an image, a color, a GUID, a string, a referenced model object or an enum value. Reads
 * that resolve object references or enum values also take an IErrorHandler for reporting problems.
 * The reader also exposes a GUID-to-object map that can be replaced, and a list of GUIDs that
 * could not be resolved.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using System;
using System.Collections.Generic;
using System.IO;

namespace NorroRex.Serialization.CSDBDeserialization
{
    public interface ICSDBReader : IDiffReader
    {
        bool GetBool(DynamicAttrDesc attr);
        byte[] GetImage(DynamicAttrDesc attr);
        int GetInt32(DynamicAttrDesc attr);
        /// <summary>
        /// The list getters return nothing. They hand each element to add as it is read, so the
        /// caller chooses the collection that receives the elements.
        /// </summary>
        void GetInt32List(DynamicAttrDesc attr, Action<int> add);
        float GetFloat(DynamicAttrDesc attr);
        void GetFloatList(DynamicAttrDesc attr, Action<float> add);
        double GetDouble(DynamicAttrDesc attr);
        void GetDoubleList(DynamicAttrDesc attr, Action<double> add);
        Guid GetGuid(DynamicAttrDesc attr);
        void GetGuidList(DynamicAttrDesc attr, Action<Guid> add);
        Color GetColor(DynamicAttrDesc attr);
        string GetString(DynamicAttrDesc attr);
        void GetStringList(DynamicAttrDesc attr, Action<string> add);
        T GetObject<T>(DynamicAttrDesc attr, IErrorHandler errorHandler) where T : class, IModelObject;
        void GetObjectList<T>(DynamicAttrDesc attr, Action<T> add, IErrorHandler errorHandler) where T : class, IModelObject;
        /// <summary>
        /// defaultValue is an untyped Enum that defaults to null, so callers may leave it out.
        /// </summary>
        T GetEnum<T>(DynamicAttrDesc attr, IErrorHandler errorHandler, Enum defaultValue = null) where T : struct, Enum;
        void GetEnumList<T>(DynamicAttrDesc attr, Action<T> add, IErrorHandler errorHandler, Enum defaultValue = null) where T : struct, Enum;
        /// <summary>
        /// This non-generic form takes the enum type as a runtime Type and returns a boxed Enum,
        /// for callers that do not have a type parameter.
        /// </summary>
        Enum GetEnum(DynamicAttrDesc attr, Type enumType, IErrorHandler errorHandler);
        void GetEnumList(DynamicAttrDesc attr, Type enumType, Action<Enum> add, IErrorHandler errorHandler);
        void ConsumeAttr(DynamicAttrDesc attr);
        List<Guid> NotFoundReferences { get; }
        Dictionary<Guid, IModelObject> DeserializationContext { get; set; }
        IAttrProxy GetDynamicAttr(DynamicAttrDesc attrValueType);
    }
}
