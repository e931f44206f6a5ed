/*
 * Carries a switch id, a parameter id and a payload held either as text or as bytes. Each
 * constructor sets the form it does not receive to an empty string or empty array, so neither
 * property starts out null, and a null byte payload is replaced by an empty array.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class SwitchParameter
    {
        public byte SwitchId { get; set; }
        public byte ParameterId { get; set; }
        public byte[] PayloadBytes { get; set; }
        public string PayloadString { get; set; }
        public SwitchParameter()
        {
            PayloadBytes = new byte[] { };
            PayloadString = string.Empty;
        }
        public SwitchParameter(byte switchId, byte parameterId, string payloadString = "")
        {
            SwitchId = switchId;
            ParameterId = parameterId;
            PayloadString = payloadString;
            PayloadBytes = new byte[] { };
        }
        public SwitchParameter(byte switchId, byte parameterId, byte[] payloadBytes)
        {
            SwitchId = switchId;
            ParameterId = parameterId;
            PayloadBytes = payloadBytes ?? new byte[] { };
            PayloadString = string.Empty;
        }
    }
}
