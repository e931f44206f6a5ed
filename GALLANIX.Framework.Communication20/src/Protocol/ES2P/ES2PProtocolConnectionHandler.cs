/*
 * Frames ES2P commands for a transport layer and reads back fixed-length replies. CommandSender
 * builds the command bytes. Write wraps them as 0xAA 0x55, sender, target, data length and data,
 * plus a CRC-16 over everything after the start bytes when CheckSumActive is set. Read waits for
 * and drops the echoed request on one-wire links, then collects the reply. CommandSender checks
 * the reply's CRC and length byte and returns only the data after its first two data bytes.
 */
using GALLANIX.Framework.Communication20.Crc;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using GALLANIX.Framework.Communication20.TransportLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public class ES2PProtocolConnectionHandler : IES2PProtocolConnectionHandler
    {

        private const byte _start = 0xAA;
        private const byte _invertedStart = 0x55;
        private int breakCounter = 0;
        private readonly ITransportLayer _transportLayer;

        /// <summary>
        /// The sender address
        /// </summary>
        public byte SenderAddress { get; }

        /// <summary>
        /// The target address
        /// </summary>
        public byte TargetAddress { get; }

        public int Timeout { get; set; } = 2500;

        public Interface.TransmissionType TransmissionType { get; }

        public bool CheckSumActive { get; set; } = true;

        public ES2PProtocolConnectionHandler(ITransportLayer transportLayer, byte senderAddress, byte targetAddress, Interface.TransmissionType type)
        {
            _transportLayer = transportLayer;
            SenderAddress = senderAddress;
            TargetAddress = targetAddress;
            TransmissionType = type;
        }
        private bool CheckResponseCrc(List<byte> message)
        {
            if (!CheckSumActive)
            {
                return true;
            }
            // The CRC covers the sender address through the end of the data, leaving out the two
            // start bytes and the two trailing CRC bytes, which must equal the computed bytes in
            // order.
            var crc = Crc16.ComputeChecksum(message.GetRange(2, message.Count - 4).ToArray());
            return crc[0] == message[message.Count - 2] && crc[1] == message[message.Count - 1];
        }
        private bool CheckPayloadLength(byte[] message)
        {
            if (message.Length < 7)
            {
                return false;
            }

            int skipBytes;
            if (CheckSumActive)
            {
                // A frame is 5 header bytes, then the data, then 2 CRC bytes, and the length byte
                // at index 4 must equal the data count. For example, a 10-byte frame with a CRC
                // must carry 3.
                skipBytes = 7;
            }
            else
            {
                skipBytes = 5;
            }
            var payloadLength = message[4];
            return (message.Length - skipBytes) == payloadLength;
        }

        private int Write(byte[] data)
        {
            Thread.Sleep(50);
            var totalFrame = new List<byte>()
            {
                _start,
                _invertedStart,
                SenderAddress,
                TargetAddress,
                (byte)data.Length
            };
            totalFrame.AddRange(data);
            if (CheckSumActive)
            {
                var checksum = Crc16.ComputeChecksum(totalFrame.GetRange(2, totalFrame.Count - 2).ToArray());
                totalFrame.AddRange(checksum);
            }
            Console.WriteLine("Write:\t\t" + BitConverter.ToString(totalFrame.ToArray()));
            return _transportLayer.Write(totalFrame.ToArray());
        }

        private byte[] Read(CancellationToken cancellationToken, int sendLength, int responseLength)
        {
            byte[] resp = null;
            switch (TransmissionType)
            {
                case Interface.TransmissionType.OneWire:
                    // On a one-wire link the request comes back as an echo, so sendLength bytes
                    // are awaited and discarded before the reply.
                    WaitForBytes(sendLength, cancellationToken);
                    _transportLayer.Read(out _, 0, sendLength);
                    break;
                case Interface.TransmissionType.TwoWire:
                    break;
                default:
                    throw new ES2PException("Invalid transmission type.");
            }
            WaitForBytes(responseLength, cancellationToken);
            _transportLayer.Read(out resp, 0, responseLength);
            return resp;
        }

        private void WaitForBytes(int byteCount, CancellationToken cancellationToken)
        {
            breakCounter = 0;
            while (_transportLayer.BytesToRead < byteCount)
            {
                // Polls every 10 ms for up to Timeout / 10 rounds, about 2.5 s at the default
                // 2500; the token from CommandSender can end the wait first.
                if (cancellationToken.IsCancellationRequested || breakCounter >= (Timeout / 10))
                {
                    throw new ES2PException("Response timeout.");
                }
                breakCounter++;
                Thread.Sleep(10);
            }
        }

        private static byte[] CommandBuilder(string command, params byte[] payload)
        {
            if (string.IsNullOrEmpty(command))
            {
                throw new ArgumentNullException(nameof(command));
            }
            var commandBytes = new List<byte>(Encoding.UTF8.GetBytes(command));
            if (payload != null && payload.Length > 0)
            {
                commandBytes.AddRange(payload);
            }
            return commandBytes.ToArray();
        }

        public bool Connect()
        {
            return _transportLayer.Open();
        }
        public bool Disconnect()
        {
            return _transportLayer.Close();
        }
        public void ClearBuffers()
        {
            _transportLayer.ClearBuffers();
        }
        public byte[] CommandSender(string command, int responseLength, params byte[] payload)
        {
            var commandBytes = CommandBuilder(command, payload);
            var length = Write(commandBytes);
            if (length > 0 && responseLength > 0)
            {
                using (var cancellationTokenSource = new CancellationTokenSource(Timeout))
                {

                    // Without a CRC the reply is two bytes shorter, so responseLength is always
                    // given as the CRC-framed size.
                    var response = Read(cancellationTokenSource.Token, length, CheckSumActive ? responseLength : responseLength - 2);
                    Console.WriteLine("Response:\t" + BitConverter.ToString(response));
                    if (!CheckResponseCrc(response.ToList()))
                    {
                        throw new ES2PException("Message is corrupted. CRC doesn't match.");
                    }
                    if (!CheckPayloadLength(response))
                    {
                        throw new ES2PException("Payload length is invalid.");
                    }
                    // Skips the 5 header bytes and the first 2 data bytes and leaves off the CRC.
                    // For example, a 10-byte reply with length byte 3 returns one byte.
                    return response.Skip(7).Take(response[4] - 2).ToArray();
                }
            }
            // Returned when nothing was written or no reply is expected; callers that index it get
            // an exception.
            return new byte[0];
        }
    }
}
