/*
 * Compares every object pair that a DiffBasis found in both archives and sorts each pair into
 * identical, differing or failed. The rules passed in are merged with the schema's default rules
 * before any comparison. ObjDiff.Diff then runs on each pair, and a null result marks the pair
 * identical. Objects found on one side only are passed through from the basis unchanged.
 */
using NorroRex.Serialization;
using RentaZa.Serialization;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.Diffs;
using RentaZa.Serialization.Diff.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace NorroRex.Serialization.Diff
{
    public class ElroFenDiff
    {
        public DiffBasis Basis { get; }

        private Dictionary<Guid, IdenticalPair> _identical = new Dictionary<Guid, IdenticalPair>();
        private Dictionary<Guid, ObjDiff> _diffs = new Dictionary<Guid, ObjDiff>();
        private List<DiffException> _diffExceptions = new List<DiffException>();

        public IReadOnlyDictionary<Guid, IdenticalPair> Identical => _identical;
        public IReadOnlyDictionary<Guid, ObjProxy> OnlyInA => Basis.OnlyInA;
        public IReadOnlyDictionary<Guid, ObjProxy> OnlyInB => Basis.OnlyInB;
        public IReadOnlyDictionary<Guid, ObjDiff> Diffs => _diffs;
        public IReadOnlyList<DiffException> DiffExceptions => _diffExceptions;

        [Serializable]
        public class DiffException : Exception
        {
            /// <summary>
            /// A, B and Rule are kept in the exception's Data dictionary. Each getter returns null
            /// when its key is absent or holds a value of another type.
            /// </summary>
            public ObjProxy A
            {
                get { return Data.Contains("A") ? Data["A"] as ObjProxy : null; }
                set { Data["A"] = value; }
            }
            public ObjProxy B
            {
                get { return Data.Contains("B") ? Data["B"] as ObjProxy : null; }
                set { Data["B"] = value; }
            }
            public ObjDiffRules Rule
            {
                get { return Data.Contains("Rule") ? Data["Rule"] as ObjDiffRules : null; }
                set { Data["Rule"] = value; }
            }
            public DiffException() { }
            public DiffException(string message) : base(message) { }
            public DiffException(string message, Exception inner) : base(message, inner) { }
            protected DiffException(
              SerializationInfo info,
              StreamingContext context) : base(info, context) { }
        }

        public ElroFenDiff(DiffBasis diffBasis, DiffRules diffRules = null)
        {
            Basis = diffBasis;
            // Defaults are built from A's schema and added into the caller's diffRules when one is
            // given, so that object is changed too.
            diffRules = DiffBasis.GenerateDefaultDiffRules(diffBasis.ASchema, diffRules);

            foreach (var kvp in diffBasis.Common)
            {
                var adyn = kvp.Value.Key;
                var bdyn = kvp.Value.Value;
                try
                {
                    var diff = ObjDiff.Diff(adyn, bdyn, diffRules);
                    if (diff == null)
                        _identical.Add(kvp.Key, new IdenticalPair(adyn, bdyn));
                    else _diffs.Add(kvp.Key, diff);
                }
                catch (Exception e)
                {
                    // A failure on one pair is recorded with both proxies and the rule set for A's
                    // object type, and the loop goes on with the next pair, so one object that
                    // fails does not stop the whole diff.
                    _diffExceptions.Add(new DiffException("Exception while trying to diff objects with guid:" + kvp.Key.ToString(), e) { A = adyn, B = bdyn, Rule = diffRules.RulesBy_A_ObjType[adyn.Desc.ObjType] });
                }
            }
        }

        /// <summary>
        /// Builds the DiffBasis from the two streams first; its constructor throws on duplicate or
        /// empty guids before any comparison starts.
        /// </summary>
        public ElroFenDiff(Stream aSource, Stream bSource, DiffRules diffRules = null) : this(new DiffBasis(aSource, bSource), diffRules)
        {

        }
    }
}
