/*
 * Serialized form of one cloud point; Json.NET rejects input that lacks any of the three values,
 * because each is Required.Always.
 */
using Newtonsoft.Json;

namespace ControlSoftware.Models.XCRX;
public class XCRXCloudeMediaItemDataPointDto
{
    [JsonProperty(Required = Required.Always)]
    public double Capacitive { get; set; }

    [JsonProperty(Required = Required.Always)]
    public double Resistance { get; set; }

    [JsonProperty(Required = Required.Always)]
    public bool IsActive { get; set; }
}
