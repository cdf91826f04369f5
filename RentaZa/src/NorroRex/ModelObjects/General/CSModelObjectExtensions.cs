/*
 * Makes deep copies of model objects by serializing them and reading the result back, and compares
 * two objects by saving both and diffing the streams. The single-object copy borrows a binary
 * writer and reader from two pools and reads against a schema that is built once, on first use,
 * from the writer's own schema output. The collection copy instead saves a whole model and loads
 * it back as an import. In both copy paths the wanted objects are picked out by their original
 * instance Guids, and only then is every read-back object's Guid reset.
 */
using NorroRex.Connection;
using NorroRex.Serialization;
using NorroRex.Util;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.Diffs;
using RentaZa.Serialization.Diff.Rules;
using RentaZa.Util.Other;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorroRex.ModelObjects.General
{
    public static class CSModelObjectExtensions
    {

        /// <summary>
        /// Each call takes one writer and one reader from these pools and hands them back when it
        /// finishes, so the instances are reused across calls.
        /// </summary>
        private static readonly ConcurrentObjectPool<DBSerializer> _deepValueCopyWriters = new(() => new DBSerializer(Guid.Empty));
        private static readonly ConcurrentObjectPool<DBDeSerializer> _deepValueCopyReaders = new(() => new DBDeSerializer());



        /// <summary>
        /// Cache for the schema property below; it stays null until the first single-object copy
        /// reads the schema.
        /// </summary>
        private static CSDBSchema _schema = null;
        private static CSDBSchema schema
        {
            get
            {
                if (_schema == null)
                {
                    // The schema is written into memory, rewound, parsed as dynamic schema JSON
                    // and turned into the static schema that the binary reader needs.
                    MemoryStream fs = new();

                    // Fills the schema with appropriate information

                    var _dbSerializer = _deepValueCopyWriters.Get;
                    _dbSerializer.WriteSchema(fs, false);
                    // Rewinding is required because reading starts at the stream's current
                    // position, which is at the end after writing.
                    fs.Position = 0;
                    _schema = NorroRex.Serialization.DBDeSerializer.BuildStaticSchema(NorroRex.Serialization.DBDeSerializer.ReadDynamicSchemaJSON(fs));
                    _deepValueCopyWriters.Return(_dbSerializer);

                }
                return _schema;
            }
        }


        public static T DeepValueCopy<T>(this T obj) where T : ModelObject
        {
            // The Guid is captured first because the read-back list can hold more than one object,
            // and the requested copy is the one carrying the original's Guid; First throws if no
            // object matches.
            Guid originalObjID = obj.InstanceGuid;

            var mem = new MemoryStream();
            var dbSerializer = _deepValueCopyWriters.Get;
            var dbDeSerializer = _deepValueCopyReaders.Get;
            obj.Serialize(dbSerializer);
            dbSerializer.WriteBinaryData(mem, false);
            mem.Position = 0;

            var copies = dbDeSerializer.DeserializeBinaryStream(mem, schema, out var _).AsList;
            T ret = (T)copies.First((o) => o.InstanceGuid == originalObjID);

            // The reset runs after the lookup above, because the lookup depends on the Guids still
            // matching the original ones.
            foreach (ModelObject copy in copies)
                copy.ResetInstanceGuid();


            _deepValueCopyWriters.Return(dbSerializer);
            _deepValueCopyReaders.Return(dbDeSerializer);
            return ret;
        }


        /// <summary>
        /// Each object is saved on its own as a one-element sequence, both streams are rewound so
        /// reading starts at their beginning, and the two are handed to ElroFenDiff in the order
        /// obj, other; the result is keyed by Guid.
        /// </summary>
        public static IReadOnlyDictionary<Guid, ObjDiff> Diff<T>(this T obj, T other) where T : ModelObject
        {
            MemoryStream strmObj = new MemoryStream();
            MemoryStream strmOther = new MemoryStream();
            ConnectionHandler.Save(obj.Yield(), strmObj);
            ConnectionHandler.Save(other.Yield(), strmOther);

            strmObj.Seek(0, SeekOrigin.Begin);
            strmOther.Seek(0, SeekOrigin.Begin);

            NorroRex.Serialization.Diff.ElroFenDiff diff = new NorroRex.Serialization.Diff.ElroFenDiff(
                   new NorroRex.Serialization.Diff.DiffBasis(strmObj, strmOther),
                   null);

            return diff.Diffs;
        }

        /// <summary>
        /// The input is enumerated twice, once for the Guids and once to fill the model, so a lazy
        /// sequence is evaluated twice. Results follow the loaded model's order, not the input
        /// order, and duplicate inputs collapse because the Guids go into a set.
        /// </summary>
        public static IEnumerable<T> DeepValueCopy<T>(this IEnumerable<T> objs) where T : ModelObject
        {
            var guids = new HashSet<Guid>();
            foreach (var item in objs)
                guids.Add(item.InstanceGuid);

            var stream = new MemoryStream();
            var model = new NorroRexModel();
            foreach (var item in objs)
                model.Add(item);
            ConnectionHandler.Save(model, stream);

            stream.Position = 0;

            var loadedModel = ConnectionHandler.LoadImportFile(stream);
            var copies = loadedModel.AsList;
            var ret = new List<T>();
            foreach (var copy in copies)
            {
                // Objects loaded along with the inputs but not among them are still reset, yet are
                // left out of the result.
                if(guids.Contains(copy.InstanceGuid))
                    ret.Add((T)copy);
                copy.ResetInstanceGuid();
            }
            return ret;
        }
    }
}
