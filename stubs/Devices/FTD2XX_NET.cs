// Stand-in for FTDI's FTD2XX_NET driver wrapper (not served by any package registry).
// A USB device driver is not rebuilt here: this stand-in reports no device attached.
// Only the members that GALLANIX.Framework.Communication20 calls are present.
namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR,
            FT_OTHER_ERROR,
        }

        public class FT_PURGE
        {
            public const uint FT_PURGE_RX = 0x01;
            public const uint FT_PURGE_TX = 0x02;
        }

        public class FT_BIT_MODES
        {
            public const byte FT_BIT_MODE_CBUS_BITBANG = 0x20;
        }

        public class FT_CBUS_OPTIONS
        {
            public const byte FT_CBUS_IOMODE = 0x0A;
        }

        public class FT_FLAGS
        {
            public const uint FT_FLAGS_OPENED = 0x01;
        }

        public class FT_DEVICE_INFO_NODE
        {
            public uint Flags;
            public string SerialNumber;
        }

        public class FT232R_EEPROM_STRUCTURE
        {
            public byte Cbus0;
            public byte Cbus1;
            public byte Cbus2;
            public byte Cbus3;
        }

        public class FT_EXCEPTION : Exception
        {
            public FT_EXCEPTION(string message) : base(message)
            {
            }
        }

        /// <summary>No device is ever opened: there is none attached.</summary>
        public bool IsOpen => false;

        /// <summary>
        /// Reports zero devices with FT_OK, where FTDI's wrapper counts the attached ones, so
        /// callers see an empty bus, not an error.
        /// </summary>
        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Leaves the array unfilled, where FTDI's wrapper writes a node per device.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist) => FT_STATUS.FT_OK;

        /// <summary>
        /// Fails for any serial number, where FTDI's wrapper opens the matching device.
        /// </summary>
        public FT_STATUS OpenBySerialNumber(string serialnumber) => FT_STATUS.FT_DEVICE_NOT_FOUND;

        public FT_STATUS Close() => FT_STATUS.FT_OK;

        public FT_STATUS Purge(uint purgemask) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetPinStates(ref byte BitMode) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetRxBytesAvailable(ref uint RxQueue) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetCOMPort(out string ComPortName)
        {
            ComPortName = string.Empty;
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetBaudRate(uint BaudRate) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetDataCharacteristics(byte DataBits, byte StopBits, byte Parity) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetRTS(bool Enable) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetTimeouts(uint ReadTimeout, uint WriteTimeout) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetBitMode(byte Mask, byte BitMode) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS ReadFT232REEPROM(FT232R_EEPROM_STRUCTURE ee232r) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS WriteFT232REEPROM(FT232R_EEPROM_STRUCTURE ee232r) => FT_STATUS.FT_DEVICE_NOT_OPENED;
    }
}
