/*
 * Switches read by PlateComparator, which runs the material, position, area and thickness checks
 * only where the matching switch is true; all start true.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters;

[JsonObject("Parameter")]
public class PlateComparisonParameters : ComparisonParameter
{
    /// <summary>
    /// Copies every switch from parameters by reflection in the base class.
    /// </summary>
    public PlateComparisonParameters(PlateComparisonParameters parameters) : base(parameters)
    {
    }

    public PlateComparisonParameters()
    {
    }

    [JsonProperty("CompareMaterial")]
    public bool CompareMaterial { get; set; } = true;

    [JsonProperty("CompareThickness")]
    public bool CompareThickness { get; set; } = true;

    [JsonProperty("ComparePosition")]
    public bool ComparePosition { get; set; } = true;

    [JsonProperty("CompareArea")]
    public bool CompareArea { get; set; } = true;
}
