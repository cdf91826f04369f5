/*
 * Switches choosing which edge attributes a comparison checks, all true by default and copied by
 * reflection in the base class.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters;

[JsonObject("Parameter")]
public class EdgeComparisonParameters : ComparisonParameter
{
    public EdgeComparisonParameters(EdgeComparisonParameters other) : base(other)
    {
    }

    public EdgeComparisonParameters()
    {
    }

    [JsonProperty("ComparePosition")]
    public bool ComparePosition { get; set; } = true;

    [JsonProperty("CompareLength")]
    public bool CompareLength { get; set; } = true;

    /// <summary>
    /// The property name and its JSON key differ, so serialized data uses CompareCrossSection.
    /// </summary>
    [JsonProperty("CompareCrossSection")]
    public bool CompareCrossSectionPlane { get; set; } = true;
}
