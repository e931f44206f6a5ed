/*
 * Root object of the media file; the MediaItems list must be present and non-null.
 */
using Newtonsoft.Json;
namespace ControlSoftware.Models.XCRX;

public class XCRXMediaItemJson
{
    [JsonProperty(Required = Required.Always)]
    public List<XCRXMediaItemDto> MediaItems { get; set; } = new List<XCRXMediaItemDto>();
}
