/*
 * Fluent builder for a PolygonComparator with switches for edges, holes and types; setters chain,
 * and each swaps in a new parameter instance built from the previous one.
 */
using ModelComparer.ObjectComparators.ComparisonParameters;
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class PolygonComparatorBuilder
    {
        private PolygonComparisonParameters Parameters { get; set; } = new PolygonComparisonParameters();

        public PolygonComparatorBuilder CompareEdges(bool compareEdges)
        {
            Parameters = new PolygonComparisonParameters(Parameters) { CompareEdges = compareEdges };
            return this;
        }

        public PolygonComparatorBuilder CompareHoles(bool compareHoles)
        {
            Parameters = new PolygonComparisonParameters(Parameters) { CompareHoles = compareHoles };
            return this;
        }

        public PolygonComparatorBuilder CompareTypes(bool compareTypes)
        {
            Parameters = new PolygonComparisonParameters(Parameters) { CompareTypes = compareTypes };
            return this;
        }

        /// <summary>
        /// Can be called more than once; later setter calls do not alter comparators already built.
        /// </summary>
        public PolygonComparator Build()
        {
            return new PolygonComparator(Parameters);
        }
        
        /// <summary>
        /// When the JSON deserializes to null, the parameterless PolygonComparator is returned
        /// instead of null.
        /// </summary>
        public static PolygonComparator? Build(string jsonNode)
        {
            var options = JsonConvert.DeserializeObject<PolygonComparisonParameters?>(jsonNode);
            return options is null ? new PolygonComparator() : new PolygonComparator(options);
        }
    }
}
