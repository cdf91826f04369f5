/*
 * Groups the optional per-type parameter sets read by NorroRexModelComparator.Builder; a null
 * property leaves that object type without a comparator, so matched objects of that type count as
 * unchanged.
 */
using ModelComparer.ObjectComparators.ComparisonParameters;
using ModelComparer.ObjectComparators.ComparisonParameters.Load;
using ModelComparer.ObjectComparators.ComparisonParameters.Support;

namespace ModelComparer.ObjectComparators.ComparatorBuilders
{
    public class ModelComparisonParameters
    {
        /// <summary>
        /// The properties have no initializers, so any property absent from deserialized JSON stays
        /// null.
        /// </summary>
        public PlateComparisonParameters?         Plates                 { get; set; }
        public BeamComparisonParameters?          Beams                  { get; set; }
        /// <summary>
        /// Configures the NodeLoad comparator.
        /// </summary>
        public NodeLoadComparisonParameters?      PointLoads             { get; set; }
        public LineLoadComparisonParameters?      LineLoads              { get; set; }
        public UniformSurfaceLoadComparisonParameters?  UniformSurfaceLoads    { get; set; }
        public LinearSurfaceLoadComparisonParameters?   LinearSurfaceLoads  { get; set; }
        public SupportPointComparisonParameters?        SupportPoint { get; set; }
    }
}
