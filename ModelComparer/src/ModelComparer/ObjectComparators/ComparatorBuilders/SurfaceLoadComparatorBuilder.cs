/*
 * Fluent builder that produces only UniformSurfaceLoadComparator instances, with switches for load
 * intensity, position and load case; each setter swaps in a new parameter instance built from the
 * previous one and returns the builder.
 */
using ModelComparer.ObjectComparators.ComparisonParameters;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class SurfaceLoadComparatorBuilder
    {
        /// <summary>
        /// Holds uniform surface load parameters only; no linear surface load comparator is built
        /// here.
        /// </summary>
        private UniformSurfaceLoadComparisonParameters Parameters { get; set; } = new UniformSurfaceLoadComparisonParameters();

        public SurfaceLoadComparatorBuilder CompareLoadIntensity(bool compareLoadIntensity)
        {
            // Earlier built comparators keep their parameters, since no setter mutates the old
            // instance.
            Parameters = new UniformSurfaceLoadComparisonParameters(Parameters) { CompareLoadIntensity = compareLoadIntensity };
            return this;
        }

        public SurfaceLoadComparatorBuilder ComparePosition(bool comparePosition)
        {
            Parameters = new UniformSurfaceLoadComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public SurfaceLoadComparatorBuilder CompareLoadCase(bool compareLoadCase)
        {
            Parameters = new UniformSurfaceLoadComparisonParameters(Parameters) { CompareLoadCase = compareLoadCase };
            return this;
        }

        public UniformSurfaceLoadComparator Build()
        {
            return new UniformSurfaceLoadComparator(Parameters);
        }
        
        /// <summary>
        /// JSON that deserializes to null gives the parameterless UniformSurfaceLoadComparator
        /// rather than null.
        /// </summary>
        public static UniformSurfaceLoadComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<UniformSurfaceLoadComparisonParameters?>(jsonNode);
            return options is null ? new UniformSurfaceLoadComparator() : new UniformSurfaceLoadComparator(options);
        }
    }
}
