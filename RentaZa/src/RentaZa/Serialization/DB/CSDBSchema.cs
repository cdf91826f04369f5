/*
 * Describes a database schema of enum types and object types and renders it in two forms: a JSON
 * document with a source and version header followed by descriptor arrays, and a bracketed text
 * form wrapped in schema tags. CSDBSchema holds the object descriptors keyed by int, an enum
 * context, a version and an optional dynamic schema. ObjDesc and AttrDesc each render their own
 * text group, which CSDBSchema.ToString joins in dictionary order. Text output is built from the
 * SchemaDesc tokens and JSON output from the JSON_Schema_Keys names. AddMetaData works on JSON
 * text that has already been serialized, reparsing it to add a metadata section.
 */
using NorroRex.ModelObjects;
using NorroRex.Serialization.Diff;
using NorroRex.Util;
using SimpleJSON;
using System;
using System.Collections.Generic;

namespace NorroRex.Serialization
{
    /// <summary>
    /// Tokens of the text form; an enum group comes out as "{EnumType;ENUM;{Name;0}{Other;1}}" and
    /// an object group as "{Type;id;" followed by its attribute groups and "}".
    /// </summary>
    public struct SchemaDesc
    {
        public static readonly string groupBegin = "{";
        public static readonly string groupEnd = "}";
        public static readonly string delimiter = ";";
        public static readonly string enumTag = "ENUM";
        public static readonly string schemaOpenTag = "<schema>";
        public static readonly string schemaCloseTag = "</schema>";
    }

    /// <summary>
    /// The first group are read-only properties, while MetaData and the ELROFEN_Source keys are
    /// assignable static fields, so reassigning one changes the key used by every reader and writer
    /// in the process.
    /// </summary>
    public static class JSON_Schema_Keys
    {
        public static string ELROFEN_Schema => "ELROFEN_Schema";
        public static string EnumTypeName => "EnumTypeName";
        public static string EnumValues => "EnumValues";
        public static string EnumValueName => "EnumValueName";
        public static string EnumValue => "EnumValue";
        public static string ObjTypeName => "ObjTypeName";
        public static string ObjTypeID => "ObjTypeID";
        public static string ObjTypeAttrs => "ObjTypeAttrs";
        public static string AttrName => "AttrName";
        public static string AttrValueType => "AttrValueType";
        public static string AttrUnit => "AttrUnit";
        public static string EnumDescriptors => "EnumDescriptors";
        public static string ObjectDescriptors => "ObjectDescriptors";

        public static string MetaData = "Metadata";
        public static string Meta_NumberOfBeams = "NumberOfBeams";
        public static string Meta_HasResults = "HasResults";

        public static string ELROFEN_Source = "ELROFEN_Source";
        public static string ELROFEN_Agent = "Agent";
        public static string ELROFEN_Version = "Version";
        public static string ELROFEN_Version_Major = "Major";
        public static string ELROFEN_Version_Minor = "Minor";
        public static string ELROFEN_Version_Patch = "Patch";

    }

    public class CSDBSchema
    {
        /// <summary>
        /// The initializer is replaced by the constructor, which stores the caller's dictionary
        /// itself, so later changes the caller makes to it show up in both serializers.
        /// </summary>
        public IReadOnlyDictionary<int, ObjDesc> ObjDescs { get; } = new Dictionary<int, ObjDesc>();
        public ElroFenVersion Version { get; }
        public DynamicSchema DynamicSchema { get; }

        public IReadOnlyDictionary<string, IReadOnlyDictionary<string, int>> EnumContext { get; }

        /// <summary>
        /// The constructor does not fill this list, so enum descriptors are emitted only for types
        /// added to it afterwards.
        /// </summary>
        public List<Type> EnumTypes { get; } = new List<Type>();

        public CSDBSchema(Dictionary<int, ObjDesc> objDescs, IReadOnlyDictionary<string, IReadOnlyDictionary<string, int>> enumContext, ElroFenVersion version, DynamicSchema dynamicSchema = null)
        {
            ObjDescs = objDescs;
            DynamicSchema = dynamicSchema;
            EnumContext = enumContext;
            Version = version;
        }

        /// <summary>
        /// Produces {EnumTypeName, EnumValues:[{EnumValueName, EnumValue}, ...]} with one array
        /// entry per declared value, in GetEnumValues order.
        /// </summary>
        public static JSONNode EnumToJSON(Type enumType)
        {
            var enumDesc = new JSONObject();

            enumDesc.Add(JSON_Schema_Keys.EnumTypeName, enumType.ToString());

            var enumValues = new JSONArray();
            int i = 0;
            foreach (Enum e in enumType.GetEnumValues())
            {
                // Both keys are written to element i, and only the second line advances i;
                // advancing it here would split a value's name and number across two entries.
                enumValues[i][JSON_Schema_Keys.EnumValueName] = e.ToStringWithRemap();
                // Convert.ToInt32 throws OverflowException for an enum value outside the int
                // range, for example in a long-based enum.
                enumValues[i++][JSON_Schema_Keys.EnumValue] = Convert.ToInt32(e);
            }
            enumDesc.Add(JSON_Schema_Keys.EnumValues, enumValues);
            return enumDesc;
        }

        /// <summary>
        /// Creates the Metadata object if it is missing and overwrites NumberOfBeams and HasResults
        /// if they are present, then pretty-prints with an indent of 2 and appends CRLF.
        /// </summary>
        public static string AddMetaData(string schema, int numberOfBeams, bool hasResults)
        {
            var dynamicAppendedJSON = JSONNode.Parse(schema);
            dynamicAppendedJSON[JSON_Schema_Keys.MetaData][JSON_Schema_Keys.Meta_NumberOfBeams] = numberOfBeams;
            dynamicAppendedJSON[JSON_Schema_Keys.MetaData][JSON_Schema_Keys.Meta_HasResults] = hasResults;
            var toSchemaText = dynamicAppendedJSON.ToString(2) + "\r\n";
            return toSchemaText;
        }

        /// <summary>
        /// The header records ElroFenVersion.Current, the running version, rather than the Version
        /// property. Enum descriptors are written first, then object descriptors, each array filled
        /// by index from 0. If EnumTypes or ObjDescs is empty, the matching array is never written.
        /// </summary>
        public JSONNode ToJSON()
        {
            JSONNode jsonDoc = new JSONObject();

            jsonDoc[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Agent] = ElroFenVersion.Current.Agent;
            jsonDoc[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Major] = ElroFenVersion.Current.Major;
            jsonDoc[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Minor] = ElroFenVersion.Current.Minor;
            jsonDoc[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Patch] = ElroFenVersion.Current.Patch;

            int i = 0;
            foreach (var enumType in EnumTypes)
            {
                jsonDoc[JSON_Schema_Keys.ELROFEN_Schema][JSON_Schema_Keys.EnumDescriptors][i++] = EnumToJSON(enumType);
            }

            // Resets the counter so that ObjectDescriptors starts at index 0 and does not continue
            // on from the enum count.
            i = 0;
            foreach (var desc in ObjDescs)
            {
                jsonDoc[JSON_Schema_Keys.ELROFEN_Schema][JSON_Schema_Keys.ObjectDescriptors][i++] = desc.Value.ToJSON();
            }

            return jsonDoc;
        }

        /// <summary>
        /// Text form: the open tag, one line per enum type, then each ObjDesc's own line, then the
        /// close tag, with each line ended by Environment.NewLine.
        /// </summary>
        public override string ToString()
        {
            var resultStr = SchemaDesc.schemaOpenTag + Environment.NewLine;

            foreach (var enumType in EnumTypes)
            {
                resultStr += SchemaDesc.groupBegin + enumType.ToString() + SchemaDesc.delimiter + SchemaDesc.enumTag + SchemaDesc.delimiter;
                // Unboxing each value to int works only for enums whose underlying type is int;
                // any other underlying type throws InvalidCastException here.
                foreach (int o in enumType.GetEnumValues())
                {
                    resultStr += SchemaDesc.groupBegin + Enum.GetName(enumType, o) + SchemaDesc.delimiter + o.ToString() + SchemaDesc.groupEnd;
                }
                resultStr += SchemaDesc.groupEnd + Environment.NewLine;
            }

            foreach (var desc in ObjDescs.Values)
            {
                resultStr +=
                    desc.ToString();
            }
            resultStr += SchemaDesc.schemaCloseTag + Environment.NewLine;

            return resultStr;
        }
    }

    /// <summary>
    /// Ties a DynamicObjDesc to a known ObjectType, passing the enum name to the base as the type
    /// name so that ObjType and the base name agree.
    /// </summary>
    public class ObjDesc : DynamicObjDesc
    {
        public override string ObjType => ObjectType.ToString();

        public override ObjectType ObjectType { get; }

        public ObjDesc(ObjectType objectType, List<DynamicAttrDesc> attrDescs) : base(objectType.ToString(), attrDescs)
        {
            ObjectType = objectType;
        }

        public override string ToString()
        {
            // The group opens with the type name and its numeric value, so an ObjectType of value
            // 3 named X starts "{X;3;".
            var resultStr = SchemaDesc.groupBegin + ObjectType.ToString() + SchemaDesc.delimiter + ((int)ObjectType).ToString() + SchemaDesc.delimiter;

            // The foreach casts each entry to AttrDesc, so every entry in AttrDescList must be an
            // AttrDesc or an InvalidCastException is thrown.
            foreach (AttrDesc attr in AttrDescList)
            {
                resultStr += attr.ToString();
            }
            resultStr += SchemaDesc.groupEnd + Environment.NewLine;
            return resultStr;
        }

        /// <summary>
        /// Writes to both the ordered list used by ToString and the lookup keyed by AttrName, which
        /// keeps the two in step.
        /// </summary>
        internal void AddAttrDesc(AttrDesc attrDesc)
        {
            _attrDescList.Add(attrDesc);
            _attrDescs.Add(attrDesc.AttrName, attrDesc);
        }
    }

    public class AttrDesc : DynamicAttrDesc
    {
        private readonly string _dynamicAttrName;

        /// <summary>
        /// Dynamic attributes report the name they were given; fixed ones report the enum member
        /// name.
        /// </summary>
        public override string AttrName => _dynamicAttrName ?? AttributeName.ToString();

        public override AttributeName AttributeName { get; }

        /// <summary>
        /// Used for attributes with no AttributeName member. ToString prints AttributeName, so
        /// these show as Dynamic_Attr in the text form, while AttrName returns attrName.
        /// </summary>
        public AttrDesc(string attrName, AttrValueType attrValueType, Unit unit, string enumType = "") : base(attrName, unit, attrValueType, enumType)
        {
            AttributeName = AttributeName.Dynamic_Attr;
            _dynamicAttrName = attrName;
        }

        public AttrDesc(AttributeName attributeName, AttrValueType attrValueType, Unit unit = Unit.noUnit) : base(attributeName.ToString(), unit, attrValueType)
        {
            AttributeName = attributeName;
        }

        public AttrDesc(AttributeName attributeName, AttrValueType attrValueType, string enumType) : base(attributeName.ToString(), Unit.noUnit, attrValueType, enumType)
        {
            AttributeName = attributeName;
        }

        public override string ToString()
        {
            try
            {
                // The third field is the unit name unless an enum type is set, in which case the
                // enum type name replaces it: "{attr;valuetype;unit}" or
                // "{attr;valuetype;enumtype}".
                string unitEnumValueOrString = Unit.ToString();
                if (!string.IsNullOrEmpty(EnumType))
                {
                    unitEnumValueOrString = EnumType;
                }

                return SchemaDesc.groupBegin +
                      AttributeName.ToString() + SchemaDesc.delimiter +
                      AttrValueType.ToString() + SchemaDesc.delimiter +
                      unitEnumValueOrString + SchemaDesc.groupEnd;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
