/*
 * Fluent builder for a BeamComparator: each setter replaces the held parameters with a new
 * instance built from the previous one with one flag set, and returns the builder for chaining.
 * The static Build reads the parameters from JSON instead.
 */
using ModelComparer.ObjectComparators.ComparisonParameters;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class BeamComparatorBuilder
    {
        /// <summary>
        /// Flags never set keep the defaults of the parameterless constructor.
        /// </summary>
        private BeamComparisonParameters Parameters { get; set; } = new BeamComparisonParameters();

        public BeamComparatorBuilder CompareSection(bool compareSection)
        {
            // Replacing instead of mutating means later setter calls leave parameters already
            // passed to a built comparator unchanged.
            Parameters = new BeamComparisonParameters(Parameters) { CompareSection = compareSection };
            return this;
        }

        public BeamComparatorBuilder CompareMaterial(bool compareMaterial)
        {
            Parameters = new BeamComparisonParameters(Parameters) { CompareMaterial = compareMaterial };
            return this;
        }

        public BeamComparatorBuilder CompareReleases(bool compareReleases)
        {
            Parameters = new BeamComparisonParameters(Parameters) { CompareReleases = compareReleases };
            return this;
        }

        public BeamComparatorBuilder ComparePosition(bool comparePosition)
        {
            Parameters = new BeamComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public BeamComparatorBuilder CompareLength(bool compareLength)
        {
            Parameters = new BeamComparisonParameters(Parameters) { CompareLength = compareLength };
            return this;
        }

        public BeamComparatorBuilder CompareBowImperfection(bool compareBowImperfection)
        {
            Parameters = new BeamComparisonParameters(Parameters) { CompareBowImperfection = compareBowImperfection };
            return this;
        }

        public BeamComparatorBuilder CompareFiniteElement(bool compareFiniteElement)
        {
            Parameters = new BeamComparisonParameters(Parameters) { CompareFiniteElement = compareFiniteElement };
            return this;
        }

        public BeamComparator Build()
        {
            return new BeamComparator(Parameters);
        }
        
        /// <summary>
        /// Never returns null: JSON that deserializes to null, such as the text null, yields a
        /// comparator from the parameterless constructor, and flags absent from the JSON keep their
        /// constructor defaults.
        /// </summary>
        public static BeamComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<BeamComparisonParameters?>(jsonNode);
            return options is null ? new BeamComparator() : new BeamComparator(options);
        }
    }
}
