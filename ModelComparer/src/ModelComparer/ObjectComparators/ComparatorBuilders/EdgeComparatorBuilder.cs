/*
 * Fluent builder for an EdgeComparator; each of the three setters swaps in a new parameter
 * instance built from the previous one with one flag set, and returns the builder.
 */
using ModelComparer.ObjectComparators.ComparisonParameters;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class EdgeComparatorBuilder
    {
        private EdgeComparisonParameters Parameters { get; set; } = new EdgeComparisonParameters();

        public EdgeComparatorBuilder ComparePosition(bool comparePosition)
        {
            // Built comparators keep the instance they were given, since setters never mutate it.
            Parameters = new EdgeComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public EdgeComparatorBuilder CompareLength(bool compareLength)
        {
            Parameters = new EdgeComparisonParameters(Parameters) { CompareLength = compareLength };
            return this;
        }

        public EdgeComparatorBuilder CompareCrossSectionPlane(bool compareCrossSectionPlane)
        {
            Parameters = new EdgeComparisonParameters(Parameters) { CompareCrossSectionPlane = compareCrossSectionPlane };
            return this;
        }

        public EdgeComparator Build()
        {
            return new EdgeComparator(Parameters);
        }        
        
        /// <summary>
        /// JSON that deserializes to null gives the parameterless EdgeComparator, so this never
        /// returns null.
        /// </summary>
        public static EdgeComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<EdgeComparisonParameters?>(jsonNode);
            return options is null ? new EdgeComparator() : new EdgeComparator(options);
        }
    }
}
