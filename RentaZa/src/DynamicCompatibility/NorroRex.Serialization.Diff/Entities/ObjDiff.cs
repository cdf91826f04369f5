/*
 * Compares two object proxies attribute by attribute, using the rule set chosen by A's object
 * type, and keeps only the pairs that fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.Serialization.Diff
{
	public class ObjDiff
	{
		public ObjProxy A { get; private set; }
		public ObjProxy B { get; private set; }
		public IReadOnlyList<AttrDiff> Diffs { get; private set; } = new List<AttrDiff>();

		public ObjDiff(ObjProxy a, ObjProxy b, IReadOnlyList<AttrDiff> diffs)
		{
			A = a;
			B = b;
			Diffs = diffs;
		}

		public static ObjDiff Diff(ObjProxy a, ObjProxy b, DiffRules rules)
		{
			var diffs = new List<AttrDiff>();

			foreach (var rule in rules.RulesBy_A_ObjType[a.Desc.ObjType].AttrRules)
			{
				IAttrProxy a_Attr = a.Attrs[rule.a_AttrName];

				// An attribute named by the rule but absent in B counts as a difference and is
				// recorded with a null B.
				if(!b.Attrs.ContainsKey(rule.b_AttrName))
				{
					diffs.Add(new AttrDiff(a_Attr, null, rule));
				}
				else
				{
					var b_Attr = b.Attrs[rule.b_AttrName];

					if (!rule.DiffRule(a_Attr, b_Attr))
					{
						diffs.Add(new AttrDiff(a_Attr, b_Attr, rule));
					}
				}
			}

			// No differences yields null rather than an empty ObjDiff.
			return diffs.Count == 0 ? null : new ObjDiff(a, b, diffs);
		}

		public override string ToString() => A.Desc.ObjType + " Diffs: " +
			Diffs.Select(diff => Environment.NewLine + diff.ToString()).Aggregate((a, b) => a + b);
	}
}
