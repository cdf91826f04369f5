/*
 * Builds attribute diff rules and supplies the stock comparisons they use. The Create overloads
 * bind a fixed parameter into a ParametricRule and wrap it as an AttrDiffRule; the helpers coerce
 * attribute proxies to numbers, number lists or enum strings; and each common rule first coerces
 * both sides and returns false when either side cannot be coerced.
 */
using NorroRex.MathObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.Serialization.Diff
{
	public static class DefaultRules
	{
		#region Factory methods

		/// <summary>
		/// Uses the same attribute name on both sides. Without desc, the description is the rule
		/// method's name and the parameter, e.g. NumberEqualsWithTolerance with 0.01 gives
		/// "NumberEqualsWithToleranceImpl: 0.01".
		/// </summary>
		public static AttrDiffRule Create<T>(
			string commonAttr,
			ParametricRule<T> parametricRule,
			T ruleParam = default,
			string desc = null)
		{
			desc = desc == null ? parametricRule.Method.Name + ": " + ruleParam : desc;

			return new AttrDiffRule(commonAttr, commonAttr,
				(a, b) => parametricRule(a, b, ruleParam), desc);
		}

		/// <summary>
		/// For attributes whose names differ between A and B; here the parameter has no default.
		/// </summary>
		public static AttrDiffRule Create<T>(
			string a_attr, string b_attr,
			ParametricRule<T> parametricRule,
			T ruleParam,
			string desc = null)
		{
			desc = desc == null ? parametricRule.Method.Name + ": " + ruleParam : desc;

			return new AttrDiffRule(a_attr, b_attr, (a, b) => 
				parametricRule(a, b, ruleParam), desc);
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Ints, floats and doubles widen to double; strings parse with double.TryParse under the
		/// current culture. Any other attribute, or an unparsable string, returns false.
		/// </summary>
		public static bool AsNumber(IAttrProxy attr, out double value)
		{
			value = 0;
			
			switch (attr)
			{
				case IntAttr ia:
					value = ia.Value;
					break;
				case FloatAttr fa:
					value = fa.Value;
					break;
				case DoubleAttr da:
					value = da.Value;
					break;
				case StringAttr sa:
					if (!double.TryParse(sa.Value, out value)) return false;
					break;
				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// String lists convert all or nothing: one unparsable element returns false, with value
		/// left as the empty list set at the start.
		/// </summary>
		public static bool AsNumberList(IAttrProxy attr, out IReadOnlyList<double> value)
		{
			value = new List<double>();

			switch (attr)
			{
				case IntListAttr ia:
					value = ia.Value.Select(i => (double)i).ToList();
					break;
				case FloatListAttr fa:
					value = fa.Value.Select(i => (double)i).ToList();
					break;
				case DoubleListAttr da:
					value = da.Value;
					break;
				case StringListAttr sa:
					var values = new List<double>();

					foreach (var str in sa.Value)
					{
						if (!double.TryParse(str, out double d)) return false;
						values.Add(d);
					}
					value = values;
					break;
				default:
					return false;
			}

			return true;
		}

		public static bool AsEnumStringList(IAttrProxy attrProxy, out IReadOnlyList<string> enumStrList)
		{
			switch (attrProxy)
			{
				case EnumListAttr ea:
					enumStrList = ea.Value;
					return true;
			}

			enumStrList = new List<string>();
			return false;
		}

		public static bool AsEnumString(IAttrProxy attrProxy, out string enumStr)
		{
			switch (attrProxy)
			{
				case EnumAttr ea:
					enumStr = ea.Value;
					return true;
			}

			enumStr = "";
			return false;
		}

		#endregion

		#region Common rules

		/// <summary>
		/// Exposes the method as a delegate so it can be passed to Create.
		/// </summary>
		public static ParametricRule<Dictionary<string, string>> EnumEqualsWithRemap => EnumEqualsWithRemapImpl;
		/// <summary>
		/// Compares scalars first, then lists; mixing a scalar with a list gives false. The map
		/// applies only to A values it contains, e.g. with {"A":"B"} the pair A="A", B="B" matches,
		/// and unmapped values must be equal as they are.
		/// </summary>
		public static bool EnumEqualsWithRemapImpl(IAttrProxy a, IAttrProxy b, Dictionary<string, string> a_to_b_enumMap = null)
		{
			if (AsEnumString(a, out string enumStrA) && AsEnumString(b, out string enumStrB))
			{
				if (a_to_b_enumMap?.ContainsKey(enumStrA) == true)
					return a_to_b_enumMap[enumStrA] == enumStrB;
				else
					return enumStrA == enumStrB;
			}
			else if (AsEnumStringList(a, out IReadOnlyList<string> enumStrListA) && AsEnumStringList(b, out IReadOnlyList<string> enumStrListB))
			{
				if (enumStrListA.Count != enumStrListB.Count) return false;

				for (int i = 0; i < enumStrListA.Count; i++)
				{
					// Lists match position by position, so the same values in another order
					// differ.
					string expectedB = a_to_b_enumMap?.ContainsKey(enumStrListA[i]) == true ? a_to_b_enumMap[enumStrListA[i]] : enumStrListA[i];
					if (expectedB != enumStrListB[i]) return false;
				}
				
				// Same number of elements and all of them equal
				return true;
			}

			return false;
		}

		public static ParametricRule<double> NumberEqualsWithinPercentage => NumberEqualsWithinPercentageImpl;
		public static bool NumberEqualsWithinPercentageImpl(IAttrProxy a, IAttrProxy b, double tolerance = 0)
		{
			// Two non-numeric values are unequal, even when they are identical.
			if (!AsNumber(a, out double aVal)) return false;
			if (!AsNumber(b, out double bVal)) return false;

			return CSMathUtil.EqualsWithPercentageTolerance(aVal, bVal, tolerance);
		}

		public static ParametricRule<double> NumberEqualsWithTolerance => NumberEqualsWithToleranceImpl;
		public static bool NumberEqualsWithToleranceImpl(IAttrProxy a, IAttrProxy b, double tolerance = 0)
		{
			if (!AsNumber(a, out double aVal)) return false;
			if (!AsNumber(b, out double bVal)) return false;

			// Example: 1.00 and 1.05 with tolerance 0.1 match; the default tolerance 0 asks for
			// exact equality.
			return Math.Abs(aVal - bVal) <= tolerance;
		}

		public static ParametricRule<double> NumberListEqualsWithinPercentage => NumberListEqualsWithinPercentageImpl;
		public static bool NumberListEqualsWithinPercentageImpl(IAttrProxy a, IAttrProxy b, double tolerance = 0)
		{
			if (!AsNumberList(a, out IReadOnlyList<double> aVal)) return false;
			if (!AsNumberList(b, out IReadOnlyList<double> bVal)) return false;

			// Lengths must agree; two empty lists match.
			if (aVal.Count != bVal.Count) return false;

			for (int i = 0; i < aVal.Count; i++)
			{
				if (!CSMathUtil.EqualsWithPercentageTolerance(aVal[i], bVal[i], tolerance)) return false;
			}

			return true;
		}

		public static ParametricRule<double> NumberListEqualsWithTolerance => NumberListEqualsWithToleranceImpl;
		public static bool NumberListEqualsWithToleranceImpl(IAttrProxy a, IAttrProxy b, double tolerance = 0)
		{
			if (!AsNumberList(a, out IReadOnlyList<double> aVal)) return false;
			if (!AsNumberList(b, out IReadOnlyList<double> bVal)) return false;

			if (aVal.Count != bVal.Count) return false;

			for (int i = 0; i < aVal.Count; i++)
			{
				// Example: [1, 2] and [1, 2.2] with tolerance 0.1 fail on the second element.
				if (Math.Abs(aVal[i] - bVal[i]) > tolerance) return false;
			}

			return true;
		}

		// Thin wrappers around the ValueEquals method
		#region ValueEquals wrappers
		public static bool BasicValueEquality(IAttrProxy a, IAttrProxy b) => a.ValueEquals(b);

		#endregion
		#endregion
	}
}
