/*
 * Records one attribute mismatch found while comparing two objects: the proxy from each side and
 * the rule that failed, with B null when the second object lacks the rule's attribute.
 */
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DiffRules;
using RentaZa.Serialization.Errors;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.ModelObjects;

namespace RentaZa.Serialization.Diff.Diffs
{
    public class AttrDiff
    {
        public AttrDiffRule Rule { get;}
        public IAttrProxy A { get; private set; }
        public IAttrProxy B { get; private set; }

        public AttrDiff(
            IAttrProxy a, 
            IAttrProxy b,
            AttrDiffRule rule)
        {
            A = a;
            B = b;
            Rule = rule;
        }

        public override string ToString()
        {
            // The null-conditional calls let a missing side or rule print as empty text.
            return A?.ToString() + " and " + B?.ToString() + " with rule: " + Rule?.ToString();
        }
    }
}
