/*
 * Reads a packed model file back into model objects: an optional text header is stripped, the rest
 * is opened as a zip, and the zip is split into a JSON schema entry and a binary data entry. The
 * JSON becomes a DynamicSchema of enum tables and per-type attribute lists, which
 * BuildStaticSchema matches against the compiled ObjectType and AttributeName enums to give a
 * CSDBSchema. DeserializeBinaryStream then reads objects one after another; for each it reads a
 * type id, picks a per-type function from a table built once in the static constructor (with
 * per-schema overrides), and fills a proxy attribute by attribute in schema order. Each read
 * object is registered by guid in the reader's DeserializationContext. One BasicErrorHandler is
 * shared by the whole stream: it collects reference and enum problems and decides per object
 * whether the proxy is built or the object is dropped as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Result;

using static NorroRex.Serialization.CSDBDeSerializer;
using NorroRex.Constants;
using System.IO.Compression;

using SimpleJSON;
using System.Runtime.Remoting.Contexts;
using System.Reflection;
using NorroRex.Serialization.Diff;

namespace NorroRex.Serialization
{
    /// <summary>
    /// Holds only static members plus nested error types; the per-type functions are reached
    /// through the dispatch tables rather than called directly by the stream loop.
    /// </summary>
    public class CSDBDeSerializer
    {
        /// <summary>
        /// Builds the default dispatch table by walking every value of ObjectType, so the table has
        /// an entry for each enum member. A member with no case reaches the default branch and
        /// throws inside the type initializer, which surfaces as a TypeInitializationException on
        /// the first use of this class; adding a new ObjectType therefore needs a case here.
        /// INVALID_OBJ and DYNAMIC_OBJ get lambdas that throw only when invoked, and the dynamic
        /// one is replaced per file by BuildSpecificDeserializerDict because it needs a schema.
        /// </summary>
        static CSDBDeSerializer()
        {
            var currentDeserializerFunctions = new Dictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>>();
            foreach (ObjectType objType in Enum.GetValues(typeof(ObjectType)))
            {
                // Each case assigns a method group whose return type is a subclass of
                // CSModelObject; the conversion to this Func is accepted because delegate return
                // types are covariant for reference types.
                Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject> deserializerFunc = null;
                switch (objType)
                {
                    case ObjectType.STYLE:
                        deserializerFunc = DeserializeStyle;
                        break;
                    case ObjectType.LAYER:
                        deserializerFunc = DeserializeLayer;
                        break;
                    case ObjectType.DOC_PICTURE:
                        deserializerFunc = DeserializeDocPicture; 
                        break;
                    case ObjectType.GLOBAL:
                        deserializerFunc = DeserializeGlobalSettingsObj;
                        break;
                    case ObjectType.POINT:
                        deserializerFunc = DeserializeCSPoint;
                        break;
                    case ObjectType.LINE:
                        deserializerFunc = DeserializeCSLine;
                        break;
                    case ObjectType.CIRCLEARC:
                        deserializerFunc = DeserializeCSArc;
                        break;
                    case ObjectType.MATRIX:
                        deserializerFunc = DeserializeCSMatrix;
                        break;
                    case ObjectType.POLYGON:
                        deserializerFunc = DeserializeCSPolygon;
                        break;
                    case ObjectType.SECTION:
                        deserializerFunc = DeserializeCSSection;
                        break;
                    case ObjectType.SECTIONITEM:
                        deserializerFunc = DeserializeSectionItem;
                        break;
                    case ObjectType.SECTIONMACRO:
                        deserializerFunc = DeserializeSectionMacro;
                        break;
                    case ObjectType.SECDRAFT_SECTION:
                        deserializerFunc = DeserializeSecDraft_Section;
                        break;
                    case ObjectType.SECDRAFT_PLATE_SEGMENT:
                        deserializerFunc = DeserializeSecDraftPlateSegment;
                        break;
                    case ObjectType.SECDRAFT_INTERMEDIATE_STIFFENER:
                        deserializerFunc = DeserializeSecDraftIntermediateStiffener;
                        break; 
                    case ObjectType.SECDRAFT_EDGE_STIFFENER:
                        deserializerFunc = DeserializeSecDraftEdgeStiffener;
                        break;
                    case ObjectType.SECDRAFT_DESIGN_STIFFENER:
                        deserializerFunc = DeserializeSecDraftDesignStiffener;
                        break;
                    case ObjectType.SECDRAFT_ROLLED_CONNECTION:
                        deserializerFunc = DeserializeRolledConnection;
                        break;
                    case ObjectType.SECTIONDESIGNPARAM_STEEL:
                        deserializerFunc = DeserializeSectionDesignParam_Steel;
                        break;
                    case ObjectType.STEEL:
                        deserializerFunc = DeserializeCSSteel;
                        break;
                    case ObjectType.COATED_STEEL:
                        deserializerFunc = DeserializeCoatedSteel;
                        break;
                    case ObjectType.RELEASE:
                        deserializerFunc = DeserializeCSRelease;
                        break;
                    case ObjectType.SUPPORT:
                        deserializerFunc = DeserializeSupport;
                        break;
                    case ObjectType.SUPPORT_POINT:
                        deserializerFunc = DeserializeSupportPoint;
                        break;
                    case ObjectType.SUPPORT_EDGE:
                        deserializerFunc = DeserializeSupportEdge;
                        break;
                    case ObjectType.SUPPORT_PLATE:
                        deserializerFunc = DeserializeSupportPlate;
                        break;
                    case ObjectType.STRUCTURAL_MEMBER:
                        deserializerFunc = DeserializeCSBeam;
                        break;
                    case ObjectType.STRUCTURAL_PLATE:
                        deserializerFunc = DeserializePlate;
                        break;
                    case ObjectType.LINK:
                        deserializerFunc = DeserializeLink;
                        break;
                    case ObjectType.STRUCTURAL_RIGIDBODY:
                        deserializerFunc = DeserializeRigidBody;
                        break;
                    case ObjectType.STRUCTURAL_DIAPHRAGM:
                        deserializerFunc = DeserializeDiaphragm;
                        break;
                    case ObjectType.STRUCTURAL_GROUP:
                        deserializerFunc = DeserializeGroup;
                        break;
                    case ObjectType.LOADGROUP:
                        deserializerFunc = DeserializeLoadGroup;
                        break;
                    case ObjectType.LOADCASE:
                        deserializerFunc = DeserializeLoadCase;
                        break;
                    case ObjectType.NODEFORCE:
                        deserializerFunc = DeserializeNodeLoad;
                        break;
                    case ObjectType.MEMBERFORCE:
                        deserializerFunc = DeserializeLineLoad;
                        break;
                    case ObjectType.LOADTRANSFERSURFACE:
                        deserializerFunc = DeserializeLoadTransferSurface;
                        break;
                    case ObjectType.PLATEFORCE:
                        deserializerFunc = DeserializePlateLoad;
                        break;
                    case ObjectType.LOADCOMBINATION:
                        deserializerFunc = DeserializeLoadCombination;
                        break;
                    case ObjectType.LOADCOMB_ITEM:
                        deserializerFunc = DeserializeLoadCombItem;
                        break;
                    case ObjectType.MASSDIRECTION:
                        deserializerFunc = DeserializeMassDirection;
                        break;
                    case ObjectType.MASSGROUP:
                        deserializerFunc = DeserializeMassGroup;
                        break;
                    case ObjectType.MASSCASE:
                        deserializerFunc = DeserializeMassCase;
                        break;
                    case ObjectType.MASSCOMBINATION:
                        deserializerFunc = DeserializeMassCombination;
                        break;
                    case ObjectType.MASSCOMB_ITEM:
                        deserializerFunc = DeserializeMassCombItem;
                        break;
                    case ObjectType.HAUNCHED_MEMBER:
                        deserializerFunc = DeserializeHaunchedMember;
                        break;
                    case ObjectType.Res_Displacement:
                        deserializerFunc = DeserializeDisplacementResult;
                        break;
                    case ObjectType.Res_InternalForce:
                        deserializerFunc = DeserializeForceResult;
                        break;
                    case ObjectType.Res_LoadCombination:
                        deserializerFunc = DeserializeLoadCombResult;
                        break;
                    case ObjectType.Res_MassCombination:
                        deserializerFunc = DeserializeMassCombResult;
                        break;
                    case ObjectType.Res_Beam:
                        deserializerFunc = DeserializeBeamResult;
                        break;
                    case ObjectType.Res_PointSupport:
                        deserializerFunc = DeserializePointSupportResult;
                        break;
                    case ObjectType.Res_PointSupportLoadComb:
                        deserializerFunc = DeserializePointSupportLoadCombResult;
                        break;
                    case ObjectType.Res_PointReaction:
                        deserializerFunc = DeserializePointReaction;
                        break;
                    case ObjectType.Des_Steel:
                        deserializerFunc = DeserializeDesignSteel;
                        break;
                    case ObjectType.INVALID_OBJ:
                        // Kept as a throwing entry rather than left out, so a lookup for
                        // INVALID_OBJ still finds a function and fails with a clear message only
                        // if something actually tries to read one.
                        deserializerFunc = (r, o, eh) => throw new System.ApplicationException("You can not deserialize an invalid object!");
                        break;
                    case ObjectType.DYNAMIC_OBJ:
                        deserializerFunc = (r, o, eh) => throw new System.ApplicationException("There is no default deserializer for dynamic objects!");
                        break;
                    default:
                        throw new System.ApplicationException("Not all object types have a specified default deserializer defined! Problematic type: " + objType.ToString());
                }
                // Pairs the function with a Type taken from the delegate's generic type arguments;
                // Deserialize only invokes the Value of each pair. Add would throw if two
                // ObjectType names shared one numeric value, because GetValues then yields that
                // value twice.
                currentDeserializerFunctions.Add(objType,new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>(deserializerFunc.GetType().GetTypeInfo().GenericTypeArguments[2],deserializerFunc));
            }
            // Assigned once after the loop finishes, so the property never exposes a partly filled
            // table.
            CurrentDeserializerFunctions = currentDeserializerFunctions;
        }

        /// <summary>
        /// Shared read-only default table; per-file changes are made on a copy through
        /// BuildSpecificDeserializerDict so this one stays the same for every caller.
        /// </summary>
        public static IReadOnlyDictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>> CurrentDeserializerFunctions { get; }

        /// <summary>
        /// Returns a per-schema copy of the default table with two overrides, leaving
        /// CurrentDeserializerFunctions unchanged so files with different schemas can be read one
        /// after another. For a schema whose major version is below 3, LINK is read by
        /// DeserializeLinkPre_2_4_0, which takes the link type as a raw Int32; for example major 2
        /// uses that function and major 3 keeps DeserializeLink. DYNAMIC_OBJ is replaced in every
        /// copy by a closure over this schema, replacing the throwing default.
        /// </summary>
        public static IReadOnlyDictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>> BuildSpecificDeserializerDict(DynamicSchema schema)
        {
            var dict = CurrentDeserializerFunctions.ToDictionary(kv => kv.Key, kv => kv.Value);
            if (schema.Version.Major < 3)
            {
                dict[ObjectType.LINK] = new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>(typeof(Link), DeserializeLinkPre_2_4_0);
            }

            // The lambda captures the schema and reads the context from the reader at call time,
            // so a dynamic object sees the objects registered earlier in the same stream.
            dict[ObjectType.DYNAMIC_OBJ] = new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>(typeof(ObjProxy), (r, o, eH) => DeserializeDynamicObject(r, schema, o, eH, r.DeserializationContext));

            return dict;
        }
        /// <summary>
        /// Parses the JSON schema entry into a DynamicSchema. The source block supplies the agent
        /// and major, minor and patch numbers; enum descriptors fill EnumTable with int-to-name
        /// maps; object descriptors fill TypeIDtoName with each type's attributes in listed order.
        /// Enums are processed first because an attribute's unit string may name an enum or one of
        /// its values. A duplicate enum name, a duplicate integer within one enum, or a duplicate
        /// type id makes Dictionary.Add throw and aborts the schema read.
        /// </summary>
        public static DynamicSchema ReadDynamicSchemaJSON(Stream stream)
        {
            // Read the json data in
            var text = new StreamReader(stream, ElroFenFile.Encoding, true, 1024, true).ReadToEnd();
            // The text comes from a StreamReader opened with leaveOpen true, so the caller's
            // stream stays usable; a byte-order mark, if present, takes precedence over
            // ElroFenFile.Encoding.
            var jsonData = JSON.Parse(text);

            var jsonSchema = jsonData[JSON_Schema_Keys.ELROFEN_Schema];
            var jsonSource = jsonData[JSON_Schema_Keys.ELROFEN_Source];
            // The change log is not read from the file; a fixed placeholder string fills that
            // argument of the version.
            var sourceVersion = new ElroFenVersion(jsonSource[JSON_Schema_Keys.ELROFEN_Agent], jsonSource[JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Major].AsInt, jsonSource[JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Minor].AsInt, jsonSource[JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Patch].AsInt, "ChangeLog is not deserialized");

            var dSchema = new DynamicSchema(sourceVersion,jsonData);
            foreach (JSONNode jsonEnum in jsonSchema[JSON_Schema_Keys.EnumDescriptors].AsArray.Values)
            {
                var enumName = jsonEnum[JSON_Schema_Keys.EnumTypeName];
                var enumDict = new Dictionary<int, string>();
                // The map is registered before it is filled, so EnumTable holds this same
                // dictionary instance and sees the values added in the loop below.
                dSchema.EnumTable.Add(enumName, enumDict);

                foreach (JSONNode jsonVal in jsonEnum[JSON_Schema_Keys.EnumValues].AsArray.Values)
                {
                    var enumValueName = jsonVal[JSON_Schema_Keys.EnumValueName];
                    var enumValue = jsonVal[JSON_Schema_Keys.EnumValue].AsInt;
                    // Keyed by the integer, so two names for one integer make Add throw, while one
                    // name used for two integers is accepted here and only rejected later when
                    // BuildStaticSchema inverts the map.
                    enumDict.Add(enumValue, enumValueName);
                }
            }

            foreach (JSONNode jsonObj in jsonSchema[JSON_Schema_Keys.ObjectDescriptors].AsArray.Values)
            {
                var objTypeName = jsonObj[JSON_Schema_Keys.ObjTypeName];
                var objType = jsonObj[JSON_Schema_Keys.ObjTypeID].AsInt;
                // Attributes are kept in the order the JSON lists them; the per-type functions
                // read the binary values in exactly this order, so the order here must match the
                // order they were written.
                JSONArray jsonAttrList = jsonObj[JSON_Schema_Keys.ObjTypeAttrs].AsArray;
                var attrDescList = new List<DynamicAttrDesc>();
                foreach (JSONNode jsonAttr in jsonAttrList.Values)
                {
                    var attrName = jsonAttr[JSON_Schema_Keys.AttrName];
                    // Enum.Parse is case-sensitive and throws for a value-type name it does not
                    // know, which aborts the whole schema read rather than just this attribute.
                    var attrType = GetEnumFromStrProp<AttrValueType>(jsonAttr[JSON_Schema_Keys.AttrValueType]);
                    string attrUnitStr = jsonAttr[JSON_Schema_Keys.AttrUnit];
                    var enumName = "";
                    Unit unit;
                    // The unit string is first tried as a Unit name; Enum.TryParse also accepts
                    // numeric text. When parsing fails, unit is left at default(Unit) and the
                    // attribute is treated as enum-typed through one of the two branches below.
                    if (!Enum.TryParse(attrUnitStr, out unit))
                    {
                        // First case: the unit string is itself the name of an enum already in
                        // EnumTable, so it becomes the attribute's enum name directly.
                        if (dSchema.EnumTable.ContainsKey(attrUnitStr))
                        {
                            enumName = attrUnitStr;
                        }
                        else if (dSchema.EnumTable.SelectMany(kvPair => kvPair.Value.Values).Contains(attrUnitStr))
                        {
                            // Second case: the string is a value name inside some enum. That
                            // parent enum's map is registered again under this string, sharing the
                            // same dictionary, so a later attribute with the same string takes the
                            // first case instead of adding it twice. For example, a string found
                            // as a value in exactly one enum aliases that enum; found in two
                            // different enums, the exception below is thrown.
                            enumName = attrUnitStr;
                            // Distinct compares the key-value pairs with default equality, so each
                            // parent enum entry counts once in the Count check.
                            var kvPair_2 = dSchema.EnumTable.Where(kvPair => kvPair.Value.ContainsValue(attrUnitStr)).Distinct();
                            if (kvPair_2.Count() == 1)
                            {
                                dSchema.EnumTable.Add(enumName, kvPair_2.First().Value);
                            }
                            else
                            {
                                throw new System.Exception("Some sub database enum could be found in multiple different parent enums!");
                            }
                        }
                        else
                        {
                            // Neither a Unit name nor an enum name nor an enum value: the schema
                            // is rejected with an ArgumentException.
                            throw new System.ArgumentException("Could not determine Unit enum from schema attrUnit: " + unit);
                        }
                    }
                    // enumName stays empty for Unit-typed attributes; BuildStaticSchema uses that
                    // empty string to choose between the unit and enum forms of AttrDesc.
                    attrDescList.Add(new DynamicAttrDesc(attrName, unit, attrType, enumName));
                }
                var objDec = new DynamicObjDesc(objTypeName, attrDescList);
                // Keyed by the numeric type id that precedes each object in the binary data, which
                // Deserialize reads first to find this description.
                dSchema.TypeIDtoName.Add(objType, objDec);
            }

            return dSchema;
        }

        /// <summary>
        /// Matches a DynamicSchema against the compiled enums. Enum maps are inverted to
        /// name-to-int, which throws if one enum lists the same name for two integers. Each object
        /// type whose name parses as ObjectType, ignoring case, becomes an ObjDesc keyed by its
        /// type id; its attributes keep schema order, with names that parse as AttributeName turned
        /// into AttrDesc entries and the rest kept as the plain DynamicAttrDesc. Types whose names
        /// do not parse are left out of the ObjDesc map, so Deserialize finds them only through
        /// DynamicSchema.TypeIDtoName.
        /// </summary>
        public static CSDBSchema BuildStaticSchema(DynamicSchema dynamicSchema)
        {
            var objDescs = new Dictionary<int,ObjDesc>();
            var unknownObjDescs = new Dictionary<int, DynamicObjDesc>();

            var enumTable = new Dictionary<string, IReadOnlyDictionary<string, int>>();
            foreach (var kvPair in dynamicSchema.EnumTable)
            {
                // Inverting lets enum values be looked up by name; for example a map {3: "A", 4:
                // "B"} becomes {"A": 3, "B": 4}.
                enumTable.Add(kvPair.Key, kvPair.Value.ToDictionary(kv => kv.Value, kv => kv.Key));
            }

            foreach (var kvPair in dynamicSchema.TypeIDtoName)
            {
                //If it is not a known ObjectType add it's description to the unknown objects, and continue.
                ObjectType type;
                if (!Enum.TryParse<ObjectType>(kvPair.Value.ObjType, true, out type))
                {
                    unknownObjDescs.Add(kvPair.Key, kvPair.Value);
                    continue;
                }

                //If it is an object type do a simmilar check for every attribute name
                var knownAttrs = new List<DynamicAttrDesc>();
                foreach (var dynAttrDesc in kvPair.Value.AttrDescList)
                {
                    AttributeName attrName;
                    // Attribute names are parsed case-sensitively, unlike the type name above, so
                    // a name differing only in case is kept as a dynamic attribute.
                    if (!Enum.TryParse<AttributeName>(dynAttrDesc.AttrName, out attrName))
                    {
                        // An unrecognised attribute is still added at its place in the list, so
                        // the per-type function reads its value through the default branch and the
                        // reader stays in step with the stream.
                        knownAttrs.Add(dynAttrDesc);
                        continue;
                    }
                    // A non-empty EnumType came from one of the enum branches in
                    // ReadDynamicSchemaJSON, so the enum name is carried instead of a unit.
                    if(dynAttrDesc.EnumType != "")
                    {
                        knownAttrs.Add(new AttrDesc(attrName, dynAttrDesc.AttrValueType, dynAttrDesc.EnumType));
                    }
                    else
                    {
                        knownAttrs.Add(new AttrDesc(attrName, dynAttrDesc.AttrValueType, dynAttrDesc.Unit));
                    }
                }

                // Keys come from TypeIDtoName, so they are already unique and this Add does not
                // collide.
                objDescs.Add(kvPair.Key,new ObjDesc(type, knownAttrs));
            }

            return new CSDBSchema(objDescs,enumTable,dynamicSchema.Version,dynamicSchema);
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException for an unknown name and ArgumentNullException for
        /// null; T must be an enum type or the call throws as well.
        /// </summary>
        public static T GetEnumFromStrProp<T>(string prop)
        {
            return (T)Enum.Parse(typeof(T), prop);
        }
        /// <summary>
        /// The two-stage schema path: JSON into a DynamicSchema first, then matching against the
        /// compiled enums.
        /// </summary>
        public static CSDBSchema ReadSchema(Stream stream)
        {
            return BuildStaticSchema(ReadDynamicSchemaJSON(stream));
        }
        /// <summary>
        /// Opens a packed file: an optional text header is stripped, then the rest is read as a zip
        /// that must hold exactly one schema entry and one data entry, matched by entry name. The
        /// header length is the byte count of ElroFenFile.ElroFenHeader in ElroFenFile.Encoding;
        /// for example a 1000-byte stream with a 16-byte header yields a 984-byte copy. The copy
        /// size is taken from Length, which assumes the stream is at position 0 on entry. The data
        /// entry is copied fully into memory and rewound.
        /// </summary>
        public static void UnzipElroFen(MemoryStream elroFen, out CSDBSchema schema, out Stream dataStream)
        {
            var elroFenHeader = ElroFenFile.Encoding.GetByteCount(ElroFenFile.ElroFenHeader);
            var header = new byte[elroFenHeader];
            elroFen.Read(header, 0, elroFenHeader);
            // A matching header means the zip data begins after it, so the remaining bytes are
            // copied into a fresh stream whose position 0 is the start of the zip.
            if (ElroFenFile.Encoding.GetString(header) == ElroFenFile.ElroFenHeader)
            {
                var data = new byte[elroFen.Length - header.Length];
                elroFen.Read(data, 0, (int)(elroFen.Length - header.Length));
                elroFen = new MemoryStream(data);
            }
            else
            {
                // No header: rewind by the bytes just read so the zip reader starts where the
                // stream began.
                elroFen.Position -= elroFenHeader;
            }

            // Opened in the default read mode over whichever stream was chosen above.
            var archive = new ZipArchive(elroFen);
            ZipArchiveEntry schemaEntry;
            try
            {
                // Single throws when no entry has that name or more than one does; both cases are
                // wrapped so the caller sees which entry could not be determined.
                schemaEntry = archive.Entries.Single(e => e.Name == ElroFenFile.SCHEMAFILE);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not determine schema entry",ex);
            }
            ZipArchiveEntry dataEntry;
            try
            {
                // Same rule as the schema entry: exactly one entry with the data file name must
                // exist.
                dataEntry = archive.Entries.Single(e => e.Name == ElroFenFile.DATAFILE);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not determine data entry",ex);
            }

            schema = ReadSchema(schemaEntry.Open());
            dataStream = new MemoryStream();
            // Copied into a MemoryStream because the read loop compares Position with Length,
            // which a compressed zip entry stream does not support; the rewind is needed because
            // CopyTo leaves the position at the end.
            dataEntry.Open().CopyTo(dataStream);
            dataStream.Position = 0;
        }

        /// <summary>
        /// Entry point for a packed file: unzip it, then read the data with the file's own schema.
        /// Problems that do not stop reading come back through errors; fatal ones are thrown.
        /// </summary>
        public static IDictionary<Type,List<CSModelObject>> DeserializeElroFenStream(MemoryStream stream, out IErrorLog errors)
        {
            Stream dataStream;
            CSDBSchema schema;
            UnzipElroFen(stream, out schema, out dataStream);

            return DeserializeBinaryStream(dataStream, schema, out errors);
        }

        /// <summary>
        /// Reads objects until the stream is exhausted and groups them by runtime type. The loop
        /// ends cleanly only if each Deserialize call consumes exactly one object's bytes; a short
        /// or long read puts the next type id in the wrong place. Objects that come back null
        /// (TryDeserializing returns null for objects it rejects) are left out of the result, but
        /// their errors stay in the log. If two objects share an InstanceGuid, reading continues to
        /// the end and then an InvalidDataException carries the earlier and later objects in its
        /// Data under "oldNewObjects".
        /// </summary>
        public static IDictionary<Type, List<CSModelObject>> DeserializeBinaryStream(Stream dataStream, CSDBSchema schema, out IErrorLog errors)
        {
            // Checked before anything is read; an incompatible schema throws with the data's major
            // version in the message and nothing is returned.
            if (schema.Version.CompatibleWithCurrent())
            {
                var returnval = new Dictionary<Type, List<CSModelObject>>();
                // The reader is given the schema's EnumContext, which it carries for reading
                // enum-typed attributes.
                var reader = new CSDBBinaryReader(dataStream, schema.EnumContext);
                var oldNewObjects = new Dictionary<ICSModelObject, ICSModelObject>();

                // Built per call from this schema, so the LINK override and the schema-bound
                // dynamic reader apply only to this file.
                var specificDeserializerDict = BuildSpecificDeserializerDict(schema.DynamicSchema);
                // One handler for the whole stream: every per-object SpecificErrorHandler wraps
                // it, and it is returned as the error log.
                var eH = new BasicErrorHandler();
                // Each pass must consume one whole object, so Position lands exactly on Length
                // after the last object.
                while (dataStream.Position != dataStream.Length)
                {
                    var csObj = Deserialize(reader, schema, eH, specificDeserializerDict);
                    // A null result is neither returned nor registered in the context.
                    if (csObj != null)
                    {
                        // Grouped by runtime type, so ObjProxy objects produced for types without
                        // a compiled deserializer form their own group.
                        var type = csObj.GetType();
                        if (!returnval.ContainsKey(type))
                            returnval.Add(type, new List<CSModelObject>());
                        returnval[type].Add((CSModelObject)csObj);
                        // The first object with a guid keeps the context slot; a later one with
                        // the same guid is recorded in oldNewObjects keyed by the earlier object
                        // instead of replacing it.
                        if (reader.DeserializationContext.ContainsKey(csObj.InstanceGuid))
                            oldNewObjects.Add(reader.DeserializationContext[csObj.InstanceGuid], csObj);
                        else
                            reader.DeserializationContext.Add(csObj.InstanceGuid, csObj);
                    }
                }

                // Thrown only after the whole stream is read, so all duplicates are collected into
                // one exception rather than stopping at the first.
                if (oldNewObjects.Count != 0)
                {
                    throw new InvalidDataException("There are duplicate instance guids in the model! ")
                    {
                        Data =
                            {
                                ["oldNewObjects"] = oldNewObjects
                            }
                    };
                }

                // errors is assigned only on this success path; when the method throws, the caller
                // receives no error log.
                errors = eH;
                return returnval;
            }

            throw new ApplicationException("Error: the incoming data is not backwards compatible with the current version. Major version of the data: " + schema.Version.Major);
        }

        /// <summary>
        /// Reads one object: a leading Int32 type id, then the attributes described for that id.
        /// The id is looked up first among the known ObjDescs and then in the raw TypeIDtoName, so
        /// an id in neither throws KeyNotFoundException. A known descriptor uses the function
        /// registered for its ObjectType; an unknown type, or a known type missing from the given
        /// dictionary, is read as an ObjProxy. Dictionaries from BuildSpecificDeserializerDict
        /// contain every ObjectType, so that second fallback applies only to smaller dictionaries
        /// passed by other callers.
        /// </summary>
        public static CSModelObject Deserialize(ICSDBReader reader, CSDBSchema schema, BasicErrorHandler errorHandler, IReadOnlyDictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>>> deserializerFuncs)
        {

            // A descriptor that exists only to read the type id: INVALID_ATTR with eINT and no
            // unit tells the reader to take a plain Int32, since the id is not itself a schema
            // attribute.
            var objIDAttr = new AttrDesc(AttributeName.INVALID_ATTR, AttrValueType.eINT, Unit.noUnit);

            var id = reader.GetInt32(objIDAttr);
            // ObjDesc is a DynamicObjDesc, so both branches yield a DynamicObjDesc; the as-cast
            // below recovers which kind it was.
            var objDesc = (schema.ObjDescs.ContainsKey(id)) ? (DynamicObjDesc)schema.ObjDescs[id] : schema.DynamicSchema.TypeIDtoName[id];

            CSModelObject deserializedObj = null;
            ObjDesc knownObjDesc;
            if ((knownObjDesc = objDesc as ObjDesc) != null)
            {
                KeyValuePair<Type,Func<ICSDBReader, ObjDesc, BasicErrorHandler, CSModelObject>> funcPair;
                if (deserializerFuncs.TryGetValue(knownObjDesc.ObjectType, out funcPair))
                {
                    // Only the Value of the pair is called; the result is null when the error
                    // handler rejects the object.
                    deserializedObj = funcPair.Value(reader, knownObjDesc, errorHandler);
                }
                else
                {
                    deserializedObj = DeserializeDynamicObject(reader, schema.DynamicSchema, objDesc, errorHandler, reader.DeserializationContext);
                }
            }
            else
            {
                deserializedObj = DeserializeDynamicObject(reader, schema.DynamicSchema, objDesc, errorHandler, reader.DeserializationContext);
            }

            return deserializedObj;
        }

        /// <summary>
        /// Builds an ObjProxy from the schema's raw description and the reader, sharing the context
        /// map so the proxy can see objects read earlier in the stream.
        /// </summary>
        private static ObjProxy DeserializeDynamicObject(ICSDBReader reader, DynamicSchema schema, DynamicObjDesc objDesc, BasicErrorHandler errorHandler, Dictionary<Guid, ICSModelObject> context)
        {
            return ObjProxy.InitFromReader(schema, objDesc, reader, context);
        }

        /// <summary>
        /// Fallback for each attribute a per-type function does not handle itself. ObjectGuid and
        /// InstanceGuid both set InstanceGuid, so if a descriptor lists both, the one later in
        /// schema order wins. OwnerGuid is kept separately. Anything else is read as a dynamic
        /// value and stored under its schema name in DynamicAttrs; storing rather than skipping
        /// keeps the reader aligned with the stream and keeps the value on the object.
        /// </summary>
        private static void DeserializeCommonAttribs<T>(ICSDBReader reader, CSModelObject.CSModelObjectProxy<T> proxy, DynamicAttrDesc attr) where T : CSModelObject
        {
            switch (attr.AttributeName)
            {
                case AttributeName.ObjectGuid:
                case AttributeName.InstanceGuid:
                    proxy.InstanceGuid = reader.GetGuid(attr);
                    break;
                case AttributeName.OwnerGuid:
                    proxy.OwnerGuid = reader.GetGuid(attr);
                    break;
                default:
                    proxy.DynamicAttrs.Add(attr.AttrName, reader.GetDynamicAttr(attr));
                    break;
            }
        }

        /// <summary>
        /// Layered variant: LayerID is read as an object reference into proxy.Layer, with the given
        /// handler used for lookup problems; every other attribute goes to
        /// DeserializeCommonAttribs. Only the point, line, arc, polygon and link functions route
        /// through here; for the other types a LayerID, if their schema lists one, ends up in
        /// DynamicAttrs.
        /// </summary>
        private static void DeserializeLayeredCommonAttribs<T>(ICSDBReader reader, CSModelObject.CSModelObjectLayeredProxy<T> proxy, DynamicAttrDesc attr, IErrorHandler errorHandler) where T : CSModelObjectLayered
        {
            if (attr.AttributeName == AttributeName.LayerID)
            {
                proxy.Layer = reader.GetObject<CSModelObject>(attr, errorHandler);
                return;
            }
            DeserializeCommonAttribs<T>(reader, proxy, attr);
        }

        /// <summary>
        /// Fills a Style proxy from the descriptor's attribute list in order, then lets the proxy
        /// build the Style. This is the pattern the per-type functions below share: one
        /// SpecificErrorHandler bound to this proxy and descriptor, a switch on the attribute name,
        /// and a default branch into the common attributes. ForObj and ByAttrib are read as values
        /// of ObjectType and AttributeName themselves, with null passed as GetEnum's third
        /// argument.
        /// </summary>
        public static Style DeserializeStyle(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Style.DeserializationProxy();
            // Binding proxy and descriptor here means each reference or enum problem found while
            // reading this object is logged with them attached, and the shared handler can judge
            // the object as a whole.
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.STYLE_Diffuse:
                        proxy.Color = reader.GetColor(attr);
                        break;
                    case AttributeName.STYLE_LineType:
                        proxy.LineType = reader.GetInt32(attr);
                        break;
                    case AttributeName.STYLE_LineWidth:
                        proxy.LineWidth = reader.GetFloat(attr);
                        break;
                    case AttributeName.STYLE_Transparency:
                        proxy.Transparency = reader.GetFloat(attr);
                        break;
                    case AttributeName.STYLE_ForObj:
                        proxy.ForObjType = reader.GetEnum<ObjectType>(attr, eH, null);
                        break;
                    case AttributeName.STYLE_ByAttrib:
                        proxy.ByAttrib = reader.GetEnum<AttributeName>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<Style>(reader, proxy, attr);
                        break;
                }
            }
            // Given the same per-object handler, so building is judged against the errors logged
            // while this object's attributes were read.
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a layer's name, visibility, lock and type-style flags. The style is a reference to
        /// a Style object rather than inline values; eH is passed so a failed lookup is logged
        /// against this layer.
        /// </summary>
        public static Layer DeserializeLayer(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Layer.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LAYER_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LAYER_Visible:
                        proxy.Visible = reader.GetBool(attr);
                        break;
                    case AttributeName.LAYER_Locked:
                        proxy.Locked = reader.GetBool(attr);
                        break;
                    case AttributeName.LAYER_UseTypeStyle:
                        proxy.UseTypeStyle = reader.GetBool(attr);
                        break;
                    case AttributeName.StyleID:
                        proxy.Style = reader.GetObject<Style>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<Layer>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a picture's name, pixel and millimetre sizes, and image data. The millimetre sizes
        /// are read with GetInt32 like the pixel sizes, so they hold whole numbers only.
        /// </summary>
        public static DocPicture DeserializeDocPicture(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new DocPicture.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.DOC_PICTURE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.DOC_PICTURE_WidthPix:
                        proxy.WidthPixels = reader.GetInt32(attr);
                        break;
                    case AttributeName.DOC_PICTURE_WidthMM:
                        proxy.WidthMM = reader.GetInt32(attr);
                        break;
                    case AttributeName.DOC_PICTURE_HeightPix:
                        proxy.HeightPixels = reader.GetInt32(attr);
                        break;
                    case AttributeName.DOC_PICTURE_HeightMM:
                        proxy.HeightMM = reader.GetInt32(attr);
                        break;
                    case AttributeName.DOC_PICTURE_Data:
                        proxy.Image = reader.GetImage(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<DocPicture>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Uses an if rather than a switch because only the self-weight load case is special; it is
        /// a LoadCase reference, and every other attribute, including the guids, goes to the common
        /// handler.
        /// </summary>
        public static GlobalSettingsObject DeserializeGlobalSettingsObj(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new GlobalSettingsObject.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                if (attr.AttributeName == AttributeName.GLOBAL_SelfWeightCaseID)
                {
                    proxy.SelfWeightCase = reader.GetObject<LoadCase>(attr, eH);
                }
                else
                {
                    DeserializeCommonAttribs<GlobalSettingsObject>(reader, proxy, attr);
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads three doubles for the coordinates; as a layered object its LayerID becomes a layer
        /// reference rather than a dynamic value.
        /// </summary>
        public static CSPoint3d DeserializeCSPoint(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new CSPoint3d.CSPoint3dProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.POINT_X:
                        proxy.X = reader.GetDouble(attr);
                        break;
                    case AttributeName.POINT_Y:
                        proxy.Y = reader.GetDouble(attr);
                        break;
                    case AttributeName.POINT_Z:
                        proxy.Z = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs<CSPoint3d>(reader, proxy, attr, eH);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads twelve doubles into the plane proxy, each MATRIX_ attribute into the field with
        /// the same letters, from MATRIX_XX into Xx through MATRIX_OZ into Oz. Not layered, so a
        /// LayerID attribute, if listed, lands in DynamicAttrs.
        /// </summary>
        public static CSPlane DeserializeCSMatrix(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new CSPlane.CSMatrixProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.MATRIX_XX:
                        proxy.Xx = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_XY:
                        proxy.Xy = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_XZ:
                        proxy.Xz = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_YX:
                        proxy.Yx = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_YY:
                        proxy.Yy = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_YZ:
                        proxy.Yz = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_ZX:
                        proxy.Zx = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_ZY:
                        proxy.Zy = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_ZZ:
                        proxy.Zz = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_OX:
                        proxy.Ox = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_OY:
                        proxy.Oy = reader.GetDouble(attr);
                        break;
                    case AttributeName.MATRIX_OZ:
                        proxy.Oz = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<CSPlane>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Start and end are references to CSPoint3d objects rather than inline coordinates, and
        /// the coordinate system is a CSPlane reference; a line therefore relies on those objects
        /// being present in the same stream.
        /// </summary>
        public static CSLine DeserializeCSLine(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new CSLine.CSLineProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LINE_A:
                        proxy.Start = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.LINE_B:
                        proxy.End = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.LINE_MatrixID:
                        proxy.CSCoordinateSystem = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs<CSLine>(reader, proxy, attr, eH);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Like a line with a third point reference: CIRCLEARC_C is stored as Origo, the plane as
        /// LocalCoordsys, and Clockwise as a bool.
        /// </summary>
        public static CSArc DeserializeCSArc(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new CSArc.CSArcProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.CIRCLEARC_A:
                        proxy.Start = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.CIRCLEARC_B:
                        proxy.End = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.CIRCLEARC_C:
                        proxy.Origo = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.CIRCLEARC_MatrixID:
                        proxy.LocalCoordsys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.CIRCLEARC_Clockwise:
                        proxy.Clockwise = reader.GetBool(attr);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs<CSArc>(reader, proxy, attr, eH);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// POLYGON_Type is cast straight from Int32 without a range check, so any integer is stored
        /// as a POLYGON_type; SUPPORT_Type, by contrast, goes through SafeDeserializeEnumFromInt.
        /// Edges are read as a list of CSModelObjectEdge references and holes as a list of
        /// CSPolygon references.
        /// </summary>
        public static CSPolygon DeserializeCSPolygon(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new CSPolygon.CSPolygonProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.POLYGON_Type:
                        proxy.Polygon_Type = (POLYGON_type)reader.GetInt32(attr);
                        break;
                    case AttributeName.POLYGON_MatrixID:
                        proxy.LocalCoordSys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.POLYGON_LinesID:
                        proxy.Edges = reader.GetObjectList<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.POLYGON_HolesID:
                        proxy.Holes = reader.GetObjectList<CSPolygon>(attr, eH);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs<CSPolygon>(reader, proxy, attr, eH);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a steel material's name, elastic and thermal constants and strength values as
        /// doubles. Two schema names differ from the proxy names: STEEL_Gravity is stored as
        /// Density and STEEL_ThermalFi as ThermalFire.
        /// </summary>
        public static Steel DeserializeCSSteel(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Steel.CSSteelProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.STEEL_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.STEEL_Elasticity:
                        proxy.Elasticity = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Poisson:
                        proxy.Poisson = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Thermal:
                        proxy.Thermal = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_ThermalFi:
                        proxy.ThermalFire = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Gravity:
                        proxy.Density = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Fy1:
                        proxy.Fy1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Fy2:
                        proxy.Fy2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Fu1:
                        proxy.Fu1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Fu2:
                        proxy.Fu2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_ThicknessY:
                        proxy.ThicknessY = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_ThicknessU:
                        proxy.ThicknessU = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Sigma:
                        proxy.Sigma = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Tau:
                        proxy.Tau = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_Ry:
                        proxy.Ry = reader.GetDouble(attr);
                        break;
                    case AttributeName.STEEL_ExportName:
                        proxy.ExportName = reader.GetString(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<Steel>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Same shape as DeserializeCSSteel for a coated grade: COATED_STEEL_Gravity goes to
        /// Density, COATED_STEEL_ThermalFi to ThermalFire, and Fyb, Fu and CoatingThickness replace
        /// the plain steel strength set.
        /// </summary>
        public static CoatedSteel DeserializeCoatedSteel(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new CoatedSteel.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.COATED_STEEL_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.COATED_STEEL_Elasticity:
                        proxy.Elasticity = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_Poisson:
                        proxy.Poisson = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_Thermal:
                        proxy.Thermal = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_ThermalFi:
                        proxy.ThermalFire = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_Gravity:
                        proxy.Density = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_Fyb:
                        proxy.Fyb = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_Fu:
                        proxy.Fu = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_CoatingThickness:
                        proxy.CoatingThickness = reader.GetDouble(attr);
                        break;
                    case AttributeName.COATED_STEEL_ExportName:
                        proxy.ExportName = reader.GetString(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<CoatedSteel>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a section's name, group, type, text fields and export name. The two material
        /// attributes feed one Material: the first non-null reference is kept, a later one that is
        /// the same object changes nothing, and a different object throws NotImplementedException.
        /// That exception is not routed through eH, so it leaves Deserialize and
        /// DeserializeBinaryStream and stops the whole read.
        /// </summary>
        public static Section DeserializeCSSection(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Section.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECTION_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_GroupName:
                        proxy.GroupName = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_Type:
                        proxy.SecType = reader.GetEnum<SectionType>(attr, eH, null);
                        break;
                    case AttributeName.SECTION_SubType:
                        proxy.SubType = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_Desc:
                        proxy.Desc = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_Comment:
                        proxy.Comment = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_Origin:
                        proxy.Origin = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_Parameters:
                        proxy.Parameters = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_ExportName:
                        proxy.ExportName = reader.GetString(attr);
                        break;
                    case AttributeName.SECTION_MaterialID_For_Create:
                    case AttributeName.SECTION_MaterialID_For_Property:
                        var material = reader.GetObject<ISteel>(attr, eH);
                        // A null reference is ignored, so a section listing only one of the two
                        // material attributes, or one that did not resolve, still gets the other's
                        // material.
                        if (material != null)
                        {
                            if (proxy.Material == null)
                            {
                                proxy.Material = material;
                            }
                            else if (proxy.Material != material)
                            {
                                // Reached when the two attributes point at different objects; !=
                                // on these interface-typed values compares references, so two
                                // separate objects with equal contents also count as different.
                                throw new NotImplementedException("Complex section with different MaterialForCreate and MaterialForProperty attributes is not implemented yet!");
                            }
                        }
                        break;
                    default:
                        DeserializeCommonAttribs<Section>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Links a polygon and a material back to its section, the section reference being stored
        /// as SectionBackRef.
        /// </summary>
        public static SectionItem DeserializeSectionItem(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SectionItem.SectionItemProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECTIONITEM_SectionID:
                        proxy.SectionBackRef = reader.GetObject<Section>(attr, eH);
                        break;
                    case AttributeName.SECTIONITEM_PolygonID:
                        proxy.Polygon = reader.GetObject<CSPolygon>(attr, eH);
                        break;
                    case AttributeName.SECTIONITEM_MaterialID:
                        proxy.Material = reader.GetObject<ISteel>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<SectionItem>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads the macro's numeric data as a float list and its code as a raw Int32 cast to
        /// SectionMacroCode without a range check; stiffeners are a list of SecDraft_Stiffener
        /// references.
        /// </summary>
        public static SectionMacro DeserializeSectionMacro(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SectionMacro.SectionMacroProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECTIONMACRO_Data:
                        proxy.SectionMacroData = reader.GetFloatList(attr);
                        break;
                    case AttributeName.SECTIONMACRO_Macro:
                        proxy.SecMacroCode = (SectionMacroCode)reader.GetInt32(attr);
                        break;
                    case AttributeName.SECTIONMACRO_SectionID:
                        proxy.Section = reader.GetObject<Section>(attr, eH);
                        break;
                    case AttributeName.SECTIONMACRO_StiffenerIDs:
                        proxy.Stiffeners = reader.GetObjectList<SecDraft_Stiffener>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<SectionMacro>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads the drafted section's references to its section and to lists of polygons,
        /// materials and plate segments, its type as an enum, and the drawing origin as two
        /// doubles.
        /// </summary>
        public static SecDraft_Section DeserializeSecDraft_Section(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_Section.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECDRAFT_SECTION_SectionID:
                        proxy.Section = reader.GetObject<Section>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_SECTION_PolygonIDs:
                        proxy.Polygons = reader.GetObjectList<CSPolygon>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_SECTION_MaterialIDs:
                        proxy.Materials = reader.GetObjectList<ISteel>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_SECTION_PlateSegmentIDs:
                        proxy.PlateSegments = reader.GetObjectList<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_SECTION_Type:
                        proxy.Type = reader.GetEnum<SecDraft_SectionType>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_SECTION_DrawingOrigo_X:
                        proxy.DrawingOrigo_X = reader.GetDouble(attr);
                        break;
                    case AttributeName.SECDRAFT_SECTION_DrawingOrigo_Y:
                        proxy.DrawingOrigo_Y = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SecDraft_Section>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// A plate segment references one edge and carries a thickness, an eccentricity enum and a
        /// list of buckling types read with GetEnumList and null as the third argument.
        /// </summary>
        public static SecDraft_PlateSegment DeserializeSecDraftPlateSegment(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_PlateSegment.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECDRAFT_PLATESEGMENT_EdgeID:
                        proxy.Edge = reader.GetObject<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_PLATESEGMENT_Thickness:
                        proxy.Thickness = reader.GetDouble(attr);
                        break;
                    case AttributeName.SECDRAFT_PLATESEGMENT_Eccentricity:
                        proxy.Eccentricity = reader.GetEnum<PlateEccentricity>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_PLATESEGMENT_BucklingTypes:
                        proxy.BucklingTypes = reader.GetEnumList<PlateBucklingType>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<SecDraft_PlateSegment>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads an intermediate stiffener: its plate segment reference, which end the distance is
        /// measured from as an eEnd, the float distance, side, type, buckling type and float
        /// dimensions.
        /// </summary>
        public static SecDraft_IntermediateStiffener DeserializeSecDraftIntermediateStiffener(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_IntermediateStiffener.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_PlateSegmentID:
                        proxy.PlateSegment = reader.GetObject<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_DistanceFromEnd:
                        proxy.DistanceFrom = reader.GetEnum<eEnd>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Distance:
                        proxy.Distance = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_PlateSide:
                        proxy.PlateSide = reader.GetEnum<PlateSide>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Type:
                        proxy.Type = reader.GetEnum<IntermediateStiffnerType>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Diameter:
                        proxy.Diameter = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Length1:
                        proxy.Length1 = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Length2:
                        proxy.Length2 = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Height:
                        proxy.Height = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Alpha:
                        proxy.Alpha = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Radius:
                        proxy.Radius = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_BucklingType:
                        proxy.BucklingType = reader.GetEnum<PlateBucklingType>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<SecDraft_IntermediateStiffener>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Edge stiffener: angle, radius and length are float lists rather than single values, and
        /// the node is a CSPoint3d reference.
        /// </summary>
        public static SecDraft_EdgeStiffener DeserializeSecDraftEdgeStiffener(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_EdgeStiffener.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_PlateSegmentID:
                        proxy.PlateSegment = reader.GetObject<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_NodeID:
                        proxy.Node = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_BucklingType:
                        proxy.BucklingType = reader.GetEnum<PlateBucklingType>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Type:
                        proxy.Type = reader.GetEnum<EdgeStiffnerType>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Angle:
                        proxy.AngleDeg = reader.GetFloatList(attr);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Radius:
                        proxy.Radius = reader.GetFloatList(attr);
                        break;
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Length:
                        proxy.Length = reader.GetFloatList(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SecDraft_EdgeStiffener>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Design stiffener: two plate-segment lists typed as IDesignPlateSegment, single
        /// references for the supported and web plates, a float Hw and critical-stress and factor
        /// doubles. The AutoCalculate attribute is read as a TredMethod enum into TredMethod.
        /// </summary>
        public static SecDraft_DesignStiffener DeserializeSecDraftDesignStiffener(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_DesignStiffener.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_SecDraftID:
                        proxy.SecDraft = reader.GetObject<SecDraft_Section>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_Type:
                        proxy.Type = reader.GetEnum<DesignStiffenerType>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs1:
                        proxy.PlateSegments1 = reader.GetObjectList<IDesignPlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs2:
                        proxy.PlateSegments2 = reader.GetObjectList<IDesignPlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_SupportedPlateID:
                        proxy.SupportedPlate = reader.GetObject<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_WebPlateSegmentID:
                        proxy.WebPlate = reader.GetObject<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_Hw:
                        proxy.Hw = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_AutoCalculate:
                        proxy.TredMethod = reader.GetEnum<TredMethod>(attr, eH, null);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_SigmaCr_N:
                        proxy.SigmaCr_N = reader.GetDouble(attr);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_SigmaCr_M:
                        proxy.SigmaCr_M = reader.GetDouble(attr);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_K_N:
                        proxy.K_N = reader.GetDouble(attr);
                        break;
                    case AttributeName.SECDRAFT_DESIGN_STIFFENER_K_M:
                        proxy.K_M = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SecDraft_DesignStiffener>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Rolled connection: one web segment reference, a list of flange segment references, and a
        /// radius.
        /// </summary>
        public static RolledConnection DeserializeRolledConnection(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new RolledConnection.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECDRAFT_ROLLED_CONNECTION_Radius:
                        proxy.Radius = reader.GetDouble(attr);
                        break;
                    case AttributeName.SECDRAFT_ROLLED_CONNECTION_WebPlateSegmentID:
                        proxy.Web = reader.GetObject<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECDRAFT_ROLLED_CONNECTION_FlangePlateSegmentIDs:
                        proxy.Flanges = reader.GetObjectList<SecDraft_PlateSegment>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<RolledConnection>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Steel design parameters for a section. Most enum attributes pass null as GetEnum's third
        /// argument, but BucklingCurveX and BucklingCurveLTB_Purlin pass default(BucklingCurve),
        /// and ShapingMethod and ThicknessTolerance_Enum pass -1 cast to their enum; each argument
        /// is the value handed to the reader for that attribute alone. Plate-segment lists are
        /// SecDraft_PlateSegment references, and Hd, the tolerance value and the fold count are
        /// floats.
        /// </summary>
        public static SectionDesignParam_Steel DeserializeSectionDesignParam_Steel(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SectionDesignParam_Steel.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_SectionID:
                        proxy.Section = reader.GetObject<Section>(attr, eH);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_Strength:
                        proxy.DesignCode_Strength = reader.GetEnum<DesignCode>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_GlobalBuckling:
                        proxy.DesignCode_GlobalBuckling = reader.GetEnum<DesignCode>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_LocalBuckling:
                        proxy.DesignCode_LocalBuckling = reader.GetEnum<DesignCode>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveX:
                        proxy.BucklingCurveX = reader.GetEnum<BucklingCurve>(attr, eH, default(BucklingCurve));
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveY:
                        proxy.BucklingCurveY = reader.GetEnum<BucklingCurve>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveZ:
                        proxy.BucklingCurveZ = reader.GetEnum<BucklingCurve>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB:
                        proxy.BucklingCurveLTB = reader.GetEnum<BucklingCurve>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB_Purlin:
                        proxy.BucklingCurveLTB_Purlin = reader.GetEnum<BucklingCurve>(attr, eH, default(BucklingCurve));
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_LTB_CalcMode:
                        proxy.LTB_CalcMode = reader.GetEnum<eLTB_CalcMode>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_SectionType:
                        proxy.SectionType = reader.GetEnum<SectionGeometryClosedness>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_SectionShape:
                        proxy.SectionShape = reader.GetEnum<eSectionShape>(attr, eH, null);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_ShapingMethod:
                        proxy.ShapingMethod = reader.GetEnum<eShapingMethod>(attr, eH, (eShapingMethod)(-1));
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_ShearBucklingY_PlateSegmentIDs:
                        proxy.ShearY_PlateSegmentIDs = reader.GetObjectList<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_ShearBucklingZ_PlateSegmentIDs:
                        proxy.ShearZ_PlateSegmentIDs = reader.GetObjectList<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_TopFlangePlateIDs:
                        proxy.TopFlangePlateIDs = reader.GetObjectList<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BottomFlangePlateIDs:
                        proxy.BottomFlangePlateIDs = reader.GetObjectList<SecDraft_PlateSegment>(attr, eH);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_Hd:
                        proxy.Hd = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_ThicknessTolerance_Value:
                        proxy.ThicknessToleranceValue = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_NumberOf90DegFoldings:
                        proxy.NumberOf90DegreeFoldings = reader.GetFloat(attr);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_ThicknessTolerance_Enum:
                        proxy.ThicknessToleranceType = reader.GetEnum<eThicknessToleranceType>(attr, eH, (eThicknessToleranceType)(-1));
                        break;
                    default:
                        DeserializeCommonAttribs<SectionDesignParam_Steel>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Seven values and seven types, indexed 0 to 6, map in order to X, Y, Z, XX, YY, ZZ and W;
        /// for example RELEASE_Value_3 fills XX and RELEASE_Type_3 fills XX_type. Values are floats
        /// and types are eReleaseType enums read through eH.
        /// </summary>
        public static Release DeserializeCSRelease(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Release.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.RELEASE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.RELEASE_Value_0:
                        proxy.X = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Value_1:
                        proxy.Y = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Value_2:
                        proxy.Z = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Value_3:
                        proxy.XX = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Value_4:
                        proxy.YY = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Value_5:
                        proxy.ZZ = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Value_6:
                        proxy.W = reader.GetFloat(attr);
                        break;
                    case AttributeName.RELEASE_Type_0:
                        proxy.X_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.RELEASE_Type_1:
                        proxy.Y_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.RELEASE_Type_2:
                        proxy.Z_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.RELEASE_Type_3:
                        proxy.XX_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.RELEASE_Type_4:
                        proxy.YY_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.RELEASE_Type_5:
                        proxy.ZZ_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.RELEASE_Type_6:
                        proxy.W_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<Release>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Same seven-slot layout as Release, with SUPPORT_Value_n and SUPPORT_DOF_n for n from 0
        /// to 6 mapping to X through W.
        /// </summary>
        private static Support DeserializeSupport(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Support.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SUPPORT_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SUPPORT_Type:
                        // The one attribute read through SafeDeserializeEnumFromInt: an integer
                        // that is not a defined eSupportType throws FormatException out of the
                        // whole read instead of being logged through eH.
                        proxy.SupportType = SafeDeserializeEnumFromInt<eSupportType>(reader, attr);
                        break;
                    case AttributeName.SUPPORT_Value_0:
                        proxy.X = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_Value_1:
                        proxy.Y = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_Value_2:
                        proxy.Z = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_Value_3:
                        proxy.XX = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_Value_4:
                        proxy.YY = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_Value_5:
                        proxy.ZZ = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_Value_6:
                        proxy.W = reader.GetFloat(attr);
                        break;
                    case AttributeName.SUPPORT_DOF_0:
                        proxy.X_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_DOF_1:
                        proxy.Y_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_DOF_2:
                        proxy.Z_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_DOF_3:
                        proxy.XX_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_DOF_4:
                        proxy.YY_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_DOF_5:
                        proxy.ZZ_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_DOF_6:
                        proxy.W_type = reader.GetEnum<eReleaseType>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<Support>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// A point support may reference a point, an edge and a structural object together with a
        /// support definition and a local plane; eccentricities are doubles and DirType is cast
        /// from Int32 without a range check.
        /// </summary>
        private static SupportPoint DeserializeSupportPoint(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SupportPoint.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SUPPORT_POINT_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SUPPORT_POINT_MatrixID:
                        proxy.LocalCoordinateSystem = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_POINT_SupportID:
                        proxy.Support = reader.GetObject<Support>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_POINT_PointID:
                        proxy.Point = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_POINT_EdgeID:
                        proxy.Edge = reader.GetObject<ICSEdge>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_POINT_StructuralID:
                        proxy.StructuralObject = reader.GetObject<IStructuralObject>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_POINT_EccType:
                        proxy.EccType = reader.GetEnum<eEccType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_POINT_EccY:
                        proxy.EccY = reader.GetDouble(attr);
                        break;
                    case AttributeName.SUPPORT_POINT_EccZ:
                        proxy.EccZ = reader.GetDouble(attr);
                        break;
                    case AttributeName.SUPPORT_POINT_DirType:
                        proxy.DirectionType = (eDirectionType)reader.GetInt32(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SupportPoint>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Edge counterpart of DeserializeSupportPoint without the point reference; DirType is
        /// again a raw Int32 cast to eDirectionType.
        /// </summary>
        private static SupportEdge DeserializeSupportEdge(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SupportEdge.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SUPPORT_EDGE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SUPPORT_EDGE_MatrixID:
                        proxy.LocalCoordinateSystem = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_EDGE_SupportID:
                        proxy.Support = reader.GetObject<Support>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_EDGE_EdgeID:
                        proxy.Edge = reader.GetObject<ICSEdge>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_EDGE_StructuralID:
                        proxy.StructuralObject = reader.GetObject<IStructuralObject>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_EDGE_EccType:
                        proxy.EccType = reader.GetEnum<eEccType>(attr, eH, null);
                        break;
                    case AttributeName.SUPPORT_EDGE_EccY:
                        proxy.EccY = reader.GetDouble(attr);
                        break;
                    case AttributeName.SUPPORT_EDGE_EccZ:
                        proxy.EccZ = reader.GetDouble(attr);
                        break;
                    case AttributeName.SUPPORT_EDGE_DirType:
                        proxy.DirectionType = (eDirectionType)reader.GetInt32(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SupportEdge>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Plate support: references a Plate and a CSPolygon rather than an edge, with the same raw
        /// Int32 cast for DirType.
        /// </summary>
        private static SupportPlate DeserializeSupportPlate(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SupportPlate.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.SUPPORT_PLATE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.SUPPORT_PLATE_MatrixID:
                        proxy.LocalCoordinateSystem = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_PLATE_SupportID:
                        proxy.Support = reader.GetObject<Support>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_PLATE_PlateID:
                        proxy.Plate = reader.GetObject<Plate>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_PLATE_PolygonID:
                        proxy.Polygon = reader.GetObject<CSPolygon>(attr, eH);
                        break;
                    case AttributeName.SUPPORT_PLATE_DirType:
                        proxy.DirectionType = (eDirectionType)reader.GetInt32(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SupportPlate>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a link between two layered objects with reference edges, a release, a local plane,
        /// a rotation in degrees and an interface position. LINK_LinkType goes through GetEnum with
        /// eH; for schemas below major version 3, BuildSpecificDeserializerDict registers
        /// DeserializeLinkPre_2_4_0 for LINK instead, which differs only in that one case.
        /// </summary>
        private static Link DeserializeLink(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Link.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LINK_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LINK_ReleaseID:
                        proxy.Release = reader.GetObject<Release>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkA:
                        proxy.LinkA = reader.GetObject<CSModelObjectLayered>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkB:
                        proxy.LinkB = reader.GetObject<CSModelObjectLayered>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkARefEdge:
                        proxy.LinkARefEdge = reader.GetObject<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkBRefEdge:
                        proxy.LinkBRefEdge = reader.GetObject<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.LINK_MatrixID:
                        proxy.LocalCoordSys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkType:
                        proxy.LinkType = reader.GetEnum<eLinkType>(attr, eH, null);
                        break;
                    case AttributeName.LINK_Rotation:
                        proxy.RotationDeg = reader.GetDouble(attr);
                        break;
                    case AttributeName.LINK_InterfacePos:
                        // The double is stored through an explicit conversion to UnitRatio.
                        proxy.InterfacePosition = (UnitRatio)reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs<Link>(reader, proxy, attr, eH);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Matches DeserializeLink case for case except LINK_LinkType, which is cast from Int32
        /// instead of going through GetEnum; a change to any other case of one function belongs in
        /// the other as well.
        /// </summary>
        private static Link DeserializeLinkPre_2_4_0(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Link.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LINK_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LINK_ReleaseID:
                        proxy.Release = reader.GetObject<Release>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkA:
                        proxy.LinkA = reader.GetObject<CSModelObjectLayered>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkB:
                        proxy.LinkB = reader.GetObject<CSModelObjectLayered>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkARefEdge:
                        proxy.LinkARefEdge = reader.GetObject<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkBRefEdge:
                        proxy.LinkBRefEdge = reader.GetObject<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.LINK_MatrixID:
                        proxy.LocalCoordSys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.LINK_LinkType:
                        // Older files store the link type as a plain integer
                        proxy.LinkType = (eLinkType)reader.GetInt32(attr);
                        break;
                    case AttributeName.LINK_Rotation:
                        proxy.RotationDeg = reader.GetDouble(attr);
                        break;
                    case AttributeName.LINK_InterfacePos:
                        proxy.InterfacePosition = (UnitRatio)reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs<Link>(reader, proxy, attr, eH);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a structural member. Several schema names differ from the proxy names: Convergence
        /// fills FiniteElementCount, GeomImpV and GeomImpW fill BowImperfectionY and
        /// BowImperfectionZ, and Resistance fills FiniteElementType. Not layered, so a LayerID goes
        /// to DynamicAttrs.
        /// </summary>
        private static Beam DeserializeCSBeam(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Beam.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.STRUCTURAL_MEMBER_MatrixID:
                        proxy.Matrix = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_EdgeID:
                        proxy.Edge = reader.GetObject<CSModelObjectEdge>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_SectionID:
                        proxy.Section = reader.GetObject<Section>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_SectionDir:
                        proxy.SectionDir = reader.GetEnum<eSectionDir>(attr, eH, null);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_ReleaseID_A:
                        proxy.ReleaseStart = reader.GetObject<Release>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_ReleaseID_B:
                        proxy.ReleaseEnd = reader.GetObject<Release>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GroupID:
                        proxy.StructuralGroup = reader.GetObject<StructuralGroup>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_EccType:
                        proxy.EccType = reader.GetEnum<eEccType>(attr, eH, null);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_Y:
                        proxy.Eccentricity_Y = reader.GetFloat(attr);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_Z:
                        proxy.Eccentricity_Z = reader.GetFloat(attr);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_D:
                        // The stored float is passed through CSMathUtil.DegToRad before it reaches
                        // Direction_Rad, so the proxy never holds the value as stored.
                        proxy.Direction_Rad = CSMathUtil.DegToRad(reader.GetFloat(attr));
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Convergence:
                        proxy.FiniteElementCount = reader.GetInt32(attr);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GeomImpV:
                        proxy.BowImperfectionY = reader.GetFloat(attr);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GeomImpW:
                        proxy.BowImperfectionZ = reader.GetFloat(attr);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Resistance:
                        proxy.FiniteElementType = reader.GetEnum<eLineFiniteElement>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<Beam>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Material is requested as IMaterial, wider than the ISteel used for sections, so that is
        /// the expected type handed to the reader for the reference.
        /// </summary>
        private static Plate DeserializePlate(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Plate.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.STRUCTURAL_PLATE_MatrixID:
                        proxy.Matrix = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_PLATE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.STRUCTURAL_PLATE_PolygonID:
                        proxy.Polygon = reader.GetObject<CSPolygon>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_PLATE_MaterialID:
                        proxy.Material = reader.GetObject<IMaterial>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_PLATE_GroupID:
                        proxy.StructuralGroup = reader.GetObject<StructuralGroup>(attr, eH);
                        break;
                    case AttributeName.STRUCTURAL_PLATE_Thickness:
                        proxy.Thickness = reader.GetDouble(attr);
                        break;
                    case AttributeName.STRUCTURAL_PLATE_AverageEdgeLength:
                        proxy.AverageEdgeLength = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<Plate>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a load group with four double factors and several combination flags. EQ_EffectID
        /// is a reference typed only as CSModelObject, and Fire_CombinationFacQ1 passes -1 cast to
        /// its enum.
        /// </summary>
        private static LoadGroupData.LoadGroup DeserializeLoadGroup(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LoadGroupData.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LOADGROUP_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LOADGROUP_LoadGroupType:
                        proxy.LoadGroupType = reader.GetEnum<eLoadGroupType>(attr, eH, null);
                        break;
                    case AttributeName.LOADGROUP_Factor_0:
                        proxy.Factor0 = reader.GetDouble(attr);
                        break;
                    case AttributeName.LOADGROUP_Factor_1:
                        proxy.Factor1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.LOADGROUP_Factor_2:
                        proxy.Factor2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.LOADGROUP_Factor_3:
                        proxy.Factor3 = reader.GetDouble(attr);
                        break;
                    case AttributeName.LOADGROUP_CombinableAccidental:
                        proxy.CombinableAccidental = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADGROUP_CombinableCases:
                        proxy.CombinableCases = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADGROUP_LiveLoadLimit:
                        proxy.LiveLoadLimit = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADGROUP_FloodZone:
                        // FloodZone is read as an eLoadGroupType with a fixed integer cast to that
                        // enum as GetEnum's third argument; nothing here interprets the number.
                        proxy.FloodZone = reader.GetEnum<eLoadGroupType>(attr, eH, (eLoadGroupType)65639);
                        break;
                    case AttributeName.LOADGROUP_EQ_Type:
                        proxy.EQ_Type = reader.GetEnum<eLG_EQType>(attr, eH, null);
                        break;
                    case AttributeName.LOADGROUP_EQ_EffectID:
                        proxy.EQ_Effect = reader.GetObject<CSModelObject>(attr, eH);
                        break;
                    case AttributeName.LOADGROUP_Fire_Expansion:
                        proxy.Fire_Expansion = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADGROUP_Fire_CombinationFacQ1:
                        proxy.FireCombinationFacQ1 = reader.GetEnum<eFireCombinationFacQ1>(attr, eH, (eFireCombinationFacQ1)(-1));
                        break;
                    default:
                        DeserializeCommonAttribs<LoadGroupData.LoadGroup>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// StyleID is handled here because LoadCase is not layered and would otherwise keep its
        /// style in DynamicAttrs; Direction passes -1 cast to eDirection where the other enums pass
        /// nothing.
        /// </summary>
        private static LoadCase DeserializeLoadCase(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LoadCase.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.StyleID:
                        proxy.Style = reader.GetObject<Style>(attr, eH);
                        break;
                    case AttributeName.LOADCASE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LOADCASE_LoadGroupID:
                        proxy.LoadGroup = reader.GetObject<LoadGroupData.LoadGroup>(attr, eH);
                        break;
                    case AttributeName.LOADCASE_ConvertToMass:
                        proxy.ConvertToMass = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCASE_CanBeFavourable:
                        proxy.CanBeFavourable = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCASE_NotMainInTransientCmb:
                        proxy.NotMainInTransientComb = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCASE_NotMainInAccidentalCmb:
                        proxy.NotMainInAccidentalComb = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCASE_Direction:
                        proxy.Direction = reader.GetEnum<eDirection>(attr, eH, (eDirection)(-1));
                        break;
                    case AttributeName.LOADCASE_Calculate:
                        proxy.Calculate = reader.GetBool(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<LoadCase>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a point load: target object, load case, point, local plane, three forces and three
        /// moments, multiplier, edge and eccentricity. DirType is a raw Int32 cast to
        /// eDirectionType.
        /// </summary>
        private static NodeLoad DeserializeNodeLoad(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new NodeLoad.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.NODEFORCE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.NODEFORCE_MatrixID:
                        proxy.LocalCoordSys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.NODEFORCE_ForceOnID:
                        proxy.StructuralObject = reader.GetObject<IStructuralObject>(attr, eH);
                        break;
                    case AttributeName.NODEFORCE_LoadCaseID:
                        proxy.LoadCase = reader.GetObject<LoadCase>(attr, eH);
                        break;
                    case AttributeName.NODEFORCE_PointID:
                        proxy.Point = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.NODEFORCE_DirType:
                        proxy.DirectionType = (eDirectionType)reader.GetInt32(attr);
                        break;
                    case AttributeName.NODEFORCE_X:
                        proxy.X = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_Y:
                        proxy.Y = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_Z:
                        proxy.Z = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_Mx:
                        proxy.Mx = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_My:
                        proxy.My = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_Mz:
                        proxy.Mz = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_MulFac:
                        proxy.Multiplier = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_EdgeID:
                        proxy.Edge = reader.GetObject<ICSEdge>(attr, eH);
                        break;
                    case AttributeName.NODEFORCE_EccType:
                        proxy.EccType = reader.GetEnum<eEccType>(attr, eH, null);
                        break;
                    case AttributeName.NODEFORCE_EccY:
                        proxy.EccY = reader.GetDouble(attr);
                        break;
                    case AttributeName.NODEFORCE_EccZ:
                        proxy.EccZ = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<NodeLoad>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a line load with two end sets of values, X1 to Z1 and X2 to Z2, each end with an
        /// eEnd and a double position. DirType is a raw Int32 cast to eLoadDirectionType, a
        /// different enum from NodeLoad's.
        /// </summary>
        private static LineLoad DeserializeLineLoad(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LineLoad.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.MEMBERFORCE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.MEMBERFORCE_MatrixID:
                        proxy.LocalCoordSys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.MEMBERFORCE_ForceOnID:
                        proxy.StructuralObject = reader.GetObject<IStructuralObject>(attr, eH);
                        break;
                    case AttributeName.MEMBERFORCE_LoadCaseID:
                        proxy.LoadCase = reader.GetObject<LoadCase>(attr, eH);
                        break;
                    case AttributeName.MEMBERFORCE_DirType:
                        proxy.DirectionType = (eLoadDirectionType)reader.GetInt32(attr);
                        break;
                    case AttributeName.MEMBERFORCE_X1:
                        proxy.X1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_Y1:
                        proxy.Y1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_Z1:
                        proxy.Z1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_X2:
                        proxy.X2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_Y2:
                        proxy.Y2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_Z2:
                        proxy.Z2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_MulFac:
                        proxy.Multiplier = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_End1:
                        proxy.End1 = reader.GetEnum<eEnd>(attr, eH, null);
                        break;
                    case AttributeName.MEMBERFORCE_End2:
                        proxy.End2 = reader.GetEnum<eEnd>(attr, eH, null);
                        break;
                    case AttributeName.MEMBERFORCE_Pos1:
                        proxy.Pos1 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_Pos2:
                        proxy.Pos2 = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_EdgeID:
                        proxy.Edge = reader.GetObject<ICSEdge>(attr, eH);
                        break;
                    case AttributeName.MEMBERFORCE_EccType:
                        proxy.EccType = reader.GetEnum<eEccType>(attr, eH, null);
                        break;
                    case AttributeName.MEMBERFORCE_EccY:
                        proxy.EccY = reader.GetDouble(attr);
                        break;
                    case AttributeName.MEMBERFORCE_EccZ:
                        proxy.EccZ = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<LineLoad>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a load transfer surface: a polygon, a list of Beam references, a raw Int32 cast
        /// for BeamDefType, a distribution method enum and a load eccentricity.
        /// </summary>
        private static LoadTransferSurface DeserializeLoadTransferSurface(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LoadTransferSurface.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LOADTRANSSURF_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LOADTRANSSURF_PolygonID:
                        proxy.Polygon = reader.GetObject<CSPolygon>(attr, eH);
                        break;
                    case AttributeName.LOADTRANSSURF_BeamIDs:
                        proxy.Beams = reader.GetObjectList<Beam>(attr, eH);
                        break;
                    case AttributeName.LOADTRANSSURF_BeamDefType:
                        proxy.BeamDefType = (eBeamDefType)reader.GetInt32(attr);
                        break;
                    case AttributeName.LOADTRANSSURF_DistribMethod:
                        proxy.DistributionMethod = reader.GetEnum<eDistMethod>(attr, eH, null);
                        break;
                    case AttributeName.LOADTRANSSURF_DisMethodParam:
                        // The parameter is read past without storing it, since each listed
                        // attribute must be consumed in order for the next one to start at the
                        // right place.
                        reader.ConsumeAttr(attr);
                        break;
                    case AttributeName.LOADTRANSSURF_LoadEccZ:
                        proxy.LoadEccZ = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<LoadTransferSurface>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// PLATEFORCE_Type uses an enum nested in the proxy. Three point references with three
        /// float load values give the distribution; DistType is stored as Direction, LoadDir as
        /// LoadDirection, and the load bearer is typed as ISurfaceLoadBearing.
        /// </summary>
        private static SurfaceLoad DeserializePlateLoad(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SurfaceLoad.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.PLATEFORCE_Type:
                        proxy.Type = reader.GetEnum<SurfaceLoad.DeserializationProxy.SurfaceLoadType>(attr, eH, null);
                        break;
                    case AttributeName.PLATEFORCE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.PLATEFORCE_PolygonID:
                        proxy.Polygon = reader.GetObject<CSPolygon>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_MatrixID:
                        proxy.LocalCoordSys = reader.GetObject<CSPlane>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_ForceOnID:
                        proxy.LoadBearingObject = reader.GetObject<ISurfaceLoadBearing>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_LoadCaseID:
                        proxy.LoadCase = reader.GetObject<LoadCase>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_DirType:
                        proxy.DirectionType = (eLoadDirectionType)reader.GetInt32(attr);
                        break;
                    case AttributeName.PLATEFORCE_X:
                        proxy.X = reader.GetDouble(attr);
                        break;
                    case AttributeName.PLATEFORCE_Y:
                        proxy.Y = reader.GetDouble(attr);
                        break;
                    case AttributeName.PLATEFORCE_Z:
                        proxy.Z = reader.GetDouble(attr);
                        break;
                    case AttributeName.PLATEFORCE_MulFac:
                        proxy.Multiplier = reader.GetDouble(attr);
                        break;
                    case AttributeName.PLATEFORCE_DistType:
                        proxy.Direction = reader.GetEnum<eLinearityDirection>(attr, eH, null);
                        break;
                    case AttributeName.PLATEFORCE_LoadDir:
                        proxy.LoadDirection = reader.GetEnum<eAxis>(attr, eH, null);
                        break;
                    case AttributeName.PLATEFORCE_PointID_1:
                        proxy.Point1 = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_PointID_2:
                        proxy.Point2 = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_PointID_3:
                        proxy.Point3 = reader.GetObject<CSPoint3d>(attr, eH);
                        break;
                    case AttributeName.PLATEFORCE_LoadValue_1:
                        proxy.Load1 = reader.GetFloat(attr);
                        break;
                    case AttributeName.PLATEFORCE_LoadValue_2:
                        proxy.Load2 = reader.GetFloat(attr);
                        break;
                    case AttributeName.PLATEFORCE_LoadValue_3:
                        proxy.Load3 = reader.GetFloat(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<SurfaceLoad>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads analysis switches as bools and counts as Int32. AnalysisResultsID is a plain Guid
        /// value, not an object reference, so it is not looked up. OperationalLevel passes
        /// OperationalLevel.Unset as the third argument where most enums pass null.
        /// </summary>
        private static LoadCombination DeserializeLoadCombination(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LoadCombination.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LOADCOMBINATION_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_Type:
                        proxy.Type = reader.GetEnum<LoadCombinationType>(attr, eH, null);
                        break;
                    case AttributeName.LOADCOMBINATION_Generated:
                        proxy.Generated = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_Calculate:
                        proxy.Calculate = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_FirstOrder:
                        proxy.FirstOrder = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_SecondOrder:
                        proxy.SecondOrder = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_Stability:
                        proxy.Stability = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_EigenValue:
                        proxy.EigenValue = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_DynamicEigenValue:
                        proxy.DynamicEigenValue = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_BucklingSensitivity:
                        proxy.BucklingSensitivity = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_ImperfectionSensitivity:
                        proxy.ImperfectionSensitivity = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_EigenValueNum:
                        proxy.EigenValueNum = reader.GetInt32(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_DynamicEigenValueNum:
                        proxy.DynamicEigenValueNum = reader.GetInt32(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_ConStiffness:
                        proxy.ConStiffness = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_ConSjIniOrSjSd:
                        proxy.ConSjIniOrSjSd = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_BucklingInx:
                        proxy.BucklingInx = reader.GetInt32(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_GeneratedEQRes:
                        proxy.GeneratedEQRes = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_NotionalLoad:
                        proxy.NotionalLoad = reader.GetBool(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_NotionalLoadDir:
                        proxy.NotionalLoadDir = reader.GetEnum<NotionalLoadDir>(attr, eH, null);
                        break;
                    case AttributeName.LOADCOMBINATION_AnalysisResultsID:
                        proxy.AnalysisResultsID = reader.GetGuid(attr);
                        break;
                    case AttributeName.LOADCOMBINATION_OperationalLevel:
                        proxy.OperationalLevel = reader.GetEnum<OperationalLevel>(attr, eH, OperationalLevel.Unset);
                        break;
                    case AttributeName.LOADCOMBINATION_UseEffectiveSectionProperties:
                        proxy.UseEffectiveSectionProperties = reader.GetBool(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<LoadCombination>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// One load case's share in a combination: two references and a double modifier.
        /// </summary>
        private static LoadCombItem DeserializeLoadCombItem(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LoadCombItem.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.LOADCOMBITEM_LoadCaseID:
                        proxy.LoadCase = reader.GetObject<LoadCase>(attr, eH);
                        break;
                    case AttributeName.LOADCOMBITEM_LoadCombID:
                        proxy.LoadCombination = reader.GetObject<LoadCombination>(attr, eH);
                        break;
                    case AttributeName.LOADCOMBITEM_Modifier:
                        proxy.Modifier = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<LoadCombItem>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Items are ICSEdge references.
        /// </summary>
        private static RigidBody DeserializeRigidBody(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new RigidBody.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.STRUCTURAL_RIGIDBODY_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.STRUCTURAL_RIGIDBODY_Items:
                        proxy.Items = reader.GetObjectList<ICSEdge>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<RigidBody>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Points at one load transfer surface.
        /// </summary>
        private static Diaphragm DeserializeDiaphragm(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Diaphragm.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Structural_DIAPHRAGM_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.Structural_DIAPHRAGM_LTSID:
                        proxy.LoadTransferSurface = reader.GetObject<LoadTransferSurface>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<Diaphragm>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Name only; everything else falls to the common handler.
        /// </summary>
        private static StructuralGroup DeserializeGroup(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new StructuralGroup.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                if (attr.AttributeName == AttributeName.STRUCTURAL_GROUP_Name)
                {
                    proxy.Name = reader.GetString(attr);
                }
                else
                {
                    DeserializeCommonAttribs<StructuralGroup>(reader, proxy, attr);
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Each component is a float list, eight in all (X, Y, Z, W, Rx, Ry, Rz, Rxx).
        /// </summary>
        private static DisplacementResult DeserializeDisplacementResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new DisplacementResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_Displacement_X:
                        proxy.X = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_Y:
                        proxy.Y = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_Z:
                        proxy.Z = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_W:
                        proxy.W = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_Rx:
                        proxy.Rx = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_Ry:
                        proxy.Ry = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_Rz:
                        proxy.Rz = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_Displacement_Rxx:
                        proxy.Rxx = reader.GetFloatList(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<DisplacementResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Seven float lists, one per internal force component.
        /// </summary>
        private static ForceResult DeserializeForceResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new ForceResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_InternalForcce_N:
                        proxy.N = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_InternalForcce_Vy:
                        proxy.Vy = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_InternalForcce_Vz:
                        proxy.Vz = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_InternalForcce_My:
                        proxy.My = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_InternalForcce_Mz:
                        proxy.Mz = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_InternalForcce_T:
                        proxy.T = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_InternalForcce_B:
                        proxy.B = reader.GetFloatList(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<ForceResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Links a combination to first- and second-order displacement and force results, plus
        /// buckling shapes as a list of DisplacementResult references and eigenvalue and
        /// sensitivity float lists.
        /// </summary>
        private static LoadCombinationResult DeserializeLoadCombResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new LoadCombinationResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_LoadCombination_LoadCombination:
                        proxy.LoadCombination = reader.GetObject<ILoadCombination>(attr, eH);
                        break;
                    case AttributeName.Res_LoadCombination_FirstOrderDisplacement:
                        proxy.FirstOrderDispl = reader.GetObject<DisplacementResult>(attr, eH);
                        break;
                    case AttributeName.Res_LoadCombination_SecondOrderDisplacement:
                        proxy.SecondOrderDispl = reader.GetObject<DisplacementResult>(attr, eH);
                        break;
                    case AttributeName.Res_LoadCombination_FirstOrderForce:
                        proxy.FirstOrderForce = reader.GetObject<ForceResult>(attr, eH);
                        break;
                    case AttributeName.Res_LoadCombination_SecondOrderForce:
                        proxy.SecondOrderForce = reader.GetObject<ForceResult>(attr, eH);
                        break;
                    case AttributeName.Res_LoadCombination_BucklingDisplacements:
                        proxy.BucklingDispls = reader.GetObjectList<DisplacementResult>(attr, eH);
                        break;
                    case AttributeName.Res_LoadCombination_BucklingEigenValues:
                        proxy.BucklingEigenValues = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Res_LoadCombination_BucklingSensitivities:
                        proxy.BucklingSensitivityFactors = reader.GetFloatList(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<LoadCombinationResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Ties a mass combination and a load combination to eigen shapes, a list of
        /// DisplacementResult references, and their eigenvalues as a float list.
        /// </summary>
        private static MassCombinationResult DeserializeMassCombResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new MassCombinationResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_MassCombination_MassCombination:
                        proxy.MassCombination = reader.GetObject<MassCombination>(attr, eH);
                        break;
                    case AttributeName.Res_MassCombination_LoadCombination:
                        proxy.LoadCombination = reader.GetObject<LoadCombination>(attr, eH);
                        break;
                    case AttributeName.Res_MassCombination_EigenShapes:
                        proxy.EigenShapes = reader.GetObjectList<DisplacementResult>(attr, eH);
                        break;
                    case AttributeName.Res_MassCombination_EigenValues:
                        proxy.EigenValues = reader.GetFloatList(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<MassCombinationResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Params is the one double list here; the result collections are references to
        /// LoadCombinationResult, MassCombinationResult and DesignSteelBeam objects.
        /// </summary>
        private static BeamResult DeserializeBeamResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new BeamResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_Beam_Beam:
                        proxy.Beam = reader.GetObject<Beam>(attr, eH);
                        break;
                    case AttributeName.Res_Beam_LoadCombinationResults:
                        proxy.LoadCombinationResults = reader.GetObjectList<LoadCombinationResult>(attr, eH);
                        break;
                    case AttributeName.Res_Beam_MassCombinationResults:
                        proxy.MassCombinationResults = reader.GetObjectList<MassCombinationResult>(attr, eH);
                        break;
                    case AttributeName.Res_Beam_Parameters:
                        proxy.Params = reader.GetDoubleList(attr);
                        break;
                    case AttributeName.Res_Beam_DesignResult:
                        proxy.DesignSteelBeam = reader.GetObject<DesignSteelBeam>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<BeamResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Ties a support point to its per-combination results, plus nine doubles from XX to ZZ.
        /// </summary>
        private static PointSupportResult DeserializePointSupportResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new PointSupportResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_PointSupport_Support:
                        proxy.SupportPoint = reader.GetObject<SupportPoint>(attr, eH);
                        break;
                    case AttributeName.Res_PointSupport_LoadCombinationResults:
                        proxy.LoadCombResults = reader.GetObjectList<PointSupportLoadCombResult>(attr, eH);
                        break;
                    case AttributeName.Res_PointSupport_XX:
                        proxy.XX = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_XY:
                        proxy.XY = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_XZ:
                        proxy.XZ = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_YX:
                        proxy.YX = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_YY:
                        proxy.YY = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_YZ:
                        proxy.YZ = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_ZX:
                        proxy.ZX = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_ZY:
                        proxy.ZY = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointSupport_ZZ:
                        proxy.ZZ = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<PointSupportResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// One combination's reactions at a support, split into first- and second-order
        /// ReactionResult references.
        /// </summary>
        private static PointSupportLoadCombResult DeserializePointSupportLoadCombResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new PointSupportLoadCombResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_PointSupportLoadCombResult_LoadComb:
                        proxy.LoadCombination = reader.GetObject<ILoadCombination>(attr, eH);
                        break;
                    case AttributeName.Res_PointSupportLoadCombResult_FirstOrder:
                        proxy.FirstOrder = reader.GetObject<ReactionResult>(attr, eH);
                        break;
                    case AttributeName.Res_PointSupportLoadCombResult_SecondOrder:
                        proxy.SecondOrder = reader.GetObject<ReactionResult>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<PointSupportLoadCombResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Six doubles: three forces and three moments.
        /// </summary>
        private static ReactionResult DeserializePointReaction(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new ReactionResult.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Res_PointReaction_Fx:
                        proxy.Fx = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointReaction_Fy:
                        proxy.Fy = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointReaction_Fz:
                        proxy.Fz = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointReaction_Mx:
                        proxy.Mx = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointReaction_My:
                        proxy.My = reader.GetDouble(attr);
                        break;
                    case AttributeName.Res_PointReaction_Mz:
                        proxy.Mz = reader.GetDouble(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<ReactionResult>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Most result attributes are float lists; SignVer and the three sign-form attributes are
        /// enum lists with Unset as the third argument, and Combination is a list of
        /// LoadCombination references.
        /// </summary>
        private static DesignSteelBeam DeserializeDesignSteel(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new DesignSteelBeam.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.Des_Steel_Combination:
                        proxy.Combination = reader.GetObjectList<LoadCombination>(attr, eH);
                        break;
                    case AttributeName.Des_Steel_R_Sign:
                        proxy.R_Sign = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_SignVer:
                        proxy.SignVer = reader.GetEnumList<SteelDesignType>(attr, eH, SteelDesignType.Unset);
                        break;
                    case AttributeName.Des_Steel_SignForm:
                        proxy.SignForm = reader.GetEnumList<SteelDesignSubform>(attr, eH, SteelDesignSubform.Unset);
                        break;
                    case AttributeName.Des_Steel_R_El:
                        proxy.R_El = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure:
                        proxy.R_Pure = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure_N:
                        proxy.R_Pure_N = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure_My:
                        proxy.R_Pure_My = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure_Mz:
                        proxy.R_Pure_Mz = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure_Vy:
                        proxy.R_Pure_Vy = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure_Vz:
                        proxy.R_Pure_Vz = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Pure_T:
                        proxy.R_Pure_T = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Plast:
                        proxy.R_Plast = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_SignPlForm:
                        proxy.SignPlForm = reader.GetEnumList<SteelDesignSubform>(attr, eH, SteelDesignSubform.Unset);
                        break;
                    case AttributeName.Des_Steel_R_Cons:
                        proxy.R_Cons = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_ShearB:
                        proxy.R_ShearB = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_Stab:
                        proxy.R_Stab = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_R_StableL:
                        proxy.R_StableL = reader.GetFloatList(attr);
                        break;
                    case AttributeName.Des_Steel_SignSLForm:
                        proxy.SignSLForm = reader.GetEnumList<SteelDesignSubform>(attr, eH, SteelDesignSubform.Unset);
                        break;
                    case AttributeName.Des_Steel_R_OSRM:
                        proxy.R_OSRM = reader.GetFloatList(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<DesignSteelBeam>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Three bools, one per global axis.
        /// </summary>
        private static MassDirection DeserializeMassDirection(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new MassDirection.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.MASSDIRECTION_GlobalX:
                        proxy.GlobalX = reader.GetBool(attr);
                        break;
                    case AttributeName.MASSDIRECTION_GlobalY:
                        proxy.GlobalY = reader.GetBool(attr);
                        break;
                    case AttributeName.MASSDIRECTION_GlobalZ:
                        proxy.GlobalZ = reader.GetBool(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<MassDirection>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Two MassDirection references, one seismic and one vibration, plus a mass group
        /// reference; StyleID is handled here as in LoadCase.
        /// </summary>
        private static MassCase DeserializeMassCase(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new MassCase.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.MASSCASE_MassGroupID:
                        proxy.MassGroup = reader.GetObject<MassGroup>(attr, eH);
                        break;
                    case AttributeName.MASSCASE_Seismic_MassDirectionID:
                        proxy.SeismicMassDirection = reader.GetObject<MassDirection>(attr, eH);
                        break;
                    case AttributeName.MASSCASE_Vibration_MassDirectionID:
                        proxy.VibrationMassDirection = reader.GetObject<MassDirection>(attr, eH);
                        break;
                    case AttributeName.MASSCASE_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.StyleID:
                        proxy.Style = reader.GetObject<Style>(attr, eH);
                        break;
                    default:
                        DeserializeCommonAttribs<MassCase>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Name only; everything else falls to the common handler.
        /// </summary>
        private static MassCombination DeserializeMassCombination(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new MassCombination.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                if (attr.AttributeName == AttributeName.MASSCOMBINATION_Name)
                {
                    proxy.Name = reader.GetString(attr);
                }
                else
                {
                    DeserializeCommonAttribs<MassCombination>(reader, proxy, attr);
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// The mass case is requested as IMassCase, and Modifier is read with GetFloat where
        /// LoadCombItem reads its modifier with GetDouble.
        /// </summary>
        private static MassCombItem DeserializeMassCombItem(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new MassCombItem.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.MASSCOMBITEM_MassCaseID:
                        proxy.MassCase = reader.GetObject<IMassCase>(attr, eH);
                        break;
                    case AttributeName.MASSCOMBITEM_MassCombID:
                        proxy.MassCombination = reader.GetObject<MassCombination>(attr, eH);
                        break;
                    case AttributeName.MASSCOMBITEM_Modifier:
                        proxy.Modifier = reader.GetFloat(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<MassCombItem>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Name and a MassGroupType enum.
        /// </summary>
        private static MassGroup DeserializeMassGroup(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new MassGroup.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.MASSGROUP_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.MASSGROUP_MassGroupType:
                        proxy.MassGroupType = reader.GetEnum<MassGroupType>(attr, eH, null);
                        break;
                    default:
                        DeserializeCommonAttribs<MassGroup>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads a haunch on a member. SecType fills Type as a HaunchType while Type fills
        /// Placement as a HaunchPlacement, so schema and proxy names cross over here; heights,
        /// thicknesses and positions are floats.
        /// </summary>
        private static HaunchedMember DeserializeHaunchedMember(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new HaunchedMember.DeserializationProxy();
            var eH = new SpecificErrorHandler(proxy, schema, errorHandler);
            foreach (DynamicAttrDesc attr in schema.AttrDescList)
            {
                switch (attr.AttributeName)
                {
                    case AttributeName.HAUNCHED_MEMBER_Name:
                        proxy.Name = reader.GetString(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_OnMemberID:
                        proxy.Beam = reader.GetObject<Beam>(attr, eH);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_Hstart:
                        proxy.HeightStart = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_Hend:
                        proxy.HeightEnd = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_SecType:
                        proxy.Type = reader.GetEnum<HaunchType>(attr, eH, null);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_SectionID:
                        proxy.Section = reader.GetObject<Section>(attr, eH);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_Tw:
                        proxy.Tw = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_Tf:
                        proxy.Tf = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_B:
                        proxy.B = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_L:
                        proxy.L = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_Type:
                        proxy.Placement = reader.GetEnum<HaunchPlacement>(attr, eH, null);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_Reverse:
                        proxy.Reverse = reader.GetBool(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_StartX:
                        proxy.Start = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_StartXd:
                        proxy.StartDelta = reader.GetFloat(attr);
                        break;
                    case AttributeName.HAUNCHED_MEMBER_OnBeamEnd:
                        // Read and discarded so the reader moves past this attribute to the next
                        // one.
                        reader.GetBool(attr);
                        break;
                    default:
                        DeserializeCommonAttribs<HaunchedMember>(reader, proxy, attr);
                        break;
                }
            }
            return proxy.Deserialize(eH);
        }

        /// <summary>
        /// Reads an Int32 and returns it as T only if T defines that exact value; for an enum with
        /// members 0 and 1, a stored 1 comes back as that member and a stored 5 throws
        /// FormatException. Combined flag values count as undefined. T's underlying type must be
        /// int: Enum.IsDefined throws for an int checked against a different underlying type, and
        /// the unboxing cast needs the same underlying type.
        /// </summary>
        private static T SafeDeserializeEnumFromInt<T>(ICSDBReader reader, DynamicAttrDesc attr) where T : struct, Enum
        {
            int value = reader.GetInt32(attr);
            if (Enum.IsDefined(typeof(T), value))
            {
                return (T)(object)value;
            }
            throw new FormatException("The enum value for " + typeof(T).ToString() + " is not valid: " + value.ToString());
        }

        /// <summary>
        /// An object-level error: the proxy and descriptor it happened on, the exception, and any
        /// attribute errors that led to it; Message is taken from the exception.
        /// </summary>
        public class ObjError : IError
        {
            public ObjDesc ObjDesc { get; private set; }
            public IDeserializationProxy Obj { get; private set; }
            public string Message { get { return Exception.Message; } }
            public Exception Exception { get; private set; }
            public IReadOnlyList<IError> AttrErrors { get; private set; }

            public ObjError(IDeserializationProxy obj, ObjDesc objDesc, Exception exception, IEnumerable<IError> attrErrors = null)
            {
                Obj = obj;
                ObjDesc = objDesc;
                Exception = exception;
                // Copied at construction, so later additions to the handler's list do not appear
                // here; in TryDeserializing this runs before the ObjError itself is added, so it
                // holds only the attribute errors.
                AttrErrors = attrErrors == null ? new List<IError>() : attrErrors.ToList();
            }

            /// <summary>
            /// Reads InstanceGuid and TargetType from the proxy, so it needs a non-null Obj.
            /// </summary>
            public override string ToString()
            {
                return "Error: " +
                    Message +
                    " On object: " + Obj.InstanceGuid +
                    " of type: " + Obj.TargetType.Name;
            }
        }

        /// <summary>
        /// An error tied to one attribute of one object, carrying the schema attribute description
        /// so the message can name the attribute.
        /// </summary>
        public class AttrError : IError
        {
            public IDeserializationProxy Obj { get; private set; }
            public string Message { get; private set; }
            public ObjDesc ObjDesc { get; private set; }
            public DynamicAttrDesc DynamicAttrDesc { get; private set; }

            public AttrError(IDeserializationProxy obj, string message, ObjDesc objDesc, DynamicAttrDesc dynamicAttrDesc)
            {
                Obj = obj;
                Message = message;
                ObjDesc = objDesc;
                DynamicAttrDesc = dynamicAttrDesc;
            }

            public override string ToString()
            {
                return "Error: " +
                    Message +
                    " On attribute: " + DynamicAttrDesc.AttrName +
                    " On object: " + Obj.InstanceGuid +
                    " of type: " + Obj.TargetType.Name;
            }
        }

        /// <summary>
        /// Collects errors and warnings for a whole stream and decides for each object whether it
        /// is built. Errors reject the object they belong to: missing or wrongly typed references,
        /// enum integers with no name in the schema, and exceptions while building. Warnings, such
        /// as enum names with no compiled match or a proxy failing its IsSet check, are recorded
        /// without blocking the build.
        /// </summary>
        public class BasicErrorHandler : IErrorLog
        {
            /// <summary>
            /// Count of errors already charged to earlier objects; errors beyond this index belong
            /// to the object currently being read.
            /// </summary>
            private int _lastErrorIndex;
            private List<IError> _errors = new List<IError>();
            private List<IError> _warnings = new List<IError>();

            public IReadOnlyList<IError> Errors { get { return _errors; } }

            public IReadOnlyList<IError> Warnings { get { return _warnings; } }

            /// <summary>
            /// Logged as an error, so TryDeserializing rejects the referring object; the message
            /// names the missing guid and the expected type.
            /// </summary>
            public void RefObjNotFound<T>(IDeserializationProxy obj, ObjDesc objDesc, DynamicAttrDesc attrDesc, Guid referencedGuid) 
            {
                _errors.Add(new AttrError(obj, "The referenced object could not be found. "+
                    "Reference guid: " + referencedGuid.ToString() + " Expected object type: " + typeof(T).Name,
                    objDesc, attrDesc));
            }

            /// <summary>
            /// Also an error: the guid resolved, but to an object of a type other than T.
            /// </summary>
            public void RefObjIncorrectType<T>(IDeserializationProxy obj, ObjDesc objDesc, DynamicAttrDesc attrDesc, Type actual, Guid referencedGuid) 
            {
                _errors.Add(new AttrError(obj, "The referenced object has incorrect type. " +
                    "Reference guid: " + referencedGuid.ToString() + " Expected type: " + typeof(T).Name + " Actual type: " + actual.Name,
                    objDesc, attrDesc));
            }

            /// <summary>
            /// Only a warning: the object is still built with whatever the reader chose for that
            /// attribute.
            /// </summary>
            public void NoCorrespoindingEnumFound<T>(IDeserializationProxy obj, ObjDesc objDesc, DynamicAttrDesc attrDesc, string enumValueStr)
            {
                _warnings.Add(new AttrError(obj, "No corresponding enumeration found for the following named value in the schema: " +
                    enumValueStr + " The expected enum type: " + typeof(T).Name,
                    objDesc, attrDesc));
            }

            /// <summary>
            /// An error: an integer with no name in the schema's enum table rejects the object.
            /// </summary>
            public void NoEnumValueDefinitionInSchema<T>(IDeserializationProxy obj, ObjDesc objDesc, DynamicAttrDesc attrDesc, int enumValue)
            {
                _errors.Add(new AttrError(obj, "No corresponding named value found in the schema enum table for the following value: " + enumValue + 
                    " Expected enum type: " + typeof(T).Name,
                    objDesc, attrDesc));
            }

            /// <summary>
            /// Decides the outcome for the object just read. If no error was added since
            /// _lastErrorIndex, it builds the object, first adding a warning if proxy.IsSet is
            /// false; an exception while building is logged and null returned. Otherwise it wraps
            /// the new errors in one ObjError and returns null without building. Example: mark 0,
            /// object A logs two reference errors, count 2 differs, so an ObjError holding those
            /// two goes in at index 2, count and mark become 3, A is null; object B logs nothing,
            /// count 3 equals mark 3, and B is built.
            /// </summary>
            public T TryDeserializing<T>(IDeserializationProxy proxy, ObjDesc objDesc, Func<T> deserializerFunc) where T : class, ICSModelObject
            {
                if (Errors.Count == _lastErrorIndex)
                {
                    try
                    {
                        if (!proxy.IsSet)
                        {
                            _warnings.Add(new ObjError(proxy, objDesc, new ApplicationException("Deserialization proxy self validation failed.")));
                        }

                        // On success the mark is not moved; it still equals the error count unless
                        // building itself added errors.
                        return deserializerFunc.Invoke();
                    }
                    catch (Exception ex)
                    {
                        _errors.Add(new ObjError(proxy, objDesc, ex));
                        // Moving the mark past the logged exception keeps it from being charged to
                        // the next object.
                        _lastErrorIndex = _errors.Count;
                        return default(T);
                    }
                }
                else
                {
                    _errors.Add(new ObjError(proxy, objDesc,
                        new ApplicationException("Could not deserialize object, there were errors while deserializing it's attributes."),
                        Errors.Skip(_lastErrorIndex)));
                    // The mark moves past both the attribute errors and the wrapping ObjError.
                    _lastErrorIndex = _errors.Count;
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Binds one proxy and its descriptor to the shared BasicErrorHandler, so code reporting an
        /// attribute problem passes only the attribute and details; each method forwards with Obj
        /// and ObjDesc added. TryDeserializing takes its proxy as an argument but supplies the
        /// bound ObjDesc.
        /// </summary>
        public class SpecificErrorHandler : IErrorHandler
        {
            public IDeserializationProxy Obj { get; private set; }
            public ObjDesc ObjDesc { get; private set; }
            public BasicErrorHandler BasicErrorHandler { get; private set; }

            public SpecificErrorHandler(IDeserializationProxy obj, ObjDesc objDesc, BasicErrorHandler basicErrorHandler)
            {
                Obj = obj;
                ObjDesc = objDesc;
                BasicErrorHandler = basicErrorHandler;
            }

            public void NoCorrespoindingEnumFound<T>(DynamicAttrDesc attrDesc, string enumValueStr)
            {
                BasicErrorHandler.NoCorrespoindingEnumFound<T>(Obj, ObjDesc, attrDesc, enumValueStr);
            }

            public void NoEnumValueDefinitionInSchema<T>(DynamicAttrDesc attrDesc, int enumValue)
            {
                BasicErrorHandler.NoEnumValueDefinitionInSchema<T>(Obj, ObjDesc, attrDesc, enumValue);
            }

            public void RefObjIncorrectType<T>(DynamicAttrDesc attrDesc, Type actual, Guid referencedGuid)
            {
                BasicErrorHandler.RefObjIncorrectType<T>(Obj, ObjDesc, attrDesc, actual, referencedGuid);
            }

            public void RefObjNotFound<T>(DynamicAttrDesc attrDesc, Guid referencedGuid) 
            {
                BasicErrorHandler.RefObjNotFound<T>(Obj, ObjDesc, attrDesc, referencedGuid);
            }

            public T TryDeserializing<T>(IDeserializationProxy proxy, Func<T> deserializerFunc) where T : class, ICSModelObject
            {
                return BasicErrorHandler.TryDeserializing(proxy,ObjDesc,deserializerFunc);
            }
        }
    }
}
