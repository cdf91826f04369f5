/*
 * Makes deep value copies of model objects by saving them to an in-memory stream and loading that
 * stream straight back. The loaded objects whose guids match the originals are returned. Every
 * loaded object then has ResetInstanceGuid called on it.
 */
using NorroRex.Connection;
using NorroRex.ModelObjects;
using NorroRex.Serialization;
using NorroRex.Util;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace NorroRex.ModelObjects
{
    public static class CSModelObjectExtensions
    {
        public static T DeepValueCopy<T>(this T obj) where T : CSModelObject
        {
            // The guid is read before the round trip so the matching copy can be found among
            // everything the load returns.
            var originalObjID = obj.InstanceGuid;

            // Save CSmO
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            ConnectionHandler.Save(obj.Yield(), ms);
            ms.Position = 0;

            // load from compressed stream
            var copies = ConnectionHandler.LoadImportFile(ms).SelectMany(o => o.Value);

            // The match runs before ResetInstanceGuid is called, so it compares the guids as
            // loaded. If nothing matches, First throws InvalidOperationException.
            var newObj = copies.First(o => o.InstanceGuid == originalObjID);

            // reset instance guid for all
            foreach (var o in copies)
                o.ResetInstanceGuid();

            // The cast throws InvalidCastException if the matching copy is not a T.
            return (T)newObj;
        }

        public static IEnumerable<T> DeepValueCopy<T>(this IEnumerable<T> objs) where T : CSModelObject
        {
            // A set gives constant-time membership tests. Duplicate originals with the same guid
            // collapse into one entry.
            var originalObjIDs = new HashSet<Guid>();
            foreach (var obj in objs)
                originalObjIDs.Add(obj.InstanceGuid);

            // Save CSmO
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            ConnectionHandler.Save(objs, ms);
            ms.Position = 0;

            // load from compressed stream
            var copies = ConnectionHandler.LoadImportFile(ms).SelectMany(o => o.Value);

            var csmOS = new List<T>();
            foreach (var c in copies)
            {
                // Loaded objects whose guid did not match an original are reset but not returned.
                // The lookup must come before the reset so it compares against the loaded guid.
                if (originalObjIDs.Contains(c.InstanceGuid))
                {
                    csmOS.Add((T)c);
                }
                // reset instance guid for all
                c.ResetInstanceGuid();
            }
            return csmOS;
        }
    }
}
