/*
 * Collects comparison rules per object type, keyed by the type name of the first (a-side) object.
 * Callers register attribute rules with AddRule and object-level rules with AddObjRule, then
 * AddDefaultRules gives every remaining schema attribute a plain value-equality rule. Because
 * defaults skip only attribute names that already have a rule, custom rules must be added before
 * AddDefaultRules; one added afterwards runs beside the default for that attribute.
 */
using RentaZa.Serialization.Errors;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;
using System;
using System.Collections.Generic;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DiffRules;
using RentaZa.Serialization.Diff.Diffs;
using NorroRex.Serialization.Diff;
using System.Linq;

namespace RentaZa.Serialization.Diff.Rules
{
    public class DiffRules
    {
        private Dictionary<string, ObjDiffRules> _rulesBy_A_ObjType = new Dictionary<string, ObjDiffRules>();
        public IReadOnlyDictionary<string, ObjDiffRules> RulesBy_A_ObjType { 
            get 
            {
                return _rulesBy_A_ObjType;
            } 
        }

        /// <summary>
        /// Accepts every object proxy.
        /// </summary>
        public static bool DefaultMustBeCommonFilter(ObjProxy obj) { 
            return true; 
        } 

        /// <summary>
        /// objRule receives the current top-level rule and returns its replacement, so successive
        /// calls can wrap one another, starting from ObjDiffRules.DefaultObjRule.
        /// </summary>
        public void AddObjRule(
            string objType, Func<ObjRule, ObjRule> objRule)
        {
            if (!RulesBy_A_ObjType.ContainsKey(objType))
            {
                _rulesBy_A_ObjType.Add(objType, new ObjDiffRules());
            }

            var rulesList = RulesBy_A_ObjType[objType];
            rulesList.TopLevelObjRule = objRule(rulesList.TopLevelObjRule);
        }

        public void AddRule<T>(
            string objType, 
            string a_attr, string b_attr,
            ParametricRule<T> rule, T ruleParam = default, string desc = null)
        {
            // The first rule for a type creates its ObjDiffRules; rules are appended, so repeated
            // calls for one attribute add further rules instead of replacing.
            if (!RulesBy_A_ObjType.ContainsKey(objType))
            {
                _rulesBy_A_ObjType.Add(objType, new ObjDiffRules());
            }
            RulesBy_A_ObjType[objType].AttrRules.Add(
                DefaultRules.Create(a_attr, b_attr, rule, ruleParam, desc));
        }

        public void AddRule<T>(
            string objType, 
            string commonAttr,
            ParametricRule<T> rule, T ruleParam = default, string desc = null)
        {
            if (!RulesBy_A_ObjType.ContainsKey(objType))
            {
                _rulesBy_A_ObjType.Add(objType, new ObjDiffRules());
            }

            // The common name is passed as both the a-side and the b-side attribute.
            RulesBy_A_ObjType[objType].AttrRules.Add(
                DefaultRules.Create(
                    commonAttr, commonAttr, rule, ruleParam, desc));
        }


        // add default rules for all attributes
        public void AddDefaultRules(DynamicSchema aSchema)
        {
            // Only the a-side schema is read, so attributes that exist only in the b-side type get
            // no default rule.
            foreach (var dynamicObjDesc in aSchema.TypeIDtoName.Values)
            {
                var objType = dynamicObjDesc.ObjType;
                if (!_rulesBy_A_ObjType.ContainsKey(objType))
                {
                    _rulesBy_A_ObjType.Add(objType, new ObjDiffRules());
                }

                foreach (KeyValuePair<string, DynamicAttrDesc> dynAttrDesc in dynamicObjDesc.AttrDescs)
                {
                    ObjDiffRules objDiffRules = RulesBy_A_ObjType[objType];


                    var aAttrName = dynAttrDesc.Key;
                    // A rule counts as present when its a-side name matches, whatever its b-side
                    // name is.
                    if (objDiffRules.AttrRules.Where(rule => rule.a_AttrName == aAttrName).Count() == 0)
                    {
                        objDiffRules.AttrRules.Add(
                            new AttrDiffRule(
                                aAttrName,
                                aAttrName,
                                DefaultRules.BasicValueEquality));
                    }
                }
            }
        }
    }
}
