/*
 * Holds the schema that describes a serialized model: object descriptors keyed by numeric id, enum
 * context, a version and an optional dynamic schema. ToJSON builds the JSON header with the source
 * agent and version, the enum types and every object descriptor. AddMetaData later reparses that
 * JSON text to add a beam count and a results flag. ToString emits the same content in the older
 * brace-delimited text format built from SchemaDesc tokens. EnumTypes starts empty and is filled
 * only by callers, so both outputs list just the enums added to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZa.Serialization.Diff.DynamicDesc;
using NorroRex.Util;
using NorroRex.Serialization;
using DynamicSchema = NorroRex.Serialization.Diff.DynamicSchema;
using RentaZa.Util.SimpleJson;

namespace RentaZa.Serialization.Desc;

/* 
 * ELROFENS BINARY FILES START with a JSON schema.
 * The version is appended to the schema.
 */

public class CSDBSchema
{
    /// <summary>
    /// Builds {EnumTypeName, EnumValues: [{EnumValueName, EnumValue}, ...]} with one array element
    /// per enum value, in GetEnumValues order. aIdx is advanced only on the second assignment, so
    /// the name and the number land in the same element.
    /// </summary>
    public static JSONNode EnumToJSON(Type enumType)
    {
        JSONObject eNode = new JSONObject();
        eNode.Add(JSON_Schema_Keys.EnumTypeName, enumType.ToString());
        JSONArray aNode = new JSONArray();
        int aIdx = 0;
        foreach (var e in enumType.GetEnumValues())
        {
            aNode[aIdx][JSON_Schema_Keys.EnumValueName] = ((Enum)e).ToStringWithRemap();
            aNode[aIdx++][JSON_Schema_Keys.EnumValue] = Convert.ToInt32(e);
        }
        eNode.Add(JSON_Schema_Keys.EnumValues, aNode);
        return eNode;
    }

    /// <summary>
    /// Works on serialized schema text rather than a node. It parses the text, sets
    /// Metadata.NumberOfBeams and Metadata.HasResults, and writes it back indented by 2 with a
    /// trailing CRLF.
    /// </summary>
    public static string AddMetaData(string schema, int numberOfBeams, bool hasResults)
    {
        var node = JSONNode.Parse(schema);
        node[JSON_Schema_Keys.MetaData][JSON_Schema_Keys.Meta_NumberOfBeams] = numberOfBeams;
        node[JSON_Schema_Keys.MetaData][JSON_Schema_Keys.Meta_HasResults] = hasResults;
        return node.ToString(2) + "\r\n";
    }


    public JSONNode ToJSON()
    {
        JSONNode schemaNode = new JSONObject();
        // Source details come from ElroFenVersion.Current, not from the Version property.
        schemaNode[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Agent] = ElroFenVersion.Current.Agent;
        schemaNode[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Major] = ElroFenVersion.Current.Major;
        schemaNode[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Minor] = ElroFenVersion.Current.Minor;
        schemaNode[JSON_Schema_Keys.ELROFEN_Source][JSON_Schema_Keys.ELROFEN_Version][JSON_Schema_Keys.ELROFEN_Version_Patch] = ElroFenVersion.Current.Patch;                        
        // i indexes the EnumDescriptors array and is reset before filling ObjectDescriptors.
        int i = 0;
        foreach (var enumType in EnumTypes)
        {
            schemaNode[JSON_Schema_Keys.ELROFEN_Schema][JSON_Schema_Keys.EnumDescriptors][i++] = EnumToJSON(enumType);
        }

        i = 0;
        foreach (var kv in ObjDescs)
        {
            schemaNode[JSON_Schema_Keys.ELROFEN_Schema][JSON_Schema_Keys.ObjectDescriptors][i++] = kv.Value.ToJSON();
        }

        return schemaNode;
    }

    public ElroFenVersion Version { get; }
    public DynamicSchema DynamicSchema { get; }
    public IReadOnlyDictionary<int, DynamicObjDesc> ObjDescs { get; } = new Dictionary<int, DynamicObjDesc>();
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string,int>> EnumContext { get; }
    public IReadOnlyDictionary<string, int> ObjIDs { get; } = new Dictionary<string, int>();
    public List<Type> EnumTypes { get; } = new List<Type>();


    public CSDBSchema(Dictionary<int, DynamicObjDesc> objDescs, IReadOnlyDictionary<string, IReadOnlyDictionary<string,int>> enumContext, ElroFenVersion version, DynamicSchema dynamicSchema = null)
    {
        ObjDescs = objDescs;
        DynamicSchema = dynamicSchema;
        EnumContext = enumContext;
        Version = version;
        // Reverse lookup from object type name to id; ToDictionary throws ArgumentException when
        // two descriptors share an ObjType.
        ObjIDs = objDescs.ToDictionary(kv => kv.Value.ObjType, kv => kv.Key);

    }
    /// <summary>
    /// Layout: &lt;schema&gt;, then one line per enum as {Type;ENUM;{Name;Value}...}, then each
    /// object descriptor's own line, then &lt;/schema&gt;. The (int) unboxing needs int-backed
    /// enums, and the foreach cast needs every descriptor to be an ObjDesc, else
    /// InvalidCastException is thrown.
    /// </summary>
    public override string ToString()
    {
        var schemaStr = SchemaDesc.schemaOpenTag + Environment.NewLine;
        foreach (var enumType in EnumTypes)
        {
            schemaStr += SchemaDesc.groupBegin + enumType.ToString() + SchemaDesc.delimiter + SchemaDesc.enumTag + SchemaDesc.delimiter;
            foreach (var enumValue in enumType.GetEnumValues())
            {
                schemaStr += SchemaDesc.groupBegin + Enum.GetName(enumType, enumValue) + SchemaDesc.delimiter + ((int)enumValue).ToString() + SchemaDesc.groupEnd;
            }
            schemaStr += SchemaDesc.groupEnd + Environment.NewLine;
        }
        foreach (ObjDesc objDesc in ObjDescs.Values)
        {
            schemaStr += objDesc.ToString();
        }
        schemaStr += SchemaDesc.schemaCloseTag + Environment.NewLine;
        return schemaStr;
    }
}


/// <summary>
/// Key names for the JSON schema. Most equal their property names through nameof, while the
/// metadata and source keys are mutable static fields holding fixed literals.
/// </summary>
public static class JSON_Schema_Keys
{
    public static string ELROFEN_Schema => nameof(ELROFEN_Schema);
    public static string EnumTypeName => nameof(EnumTypeName);
    public static string EnumValues => nameof(EnumValues);
    public static string EnumValueName => nameof(EnumValueName);
    public static string EnumValue => nameof(EnumValue);
    public static string ObjTypeName => nameof(ObjTypeName);
    public static string ObjTypeID => nameof(ObjTypeID);
    public static string ObjTypeAttrs => nameof(ObjTypeAttrs);
    public static string AttrName => nameof(AttrName);
    public static string AttrValueType => nameof(AttrValueType);
    public static string AttrUnit => nameof(AttrUnit);
    public static string EnumDescriptors => nameof(EnumDescriptors);
    public static string ObjectDescriptors => nameof(ObjectDescriptors);
    public static string MetaData = "Metadata";
    public static string Meta_NumberOfBeams =  "NumberOfBeams";
    
    public static string Meta_HasResults= "HasResults";

    public static string ELROFEN_Source = "ELROFEN_Source";
    public static string ELROFEN_Agent = "Agent";
    public static string ELROFEN_Version = "Version";
    public static string ELROFEN_Version_Major = "Major";
    public static string ELROFEN_Version_Minor = "Minor";
    public static string ELROFEN_Version_Patch = "Patch";
}
