/*
 * Implements IFtdiCommunication in memory, so the real transport and protocol classes run without
 * hardware. Write records each frame in Written and queues the Device answer, preceded by the
 * frame itself when Echo is set. Read, GetRxBytesAvailable and ClearBuffers then work on that
 * queue. Every call returns Status, so setting an error code makes all of them report it. Sensor
 * and Reply build ES2P answers, and Layer, Lcpb and Xcrx wire the fake into the real stack.
 */
using System.Text;
using FTD2XX_NET;
using GALLANIX.Framework.Communication20.Crc;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.TransportLayer.D2XX;

namespace Program.Tests.Communication
{
    /// <summary>
    /// An FT232R with a device behind it: each written frame goes to <see cref="Device"/>, whose answer can then be read.
    /// </summary>
    public class FakeFtdi : IFtdiCommunication
    {
        /// <summary>
        /// Bytes waiting to be read. It is locked because tests write from other threads, such as a
        /// Task continuation, while the layer reads.
        /// </summary>
        private readonly List<byte> _rx = new();

        /// <summary>
        /// By default the device never answers.
        /// </summary>
        public Func<byte[], byte[]> Device { get; set; } = _ => null;
        public bool Echo { get; set; }
        public FTDI.FT_STATUS Status { get; set; } = FTDI.FT_STATUS.FT_OK;
        public List<byte[]> Written { get; } = new();
        public List<byte> CbusMasks { get; } = new();
        public string SerialNumber => "FT000001";
        public bool IsOpen { get; private set; }

        public FTDI.FT_STATUS Open()
        {
            // The port only counts as open when Status is FT_OK.
            IsOpen = Status == FTDI.FT_STATUS.FT_OK;
            return Status;
        }

        public FTDI.FT_STATUS Close()
        {
            IsOpen = false;
            return Status;
        }

        public FTDI.FT_STATUS Write(byte[] buffer, int length, ref uint bytesWritten)
        {
            var frame = buffer.Take(length).ToArray();
            Written.Add(frame);
            lock (_rx)
            {
                if (Echo)
                {
                    _rx.AddRange(frame);
                }
                // A null answer adds nothing, which the protocol sees as silence.
                _rx.AddRange(Device(frame) ?? []);
            }
            bytesWritten = (uint)length;
            return Status;
        }

        public FTDI.FT_STATUS Read(byte[] buffer, uint count, ref uint bytesRead)
        {
            lock (_rx)
            {
                // Hands over at most count bytes and never waits, so an empty queue gives 0 bytes
                // read.
                int n = Math.Min((int)count, _rx.Count);
                _rx.CopyTo(0, buffer, 0, n);
                _rx.RemoveRange(0, n);
                bytesRead = (uint)n;
            }
            return Status;
        }

        public FTDI.FT_STATUS GetRxBytesAvailable(ref uint bytesToRead)
        {
            lock (_rx)
            {
                bytesToRead = (uint)_rx.Count;
            }
            return Status;
        }

        public FTDI.FT_STATUS ClearBuffers()
        {
            lock (_rx)
            {
                _rx.Clear();
            }
            return Status;
        }

        public FTDI.FT_STATUS SetBitModeCBUS_BITBANG(byte mask)
        {
            CbusMasks.Add(mask);
            return Status;
        }

        public FTDI.FT_STATUS CheckAndSetCbusIoMode() => Status;
        /// <summary>
        /// Leaves pinState as the caller passed it.
        /// </summary>
        public FTDI.FT_STATUS GetPinStates(ref byte pinState) => Status;
        public string GetComPort() => "COM3";
        public FTDI.FT_STATUS SetBaudRate(uint baudRate) => Status;
        public FTDI.FT_STATUS SetDataCharacteristics(byte dataBits, byte stopBits, byte parity) => Status;
        public FTDI.FT_STATUS SetRTS(bool v) => Status;
        public FTDI.FT_STATUS SetTimeouts(uint timeout1, uint timeout2) => Status;

        /// <summary>
        /// An ES2P sensor: answers the command text of each request with the payload <paramref name="answer"/> gives; null is silence.
        /// </summary>
        public static Func<byte[], byte[]> Sensor(Func<string, string> answer) => frame =>
        {
            // The text includes the payload after the two letters, so answer functions see, for
            // example, SW followed by its id bytes, and match it with StartsWith.
            string command = Encoding.Latin1.GetString(frame, 5, frame[4]);
            string payload = answer(command);
            return payload == null ? null : Reply(command, payload);
        };

        /// <summary>
        /// An ES2P reply: AA 55 S M len c0 c1 payload crc, len = 2 + payload
        /// </summary>
        public static byte[] Reply(string command, string payload)
        {
            // The addresses come back as S, M, the reverse of the requests. Reply("IT", "6") gives
            // AA 55 53 4D 03 49 54 36 followed by two CRC bytes.
            var frame = new List<byte> { 0xAA, 0x55, (byte)'S', (byte)'M', (byte)(2 + payload.Length) };
            frame.AddRange(Encoding.Latin1.GetBytes(command.Substring(0, 2) + payload));
            // The CRC covers everything except the AA 55 sync bytes, like the requests the
            // protocol sends.
            frame.AddRange(Crc16.ComputeChecksum(frame.Skip(2).ToArray()));
            return frame.ToArray();
        }

        public static string Command(byte[] frame) => Encoding.Latin1.GetString(frame, 5, frame[4]);

        /// <summary>
        /// 115200 baud, 8 data bits, no parity, one stop bit. The layer calls the fake while it is
        /// built, so it throws when Status is an error.
        /// </summary>
        public D2XXLayer Layer() => new D2XXLayer(this, 115200, FTParity.None, FTDataBits.Eight, FTStopBits.One);

        /// <summary>
        /// The protocol sends M and S as the two address bytes after AA 55, that is 0x4D 0x53.
        /// </summary>
        public ES2PProtocol_LCPB Lcpb(TransmissionType type = TransmissionType.TwoWire) => new ES2PProtocol_LCPB(Layer(), (byte)'M', (byte)'S', type);

        public ES2PProtocol_XCRX Xcrx() => new ES2PProtocol_XCRX(Layer(), (byte)'M', (byte)'S', TransmissionType.TwoWire);
    }
}
