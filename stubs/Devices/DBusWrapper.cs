// Stand-in for Bsh.Eds.DBusWrapper, the BSH D-Bus USB adapter library (not served by any package registry).
// A device driver is not rebuilt here: the port of this stand-in is never open, so no frame is sent or received.
// Only the members that GALLANIX.Framework.Communication20.Protocol.DBus calls are present.
namespace Bsh.Eds.DBusWrapper
{
    public enum DBusPortId
    {
        USB1,
    }

    [Flags]
    public enum DBusPortFlags
    {
        None = 0,
        ClearRxQueueBeforeSend = 0x01,
        Baud9600 = 0x02,
        RetryAfterMissingAck = 0x04,
    }

    public class DBusFrame
    {
        public byte[] Data { get; set; } = [];
    }

    public class DBusFrameEventArgs : EventArgs
    {
        public DBusFrame Frame { get; set; } = new DBusFrame();
    }

    public class UdaDevice
    {
        public UdaDevice(bool open, DBusPortId portId, DBusPortFlags flags)
        {
        }

        public event EventHandler<DBusFrameEventArgs> FrameReceived { add { } remove { } }

        public int SendRetry { get; set; }

        /// <summary>0: the port is not open.</summary>
        public int PortState => 0;

        public void SetSimulatedDevices(int deviceMask)
        {
        }

        public bool SendFrame(byte address, byte[] data) => false;

        public void Close()
        {
        }
    }
}
