/*
 * Switches for which line load attributes a comparison checks, all true by default and copied by
 * reflection in the base class.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters.Load;

[JsonObject("Parameter")]
public class LineLoadComparisonParameters : ComparisonParameter
{
    public LineLoadComparisonParameters(LineLoadComparisonParameters other) : base(other)
    {
    }

    public LineLoadComparisonParameters()
    {
    }

    /// <summary>
    /// These JSON keys drop the Compare prefix that the property names carry.
    /// </summary>
    [JsonProperty("LoadIntensity")]
    public bool CompareLoadIntensity { get; set; } = true;

    [JsonProperty("Position")]
    public bool ComparePosition { get; set; } = true;

    [JsonProperty("LoadCase")]
    public bool CompareLoadCase { get; set; } = true;
}
