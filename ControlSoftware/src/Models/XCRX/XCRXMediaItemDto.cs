/*
 * Serialized form of one reference medium. Json.NET rejects input that lacks Id, Capacitive,
 * Resistance, Tolerance or Name, or that has a null Name. ColorCode and IsActive are optional and
 * keep their default values when absent.
 */
using Newtonsoft.Json;
using System.Windows.Media;

namespace ControlSoftware.Models.XCRX;

public class XCRXMediaItemDto
{
    [JsonProperty(Required = Required.Always)]
    public int Id { get; set; }

    [JsonProperty(Required = Required.Always)]
    public double Capacitive { get; set; }

    [JsonProperty(Required = Required.Always)]
    public double Resistance { get; set; }

    [JsonProperty(Required = Required.Always)]
    public double Tolerance { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string Name { get; set; } = string.Empty;

    public Color ColorCode { get; set; }
    public bool IsActive { get; set; }
}
