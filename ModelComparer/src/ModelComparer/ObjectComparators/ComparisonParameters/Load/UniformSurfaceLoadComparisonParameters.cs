/*
 * Switches for which uniform surface load attributes a comparison checks, all true by default;
 * UniformSurfaceLoadComparator skips each test whose switch is false.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters.Load;

[JsonObject("Parameter")]
public class UniformSurfaceLoadComparisonParameters : ComparisonParameter
{
    public UniformSurfaceLoadComparisonParameters(UniformSurfaceLoadComparisonParameters other) : base(other)
    {
    }

    public UniformSurfaceLoadComparisonParameters()
    {
    }

    [JsonProperty("CompareLoadIntensity")]
    public bool CompareLoadIntensity { get; set; } = true;

    [JsonProperty("ComparePosition")]
    public bool ComparePosition { get; set; } = true;

    /// <summary>
    /// JSON must spell this key exactly as given, space included.
    /// </summary>
    [JsonProperty("Compare LoadCase")]
    public bool CompareLoadCase { get; set; } = true;
}
