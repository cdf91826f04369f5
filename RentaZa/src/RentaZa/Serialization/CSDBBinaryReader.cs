/*
 * Decodes typed attribute values from a binary stream, choosing the primitive to read from each
 * descriptor's AttrValueType and converting when the stored type differs from the one asked for.
 * Object references arrive as 16-byte GUIDs and are resolved against DeserializationContext, so
 * referenced objects must be registered there before the attributes that point to them are read.
 * GUIDs with no entry are collected in NotFoundReferences and reported to the error handler.
 * Stored enum integers are mapped through a per-type cache built on first use, either from the
 * schema's EnumContext or from a fixed table. List readers take an Int32 count and then that many
 * single items, and ConsumeAttr skips a value without decoding it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorroRex.Constants;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.Load;
using NorroRex.MathObjects;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Util;
using RentaZa.Serialization.Desc;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Util.Other;

namespace NorroRex.Serialization
{
    internal class CSDBBinaryReader : BinaryDiffReader, ICSDBReader
    {
        /// <summary>
        /// Per enum type, maps stored integers to enum values. It is filled once, on the first
        /// GetEnum&lt;T&gt; for that type, and kept for the reader's lifetime. Because the key is
        /// the type alone, the mapping built for the first attribute read with a given T is reused
        /// for every later attribute of that T.
        /// </summary>
        private Dictionary<System.Type, Dictionary<int, Enum>> enumValCache = new Dictionary<System.Type, Dictionary<int, Enum>>();

        /// <summary>
        /// Schema enum name to (member name to stored integer). The constructor replaces this empty
        /// default with the caller's dictionary.
        /// </summary>
        private IReadOnlyDictionary<string, IReadOnlyDictionary<string, int>> EnumContext { get; } = new Dictionary<string, IReadOnlyDictionary<string, int>>();

        /// <summary>
        /// Objects already created, keyed by instance GUID; GetObject and GetObjectList look
        /// references up here.
        /// </summary>
        public Dictionary<Guid, IModelObject> DeserializationContext { get; set; } = new Dictionary<Guid, IModelObject>();

        /// <summary>
        /// Receives one entry per unresolved reference occurrence, so the same GUID can appear more
        /// than once.
        /// </summary>
        public List<Guid> NotFoundReferences { get; set; } = new List<Guid>();

        public CSDBBinaryReader(Stream stream, IReadOnlyDictionary<string, IReadOnlyDictionary<string, int>> enumContext)
            : base(stream, ElroFenFile.BinaryEncoding)
        {
            this.EnumContext = enumContext;
        }

        /// <summary>
        /// Widens stored ints and floats to double. A stored string is parsed with the invariant
        /// culture and thousands separators allowed, so "1,234.5" gives 1234.5. A string that will
        /// not parse throws ArgumentException.
        /// </summary>
        public double GetDouble(DynamicAttrDesc attr)
        {
            switch (attr.AttrValueType)
            {
                case AttrValueType.eINT:
                    return Reader.ReadInt32();
                case AttrValueType.eFLOAT:
                    return Reader.ReadSingle();
                case AttrValueType.eDOUBLE:
                    return Reader.ReadDouble();
                case AttrValueType.eSTRING:
                    var strValue = Reader.ReadString();
                    if (System.Double.TryParse(strValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out var dval))
                        return dval;
                    throw new System.ArgumentException("Could not parse double from string provided by stream: " + strValue);
                default: throw new System.NotImplementedException(attr.ToString());
            }
        }

        /// <summary>
        /// A stored int above 2^24 in magnitude may lose precision as a float, and a stored double
        /// is narrowed.
        /// </summary>
        public float GetFloat(DynamicAttrDesc attr)
        {
            switch (attr.AttrValueType)
            {
                case AttrValueType.eINT:
                    return Reader.ReadInt32();
                case AttrValueType.eFLOAT:
                    return Reader.ReadSingle();
                case AttrValueType.eDOUBLE:
                    return (float)Reader.ReadDouble();
                case AttrValueType.eSTRING:
                    var strValue = Reader.ReadString();
                    if (System.Single.TryParse(strValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out var fval))
                        return fval;
                    throw new System.ArgumentException("Could not parse float from string provided by stream: " + strValue);
                default: throw new System.NotImplementedException(attr.ToString());
            }
        }

        public Guid GetGuid(DynamicAttrDesc attr)
        {
            // Binary form: 16 bytes turned into a Guid through GuidUtil.FromBigEndianByteArray.
            if (attr.AttrValueType == AttrValueType.eGUID)
                return GuidUtil.FromBigEndianByteArray(Reader.ReadBytes(16));

            if (attr.AttrValueType == AttrValueType.eSTRING)
            {
                string strValue = Reader.ReadString();
                // An empty string stands for "no GUID" and yields Guid.Empty instead of a parse
                // failure.
                if (strValue == "")
                    return Guid.Empty;

                if (Guid.TryParse(strValue, out var guid))
                    return guid;
                throw new System.ArgumentException("Could not parse float from string provided by stream: " + strValue);
            }

            throw new NotImplementedException(attr.ToString());
        }

        public Color GetColor(DynamicAttrDesc attr)
        {
            // The colour is stored as one Int32 holding the packed ARGB value.
            if (attr.AttrValueType == AttrValueType.eARGB)
                return new Color(Reader.ReadInt32());
            throw new System.NotImplementedException(attr.ToString());
        }

        public int GetInt32(DynamicAttrDesc attr)
        {
            switch (attr.AttrValueType)
            {
                case AttrValueType.eINT:
                    return Reader.ReadInt32();
                case AttrValueType.eFLOAT:
                    // The casts truncate toward zero, so a stored 2.9 gives 2 and -2.9 gives -2.
                    return (int)Reader.ReadSingle();
                case AttrValueType.eDOUBLE:
                    return (int)Reader.ReadDouble();
                default: throw new NotImplementedException(attr.ToString());
            }
        }

        /// <summary>
        /// Returns null in three cases: an empty GUID, an unresolved GUID, or a resolved object
        /// that is not a T. Only the last two are reported to errorHandler, and only the unresolved
        /// case is added to NotFoundReferences. Callers must therefore accept null.
        /// </summary>
        public T GetObject<T>(DynamicAttrDesc attr, IErrorHandler errorHandler) where T : class, IModelObject
        {
            if (attr.AttrValueType == AttrValueType.eGUID)
            {
                var instanceGuid = GuidUtil.FromBigEndianByteArray(Reader.ReadBytes(16));
                // Guid.Empty marks a deliberately unset reference, so it returns null without any
                // error.
                if (instanceGuid != Guid.Empty)
                {
                    if (DeserializationContext.TryGetValue(instanceGuid, out var val))
                    {
                        if (val is T typedVal)
                            return typedVal;
                        else
                            errorHandler.RefObjIncorrectType<T>(attr, val.GetType(), instanceGuid);
                    }
                    else
                    {
                        NotFoundReferences.Add(instanceGuid);
                        errorHandler.RefObjNotFound<T>(attr, instanceGuid);
                    }
                }
                return null;
            }

            throw new NotImplementedException(attr.ToString());
        }

        public bool GetBool(DynamicAttrDesc attr)
        {
            // Only a stored 1 is true; 0, 2 or -1 all read as false.
            if (attr.AttrValueType == AttrValueType.eINT)
                return Reader.ReadInt32() == 1;
            throw new NotImplementedException(attr.AttrValueType.ToString());
        }

        public byte[] GetImage(DynamicAttrDesc attr)
        {
            if (attr.AttrValueType == AttrValueType.ePNG)
            {
                // Layout is an Int32 byte count followed by that many PNG bytes. A count of zero
                // or less throws. If the stream ends early, ReadBytes returns a shorter array.
                var pngLength = this.Reader.ReadInt32();
                if (pngLength > 0)
                {
                    using (var pngStream = new MemoryStream(this.Reader.ReadBytes(pngLength)))
                        return pngStream.ToArray();
                }
                else
                {
                    throw new Exception("0 Size image stream.");
                }
            }
            else
                throw new NotImplementedException(attr.AttrValueType.ToString());
        }

        /// <summary>
        /// Reads an Int32 and translates it through the cached table for T. When the value has no
        /// entry, it returns defaultValue if one was given; otherwise it reports the value and
        /// returns default(T), the zero value of T.
        /// </summary>
        public T GetEnum<T>(DynamicAttrDesc attr, IErrorHandler errorHandler, Enum defaultValue = null)
            where T : struct, Enum
        {
            if (attr.AttrValueType != AttrValueType.eINT)
                throw new NotImplementedException(attr.AttrValueType.ToString());
            var val = Reader.ReadInt32();

            if (!enumValCache.ContainsKey(typeof(T)))
            {
                // The cache entry is registered before it is filled, so a later call for T skips
                // straight to the lookup.
                enumValCache.Add(typeof(T), new Dictionary<int, System.Enum>());

                // An empty EnumType means the schema carries no names for this attribute, and the
                // fixed table in FillEnumValues is used instead.
                if (attr.EnumType == "")
                {
                    FillEnumValues(attr, enumValCache[typeof(T)]);
                }
                else
                {
                    // Each schema member name is matched to a T member by name, with EnumRemap as
                    // a fallback for names that do not match directly. Unmatched names are
                    // reported and left out of the table. An EnumType missing from EnumContext
                    // throws KeyNotFoundException, and two names with the same stored integer make
                    // Add throw.
                    foreach (var item in this.EnumContext[attr.EnumType])
                    {
                        if (Enum.TryParse(item.Key, out T enumVal))
                        {
                            enumValCache[typeof(T)].Add(item.Value, enumVal);
                        }
                        else
                        {
                            if (EnumRemap.TryParseWithRemap(item.Key, out T remappedEnumVal))
                            {
                                enumValCache[typeof(T)].Add(item.Value, remappedEnumVal);
                            }
                            else
                            {
                                errorHandler.NoCorrespondingEnumFound<T>(attr, item.Key); 
                            }                            
                        }
                    }
                }
            }

            // Example with SUPPORT_POINT_DirType and no EnumType: a stored 3 finds UserCoordSys,
            // while a stored 2 has no entry and falls to the default or the error path.
            if (enumValCache[typeof(T)].TryGetValue(val, out Enum enumValue))
            {
                return (T)enumValue;
            }
            else
            {
                if (defaultValue != null)
                {
                    return (T)defaultValue;
                }
                else
                {
                    errorHandler.NoEnumValueDefinitionInSchema<T>(attr, val);
                    return default(T);
                }
            }
        }

        /// <summary>
        /// GetEnum for an enum type known only at run time (the reflective deserializer).
        /// </summary>
        public Enum GetEnum(DynamicAttrDesc attr, Type enumType, IErrorHandler errorHandler)
        {
            // Selects the generic overload by its single type parameter and its three parameter
            // types, then calls it with a null default. Unknown values are therefore reported
            // rather than defaulted.
            var getEnum = typeof(CSDBBinaryReader).GetMethod(nameof(GetEnum), 1, new[] { typeof(DynamicAttrDesc), typeof(IErrorHandler), typeof(Enum) });
            try
            {
                return (Enum)getEnum.MakeGenericMethod(enumType).Invoke(this, new object[] { attr, errorHandler, null });
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrowing the inner exception means callers see the same exception types as
                // from the generic overload, not the reflection wrapper.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// No array-type check is made. Each element is read through the descriptor's single-item
        /// version.
        /// </summary>
        public void GetEnumList(DynamicAttrDesc attr, Type enumType, Action<Enum> add, IErrorHandler errorHandler)
        {
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
                add(GetEnum(attr.GetSingleItemVersion(), enumType, errorHandler));
        }

        /// <summary>
        /// Fixed stored-integer tables for the direction and beam-definition attributes listed
        /// here. Stored value 2 is absent from the direction tables. Any other attribute leaves the
        /// table empty, so every value read for it goes to the default or error path.
        /// </summary>
        private void FillEnumValues(DynamicAttrDesc attr, Dictionary<int, Enum> valuesDictionary)
        {
            switch (attr.AttributeName)
            {
                case AttributeName.SUPPORT_POINT_DirType:
                case AttributeName.SUPPORT_EDGE_DirType:
                case AttributeName.SUPPORT_PLATE_DirType:
                case AttributeName.NODEFORCE_DirType:
                    valuesDictionary.Add(0, eDirectionType.Global);
                    valuesDictionary.Add(1, eDirectionType.Local);
                    valuesDictionary.Add(3, eDirectionType.UserCoordSys);
                    break;
                case AttributeName.LOADTRANSSURF_BeamDefType:
                    valuesDictionary.Add(0, eBeamDefType.BySelection);
                    valuesDictionary.Add(1, eBeamDefType.ByPlane);
                    break;
                case AttributeName.MEMBERFORCE_DirType:
                    valuesDictionary.Add(0, eLoadDirectionType.Global);
                    valuesDictionary.Add(1, eLoadDirectionType.Local);
                    valuesDictionary.Add(3, eLoadDirectionType.UserCoordSys);
                    valuesDictionary.Add(4, eLoadDirectionType.Projected);
                    break;
            }
        }

        public string GetString(DynamicAttrDesc attr)
        {
            // BinaryReader.ReadString reads a 7-bit-encoded byte length followed by the encoded
            // characters.
            if (attr.AttrValueType == AttrValueType.eSTRING)
                return Reader.ReadString();
            throw new NotImplementedException(attr.ToString());
        }

        public void GetInt32List(DynamicAttrDesc attr, Action<int> add)
        {
            // Only eINTARR is accepted here. The float, double, enum and string list readers below
            // make no such check and rely on the element descriptor alone.
            if (attr.AttrValueType == AttrValueType.eINTARR)
            {
                var count = Reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    add(GetInt32(attr.GetSingleItemVersion()));
            }
            else
                throw new NotImplementedException(attr.ToString());
        }

        public void GetFloatList(DynamicAttrDesc attr, Action<float> add)
        {
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
                add(GetFloat(attr.GetSingleItemVersion()));
        }

        public void GetDoubleList(DynamicAttrDesc attr, Action<double> add)
        {
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
                add(GetDouble(attr.GetSingleItemVersion()));
        }

        public void GetEnumList<T>(DynamicAttrDesc attr, Action<T> add, IErrorHandler errorHandler, Enum defaultValue = null)
            where T : struct, Enum
        {
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
                add(GetEnum<T>(attr.GetSingleItemVersion(), errorHandler, defaultValue));
        }

        public void GetStringList(DynamicAttrDesc attr, Action<string> add)
        {
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
                add(GetString(attr.GetSingleItemVersion()));
        }

        /// <summary>
        /// Unresolved or empty references are still passed to add as null, so the list keeps the
        /// stored count and positions.
        /// </summary>
        public void GetObjectList<T>(DynamicAttrDesc attr, Action<T> add, IErrorHandler errorHandler)
            where T : class, IModelObject
        {
            if (attr.AttrValueType == AttrValueType.eGUIDARR)
            {
                int count = Reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var obj = GetObject<T>(attr.GetSingleItemVersion(), errorHandler);
                    add(obj);
                }
            }
            else
                throw new NotImplementedException(attr.ToString());
        }

        /// <summary>
        /// Advances the stream past one value by moving its position, which requires a seekable
        /// stream. The byte counts must stay in step with the readers above. For example, an
        /// eDOUBLEARR with count 3 skips 4 + 3 * 8 = 28 bytes.
        /// </summary>
        public void ConsumeAttr(DynamicAttrDesc attr)
        {
            switch (attr.AttrValueType)
            {
                case AttrValueType.eINT:
                case AttrValueType.eFLOAT:
                case AttrValueType.eARGB:
                    Reader.BaseStream.Position += 4;
                    break;
                case AttrValueType.eINTARR:
                case AttrValueType.eENUMARR:
                case AttrValueType.eFLOATARR:
                    var intArrayLength = Reader.ReadInt32();
                    Reader.BaseStream.Position += (intArrayLength) * 4;
                    break;
                case AttrValueType.eDOUBLE:
                    Reader.BaseStream.Position += 8;
                    break;
                case AttrValueType.eDOUBLEARR:
                    var doubleArrayLength = Reader.ReadInt32();
                    Reader.BaseStream.Position += (doubleArrayLength) * 8;
                    break;
                case AttrValueType.eSTRING:
                    // Strings have a variable-length prefix, so they are read and discarded
                    // instead of skipped by position.
                    Reader.ReadString();
                    break;
                case AttrValueType.eSTRINGARR:
                    int i = Reader.ReadInt32();
                    while (i > 0)
                    {
                        Reader.ReadString();
                        i--;
                    }
                    break;
                case AttrValueType.eGUID:
                    Reader.BaseStream.Position += 16;
                    break;
                case AttrValueType.eGUIDARR:
                    var arrayLen = Reader.ReadInt32();
                    Reader.BaseStream.Position += arrayLen * 16;
                    break;
                case AttrValueType.ePNG:
                    var pngLength = Reader.ReadInt32();
                    // The PNG length prefix counts bytes directly, unlike the array counts above,
                    // which count elements.
                    Reader.BaseStream.Position += pngLength;
                    break;
                default:
                    throw new NotImplementedException("AttrValueType reading not implemented in ConsumeAttr: " + attr.AttrValueType);
            }
        }

        public void GetGuidList(DynamicAttrDesc attr, Action<Guid> add)
        {
            if (attr.AttrValueType == AttrValueType.eGUIDARR)
            {
                var count = Reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    add(GetGuid(attr.GetSingleItemVersion()));
            }
            else
                throw new NotImplementedException(attr.ToString());
        }

        public IAttrProxy GetDynamicAttr(DynamicAttrDesc attrValueType)
        {
            // Delegates to the base reader's dynamic-attribute handling.
            return base.GetAttr(attrValueType);
        }
    }
}
