/*
 * Holds one rule failure: attribute A from the first object, its counterpart B (null when missing)
 * and the rule applied.
 */
namespace NorroRex.Serialization.Diff
{
	public class AttrDiff
	{
		public AttrDiff(IAttrProxy a, IAttrProxy b, AttrDiffRule rule)
		{
			A = a;
			B = b;
			Rule = rule;
		}

		public AttrDiffRule Rule { get; }
		public IAttrProxy A { get; private set; }
		public IAttrProxy B { get; private set; }

		public override string ToString() => A + " and " + B + " with rule: " + Rule;
	}
}
