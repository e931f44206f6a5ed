/*
 * Serialized form of one cloud item. Every property is Required.Always, so Json.NET rejects input
 * that omits any of them or gives Name or Points as null. ConfidenceLevel is not carried here.
 */
using Newtonsoft.Json;
using System.Windows.Media;

namespace ControlSoftware.Models.XCRX;
public class XCRXCloudeMediaItemDto
{
    [JsonProperty(Required = Required.Always)]
    public int Id { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string Name { get; set; } = string.Empty;

    [JsonProperty(Required = Required.Always)]
    public Color ColorCode { get; set; }

    [JsonProperty(Required = Required.Always)]
    public bool IsActive { get; set; }

    [JsonProperty(Required = Required.Always)]
    public List<XCRXCloudeMediaItemDataPointDto> Points { get; set; } = new List<XCRXCloudeMediaItemDataPointDto>();

    [JsonProperty(Required = Required.Always)]
    public double GroessenFaktorX { get; set; }

    [JsonProperty(Required = Required.Always)]
    public double GroessenFaktorY { get; set; }
}
