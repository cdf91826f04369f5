/*
 * Holds the attribute rules for one object type and the object-level rule that applies them; Diff
 * runs TopLevelObjRule, which is DefaultObjRule until replaced through DiffRules.AddObjRule.
 */
using RentaZa.Serialization.Diff.Diffs;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DiffRules;
using System.Collections.Generic;
using RentaZa.Serialization.Errors;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;

namespace RentaZa.Serialization.Diff.Rules
{
    public class ObjDiffRules
    {
        public ObjRule TopLevelObjRule {get; set;}
        public List<AttrDiffRule> AttrRules { get; private set; } = new List<AttrDiffRule>();

        public ObjDiffRules() 
        {
            TopLevelObjRule = new ObjRule(DefaultObjRule);
        }

        public List<AttrDiff> Diff(ObjProxy a, ObjProxy b)
        {
            return TopLevelObjRule(a, b, this);
        }

        /// <summary>
        /// Runs each attribute rule in list order and returns one AttrDiff per failure; an empty
        /// result means no rule found a difference.
        /// </summary>
        public static List<AttrDiff> DefaultObjRule(ObjProxy a, ObjProxy b, ObjDiffRules rules)
        {
            var diffs = new List<AttrDiff>();
            foreach (var rule in rules.AttrRules)
            {
                // The a-side lookup is unchecked, so the first object must carry every a-side
                // attribute a rule names.
                var a_attr = a.Attrs[rule.a_AttrName];
                if (!b.Attrs.ContainsKey(rule.b_AttrName))
                {
                    // A missing b-side attribute is reported with B null instead of running the
                    // predicate.
                    diffs.Add(new AttrDiff(a_attr, null, rule));
                    continue;
                }

                var b_attr = b.Attrs[rule.b_AttrName];
                if (!rule.DiffRule(a_attr, b_attr))
                {
                    diffs.Add(new AttrDiff(a_attr, b_attr, rule));
                }
            }
            return diffs;
        }
    }

}
