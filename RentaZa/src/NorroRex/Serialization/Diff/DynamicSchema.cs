using System;
using System.Collections.Generic;
using NorroRex.Serialization;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Util.SimpleJson;

namespace NorroRex.Serialization.Diff
{
    /// <summary>
    /// Lookup tables for one file version. TypeIDtoName resolves the type IDs read from binary data
    /// to descriptors. Metadata is null when none is supplied.
    /// </summary>
    public class DynamicSchema
    {
        public ElroFenVersion Version { get; }
        public Dictionary<int, DynamicObjDesc> TypeIDtoName { get; } = new Dictionary<int, DynamicObjDesc>();

        /// <summary>
        /// Has a dictionary table for every schema. Each table maps DB index to enum name.
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> EnumTable { get; private set; } = new Dictionary<string, Dictionary<int, string>>();

        public DynamicSchema(ElroFenVersion version, JSONNode metadata = null)
        {
            Version = version;
            Metadata = metadata;
        }

        public JSONNode Metadata { get; }
    }
}
