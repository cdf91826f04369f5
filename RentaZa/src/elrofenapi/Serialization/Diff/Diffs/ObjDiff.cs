/*
 * Pairs two object proxies with the attribute differences found by the diff rule registered for
 * A's object type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.Rules;

namespace RentaZa.Serialization.Diff.Diffs;

public class ObjDiff
{
    public ObjProxy A { get; private set; }
    public ObjProxy B { get; private set; }
    public IReadOnlyList<AttrDiff> Diffs { get; private set; } = new List<AttrDiff>();

    private ObjDiff(ObjProxy a, ObjProxy b, IReadOnlyList<AttrDiff> diffs)
    {
        A = a;
        B = b;
        Diffs = diffs;
    }

    public static ObjDiff Diff(ObjProxy a, ObjProxy b, Rules.DiffRules rules)
    {
        var diffs = rules.RulesBy_A_ObjType[a.Desc.ObjType].Diff(a, b);

        // No differences yields null rather than an empty diff, so every ObjDiff holds at least
        // one entry and the Aggregate in ToString always has an element.
        if (diffs.Count == 0)
            return null;
        else
            return new ObjDiff(a, b, diffs);
    }

    public override string ToString()
    {
        return
            A.Desc.ObjType +
            " Diffs: " +
            Diffs.Select(diff => Environment.NewLine + diff.ToString()).Aggregate((a, b) => a + b);
    }

}
