/*
 * Holds two error flags, CRC check and write parameter, both false by default.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class ErrorState
    {
        public bool CrcCheck { get; set; } = false;
        public bool WriteParameter { get; set; } = false;
    }
}
