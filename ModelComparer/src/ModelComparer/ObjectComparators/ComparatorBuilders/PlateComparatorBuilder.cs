/*
 * Fluent builder for a PlateComparator covering material, position, area and thickness; each
 * setter replaces the held parameters with a new instance based on the previous one and returns
 * the builder, and Build wraps the current instance.
 */
using ModelComparer.ObjectComparators.ComparisonParameters;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class PlateComparatorBuilder
    {
        /// <summary>
        /// Defaults come from the parameterless constructor until a setter overrides a flag.
        /// </summary>
        private PlateComparisonParameters Parameters { get; set; } = new PlateComparisonParameters();

        public PlateComparatorBuilder CompareMaterial(bool compareMaterial)
        {
            // A fresh instance per call means a comparator built earlier keeps its own parameters.
            Parameters = new PlateComparisonParameters(Parameters) { CompareMaterial = compareMaterial };
            return this;
        }

        public PlateComparatorBuilder ComparePosition(bool comparePosition)
        {
            Parameters = new PlateComparisonParameters(Parameters) { ComparePosition = comparePosition };
            return this;
        }

        public PlateComparatorBuilder CompareArea(bool compareArea)
        {
            Parameters = new PlateComparisonParameters(Parameters) { CompareArea = compareArea };
            return this;
        }

        public PlateComparatorBuilder CompareThickness(bool compareThickness)
        {
            Parameters = new PlateComparisonParameters(Parameters) { CompareThickness = compareThickness };
            return this;
        }

        public PlateComparator Build()
        {
            return new PlateComparator(Parameters);
        }
        
        /// <summary>
        /// Never yields null: JSON deserializing to null gives the parameterless PlateComparator.
        /// </summary>
        public static PlateComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<PlateComparisonParameters?>(jsonNode);
            return options is null ? new PlateComparator() : new PlateComparator(options);
        }
    }
}
