/*
 * Pairs an attribute name on the first object with one on the second and a predicate that returns
 * true when their values count as equal; Desc labels the rule in text output.
 */
using RentaZa.Serialization.Diff.DiffProxy;
using System;
using RentaZa.Serialization.Errors;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;

namespace RentaZa.Serialization.Diff.DiffRules
{
    public class AttrDiffRule
    {
        public string a_AttrName { get; private set; }
        public string b_AttrName { get; private set; }
        public string Desc { get; } = "";
        public Func<IAttrProxy, IAttrProxy, bool> DiffRule { get; private set; }

        public AttrDiffRule(
            string a_attr,
            string b_attr,
            Func<IAttrProxy, IAttrProxy, bool> diffRule, string desc = null)
        {
            a_AttrName = a_attr;
            b_AttrName = b_attr;
            DiffRule = diffRule;
            // Without a desc the label is the delegate's method name, so diffRule must then be
            // non-null.
            Desc = desc == null ? DiffRule.Method.Name : desc;
        }

        public override string ToString()
        {
            return Desc;
        }
    }
}
