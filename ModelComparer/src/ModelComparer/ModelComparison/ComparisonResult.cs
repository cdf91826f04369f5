/*
 * Holds the five result sets of a model comparison, each starting as its own new model wrapped in
 * a GUID-indexed proxy.
 */
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;

namespace ModelComparer.ModelComparison
{
    public class ComparisonResult
    {
        /// <summary>
        /// ChangedA receives the first model's version of a changed object, and ChangedB receives
        /// the second model's version.
        /// </summary>
        public NorroRexModelGuidProxy ChangedA { get; set; } = new(new NorroRexModel());
        public NorroRexModelGuidProxy ChangedB { get; set; } = new(new NorroRexModel());
        public NorroRexModelGuidProxy Unchanged { get; set; } = new(new NorroRexModel());
        public NorroRexModelGuidProxy Added { get; set; } = new(new NorroRexModel());
        public NorroRexModelGuidProxy Deleted { get; set; } = new(new NorroRexModel());
    }
}
