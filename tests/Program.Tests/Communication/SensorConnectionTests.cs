/*
 * Tests sensor detection, manual connection, interface power, the D2XX transport layer and the XCP
 * protocol, all against one FakeFtdi. The constructor points the static
 * SensorInterface.ConnectionFactory at the fake and Dispose restores the FtdiCommunication
 * factory. Putting the class in a named xUnit collection keeps it from running in parallel with
 * other tests in that collection. The CBUS masks the fake records show which pins each power step
 * drives.
 */
using FTD2XX_NET;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.XCP;

namespace Program.Tests.Communication
{
    /// <summary>
    /// Auto-detect, manual connect and the interface power, with a fake FT232R handed to every <see cref="SensorInterface"/>.
    /// </summary>
    [Collection("Sensor interface")]
    public class SensorConnectionTests : IDisposable
    {
        private readonly FakeFtdi _ftdi = new();

        public SensorConnectionTests()
        {
            // Every serial number maps to the same fake, so its Written and CbusMasks collect
            // every call.
            SensorInterface.ConnectionFactory = _ => _ftdi;
        }

        public void Dispose()
        {
            SensorInterface.ConnectionFactory = serialNo => new FtdiCommunication(serialNo);
        }

        [Theory]
        [InlineData("1", SensorType.CapFill96, typeof(ES2PProtocol_LCPB))]
        [InlineData("7", SensorType.QCRA, typeof(ES2PProtocol_XCRX))]
        public void AutoDetect_FindsTheSensor_AndPowersTheInterfaceDown(string answer, SensorType type, Type protocolType)
        {
            // Only IT is answered. Payload 1 detects as CapFill96 on LCPB and 7 as QCRA on XCRX.
            _ftdi.Device = FakeFtdi.Sensor(c => c == "IT" ? answer : null);

            var protocol = new AutoSensorDetect(_ftdi.SerialNumber).AutoDetectAsync(disconnect: true);

            Assert.IsType(protocolType, protocol);
            Assert.Equal(type, protocol.SensorType);
            // 0xFA powers up two-wire at 5 V (bits 1 and 3 set). 0xF8 then powers down, clearing
            // bit 1 and keeping the 5 V bit.
            Assert.Equal(new byte[] { 0xFA, 0xF8 }, _ftdi.CbusMasks);
            Assert.False(_ftdi.IsOpen);
        }

        [Fact]
        public void ManualConnect_ConnectsLcpbAndXcrx()
        {
            _ftdi.Device = FakeFtdi.Sensor(c => c == "IT" ? "2" : null);
            var connect = new ManualSensorConnect(TransmissionType.TwoWire, InterfaceVoltage.V5_0);

            Assert.True(connect.LCPB_Connect(_ftdi.SerialNumber).done);
            Assert.True(connect.XCRX_Connect(_ftdi.SerialNumber).done);
        }

        [Fact]
        public void ManualConnect_WithoutAnswer_GivesNoSensor()
        {
            // The device stays silent, so no IT reply arrives.
            var connect = new ManualSensorConnect(TransmissionType.TwoWire, InterfaceVoltage.V5_0);

            var error = Assert.Throws<Exception>(() => connect.XCRX_Connect(_ftdi.SerialNumber));

            Assert.Equal("Sensor not ready!", error.Message);
            // Even after the failure, the interface ends powered down.
            Assert.Equal(0xF8, _ftdi.CbusMasks.Last());
        }

        [Fact]
        public void PowerUpAndDown_DriveTheCbusPins()
        {
            var sensorInterface = new SensorInterface(_ftdi.SerialNumber);

            // 0xF7 sets one-wire, power and 3.3 V. The Extern step gives 0xFE, and power-down
            // clears bits 0 and 1 while keeping both voltage bits, giving 0xFC.
            sensorInterface.PowerUp(TransmissionType.OneWire, InterfaceVoltage.V3_3);
            sensorInterface.PowerUp(TransmissionType.TwoWire, InterfaceVoltage.Extern);
            sensorInterface.PowerDown();

            // high nibble: CBUS0..3 are outputs; bit 0 one-wire, bit 1 power, bit 2 3.3 V, bit 3 5 V, both extern
            Assert.Equal(new byte[] { 0xF7, 0xFE, 0xFC }, _ftdi.CbusMasks);
        }

        [Fact]
        public void TransportLayer_ThrowsFtExceptionOnAFailedFtdiCall()
        {
            var layer = _ftdi.Layer();
            // The layer is built while Status is OK. After this, every fake call reports an I/O
            // error, so building a new layer throws as well.
            _ftdi.Status = FTDI.FT_STATUS.FT_IO_ERROR;

            Assert.Throws<FTDI.FT_EXCEPTION>(() => layer.Write(new byte[] { 0xAA }));
            Assert.Throws<FTDI.FT_EXCEPTION>(() => _ftdi.Layer());
        }

        [Fact]
        public void TransportLayer_PlacesReadBytesAtTheOffset_AndReportsOnlyThoseReceived()
        {
            var layer = _ftdi.Layer();
            var reported = new List<byte[]>();
            layer.DataReceived += (_, data) => reported.Add(data);
            _ftdi.Device = frame => frame;
            uint n = 0;
            // With an echoing device, writing straight to the fake queues 1, 2, 3 as if the sensor
            // had sent them.
            _ftdi.Write([1, 2, 3], 3, ref n);

            // Offset 2 and count 4 give a 6-byte buffer. The 3 received bytes land from index 2,
            // and only those 3 are reported.
            Assert.Equal(3, layer.Read(out byte[] buffer, 2, 4));

            Assert.Equal(new byte[] { 0, 0, 1, 2, 3, 0 }, buffer);
            Assert.Equal(new byte[] { 1, 2, 3 }, reported.Single());
        }

        [Fact]
        public void XcpConnect_ParsesTheReply_AndTheErrorReply()
        {
            var xcp = new XcpProtocol(_ftdi.Layer(), TransmissionType.TwoWire);
            // An XCP CONNECT reply after a length byte: FF is a positive response, resource 0x15
            // has the programming bit 0x10 set, comm mode 0x02 means word granularity, MAX_CTO is
            // 8, MAX_DTO is 00 01 little-endian = 256, and the versions are 1 and 2.
            _ftdi.Device = _ => [8, 0xFF, 0x15, 0x02, 8, 0x00, 0x01, 1, 2];

            Assert.True(xcp.Connect(userMode: false));
            Assert.Equal((8, 256, "1.2"), (xcp.MaxCto, xcp.MaxDto, xcp.Version));
            Assert.Equal(AddressGranularity.Word, xcp.CommModeBasic.AddressGranularity);
            Assert.True(xcp.Resource.Programming);
            Assert.Equal(new byte[] { 2, 0xFF, 0 }, _ftdi.Written.Last());

            // An error packet 0xFE with code 0x10, command busy.
            _ftdi.Device = _ => [2, 0xFE, 0x10];
            Assert.False(xcp.Connect(userMode: true));
            Assert.Equal(ErrorCode.CmdBusy, xcp.ErrorCode);

            // a reply that comes later than the first look at the line, within the timeout
            xcp.Timeout = 2000;
            // The CONNECT request, with length byte 2, gets no answer. The reply is written 150 ms
            // later and echoed into the queue, so Connect has to keep polling until its timeout.
            _ftdi.Device = frame => frame[0] == 2 ? null : frame;
            _ = Task.Delay(150).ContinueWith(_ => { uint n = 0; _ftdi.Write([8, 0xFF, 0x15, 0x02, 8, 0x00, 0x01, 1, 2], 9, ref n); });
            Assert.True(xcp.Connect(userMode: false));
        }

        [Fact]
        public void XcpDaq_ReportsEachPacket_AlsoOneSplitAcrossReads()
        {
            var xcp = new XcpProtocol(_ftdi.Layer(), TransmissionType.TwoWire);
            var packets = new List<string>();
            xcp.DaqPacketReceived += (_, p) => { lock (packets) packets.Add($"{p.DAQ}/{p.ODT}:{BitConverter.ToString(p.Data)}"); };
            _ftdi.Device = _ => [1, 0xFF];
            Assert.True(xcp.StartStopSynch(DaqStartStopSyncMode.StartSelected));

            // the slave sends what the test writes to it, the second packet in two parts
            _ftdi.Device = frame => frame;
            uint n = 0;
            // Each packet is a data length, DAQ, ODT, then the data. The second packet (4, 0, 1)
            // arrives as its 3-byte header first and its four data bytes later.
            foreach (byte[] part in new byte[][] { [4, 0, 0, 0x11, 0x22, 0x33, 0x44, 4, 0, 1], [0x55, 0x66, 0x77, 0x88] })
            {
                _ftdi.Write(part, part.Length, ref n);
                // Waits until the layer has read everything, so the two parts reach it in separate
                // reads.
                SpinWait.SpinUntil(() => _ftdi.GetRxBytesAvailable(ref n) == FTDI.FT_STATUS.FT_OK && n == 0, 2000);
            }
            SpinWait.SpinUntil(() => { lock (packets) return packets.Count == 2; }, 2000);
            _ftdi.Device = _ => [1, 0xFF];
            Assert.True(xcp.StartStopSynch(DaqStartStopSyncMode.StopAll));

            Assert.Equal(new[] { "0/0:11-22-33-44", "0/1:55-66-77-88" }, packets);
        }

        [Fact]
        public void XcpDaq_StopBeforeAnyStart_AndStartingAgain_LeaveNoListenerAfterTheStop()
        {
            var xcp = new XcpProtocol(_ftdi.Layer(), TransmissionType.TwoWire);
            int packets = 0;
            xcp.DaqPacketReceived += (_, _) => Interlocked.Increment(ref packets);
            // the slave answers each command with RES and sends what the test writes as a 4-byte packet
            _ftdi.Device = frame => frame.Length == 4 ? frame : [1, 0xFF];
            uint n = 0;

            Assert.True(xcp.WriteDaq(0xFF, 4, 0, 0x1234));
            // WRITE_DAQ 0xE1 with bit offset 0xFF, size 4, extension 0 and address 0x1234 in four
            // little-endian bytes. The leading 8 counts the bytes after it.
            Assert.Equal(new byte[] { 8, 0xE1, 0xFF, 4, 0, 0x34, 0x12, 0, 0 }, _ftdi.Written.Last());
            // Stopping before any start still has to succeed.
            Assert.True(xcp.StartStopSynch(DaqStartStopSyncMode.StopAll));
            Assert.True(xcp.StartStopSynch(DaqStartStopSyncMode.StartSelected));
            _ftdi.Write([1, 0, 0, 0x11], 4, ref n);
            Assert.True(SpinWait.SpinUntil(() => packets == 1, 2000));
            // Starting again while already running must not add a second listener that the stop
            // would leave behind.
            Assert.True(xcp.StartStopSynch(DaqStartStopSyncMode.StartSelected));
            Assert.True(xcp.StartStopSynch(DaqStartStopSyncMode.StopAll));

            // a packet after the stop stays unread
            _ftdi.Write([1, 0, 0, 0x22], 4, ref n);
            // Gives any listener still running time to pick up the packet.
            Thread.Sleep(300);
            Assert.Equal(1, packets);
        }
    }
}
