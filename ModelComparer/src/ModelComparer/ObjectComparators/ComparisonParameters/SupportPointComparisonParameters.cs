/*
 * Switches read by SupportPointComparator: position covers eccentricity and point, and degrees of
 * freedom cover the support values and coordinate system; both start true.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters.Support;

[JsonObject("Parameter")]
public class SupportPointComparisonParameters : ComparisonParameter
{
    public SupportPointComparisonParameters(SupportPointComparisonParameters other) : base(other)
    {
    }

    public SupportPointComparisonParameters()
    {
    }

    [JsonProperty("CompareDegreesOfFreedom")]
    public bool CompareDegreesOfFreedom { get; set; } = true;

    [JsonProperty("ComparePosition")]
    public bool ComparePosition { get; set; } = true;
}
