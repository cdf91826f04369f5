using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.Serialization.Diff;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace NorroRex.Serialization
{
    public interface ICSDBReader : IDiffReader
    {
        Stream Stream { get; }
        bool GetBool(DynamicAttrDesc attr);
        byte[] GetImage(DynamicAttrDesc attr);
        int GetInt32(DynamicAttrDesc attr);
        List<int> GetInt32List(DynamicAttrDesc attr);
        float GetFloat(DynamicAttrDesc attr);
        List<float> GetFloatList(DynamicAttrDesc attr);
        double GetDouble(DynamicAttrDesc attr);
        List<double> GetDoubleList(DynamicAttrDesc attr);
        Guid GetGuid(DynamicAttrDesc attr);
        List<Guid> GetGuidList(DynamicAttrDesc attr);
        Color GetColor(DynamicAttrDesc attr);
        string GetString(DynamicAttrDesc attr);
        List<string> GetStringList(DynamicAttrDesc attr);
        T GetObject<T>(DynamicAttrDesc attr, IErrorHandler errorHandler) where T : class, ICSModelObject;
        List<T> GetObjectList<T>(DynamicAttrDesc attr, IErrorHandler errorHandler) where T : class, ICSModelObject;
        T GetEnum<T>(DynamicAttrDesc attr, IErrorHandler errorHandler, Enum defaultValue = null) where T : struct, Enum;
        List<T> GetEnumList<T>(DynamicAttrDesc attr, IErrorHandler errorHandler, Enum defaultValue = null) where T : struct, Enum;
        void ConsumeAttr(DynamicAttrDesc attr);
        Dictionary<Guid, ICSModelObject> DeserializationContext { get; set; }
        IAttrProxy GetDynamicAttr(DynamicAttrDesc attrValueType);
    }
}
