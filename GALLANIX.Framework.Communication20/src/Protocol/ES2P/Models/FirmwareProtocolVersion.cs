/*
 * Pairs a firmware version with a protocol version. The parameterless constructor fills both with
 * invalid Version objects whose parts read "NA". IsMajorVersion compares only the firmware's Major
 * text by ordinal string equality, so Major "3" matches "3" but not "03", and a null or empty
 * argument always yields false.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class FirmwareProtocolVersion
    {
        public Version FirmwareVersion { get; }
        public Version ProtocolVersion { get; }

        public FirmwareProtocolVersion()
        {
            FirmwareVersion = new Version();
            ProtocolVersion = new Version();
        }
        public FirmwareProtocolVersion(Version firmwareVersion, Version protocolVersion)
        {
            FirmwareVersion = firmwareVersion;
            ProtocolVersion = protocolVersion;
        }
        public override string ToString()
        {
            return string.Format("FirmwareVersion: {0}; ProtocolVersion: {1}", FirmwareVersion, ProtocolVersion);
        }
    }

    public static class FirmwareProtocolVersionExtensions
    {
        public static bool IsMajorVersion(this FirmwareProtocolVersion version, string majorVersion)
        {
            return (!string.IsNullOrEmpty(majorVersion) && version.FirmwareVersion.Major == majorVersion);
        }
    }
}
