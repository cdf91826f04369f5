/*
 * Signature for a rule that takes two object proxies and the remaining rule set and yields a list
 * of attribute diffs.
 */
using System.Collections.Generic;

using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.Diffs;

namespace RentaZa.Serialization.Diff.Rules {
    public delegate List<AttrDiff> ObjRule(ObjProxy a, ObjProxy b, ObjDiffRules otherRules);
}
