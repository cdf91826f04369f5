/*
 * Supplies stock comparison predicates for attribute proxies and factories that bind a predicate
 * and its parameter into an AttrDiffRule. The As* helpers coerce a proxy into a number, number
 * list, enum string or enum string list, returning false when the proxy's type does not fit, and
 * the comparison rules treat any failed coercion as a mismatch. Each ParametricRule property wraps
 * its Impl method so it can be handed to Create or to DiffRules.AddRule with a tolerance or remap
 * table.
 */
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.Rules;
using RentaZa.Serialization.Errors;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;
using NorroRex.MathObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZa.Serialization.Diff.DiffRules
{
    public static class DefaultRules
    {
        public static AttrDiffRule Create<T>(
            string commonAttr,
            ParametricRule<T> parametricRule,
            T ruleParam = default, string desc = null)
        {

            // Example: Create("X", NumberEqualsWithTolerance, 0.5) gets a label such as
            // "NumberEqualsWithToleranceImpl: 0.5"; a null parameter leaves only the name and ":
            // ".
            desc = desc ?? parametricRule.Method.Name + ": " + ruleParam?.ToString();

            return new AttrDiffRule(
                commonAttr,
                commonAttr,
                (a, b) => parametricRule(a, b, ruleParam),
                desc);
        }

        /// <summary>
        /// Unlike the same-name overload, ruleParam has no default here and must be given.
        /// </summary>
        public static AttrDiffRule Create<T>(
            string a_attr,
            string b_attr,
            ParametricRule<T> parametricRule,
            T ruleParam, string desc = null)
        {

            desc = desc ?? parametricRule.Method.Name + ": " + ruleParam?.ToString();

            return new AttrDiffRule(
                a_attr,
                b_attr,
                (a, b) => parametricRule(a, b, ruleParam),
                desc);
        }

        /// <summary>
        /// Int, float and double proxies widen to double and strings are parsed; any other proxy
        /// type yields false with value 0.
        /// </summary>
        public static bool AsNumber(IAttrProxy attr, out double value)
        {
            value = 0;
            switch (attr)
            {
                case IntAttr ia:
                    value = ia.Value;
                    break;
                case FloatAttr fo:
                    value = fo.Value;
                    break;
                case DoubleAttr da:
                    value = da.Value;
                    break;
                case StringAttr sa:
                    // Invariant culture with Float and AllowThousands, so "1,234.5" parses as
                    // 1234.5 and "1e3" as 1000; a failed parse leaves value at 0.
                    if (!double.TryParse(sa.Value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out value))
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// On success the elements come back as doubles; an empty source list gives an empty result
        /// and true.
        /// </summary>
        public static bool AsNumberList(IAttrProxy attr, out IReadOnlyList<double> value)
        {
            value = new List<double>();
            switch (attr)
            {
                case IntListAttr ia:
                    value = ia.Value.Select(i => (double)i).ToList();
                    break;
                case FloatListAttr fo:
                    value = fo.Value.Select(i => (double)i).ToList();
                    break;
                case DoubleListAttr da:
                    // The double list is reused through a reference cast rather than converted
                    // element by element.
                    value = da.Value as IReadOnlyList<double>;
                    break;
                case StringListAttr sa:
                    var result = new List<double>();
                    foreach (var s in sa.Value)
                    {
                        if (!double.TryParse(s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out double res))
                        {
                            // One unparseable entry fails the whole list, leaving value as the
                            // empty list set at the start.
                            return false;
                        }
                        result.Add(res);
                    }
                    value = result;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only EnumListAttr proxies succeed; on false the out list is empty rather than null.
        /// </summary>
        public static bool AsEnumStringList(IAttrProxy attrProxy, out IReadOnlyList<string> enumStrList)
        {
            if (attrProxy is EnumListAttr eleA)
            {
                enumStrList = eleA.Value;
                return true;
            }
            else
            {
                enumStrList = new List<string>();
                return false;
            }
        }

        public static bool AsEnumString(IAttrProxy attrProxy, out string enumStr)
        {
            if (attrProxy is EnumAttr eaA)
            {
                enumStr = eaA.Value;
                return true;
            }
            else
            {
                enumStr = "";
                return false;
            }
        }

        /// <summary>
        /// Each access builds a new delegate over the Impl method; the same holds for the other
        /// ParametricRule properties below.
        /// </summary>
        public static ParametricRule<Dictionary<string, string>> EnumEqualsWithRemap =>
            new ParametricRule<Dictionary<string, string>>(EnumEqualsWithRemapImpl);
        /// <summary>
        /// Compares scalar enums first, then enum lists; a scalar on one side with a list on the
        /// other, or any non-enum proxy, gives false. The map translates only a-side values, and
        /// values absent from it, or a null map, are compared unchanged. Example: with map {"RED":
        /// "ROUGE"}, a = RED equals b = ROUGE but not b = RED, while a = BLUE still equals b =
        /// BLUE.
        /// </summary>
        public static bool EnumEqualsWithRemapImpl(
            IAttrProxy a, IAttrProxy b, Dictionary<string, string> a_to_b_enumMap = null)
        {
            if (AsEnumString(a, out string aStr) &&
                AsEnumString(b, out string bStr))
            {
                if (a_to_b_enumMap?.ContainsKey(aStr) == true)
                {
                    return a_to_b_enumMap[aStr] == bStr;
                }
                else
                {
                    return aStr == bStr;
                }
            }

            if (AsEnumStringList(a, out IReadOnlyList<string> aStrList) &&
                AsEnumStringList(b, out IReadOnlyList<string> bStrList))
            {
                // Lists must match in length and in order, element by element.
                if (aStrList.Count != bStrList.Count)
                {
                    return false;
                }
                for (int i = 0; i < aStrList.Count; i++)
                {
                    string mapped = a_to_b_enumMap?.ContainsKey(aStrList[i]) == true
                        ? a_to_b_enumMap[aStrList[i]]
                        : aStrList[i];
                    if (mapped != bStrList[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public static ParametricRule<double> NumberEqualsWithinPercentage =>
            new ParametricRule<double>(NumberEqualsWithinPercentageImpl);
        /// <summary>
        /// Both sides must be numeric as AsNumber defines it; the percentage test itself is left to
        /// MathUtil.EqualsWithPercentageTolerance.
        /// </summary>
        public static bool NumberEqualsWithinPercentageImpl(
            IAttrProxy a, IAttrProxy b, double tolerance = 0)
        {
            double aValue = 0;
            if (!AsNumber(a, out aValue))
            { 
                return false;
            }
            double bValue = 0;
            if (!AsNumber(b, out bValue))
            {
                return false;
            }
            return MathUtil.EqualsWithPercentageTolerance(
                aValue, bValue, tolerance);
        }
        
        public static ParametricRule<double> NumberEqualsWithTolerance =>
            new ParametricRule<double>(NumberEqualsWithToleranceImpl);
        public static bool NumberEqualsWithToleranceImpl(
            IAttrProxy a, IAttrProxy b, double tolerance = 0)
        {
            
            double aValue = 0;
            if (!AsNumber(a, out aValue))
            {
                return false;
            }
            
            double bValue = 0;
            if (!AsNumber(b, out bValue))
            {
                return false;
            }
            
            // Inclusive absolute bound: a = 10, b = 10.4, tolerance 0.5 gives 0.4 <= 0.5, so true;
            // the default tolerance 0 demands exact equality, and a NaN on either side fails.
            return Math.Abs(aValue - bValue) <= tolerance;
        }

        public static ParametricRule<double> NumberListEqualsWithinPercentage =>
            new ParametricRule<double>(NumberListEqualsWithinPercentageImpl);
        /// <summary>
        /// Both lists must convert, have equal length and pass the scalar percentage test at every
        /// index; two empty lists pass.
        /// </summary>
        public static bool NumberListEqualsWithinPercentageImpl(
            IAttrProxy a, IAttrProxy b, double tolerance = 0)
        {
            if (!AsNumberList(a, out IReadOnlyList<double> aValue))
            { 
                return false;
            }

            if (!AsNumberList(b, out IReadOnlyList<double> bValue))
            {
                return false;
            }
            
            if(aValue.Count != bValue.Count)
            {
                return false;
            }

            for (int i = 0; i < aValue.Count; i++)
            {
                if(!MathUtil.EqualsWithPercentageTolerance(aValue[i], bValue[i], tolerance))
                {
                    return false;
                }
            }
            return true;
        }

        public static ParametricRule<double> NumberListEqualsWithTolerance =>
            new ParametricRule<double>(NumberListEqualsWithToleranceImpl);
        public static bool NumberListEqualsWithToleranceImpl(
            IAttrProxy a, IAttrProxy b, double tolerance = 0)
        {
            if (!AsNumberList(a, out IReadOnlyList<double> aValue))
            {
                return false;
            }

            if (!AsNumberList(b, out IReadOnlyList<double> bValue))
            {
                return false;
            }

            if (aValue.Count != bValue.Count)
            {
                return false;
            }

            for (int i = 0; i < aValue.Count; i++)
            {
                // Same inclusive bound as the scalar form; the first element beyond tolerance ends
                // the loop with false.
                if (Math.Abs(aValue[i] - bValue[i]) > tolerance)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Defers to the proxy's own ValueEquals, so a must be non-null; AddDefaultRules uses it
        /// for attributes with no explicit rule.
        /// </summary>
        public static bool BasicValueEquality(IAttrProxy a, IAttrProxy b)
        {
            return a.ValueEquals(b);
        }
    }
}
