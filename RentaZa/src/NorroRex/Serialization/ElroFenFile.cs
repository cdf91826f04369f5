/*
 * Fixed names and encodings for the ElroFen archive: the header text, the file extension, and the
 * schema, data and preview entry names. Text uses UTF-8 without a byte order mark, and binary
 * strings use little-endian UTF-16.
 */
using System.Text;

namespace NorroRex.Serialization
{
    public static class ElroFenFile
    {
        public static string ElroFenHeader { get; } = "ElroFen";
        public static string ElroFenExtension { get; } = "elrofen";
        public static string SCHEMAFILE { get; } = "schema.json";
        public static string DATAFILE { get; } = "data.bin";
        public static string PREVIEW_PNG { get; } = "preview.png";
        public static Encoding Encoding { get; } = new UTF8Encoding(false);
        public static Encoding BinaryEncoding { get; } = new UnicodeEncoding(false, true);
    }
}
