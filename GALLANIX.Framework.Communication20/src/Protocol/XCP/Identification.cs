/*
 * Read-only identification record holding a transfer-mode flag, a compressed/encrypted flag, a
 * length and an id string.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class Identifcation
    {
        public bool TransferMode { get; }
        public bool CompressedEncrypted { get; }
        public uint Length { get; }
        public string Id { get; }

        /// <summary>
        /// The default Id is an empty string rather than null, so callers can read it without a
        /// null check.
        /// </summary>
        public Identifcation()
        {
            this.TransferMode = false;
            this.CompressedEncrypted = false;
            this.Length = 0;
            this.Id = string.Empty;
        }

        public Identifcation(bool transferMode, bool compressedEncrypted, uint length, string id)
        {
            TransferMode = transferMode;
            CompressedEncrypted = compressedEncrypted;
            Length = length;
            Id = id;
        }
    }
}
