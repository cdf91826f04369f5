/*
 * Loads two ElroFen archives and sorts their objects by InstanceGuid into those present only in A,
 * only in B, or in both, which ElroFenDiff then compares pair by pair. Each archive is read fully
 * into memory and unzipped by DBDeSerializer into a schema and a binary data stream. That stream
 * is then walked object by object with a BinaryDiffReader and ObjProxy.InitFromReader. A is read
 * completely before B, so each B object can be matched by guid against the A objects not yet
 * matched. The static helpers build DiffRules from a schema, and DeserializeToDynamicProxy reads a
 * single archive into a flat list, with caller-chosen handling of duplicate and empty guids.
 */
using NorroRex.ModelObjects;
using RentaZa.Serialization;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Diff.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace NorroRex.Serialization.Diff
{
    public class DiffBasis
    {
        //map guid to key A and value B
        private Dictionary<Guid, KeyValuePair<ObjProxy, ObjProxy>> _common = new Dictionary<Guid, KeyValuePair<ObjProxy, ObjProxy>>();
        /// <summary>
        /// Once construction finishes, a guid sits in at most one of _onlyInA, _onlyInB and
        /// _common; a match moves an entry from _onlyInA to _common.
        /// </summary>
        private Dictionary<Guid, ObjProxy> _onlyInA = new Dictionary<Guid, ObjProxy>();
        private Dictionary<Guid, ObjProxy> _onlyInB = new Dictionary<Guid, ObjProxy>();

        public IReadOnlyDictionary<Guid, KeyValuePair<ObjProxy, ObjProxy>> Common => _common;
        public IReadOnlyDictionary<Guid, ObjProxy> OnlyInA => _onlyInA;
        public IReadOnlyDictionary<Guid, ObjProxy> OnlyInB => _onlyInB;

        public DynamicSchema ASchema { get; }
        public DynamicSchema BSchema { get; }

        /// <summary>
        /// Custom method to generate a general diff rule, given a selection of object and attribute names to compare with a given rule.
        /// </summary>
        public static DiffRules GeneralRule<T>(
            DynamicSchema aSchema,
            Func<DynamicObjDesc, bool> objFilter,
            Func<DynamicAttrDesc, bool> attrFilter,
            ParametricRule<T> rule,
            T ruleParam = default(T),
            string desc = null,
            DiffRules diffRules = null,
            Dictionary<string, string> attrRemap = null)
        {
            diffRules = diffRules ?? new DiffRules();
            attrRemap = attrRemap ?? new Dictionary<string, string>();

            // Walks every object descriptor in the schema. For each one that objFilter accepts,
            // every attribute that attrFilter accepts gets the same rule, parameter and
            // description, keyed by object type and attribute name. The second name comes from
            // attrRemap when it has an entry and is the attribute name itself otherwise. For
            // example, attrRemap {"Len": "Length"} pairs Len with Length, while other attributes
            // pair with themselves.
            foreach (var kvp in aSchema.TypeIDtoName)
            {
                if (objFilter(kvp.Value))
                {
                    foreach (var attrKvp in kvp.Value.AttrDescs)
                    {
                        if (attrFilter(attrKvp.Value))
                        {
                            diffRules.AddRule(kvp.Value.ObjType, attrKvp.Key,
                                attrRemap.ContainsKey(attrKvp.Key) ? attrRemap[attrKvp.Key] : attrKvp.Key, rule,
                                ruleParam, desc);
                        }
                    }
                }
            }

            return diffRules;
        }

        /// <summary>
        /// Generates default diff rules.
        /// </summary>
        public static DiffRules GenerateDefaultDiffRules(DynamicSchema aSchema,
            DiffRules diffRules = null)
        {
            // When diffRules is passed in, the default rules are added to that same object, so the
            // caller's instance is changed and returned.
            diffRules = diffRules ?? new DiffRules();
            diffRules.AddDefaultRules(aSchema);
            return diffRules;
        }

        public static List<ObjProxy> DeserializeToDynamicProxy(Stream elrofenFile, Action<ObjProxy> duplicateGuidHandler = null, Action<ObjProxy> nullGuidHandler = null)
        {
            byte[] allBytes = new byte[elrofenFile.Length];
            elrofenFile.Read(allBytes, 0, (int)elrofenFile.Length);

            var ms = new MemoryStream(allBytes, false);
            // aMap collects every proxy read so far and is handed to InitFromReader on each step.
            var aMap = new Dictionary<Guid, IModelObject>();
            var lst = new List<ObjProxy>();
            DBDeSerializer.UnzipElroFen(ms, out DynamicSchema aSchema, out Stream aBin);
            var reader = new BinaryDiffReader(aBin, ElroFenFile.BinaryEncoding);

            while (reader.Stream.Position != reader.Stream.Length)
            {
                var desc = reader.GetObjDesc(aSchema);
                var proxy = ObjProxy.InitFromReader(aSchema, desc, reader, aMap);
                lst.Add(proxy);
                // A repeated guid goes to duplicateGuidHandler and an empty guid to
                // nullGuidHandler, but only when the matching handler is given; a duplicate never
                // reaches the empty-guid check. Every proxy is still added to the returned list.
                if (aMap.ContainsKey(proxy.InstanceGuid) && duplicateGuidHandler != null)
                    duplicateGuidHandler(proxy);
                else if (proxy.InstanceGuid == Guid.Empty && nullGuidHandler != null)
                    nullGuidHandler(proxy);
                // With a duplicate handler, only the first proxy for a guid stays in aMap. Without
                // one, Dictionary.Add throws ArgumentException on the second proxy with that guid.
                if (duplicateGuidHandler == null || !aMap.ContainsKey(proxy.InstanceGuid))
                    aMap.Add(proxy.InstanceGuid, proxy);
            }

            return lst;
        }

        public DiffBasis(Stream aSource, Stream bSource)
        {

            var allBytesA = new byte[aSource.Length];
            var allBytesB = new byte[bSource.Length];
            aSource.Read(allBytesA, 0, (int)aSource.Length);
            bSource.Read(allBytesB, 0, (int)bSource.Length);

            // Each source is copied into its own read-only MemoryStream before unzipping, so A and
            // B are parsed independently.
            var msA = new MemoryStream(allBytesA, false);
            var msB = new MemoryStream(allBytesB, false);

            var aMap = new Dictionary<Guid, IModelObject>();
            var bMap = new Dictionary<Guid, IModelObject>();
            DBDeSerializer.UnzipElroFen(msA, out DynamicSchema aSchema, out Stream aBin);
            DBDeSerializer.UnzipElroFen(msB, out DynamicSchema bSchema, out Stream bBin);
            ASchema = aSchema; BSchema = bSchema;
            var aReader = new BinaryDiffReader(aBin, ElroFenFile.BinaryEncoding);
            var bReader = new BinaryDiffReader(bBin, ElroFenFile.BinaryEncoding);

            while (aReader.Stream.Position != aReader.Stream.Length)
            {
                var desc = aReader.GetObjDesc(ASchema);
                var proxy = ObjProxy.InitFromReader(ASchema, desc, aReader, aMap);
                // While A is read, _onlyInA holds every A object seen so far, so a guid already
                // there is a duplicate within A. An empty guid is rejected too.
                if (OnlyInA.ContainsKey(proxy.InstanceGuid))
                {
                    throw new ApplicationException("Error: duplicate instanceGuid in A stream: " + proxy.InstanceGuid.ToString() + " for objectType: " + proxy.Desc.ObjType);
                }
                else if (proxy.InstanceGuid == Guid.Empty)
                {
                    throw new ApplicationException("Null instanceGuid in A stream, for object type: " + proxy.Desc.ObjType);
                }
                else
                {
                    _onlyInA.Add(proxy.InstanceGuid, proxy);
                }
                aMap.Add(proxy.InstanceGuid, proxy);
            }

            while (bReader.Stream.Position < bReader.Stream.Length)
            {
                var desc = bReader.GetObjDesc(BSchema);
                var proxy = ObjProxy.InitFromReader(BSchema, desc, bReader, bMap);
                var guid = proxy.InstanceGuid;
                // A B guid still in OnlyInA belongs to the first B object with that guid, so the
                // pair moves to _common. A second B object with the same guid is no longer in
                // OnlyInA, so it reaches the Common check below, as does one that repeats a B-only
                // guid.
                if (OnlyInA.ContainsKey(guid))
                {
                    _common.Add(guid, new KeyValuePair<ObjProxy, ObjProxy>(OnlyInA[guid], proxy));
                    _onlyInA.Remove(guid);
                }
                else
                {
                    // An empty B guid never matches A, because A rejects empty guids. It therefore
                    // always reaches these checks and throws after the duplicate test.
                    if (OnlyInB.ContainsKey(proxy.InstanceGuid) || Common.ContainsKey(proxy.InstanceGuid))
                        throw new ApplicationException("Error: duplicate instanceGuid in B stream: " + proxy.InstanceGuid.ToString() + " for objectType: " + proxy.Desc.ObjType);
                    else if (proxy.InstanceGuid == Guid.Empty)
                        throw new ApplicationException("Null instanceGuid in B stream, for object type: " + proxy.Desc.ObjType);
                    else
                    {
                        _onlyInB.Add(guid, proxy);
                    }
                }

                bMap.Add(guid, proxy);
            }
        }
    }
}
