/*
 * Fluent builder for a LineLoadComparator covering load intensity, position and load case; setters
 * chain, and each replaces the held parameters with a new instance derived from the previous one.
 */
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class LineLoadComparatorBuilder
    {
        /// <summary>
        /// Starts from default parameters, so unset flags keep their constructor defaults.
        /// </summary>
        private LineLoadComparisonParameters Parameters { get; set; } = new LineLoadComparisonParameters();

        public LineLoadComparatorBuilder CompareLoadIntensity(bool compareLoadIntensity)
        {
            Parameters = new LineLoadComparisonParameters(Parameters) { CompareLoadIntensity = compareLoadIntensity };
            return this;
        }

        public LineLoadComparatorBuilder ComparePosition(bool comparePosition)
        {
            Parameters = new LineLoadComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public LineLoadComparatorBuilder CompareLoadCase(bool compareLoadCase)
        {
            Parameters = new LineLoadComparisonParameters(Parameters) { CompareLoadCase = compareLoadCase };
            return this;
        }

        public LineLoadComparator Build()
        {
            return new LineLoadComparator(Parameters);
        }
        
        /// <summary>
        /// Falls back to the parameterless LineLoadComparator when the JSON deserializes to null,
        /// so the result is never null.
        /// </summary>
        public static LineLoadComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<LineLoadComparisonParameters?>(jsonNode);
            return options is null ? new LineLoadComparator() : new LineLoadComparator(options);
        }
    }
}
