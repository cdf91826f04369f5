/*
 * Fluent builder for a NodeLoadComparator with switches for load intensity, position and load
 * case; every setter replaces the parameters with a new instance derived from the previous one and
 * returns the builder.
 */
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class NodeLoadComparatorBuilder
    {
        private NodeLoadComparisonParameters Parameters { get; set; } = new NodeLoadComparisonParameters();

        public NodeLoadComparatorBuilder CompareLoadIntensity(bool compareLoadIntensity)
        {
            // Leaving the old instance unmodified keeps comparators from earlier Build calls
            // unaffected.
            Parameters = new NodeLoadComparisonParameters(Parameters) { CompareLoadIntensity = compareLoadIntensity };
            return this;
        }

        public NodeLoadComparatorBuilder ComparePosition(bool comparePosition)
        {
            Parameters = new NodeLoadComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public NodeLoadComparatorBuilder CompareLoadCase(bool compareLoadCase)
        {
            Parameters = new NodeLoadComparisonParameters(Parameters) { CompareLoadCase = compareLoadCase };
            return this;
        }

        public NodeLoadComparator Build()
        {
            return new NodeLoadComparator(Parameters);
        }
        
        /// <summary>
        /// JSON text that deserializes to null yields a NodeLoadComparator from its parameterless
        /// constructor rather than null.
        /// </summary>
        public static NodeLoadComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<NodeLoadComparisonParameters?>(jsonNode);
            return options is null ? new NodeLoadComparator() : new NodeLoadComparator(options);
        }
    }
}
