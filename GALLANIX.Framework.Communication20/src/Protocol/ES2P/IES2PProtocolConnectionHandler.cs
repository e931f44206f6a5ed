/*
 * Sends a command string with optional payload bytes, expects responseLength bytes back, and holds
 * the checksum flag.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public interface IES2PProtocolConnectionHandler
    {
        bool CheckSumActive { get; set; }

        void ClearBuffers();
        byte[] CommandSender(string command, int responseLength, params byte[] payload);
        bool Connect();
        bool Disconnect();
    }
}
