/*
 * Holds two values serialized under fixed JSON names. ToString shows only CValue outside dev mode,
 * for example "{CValue=7}", and both values in dev mode, for example "{RValue=5, CValue=7}".
 */
using Newtonsoft.Json;

namespace ControlSoftware.Models.Helper
{
    public class ValueModel
    {
        [JsonProperty("RValue")] public long RValue { get; set; }
        [JsonProperty("CValue")] public long CValue { get; set; }
        public override string ToString()
        {
            if (!AppMode.IsDevMode)
            {
                return $"{{CValue={this.CValue}}}";
            }
            else
            {
                return $"{{RValue={this.RValue}, CValue={this.CValue}}}";
            }
        }
    }
}
