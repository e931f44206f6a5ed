// Stand-in for LabJack's LJM .NET wrapper (not served by any package registry).
// A device driver is not rebuilt here: this stand-in finds no LabJack device.
// Only the members that gallanix.tools.devices.labjack calls are present.
namespace LabJack
{
    public static class LJM
    {
        public static class CONSTANTS
        {
            public const int dtT4 = 4;
            public const int ctUSB = 1;
        }

        public enum LJMERROR
        {
            NOERROR = 0,
            DEVICE_NOT_FOUND,
            NO_CONNECTION_WITH_DEVICE,
            PIPE_ERROR,
        }

        public class LJMException : Exception
        {
            public LJMERROR LJMError { get; }

            public LJMException(LJMERROR error) : base($"LJM error: {error}")
            {
                LJMError = error;
            }
        }

        public static LJMERROR CloseAll() => LJMERROR.NOERROR;

        /// <summary>
        /// Finds nothing: NumFound is 0 and the arrays stay unfilled, where LJM lists every device
        /// it finds.
        /// </summary>
        public static LJMERROR ListAllS(string DeviceType, string ConnectionType, ref int NumFound, int[] aDeviceTypes, int[] aConnectionTypes, int[] aSerialNumbers, int[] aIPAddresses)
        {
            NumFound = 0;
            return LJMERROR.NOERROR;
        }

        /// <summary>
        /// Fails for any identifier and leaves Handle unchanged, where LJM opens the device and
        /// sets Handle.
        /// </summary>
        public static LJMERROR OpenS(string DeviceType, string ConnectionType, string Identifier, ref int Handle) => LJMERROR.DEVICE_NOT_FOUND;

        public static LJMERROR GetHandleInfo(int Handle, ref int DeviceType, ref int ConnectionType, ref int SerialNumber, ref int IPAddress, ref int Port, ref int MaxBytesPerMB)
            => throw new LJMException(LJMERROR.NO_CONNECTION_WITH_DEVICE);

        public static LJMERROR NumberToIP(int Number, ref string IPv4String)
        {
            IPv4String = string.Join(".", BitConverter.GetBytes(Number).Reverse());
            return LJMERROR.NOERROR;
        }

        public static LJMERROR Close(int Handle) => throw new LJMException(LJMERROR.NO_CONNECTION_WITH_DEVICE);

        public static LJMERROR eWriteNames(int Handle, int NumFrames, string[] aNames, double[] aValues, ref int ErrorAddress)
            => throw new LJMException(LJMERROR.NO_CONNECTION_WITH_DEVICE);

        public static LJMERROR eReadNames(int Handle, int NumFrames, string[] aNames, double[] aValues, ref int ErrorAddress)
            => throw new LJMException(LJMERROR.NO_CONNECTION_WITH_DEVICE);
    }
}
