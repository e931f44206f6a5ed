/*
 * Immutable holder for the three text fields that ReadSerialHighStringAsync decodes from fixed
 * reply offsets, stored exactly as given.
 */
namespace GALLANIX.Framework.Communication20.Protocol.DBus
{
    public class SerialInformation
    {
        public string BshmaterialCode { get; }

        public string FirmwareDate { get; }

        public string FirmwareVersion { get; }

        public SerialInformation(string bshmaterialCode, string firmwareDate, string firmwareVersion)
        {
            BshmaterialCode = bshmaterialCode;
            FirmwareDate = firmwareDate;
            FirmwareVersion = firmwareVersion;
        }
    }
}
