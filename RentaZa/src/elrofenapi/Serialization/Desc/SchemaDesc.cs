/*
 * Tokens of the text schema, so an enum line reads like {Type;ENUM;{Name;1}} between <schema> and
 * </schema>.
 */
namespace RentaZa.Serialization.Desc;

public struct SchemaDesc
{
    public static readonly string groupBegin = "{";
    public static readonly string groupEnd = "}";
    public static readonly string delimiter = ";";
    public static readonly string enumTag = "ENUM";
    public static readonly string schemaOpenTag = "<schema>";
    public static readonly string schemaCloseTag = "</schema>";
}
