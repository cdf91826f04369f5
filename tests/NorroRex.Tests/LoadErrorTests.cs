/*
 * Each test saves a small sample model, rewrites the schema text stored in the saved file's zip
 * archive, then loads the result and checks what the reader reports. EditSchema keeps the fixed
 * header bytes as they are. It unpacks the rest as a zip, swaps the schema entry for an edited
 * copy and can add bytes to the data entry. The tests then check either the exception that refuses
 * the file, or the warnings and errors logged while the damaged objects are left out.
 */
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace NorroRex.Tests
{
    /// <summary>
    /// Harmless mistakes in a file end in the error log, or in the exception the reader has for them.
    /// </summary>
    public class LoadErrorTests
    {
        /// <summary>
        /// The file with its schema.json edited and, where given, records appended to its data.bin.
        /// </summary>
        internal static byte[] EditSchema(byte[] file, Func<string, string> edit, byte[] appendData = null)
        {
            // The header is counted in encoded bytes, not characters, so the archive is taken to
            // start at exactly this offset.
            var header = ElroFenFile.Encoding.GetBytes(ElroFenFile.ElroFenHeader).Length;
            var zipped = new MemoryStream();
            zipped.Write(file, header, file.Length - header);
            // The final `true` keeps the memory stream open when the archive is disposed. The
            // archive only writes its directory on dispose, so `zipped.ToArray()` must come after
            // this block.
            using (var archive = new ZipArchive(zipped, ZipArchiveMode.Update, true))
            {
                var entry = archive.GetEntry(ElroFenFile.SCHEMAFILE);
                string schema;
                using (var reader = new StreamReader(entry.Open()))
                    schema = reader.ReadToEnd();
                // The old entry is deleted and a new one created, so the entry holds only the
                // edited text even if that text is shorter than the old one.
                entry.Delete();
                using (var writer = new StreamWriter(archive.CreateEntry(ElroFenFile.SCHEMAFILE).Open()))
                    writer.Write(edit(schema));
                if (appendData != null)
                {
                    using var data = archive.GetEntry(ElroFenFile.DATAFILE).Open();
                    // Seeking to the end keeps the existing records and puts the new bytes after
                    // them.
                    data.Seek(0, SeekOrigin.End);
                    data.Write(appendData);
                }
            }
            return file.Take(header).Concat(zipped.ToArray()).ToArray();
        }

        [Fact]
        public void FileFromNewerMajorVersionIsRefused()
        {
            // The match depends on the schema's exact formatting, with one space after the colon.
            // The message must then name the unknown major version.
            var file = EditSchema(SampleModels.Save(SampleModels.Small()), s => s.Replace("\"Major\": 5", "\"Major\": 99"));
            var e = Assert.Throws<ApplicationException>(() => SampleModels.Load(file, out _));
            Assert.Contains("99", e.Message);
        }

        [Fact]
        public void EnumValueTheSchemaDoesNotNameIsLoggedAndItsObjectLeftOut()
        {
            var file = EditSchema(SampleModels.Save(SampleModels.Small()), s => s.Replace("\"EccType_C\"", "\"EccType_Renamed\""));
            var loaded = SampleModels.Load(file, out var errors);

            // The renamed value is reported as a warning, and the enum it fails to match is
            // reported as an error.
            Assert.Contains(errors.Warnings, w => w.Message.Contains("EccType_Renamed"));
            Assert.Contains(errors.Errors, e => e.Message.Contains("eEccType"));
            Assert.Empty(loaded.GetObjectList<NodeLoad>());
            Assert.Single(loaded.GetObjectList<LoadCase>());
        }

        [Fact]
        public void ReferenceToAnObjectOfAnotherTypeIsLoggedAndItsObjectLeftOut()
        {
            // The two field names are swapped through a placeholder. Without it, the second
            // `Replace` would turn both into the same name.
            var file = EditSchema(SampleModels.Save(SampleModels.Small()), s => s
                .Replace("\"STRUCTURAL_MEMBER_SectionID\"", "\"SWAP\"").Replace("\"STRUCTURAL_MEMBER_EdgeID\"", "\"STRUCTURAL_MEMBER_SectionID\"").Replace("\"SWAP\"", "\"STRUCTURAL_MEMBER_EdgeID\""));
            var loaded = SampleModels.Load(file, out var errors);

            Assert.Contains(errors.Errors, e => e.Message.Contains("incorrect type") && e.Message.Contains("Expected type: Section"));
            Assert.Empty(loaded.GetObjectList<Beam>());
            Assert.Single(loaded.GetObjectList<Plate>());
        }
    }
}
