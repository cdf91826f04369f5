/*
 * Switches for which linear surface load attributes a comparison checks; each starts as true, and
 * the copy constructor copies them by reflection.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters.Load;

public class LinearSurfaceLoadComparisonParameters : ComparisonParameter
{
    public LinearSurfaceLoadComparisonParameters(LinearSurfaceLoadComparisonParameters other) : base(other)
    {
    }

    public LinearSurfaceLoadComparisonParameters()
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
