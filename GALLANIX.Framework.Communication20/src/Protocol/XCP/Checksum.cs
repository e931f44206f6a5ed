/*
 * Immutable pair of a checksum type and its value; the parameterless constructor leaves both at
 * their defaults.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class Checksum
    {
        public ChecksumType ChecksumType { get; }
        public uint Value { get; }

        public Checksum() { }

        public Checksum(ChecksumType checksumType, uint value)
        {
            ChecksumType = checksumType;
            Value = value;
        }
    }
}
