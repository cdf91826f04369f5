/*
 * Switches read by PolygonComparator to choose whether polygon type, edges and holes are compared;
 * each starts true, so a default instance compares all three.
 */
using Newtonsoft.Json;

namespace ModelComparer.ObjectComparators.ComparisonParameters;

[JsonObject("Parameter")]
public class PolygonComparisonParameters : ComparisonParameter
{
    public PolygonComparisonParameters(PolygonComparisonParameters other) : base(other)
    {
    }

    public PolygonComparisonParameters()
    {
    }

    [JsonProperty("CompareEdges")]
    public bool CompareEdges { get; set; } = true;

    [JsonProperty("CompareHoles")]
    public bool CompareHoles { get; set; } = true;

    [JsonProperty("CompareTypes")]
    public bool CompareTypes { get; set; } = true;
}
