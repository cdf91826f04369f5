/*
 * Switches for which node load attributes a comparison checks, all true by default;
 * NodeLoadComparator tests load case, intensity and position only where the matching switch is
 * set.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters.Load;

[JsonObject("Parameter")]
public class NodeLoadComparisonParameters : ComparisonParameter
{
    public NodeLoadComparisonParameters(NodeLoadComparisonParameters other) : base(other)
    {
    }

    public NodeLoadComparisonParameters()
    {
    }

    [JsonProperty("CompareLoadIntensity")]
    public bool CompareLoadIntensity { get; set; } = true;

    [JsonProperty("ComparePosition")]
    public bool ComparePosition { get; set; } = true;

    [JsonProperty("CompareLoadCase")]
    public bool CompareLoadCase { get; set; } = true;
}
