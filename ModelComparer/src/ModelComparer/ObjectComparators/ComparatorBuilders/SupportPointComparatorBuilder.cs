/*
 * Fluent builder for a SupportPointComparator with switches for degrees of freedom and position;
 * each setter swaps in a new parameter instance built from the previous one.
 */
using ModelComparer.ObjectComparators.ComparisonParameters.Support;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders.Support
{
    public class SupportPointComparatorBuilder
    {
        /// <summary>
        /// Unset flags keep the defaults of the parameterless constructor.
        /// </summary>
        private SupportPointComparisonParameters Parameters { get; set; } = new SupportPointComparisonParameters();

        public SupportPointComparatorBuilder CompareDegreesOfFreedom(bool compareDegreesOfFreedom)
        {
            Parameters = new SupportPointComparisonParameters(Parameters) { CompareDegreesOfFreedom = compareDegreesOfFreedom };
            return this;
        }

        public SupportPointComparatorBuilder ComparePosition(bool comparePosition)
        {
            Parameters = new SupportPointComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public SupportPointComparator Build()
        {
            return new SupportPointComparator(Parameters);
        }
        
        /// <summary>
        /// JSON deserializing to null falls back to the parameterless SupportPointComparator, so
        /// null is never returned.
        /// </summary>
        public static SupportPointComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<SupportPointComparisonParameters?>(jsonNode);
            return options is null ? new SupportPointComparator() : new SupportPointComparator(options);
        }
    }
}
