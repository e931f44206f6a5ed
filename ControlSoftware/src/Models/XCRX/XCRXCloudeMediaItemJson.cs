/*
 * Root object of the cloud item file; the CloudeMediaItems list must be present and non-null.
 */
using Newtonsoft.Json;

namespace ControlSoftware.Models.XCRX;
public class XCRXCloudeMediaItemJson
{
    [JsonProperty(Required = Required.Always)]
    public List<XCRXCloudeMediaItemDto> CloudeMediaItems { get; set; } = new List<XCRXCloudeMediaItemDto>();
}
