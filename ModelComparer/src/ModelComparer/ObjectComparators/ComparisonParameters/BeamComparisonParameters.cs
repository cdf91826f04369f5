/*
 * Holds on/off switches that decide which beam properties a comparison checks. Every switch starts
 * as true, so a new instance checks all seven, and Newtonsoft.Json reads and writes each one under
 * the key named on it.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters;

[JsonObject("Parameter")]
public class BeamComparisonParameters : ComparisonParameter
{
    /// <summary>
    /// Copies each switch from other through the base class's reflective copy.
    /// </summary>
    public BeamComparisonParameters(BeamComparisonParameters other) : base(other)
    {
    }

    public BeamComparisonParameters()
    {
    }

    [JsonProperty("CompareSection")]
    public bool CompareSection { get; set; } = true;

    [JsonProperty("CompareMaterial")]
    public bool CompareMaterial { get; set; } = true;

    [JsonProperty("CompareReleases")]
    public bool CompareReleases { get; set; } = true;

    [JsonProperty("ComparePosition")]
    public bool ComparePosition { get; set; } = true;

    [JsonProperty("CompareLength")]
    public bool CompareLength { get; set; } = true;

    [JsonProperty("CompareBowImperfection")]
    public bool CompareBowImperfection { get; set; } = true;

    [JsonProperty("CompareFiniteElement")]
    public bool CompareFiniteElement { get; set; } = true;
}
