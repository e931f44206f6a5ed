using gallanix.tools.devices.labjack;

namespace ControlSoftware.Helper
{
    /// <summary>
    /// Wraps one LabJackT4. Most failures are reported through ErrorOccurred instead of being
    /// thrown; DisconnectLabJackDevice and WriteDigitalIO swallow them without reporting.
    /// </summary>
    internal class LabJackHelper : IDisposable
    {

        public event EventHandler<string> ErrorOccurred;
        protected virtual void OnErrorOccurred(string message)
        {
            ErrorOccurred?.Invoke(this, message);
        }

        public event EventHandler DeviceConnected;
        protected virtual void OnDeviceConnected()
        {
            DeviceConnected?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DeviceConnectionLostEvent;
        protected virtual void OnDeviceConnectionLost()
        {
            DeviceConnectionLostEvent?.Invoke(this, EventArgs.Empty);
        }

        private LabJackT4 labJackT4 = new();

        private bool isLabJackInstalled = false;
        private bool isLabJackInstalledChecked = false;

        private bool disposed;

        public List<LabJackInterfaceInformation> LabJackDevices { get; private set; } = [];

        public LabJackHelper()
        {
            // Forwards the device events with this helper as the sender.
            labJackT4.DeviceConnectedEvent += (sender, e) => OnDeviceConnected();
            labJackT4.DeviceConnectionLostEvent += (sender, e) => OnDeviceConnectionLost();
        }

        /// <summary>
        /// The finalizer passes false, so it never touches labJackT4; only Dispose() disconnects
        /// the device.
        /// </summary>
        ~LabJackHelper()
        {
            Dispose(false);
        }

        void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Managed Resources
                    try
                    {
                        if (labJackT4 != null)
                        {
                            labJackT4.Disconnect();
                            labJackT4 = null;
                        }
                    }
                    catch
                    {
                        // Something bad happened during dispose
                    }
                }

                disposed = true;
            }
        }

        /// <summary>
        /// The device list is read once per instance; later calls keep the first result even if
        /// devices are attached afterwards. An empty list counts as not installed and turns every
        /// other operation into a no-op.
        /// </summary>
        public void InitLabJackDevices()
        {
            if (!isLabJackInstalledChecked)
            {
                try
                {
                    LabJackDevices = LabJackInterface.ListAll();
                    isLabJackInstalled = LabJackDevices.Any();
                }
                catch (Exception)
                {
                    isLabJackInstalled = false;
                    string noLabjackFoundMessage = "The LabJack driver is not installed!";
                    OnErrorOccurred(noLabjackFoundMessage);
                }
            }

            // Set even after a failure, so a failed check is not repeated.
            isLabJackInstalledChecked = true;
        }

        public bool ConnectLabJackDevice(LabJackInterfaceInformation labJackDevice)
        {
            // Returns false without connecting when InitLabJackDevices found no devices or was not
            // called.
            if (isLabJackInstalled && labJackDevice != null)
            {
                try
                {
                    labJackT4.Connect(labJackDevice.DeviceType, labJackDevice.ConnectionType, labJackDevice.SerialNumber.ToString());
                    // Reports the device's own connection state instead of assuming success.
                    return labJackT4.CurrentDeviceInfo.IsConnected;
                }
                catch (Exception ex)
                {
                    OnErrorOccurred(ex.Message);
                }
            }

            return false;
        }

        public void DisconnectLabJackDevice()
        {
            if (isLabJackInstalled)
            {
                try
                {
                    labJackT4.Disconnect();
                }
                catch
                {
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Configures the digital I/O pin with the specified settings, such as direction.
        /// </summary>
        /// <param name="dio">The digital I/O channel to configure. Must be a valid <see cref="LabJackT4.DIO"/> value.</param>
        /// <param name="direction">The direction setting for the digital I/O line. Specifies whether the line is configured for input or output operations. </param>
        public void ConfigureDigitalIO(LabJackT4.DIO dio, LabJackInterface.DIRECTION direction)
        {
            try
            {
                // Nothing is configured while no device is connected.
                if (isLabJackInstalled && labJackT4.CurrentDeviceInfo.IsConnected)
                {
                    labJackT4.ConfigureDio(dio, direction);
                }
            }
            catch (Exception ex)
            {
                OnErrorOccurred(ex.Message);
            }
        }

        /// <summary>
        /// Writes the specified state to the given digital I/O (DIO) channel on the LabJack device.
        /// </summary>
        /// <param name="dio">The digital I/O channel to write to.</param>
        /// <param name="state">The state to set on the specified DIO channel. Use <see langword="true"/> for high or  <see
        /// langword="false"/> for low.</param>
        public void WriteDigitalIO(LabJackT4.DIO dio, bool state)
        {
            try
            {
                // The write is skipped without notice when no device is connected, and errors are
                // not reported, unlike ConfigureDigitalIO.
                if (isLabJackInstalled && labJackT4.CurrentDeviceInfo.IsConnected)
                {
                    labJackT4.SetDigitalOutput(dio, state);
                }
            }
            catch
            {
            }
        }

    }
}
