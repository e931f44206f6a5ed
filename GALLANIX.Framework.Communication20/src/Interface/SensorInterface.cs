using FTD2XX_NET;

namespace GALLANIX.Framework.Communication20.Interface
{
    /// <summary>
    /// The GALLANIX sensor interface: an FT232R whose CBUS pins switch the sensor supply
    /// (bit 1), its voltage (bits 2 and 3) and the one-wire mode (bit 0), see <see cref="InterfaceExtensions"/>.
    /// </summary>
    public class SensorInterface
    {
        /// <summary>
        /// Creates the connection for a serial number; the tests hand in their own.
        /// </summary>
        internal static Func<string, IFtdiCommunication> ConnectionFactory { get; set; } = serialNo => new FtdiCommunication(serialNo);

        private byte _pinState;

        public IFtdiCommunication FtdiConnection { get; }

        public SensorInterface(string serialNo)
        {
            FtdiConnection = ConnectionFactory(serialNo);
        }

        public void PowerUp(TransmissionType transmissionType, InterfaceVoltage voltage)
        {
            _pinState = ((byte)0).SetTransmissionType(transmissionType).SetInterfaceVoltage(voltage);
            SetPins(_pinState.SetPowerOutputState(PowerOutputState.On));
        }

        public void PowerDown()
        {
            bool wasOpen = FtdiConnection.IsOpen;
            SetPins(_pinState.SetPowerOutputState(PowerOutputState.Off));
            if (!wasOpen)
            {
                FtdiConnection.Close();
            }
        }

        public void Close()
        {
            FtdiConnection.Close();
        }

        private void SetPins(byte pins)
        {
            if (!FtdiConnection.IsOpen)
            {
                Check(FtdiConnection.Open(), $"open the sensor interface {FtdiConnection.SerialNumber}");
            }
            Check(FtdiConnection.CheckAndSetCbusIoMode(), "set the CBUS pins to I/O mode");
            // CBUS bit bang: the high nibble makes CBUS0..3 outputs, the low nibble holds their states
            Check(FtdiConnection.SetBitModeCBUS_BITBANG((byte)(0xF0 | (pins & 0x0F))), "set the CBUS pins");
        }

        private static void Check(FTDI.FT_STATUS status, string action)
        {
            if (status != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Unable to {action}. Status: {status}.");
            }
        }
    }
}
