/*
 * Registry of attribute comparison rules used in diffing, keyed by object type name. Each AddRule
 * overload creates the type's ObjDiffRules on first use and appends an AttrDiffRule built by
 * DefaultRules.Create from a parametric rule and its parameter. Rules are appended, so adding a
 * pair twice keeps both, in the order they were added.
 */
using System;
using System.Collections.Generic;
using static NorroRex.Serialization.Diff.DefaultRules;

namespace NorroRex.Serialization.Diff
{
    public class DiffRules
    {
        public void AddRule<T>(string objType, string a_attr, string b_attr, ParametricRule<T> rule, T ruleParam = default(T), string desc = null)
        {
            if (!RulesBy_A_ObjType.ContainsKey(objType))
            {
                RulesBy_A_ObjType.Add(objType, new ObjDiffRules());
            }

            RulesBy_A_ObjType[objType].AttrRules.Add(Create<T>(a_attr, b_attr, rule, ruleParam, desc));
        }

        /// <summary>
        /// Uses the same attribute name for both sides of the comparison.
        /// </summary>
        public void AddRule<T>(string objType, string commonAttr, ParametricRule<T> rule, T ruleParam = default(T), string desc = null)
        {
            if (!RulesBy_A_ObjType.ContainsKey(objType))
            {
                RulesBy_A_ObjType.Add(objType, new ObjDiffRules());
            }

            RulesBy_A_ObjType[objType].AttrRules.Add(Create<T>(commonAttr, commonAttr, rule, ruleParam, desc));
        }

        /// <summary>
        /// The setter is private, but callers can still change the dictionary's contents.
        /// </summary>
        public Dictionary<string, ObjDiffRules> RulesBy_A_ObjType { get; private set; } = new Dictionary<string, ObjDiffRules>();

    }

    public class ObjDiffRules
    {
        public List<AttrDiffRule> AttrRules { get; private set; } = new List<AttrDiffRule>();
    }

    public class AttrDiffRule
    {
        public string a_AttrName { get; private set; }
        public string b_AttrName { get; private set; }
        public Func<IAttrProxy, IAttrProxy, bool> DiffRule { get; private set; }
        public string Desc { get; } = "";

        public AttrDiffRule(string a_attr, string b_attr, Func<IAttrProxy, IAttrProxy, bool> diffRule, string desc = null)
        {
            a_AttrName = a_attr;
            b_AttrName = b_attr;
            DiffRule = diffRule;
            // If no description is given, the name of the method behind the delegate is used. A
            // null diffRule throws NullReferenceException here.
            Desc = desc == null ? DiffRule.Method.Name : desc;
        }

        public override string ToString()
        {
            return Desc;
        }
    }
}
