/*
 * Loads a packaged model in stages. UnzipElroFen strips an optional text header and pulls the
 * schema and data entries from the zip. ReadDynamicSchemaJSON turns the JSON schema into a
 * DynamicSchema, and BuildStaticSchema maps names matching the ObjectType and AttributeName enums
 * onto static descriptors. DeserializeBinaryStream then reads objects one after another from the
 * binary data, sending each to a type-specific deserializer, a deserializer registered by
 * serialization name, or a generic dynamic reader. The static _dynamicDeserializers table is
 * shared by all instances and is changed by AddDeserializationTarget and AddPropertyConverter.
 */
using RentaZa.Serialization;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.Diff;
using RentaZa.Util.SimpleJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using RentaZa.Serialization.Errors;
using System.IO;
using System.IO.Compression;

namespace NorroRex.Serialization;

public partial class DBDeSerializer
{
    /// <summary>
    /// Enums are read before object descriptors because each attribute's unit string is resolved
    /// against the enum table filled by the first loop.
    /// </summary>
    public static DynamicSchema ReadDynamicSchemaJSON(Stream stream)
    {
        #region Read JSON schema into DynamicSchema structures
        string elroFenSchemaString;
        // leaveOpen is true, so the caller's stream is not disposed; byte-order-mark detection may
        // override ElroFenFile.Encoding.
        using (StreamReader sr = new(stream, ElroFenFile.Encoding, true, 1024, true))
            elroFenSchemaString = sr.ReadToEnd();
        var elroFenJSONTokens = JSON.Parse(elroFenSchemaString);

        var JSON_schema_obj = elroFenJSONTokens[JSON_Schema_Keys.ELROFEN_Schema];
        var JSON_source_obj = elroFenJSONTokens[JSON_Schema_Keys.ELROFEN_Source];
        string changeLog = "ChangeLog is not deserialized";
        var schema = new DynamicSchema(new ElroFenVersion(
            (string)JSON_source_obj[JSON_Schema_Keys.ELROFEN_Agent],
            (int)JSON_source_obj[JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Major],
            (int)JSON_source_obj[JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Minor],
            (int)JSON_source_obj[JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Patch],
            changeLog),
            elroFenJSONTokens
        );
        var enumDescJSONList = JSON_schema_obj[JSON_Schema_Keys.EnumDescriptors].AsArray.Values;
        foreach (var enumDescJSON in enumDescJSONList)
        {
            string enumTypeName = (string)enumDescJSON[JSON_Schema_Keys.EnumTypeName];
            // Each enum maps numeric value to name; a repeated enum type name, or a repeated value
            // within one enum, makes Dictionary.Add throw.
            Dictionary<int, string> dictionary = [];
            schema.EnumTable.Add(enumTypeName, dictionary);

            foreach (var enumValueDescJSON in enumDescJSON[JSON_Schema_Keys.EnumValues].AsArray.Values)
            {
                string enumValueName = (string)enumValueDescJSON[JSON_Schema_Keys.EnumValueName];
                int enumValue = enumValueDescJSON[JSON_Schema_Keys.EnumValue].AsInt;

                dictionary.Add(enumValue, enumValueName);
            }
        }

        var objDescJSONList = JSON_schema_obj[JSON_Schema_Keys.ObjectDescriptors].AsArray.Values;
        foreach (var objDescJSON in objDescJSONList)
        {
            string objTypeName = (string)objDescJSON[JSON_Schema_Keys.ObjTypeName];
            int objTypeID = objDescJSON[JSON_Schema_Keys.ObjTypeID].AsInt;

            var attrDescArray = objDescJSON[JSON_Schema_Keys.ObjTypeAttrs].AsArray;

            var attrDescList = new List<DynamicAttrDesc>();
            foreach (var attrDescJSON in attrDescArray.Values)
            {
                string attrName = (string)attrDescJSON[JSON_Schema_Keys.AttrName];
                var attrType = GetEnumFromStrProp<AttrValueType>((string)attrDescJSON[JSON_Schema_Keys.AttrValueType]);

                string attrUnitStr = (string)attrDescJSON[JSON_Schema_Keys.AttrUnit];
                string enumTypename = "";
                // A unit string that is not a Unit name leaves attrUnit at its default and is
                // resolved as an enum instead. Example: unit "High" found only as a value of enum
                // "Level" registers "High" as an extra key sharing Level's dictionary, so later
                // attributes with unit "High" take the ContainsKey branch.
                if (!Enum.TryParse(attrUnitStr, out Unit attrUnit))
                {
                    if (schema.EnumTable.ContainsKey(attrUnitStr))
                        enumTypename = attrUnitStr;
                    else if (schema.EnumTable.SelectMany(kvPair => kvPair.Value.Values).Contains(attrUnitStr) )
                    {
                        enumTypename = attrUnitStr;
                        // Exactly one enum may contain the value name; if two enums hold it, the
                        // schema is rejected.
                        var resolvedList = schema.EnumTable.Where(kvPair => kvPair.Value.ContainsValue(attrUnitStr)).Distinct() ;
                        if (resolvedList.Count() == 1)
                        {
                            var destDiction = resolvedList.First().Value;
                            schema.EnumTable.Add(enumTypename, destDiction);
                        }
                        else
                            throw new Exception($"Some sub database enum could be found in multiple different parent enums!");
                    }
                    else                        
                        throw new ArgumentException($"Could not determine Unit enum from schema attrUnit: {attrUnitStr}");
                }

                // enumTypename stays "" when the unit parsed as a Unit; BuildStaticSchema tests
                // for "" to choose the enum form or the unit form.
                var attrDesc = new DynamicAttrDesc(attrName, attrUnit, attrType, enumTypename);

                attrDescList.Add(attrDesc);
            }


            var objDesc = new DynamicObjDesc(objTypeName, objTypeID, attrDescList);
            // Keyed by type ID, which the binary data uses to pick a descriptor; a repeated ID
            // throws.
            schema.TypeIDtoName.Add(objTypeID, objDesc);
        }
        #endregion
        return schema;
    }

    /// <summary>
    /// Type names that do not parse as ObjectType get no ObjDesc, but the DynamicSchema passed into
    /// CSDBSchema still holds them, and Deserialize falls back to it.
    /// </summary>
    public static CSDBSchema BuildStaticSchema(DynamicSchema dynamicSchema)
    {
        Dictionary<int, DynamicObjDesc> objDescs = [];
        Dictionary<int, DynamicObjDesc> dynamicTypeIDtoName = [];
        var enumTable = new Dictionary<string, IReadOnlyDictionary<string, int>>();

        foreach (var enumPair in dynamicSchema.EnumTable)
            enumTable.Add(enumPair.Key, enumPair.Value.ToDictionary(kv => kv.Value, kv => kv.Key));

        foreach (var objDescPair in dynamicSchema.TypeIDtoName)
        {

            // Matching is case-sensitive.
            if (!Enum.TryParse(objDescPair.Value.ObjType, false, out ObjectType objType))
            {
                dynamicTypeIDtoName.Add(objDescPair.Key, objDescPair.Value); // if we couldn't find the ObjectType in our static enum just use the dyanmic one
                continue;
            }
            var attrDescs = new List<DynamicAttrDesc>();
            // Schema attribute order is kept, with AttrDesc and DynamicAttrDesc entries mixed in
            // one list, since AttrDesc is usable as a DynamicAttrDesc.
            foreach (var dynAttrDesc in objDescPair.Value.AttrDescList)
            {
                if (!Enum.TryParse(dynAttrDesc.AttrName, out AttributeName attrName))
                {
                    attrDescs.Add(dynAttrDesc);
                    continue;
                }
                if (dynAttrDesc.EnumType != "")
                {
                    attrDescs.Add(new AttrDesc(attrName, dynAttrDesc.AttrValueType, dynAttrDesc.EnumType));
                    continue;
                }

                attrDescs.Add(new AttrDesc(attrName, dynAttrDesc.AttrValueType, dynAttrDesc.Unit));

            }
            objDescs.Add(objDescPair.Key, new ObjDesc(objType, attrDescs));

            
        }
        return new CSDBSchema(objDescs, enumTable, dynamicSchema.Version, dynamicSchema);
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here and throws ArgumentException for a name not in T; a
    /// non-enum T fails at runtime.
    /// </summary>
    public static T GetEnumFromStrProp<T>(string prop)
    {
        return (T)Enum.Parse(typeof(T), prop);
    }

    /// <summary>
    /// Accepts a zip with or without the ElroFen header; the remaining length is computed from the
    /// total Length, so the stream is expected to start at position 0.
    /// </summary>
    public static void UnzipElroFen(MemoryStream elroFen, out DynamicSchema dynamicSchema, out Stream dataStream)
    {
        var expHeaderLen = ElroFenFile.Encoding.GetByteCount(ElroFenFile.ElroFenHeader); 
        var hdrBuff = new byte[expHeaderLen];
        elroFen.Read(hdrBuff, 0, expHeaderLen);
        // With no header match, the position is rewound so the zip reader sees the bytes from the
        // start.
        if (ElroFenFile.Encoding.GetString(hdrBuff) != ElroFenFile.ElroFenHeader)
            elroFen.Position -= expHeaderLen;
        else
        {
            // skip over the header bits for a standard ElroFen file
            byte[] elroFenBuff = new byte[elroFen.Length - hdrBuff.Length];
            elroFen.Read(elroFenBuff, 0, (int)(elroFen.Length - hdrBuff.Length));
            elroFen = new MemoryStream(elroFenBuff);
        }

        var archive = new ZipArchive(elroFen);
        ZipArchiveEntry schemaEntry;
        // Single throws when no entry or more than one entry has this name; Name excludes folder
        // paths, so the same file in two folders also fails.
        try { schemaEntry = archive.Entries.Single(e => e.Name == ElroFenFile.SCHEMAFILE); }
        catch (Exception ex) { throw new ApplicationException($"Could not determine schema entry", ex); } 
        ZipArchiveEntry dataEntry;
        try { dataEntry = archive.Entries.Single(e => e.Name == ElroFenFile.DATAFILE); }
        catch (Exception ex) { throw new ApplicationException($"Could not determine data entry", ex); }
        dynamicSchema = ReadDynamicSchemaJSON(schemaEntry.Open());
        // The data is copied into memory and rewound so DeserializeBinaryStream can compare
        // Position with Length and start at the first object.
        dataStream = new MemoryStream();
        dataEntry.Open().CopyTo(dataStream);
        dataStream.Seek(0, SeekOrigin.Begin);
    }

    public NorroRexModel DeserializeElroFenStream(MemoryStream stream, out IErrorLog errors)
    {
        // The schema must be built before the data is read, because its descriptors drive how each
        // object is read.
        UnzipElroFen(stream, out DynamicSchema dynamicSchema, out Stream dataStream);
        CSDBSchema schema = BuildStaticSchema(dynamicSchema);
        return DeserializeBinaryStream(dataStream, schema, out errors);
    }

    public NorroRexModel DeserializeBinaryStream(Stream dataStream, CSDBSchema schema, out IErrorLog errors)
    {
        // The version is checked before any object is read.
        if (!schema.Version.CompatibleWithCurrent())
            throw new ApplicationException($"Error: the incoming data is not backwards compatible with the current version. Major version of the data: {schema.Version.Major}");

        var model = new NorroRexModel();
        // The reader's DeserializationContext maps instance guids to objects read so far; it is
        // used below to detect duplicates and late-defined references.
        CSDBBinaryReader reader = new(dataStream, schema.EnumContext);

        var newToOldObjects = new Dictionary<IModelObject, IModelObject>();
        var objDeserializerFuncs = BuildSpecificDeserializerDict(schema.DynamicSchema);

        var errHandler = new BasicErrorHandler();
        // Each Deserialize call consumes one whole object, and the loop ends when Position equals
        // Length, so the stream must support both.
        while (dataStream.Position != dataStream.Length)
        {
            ModelObject deserialized = Deserialize(reader, schema, errHandler, objDeserializerFuncs);

            // Null results are skipped and never reach the model.
            if (deserialized != null)
            {
                var deserializedT = deserialized.GetType();
                model.Add(deserialized);
                // A guid already in the context is a duplicate: the pair is recorded under the
                // first object, and the new object is still added to the model.
                if (reader.DeserializationContext.ContainsKey(deserialized.InstanceGuid))
                    newToOldObjects.Add(reader.DeserializationContext[deserialized.InstanceGuid], deserialized);
                else
                {
                    // NotFoundReferences holds guids referenced before their object appeared; such
                    // an object is reported as out of order but still registered.
                    if (reader.NotFoundReferences.Contains(deserialized.InstanceGuid))
                        errHandler.ObjectsInWrongOrder(deserialized);

                    reader.DeserializationContext.Add(deserialized.InstanceGuid, deserialized);
                }
            }
        }
        // Duplicates are reported only after the whole stream is read, with every pair attached to
        // the exception Data under "oldNewObjects".
        if (newToOldObjects.Count != 0)
            throw new InvalidDataException($"There are duplicate instance guids in the model! " +
                $"") { Data = { { "oldNewObjects", newToOldObjects } } };

        errors = errHandler;
        DeserializeHelper.UpdateLoadedPortionFolderRoots(model);

        return model;
    }

    /// <summary>
    /// Reads a leading Int32 type ID, then dispatches in this order: a specific function for a
    /// static ObjDesc, then a name-registered dynamic deserializer, then the generic
    /// DeserializeDynamicObject.
    /// </summary>
    public ModelObject Deserialize(ICSDBReader reader, CSDBSchema schema, BasicErrorHandler errorHandler, IReadOnlyDictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>> deserializerFuncs)
    {
        // This placeholder descriptor only tells the reader to read a plain int with no unit.
        AttrDesc objTypeAttrDesc = new(AttributeName.INVALID_ATTR, AttrValueType.eINT, Unit.noUnit);

        var objTypeID = reader.GetInt32(objTypeAttrDesc);
        // Static descriptors win; an ID in neither table throws KeyNotFoundException from the
        // dynamic dictionary indexer.
        var objDescObjType = schema.ObjDescs.ContainsKey(objTypeID) ? schema.ObjDescs[objTypeID] : schema.DynamicSchema.TypeIDtoName[objTypeID];
        ModelObject? obj = null;
        if (objDescObjType is ObjDesc objDesc && deserializerFuncs.TryGetValue(objDesc.ObjectType, out var pair))
            obj = pair.Value(reader, objDesc, errorHandler);
        else if (DynamicDeserializers.ContainsKey(objDescObjType.ObjType))
            obj = DynamicDeserializers[objDescObjType.ObjType](reader, objDescObjType, errorHandler);
        else
            obj = DeserializeDynamicObject(reader, schema.DynamicSchema, objDescObjType, errorHandler, reader.DeserializationContext);
        return obj;
    }

    /// <summary>
    /// Keyed by serialization name, which Deserialize matches against the schema's object type
    /// name.
    /// </summary>
    public static IReadOnlyDictionary<string, Func<ICSDBReader, DynamicObjDesc, BasicErrorHandler, ModelObject>> DynamicDeserializers
    {
        get { return _dynamicDeserializers; }
    }

    /// <summary>
    /// The return type of the method behind the converter must equal the property type exactly;
    /// e.g. an int property accepts Func&lt;string,int&gt; but rejects Func&lt;string,long&gt;.
    /// </summary>
    public static void AddPropertyConverter<T, Q, R>(string propertyName, Func<Q, R> converter)
    {
        PropertyInfo pi = typeof(T).GetProperty(propertyName);
        Type converterReturnType = converter.GetMethodInfo().ReturnType;
        if (pi.PropertyType != converterReturnType)
            throw new ApplicationException(string.Format($"The converter method return value of {converterReturnType} does not match {pi.PropertyType} for the property {propertyName} on type {typeof(T)}"));
        // The converter is stored before the rebuild below so the rebuilt deserializer finds it.
        _propertyConverters.Add(pi, converter);
        // A type registered already (the static constructor registers every loaded type) is built again to apply the converter.
        if (_dynamicDeserializers.ContainsKey(CustomSerializedNameAttribute.GetSerializationName(typeof(T))))
            _dynamicDeserializers[CustomSerializedNameAttribute.GetSerializationName(typeof(T))] = BuildDynamicDeserializerMethod(typeof(T));
    }

    /// <summary>
    /// Adds a type to deserializer and assumes the type's name is its serialization name (true if CustomSerializedName attribute is not present).
    /// </summary>
    public static void AddDeserializationTarget<T>() where T : ModelObject
    {
        AddDeserializationTarget(typeof(T));
    }

    /// <summary>
    /// A name collision throws, so two types can never share one serialization name; the
    /// deserializer is built once, at registration.
    /// </summary>
    private static void AddDeserializationTarget(Type target)
    {
        string serializedName = CustomSerializedNameAttribute.GetSerializationName(target);
        if (_dynamicDeserializers.ContainsKey(serializedName))
            throw new ApplicationException($"Error, the name {serializedName} passed in with type {target.FullName} is already used.");
        var methodBuilder = BuildDynamicDeserializerMethod(target);
        _dynamicDeserializers.Add(serializedName, methodBuilder);
    }
}
