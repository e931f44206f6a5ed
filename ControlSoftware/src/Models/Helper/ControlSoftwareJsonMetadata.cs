/*
 * Describes the metadata block stored beside an exported model, each field marked required for
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace ControlSoftware.Models.Helper;

public class ControlSoftwareJsonMetadata
{
    [JsonRequired]
    public string ModelName { get; set; }
    [JsonRequired]
    public string CsVersion { get; set; }
    [JsonRequired]
    public DateTime? CreationDate { get; set; }
}
