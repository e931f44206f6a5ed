/*
 * Implements the master side of XCP over an ITransportLayer. Each public command builds a frame
 * and sends it through Write, which prefixes a length byte and resets ErrorCode. Read then fetches
 * the reply, with that length byte at index 0 and the packet identifier at index 1. A positive
 * reply updates properties or returns decoded fields; an error reply stores its code in ErrorCode
 * and yields false, zero or an empty value; any other identifier throws XcpException. Connect
 * opens the transport and sets MaxCto, which Upload checks. StartStopSynch starts a background
 * DaqHandle task that raises DaqPacketReceived.
 */
using GALLANIX.Framework.Communication20.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class XcpProtocol
    {
        #region public property
        /// <summary>
        /// Get the transmittion type.
        /// </summary>
        public TransmissionType TransmittionType { get; }

        /// <summary>
        /// Timeout value of connection
        /// </summary>
        public int Timeout { get; set; } = 500;

        /// <summary>
        /// Filled from bits 0, 2, 3 and 4 of the resource byte in the CONNECT reply and reset to a
        /// default instance by a successful Disconnect.
        /// </summary>
        public Resource Resource { get; private set; } = new Resource();

        /// <summary>
        /// Built from the communication mode byte of the CONNECT reply, with bits 1 and 2 passed
        /// together as a two-element BitArray.
        /// </summary>
        public CommModeBasic CommModeBasic { get; private set; } = new CommModeBasic();

        /// <summary>
        /// Reported by CONNECT and 0 until then; at 0, Upload compares against -1 and so rejects
        /// every count.
        /// </summary>
        public byte MaxCto { get; private set; }

        /// <summary>
        /// Read from indexes 5 and 6 of the CONNECT reply in host byte order; on a little-endian
        /// host, 0x00 then 0x01 gives 256.
        /// </summary>
        public UInt16 MaxDto { get; private set; }

        /// <summary>
        /// The two version bytes of the CONNECT reply joined with a dot, so bytes 1 and 0 give
        /// "1.0".
        /// </summary>
        public string Version { get; private set; } = string.Empty;

        /// <summary>
        /// Reset to NoError by every Write and set from byte 2 of an error reply, so it describes
        /// only the most recent command; read it after a false, zero or empty result.
        /// </summary>
        public ErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// Filled by ProgramStart from the bytes that follow its reply's packet identifier.
        /// </summary>
        public ProgramStartInfo ProgramStartInfo { get; private set; } = new ProgramStartInfo();
        #endregion

        #region public event
        /// <summary>
        /// Raised from the background DaqHandle task, not from the caller's thread, once per
        /// complete packet.
        /// </summary>
        public event EventHandler<DaqPacket> DaqPacketReceived;
        #endregion

        #region global
        private readonly GALLANIX.Framework.Communication20.TransportLayer.ITransportLayer _transportLayer;
        /// <summary>
        /// Shared by StartStopSynch and the running DaqHandle; cancelling it ends the listener loop
        /// at its next check.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Null until the first successful StartStopSynch; afterwards it lets the next
        /// StartStopSynch wait for the old listener before sending.
        /// </summary>
        private Task _daqTask;
        #endregion

        #region construct
        public XcpProtocol(GALLANIX.Framework.Communication20.TransportLayer.ITransportLayer transportLayer, TransmissionType type)
        {
            _transportLayer = transportLayer;
            TransmittionType = type;
        }
        #endregion

        #region public function
        /// <summary>
        /// Opens the transport and sends CONNECT with mode 1 for user mode or 0 otherwise. A
        /// positive reply sets the session state that later commands depend on.
        /// </summary>
        public bool Connect(bool userMode)
        {
            if (!_transportLayer.Open())
            {
                throw new XcpException("Failed to open transport layer");
            }

            byte mode = 0;
            if (userMode)
            {
                mode = 1;
            }

            int sendLength = Write(new byte[] { (byte)XcpCmd.Connect, mode });
            var response = Read(out byte[] data, sendLength);

            // Byte 0 of the reply is the length prefix, so the packet identifier sits at index 1
            // and the payload starts at index 2.
            if ((Pid)data[1] == Pid.RES)
            {
                BitArray bitArray = new BitArray(new byte[] { data[2] });
                Resource = new Resource(bitArray[0], bitArray[2], bitArray[3], bitArray[4]);

                bitArray = new BitArray(new byte[] { data[3] });
                // BitArray numbers bits from the least significant one, so bitArray[0] is the
                // lowest bit of data[3].
                CommModeBasic = new CommModeBasic(bitArray[0], new BitArray(new[] { bitArray[1], bitArray[2] }), bitArray[6], bitArray[7]);
                MaxCto = data[4];
                MaxDto = BitConverter.ToUInt16(data, 5);
                Version = $"{data[7]}.{data[8]}";

                return true;
            }
            else if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }
            else
            {
                // Any identifier other than RES or Error leaves the reply undecodable, so the raw
                // bytes go into the message.
                throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
            }
        }

        /// <summary>
        /// Sends DISCONNECT, and the finally block closes the transport whether the reply is
        /// positive, an error or an exception.
        /// </summary>
        public bool Disconnect()
        {
            try
            {
                // Send command
                int sendLength = Write(new byte[] { (byte)XcpCmd.Disconnect });

                // Get response
                Read(out byte[] data, sendLength);

                // Check response with length
                if (data.Length < 1) //Received DISCONNECT
                {
                    // An empty reply, such as when nothing arrived within Timeout, is treated as a
                    // completed disconnect.
                    return true;
                }

                // Check response identifier
                if ((Pid)data[1] == Pid.RES)
                {
                    // Clears the state learned by Connect so it no longer describes a live
                    // session.
                    Resource = new Resource();
                    CommModeBasic = new CommModeBasic();
                    MaxCto = 0;
                    MaxDto = 0;
                    Version = string.Empty;

                    return true;
                }

                // Error
                if ((Pid)data[1] == Pid.Error)
                {
                    ErrorCode = (ErrorCode)data[2];
                    return false;
                }

                throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _transportLayer.Close();
            }
        }

        /// <summary>
        /// Frame: command, mode, two-byte list number, two-byte event channel, prescaler and
        /// priority, with the 16-bit values in host byte order.
        /// </summary>
        public bool SetDaqListMode(DaqListMode mode, UInt16 listNumber, UInt16 eventChannel, byte ratePrescaler, byte listPriority)
        {
            // Build request frame
            var frame = new List<byte>
            {
                (byte)XcpCmd.SetDaqListMode,
                (byte)mode
            };

            frame.AddRange(BitConverter.GetBytes(listNumber));
            frame.AddRange(BitConverter.GetBytes(eventChannel));
            frame.Add(ratePrescaler);
            frame.Add(listPriority);

            // Send command
            int sendLength = Write(frame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            // Check response identifier
            if ((Pid)data[1] == Pid.RES)
            {
                return true;
            }

            // Error
            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public Identifcation GetIdentification(byte type)
        {
            // Send command
            int sendLength = Write(new byte[] { (byte)XcpCmd.GetId, type });

            // Get response
            Read(out byte[] data, sendLength);

            // Check response identifier
            if ((Pid)data[1] == Pid.RES)
            {
                // Reply layout: mode bits at index 2, a four-byte length at index 5 and the
                // identification text from index 9, decoded as UTF-8 over that length.
                var mode = new BitArray(new byte[] { data[2] });
                var length = BitConverter.ToUInt32(data, 5);
                var id = Encoding.UTF8.GetString(data, 9, (int)length);

                return new Identifcation(mode[0], mode[1], length, id);
            }

            // Error
            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                // An error reply gives a default Identifcation; only ErrorCode distinguishes it
                // from a real answer.
                return new Identifcation();
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        /// <summary>
        /// Returns the four-byte seed at index 3 of the reply, or 0 on an error reply, so ErrorCode
        /// has to be checked rather than the value.
        /// </summary>
        public UInt32 GetSeed(SeedMode mode, SeedResource resource)
        {
            // Send command
            int sendLength = Write(new byte[] { (byte)XcpCmd.GetSeed, (byte)mode, (byte)resource });

            // Get response
            Read(out byte[] data, sendLength);

            Pid pid = (Pid)data[1];
            switch (pid)
            {
                case Pid.Error:
                    ErrorCode = (ErrorCode)data[2];
                    return 0;
                case Pid.RES:
                    return BitConverter.ToUInt32(data, 3);
                default:
                    throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
            }
        }

        public ResourceProtectionMask Unlock(UInt32 key)
        {
            List<byte> cmd = new List<byte>();
            // GetBytes on a UInt32 always yields 4 bytes in host order, so the length field sent
            // is 4.
            byte[] keys = BitConverter.GetBytes(key);

            cmd.Add((byte)XcpCmd.Unlock);
            cmd.Add((byte)keys.Length);
            cmd.AddRange(keys);

            // Send command
            int sendLength = Write(cmd.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            // Check response identifier
            if ((Pid)data[1] == Pid.RES)
            {
                var bitArray = new BitArray(new byte[] { data[2] });
                // The mask is decoded from the same bit positions as Resource in Connect.
                return new ResourceProtectionMask(bitArray[0], bitArray[2], bitArray[3], bitArray[4]);
            }

            // Check response identifier
            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return new ResourceProtectionMask();
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public bool SetMemoryTransferAddress(UInt32 address, byte addressExtension)
        {
            // Build request frame
            var frame = new List<byte>()
            {
                (byte)XcpCmd.SetMTA,
                (byte)0,
                (byte)0,
                addressExtension
            };
            frame.AddRange(BitConverter.GetBytes(address));

            // Send command
            int sendLength = Write(frame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public byte[] Upload(byte count)
        {
            // The uploaded bytes must fit in one reply after its packet identifier, so count may
            // be at most MaxCto - 1; for example, MaxCto 8 allows up to 7.
            if (count > (MaxCto - 1))
            {
                throw new XcpException("Data elements is longer than MAX CTO!");
            }

            // Send command
            int sendLength = Write(new byte[] { (byte)XcpCmd.Upload, count });

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                // Drops the length byte and packet identifier, leaving only the uploaded bytes.
                return data.Skip(2).ToArray();
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return Array.Empty<byte>();
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public bool Download(byte[] data)
        {
            // (byte)data.Length keeps only the low eight bits, so with 300 bytes the count field
            // reads 44 while all 300 bytes are still appended.
            var frame = new List<byte>()
            {
                (byte)XcpCmd.Download,
                (byte)data.Length,
                (byte)0,
                (byte)0,
            };
            frame.AddRange(data);

            // Send command
            int sendLength = Write(frame.ToArray());

            // Get response
            Read(out byte[] res, sendLength);

            if ((Pid)res[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)res[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)res[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {res[1]}.\nResponse length: {res.Length}.\nDecoded: {BitConverter.ToString(res)}.");
        }

        public Checksum BuildChecksum(UInt32 size)
        {
            // Sends the block size after three zero bytes; the reply carries the checksum type at
            // index 2 and the four-byte checksum at index 5.
            var frame = new List<byte>()
            {
                (byte)XcpCmd.BuildChecksum,
                (byte)0,
                (byte)0,
                (byte)0,
            };

            frame.AddRange(BitConverter.GetBytes(size));

            // Send command
            int sendLength = Write(frame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            // Check response identifier
            if ((Pid)data[1] == Pid.RES)
            {
                return new Checksum((ChecksumType)data[2], BitConverter.ToUInt32(data, 5));
            }

            // Check response identifier
            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return new Checksum();
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        /// <summary>
        /// Sends only the sub-command code and reports whether the reply was positive.
        /// </summary>
        public bool UserCommand(byte subCmdCode)
        {
            var frame = new List<byte>()
            {
                (byte)XcpCmd.UserCmd,
                subCmdCode,
            };

            // Send command
            int sendLength = Write(frame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);


            if ((Pid)data[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        /// <summary>
        /// Appends parameter after the sub-command code and returns the reply payload without its
        /// length byte and identifier, or an empty array on an error reply.
        /// </summary>
        public byte[] UserCommand(byte subCmdCode, byte[] parameter)
        {
            var frame = new List<byte>()
            {
                (byte)XcpCmd.UserCmd,
                subCmdCode,
            };
            frame.AddRange(parameter);

            // Send command
            int sendLength = Write(frame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                return data.Skip(2).ToArray();
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return Array.Empty<byte>();
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        /// <summary>
        /// Sends the mode and the two-byte list number; a positive reply returns the byte at index
        /// 2, and an error reply returns 0.
        /// </summary>
        public byte StartStopDaqList(DaqStartStopMode mode, ushort daqList)
        {
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.StartStopDaqList,
                (byte)mode
            };
            dataFrame.AddRange(BitConverter.GetBytes(daqList));

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                return data[2];
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return 0;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        /// <summary>
        /// The only method that starts the DaqHandle listener, and it does so only on a positive
        /// reply.
        /// </summary>
        public bool StartStopSynch(DaqStartStopSyncMode mode)
        {
            // Build request frame
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.StartStopSynch,
                (byte)mode
            };

            // Stop listening before the command, so that its reply is read here
            if (_daqTask != null)
            {
                _cts.Cancel();
                // WaitAny on this single task blocks until DaqHandle has seen the cancelled token
                // and returned.
                Task.WaitAny(_daqTask);
            }

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            // Only StartSelected creates a fresh token source; StopAll and StopSelected leave it
            // cancelled, so a listener started below exits at its first check.
            switch (mode)
            {
                case DaqStartStopSyncMode.StopAll:
                    _cts.Cancel();
                    break;
                case DaqStartStopSyncMode.StartSelected:
                    _cts = new CancellationTokenSource();
                    break;
                case DaqStartStopSyncMode.StopSelected:
                    _cts.Cancel();
                    break;
            }

            if ((Pid)data[1] == Pid.RES)
            {
                // Start listen
                _daqTask = Task.Run(() => DaqHandle(_cts.Token));
                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public bool ProgramStart()
        {
            // Build request frame
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.ProgrammingStart,
            };

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                BitArray bitArray = new BitArray(new byte[] { data[3] });
                // Takes bits 0, 1 and 6 of the byte at index 3 and the four bytes at indexes 4 to
                // 7.
                ProgramStartInfo = new ProgramStartInfo(bitArray[0], bitArray[1], bitArray[6], data[4], data[5], data[6], data[7]);

                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public bool ProgramClear(ProgramClearAccessMode mode, UInt32 clearRange)
        {
            // Build request frame
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.ProgrammingClear,
                (byte)mode,
                (byte)0,
                (byte)0
            };
            dataFrame.AddRange(BitConverter.GetBytes(clearRange));

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        /// <summary>
        /// Sends data as PROGRAM commands of four bytes each and stops at the first error reply.
        /// For example, 10 bytes go out as 4, 4, then 2 plus two zero bytes. An empty array sends
        /// nothing and returns false.
        /// </summary>
        public bool Program(byte[] data)
        {
            bool result = false;
            int step = 4;

            for (int i = 0; i < data.Length; i += step)
            {
                List<byte> temp = new List<byte>();
                temp = data.Skip(i).Take(step).ToList();

                // Padding keeps every frame at four data bytes, so the count field below is always
                // 4.
                while (temp.Count < step)
                {
                    temp.Add(0);
                }

                // Build request frame
                List<byte> dataFrame = new List<byte>()
                {
                    (byte)XcpCmd.Program,
                    (byte)temp.Count,
                    (byte)0,
                    (byte)0
                };
                dataFrame.AddRange(temp);

                // Send command
                int sendLength = Write(dataFrame.ToArray());

                // Get response
                Read(out byte[] res, sendLength);

                if ((Pid)res[1] == Pid.RES)
                {
                    result = true;
                    continue;
                }

                if ((Pid)res[1] == Pid.Error)
                {
                    ErrorCode = (ErrorCode)res[2];
                    return false;
                }

                throw new XcpException($"Unknown packet identifier: {res[1]}.\nResponse length: {res.Length}.\nDecoded: {BitConverter.ToString(res)}.");
            }

            return result;
        }

        public bool ProgramReset()
        {
            // Build request frame
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.ProgrammingReset,
            };

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public bool SetDaqPointer(UInt16 daqListNumber, byte odtNumber, byte odtEntryNumber)
        {
            // Build request frame
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.SetDaqPointer,
                (byte)0
            };

            dataFrame.AddRange(BitConverter.GetBytes(daqListNumber));
            dataFrame.Add(odtNumber);
            dataFrame.Add(odtEntryNumber);

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] data, sendLength);

            if ((Pid)data[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)data[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)data[2];
                return false;
            }

            throw new XcpException($"Unknown packet identifier: {data[1]}.\nResponse length: {data.Length}.\nDecoded: {BitConverter.ToString(data)}.");
        }

        public bool WriteDaq(byte bitOffset, byte size, byte addrExtension, UInt32 address)
        {
            // Build request frame
            List<byte> dataFrame = new List<byte>()
            {
                (byte)XcpCmd.WriteDaq,
                bitOffset,
                size,
                addrExtension
            };

            dataFrame.AddRange(BitConverter.GetBytes(address));

            // Send command
            int sendLength = Write(dataFrame.ToArray());

            // Get response
            Read(out byte[] res, sendLength);

            if ((Pid)res[1] == Pid.RES)
            {
                return true;
            }

            if ((Pid)res[1] == Pid.Error)
            {
                ErrorCode = (ErrorCode)res[2];
                return false;
            }

            // Unlike the other commands, this message carries only the identifier and not the raw
            // reply.
            throw new XcpException($"Unknown packet identifier: {res[1]}.");
        }
        #endregion

        #region private function
        /// <summary>
        /// Write data and set error code
        /// </summary>
        /// <param name="data">Frame data</param>
        /// <returns>send length</returns>
        private int Write(byte[] data)
        {
            // Prefixes the payload length as one byte, so the two-byte CONNECT payload becomes a
            // three-byte frame; payloads over 255 bytes wrap in this field.
            List<byte> frame = new List<byte>() { (byte)data.Count() };
            frame.AddRange(data);

            ErrorCode = ErrorCode.NoError;
            // The transport's return value becomes sendLength for the matching Read.
            return _transportLayer.Write(frame.ToArray());
        }

        /// <summary>
        /// Collects one reply after a fixed 50 ms pause. It waits up to Timeout ms for the first
        /// byte and then drains everything available. With sendLength 0, as DaqHandle calls it, the
        /// wait is skipped and whatever is buffered, possibly nothing, is returned.
        /// </summary>
        private int Read(out byte[] buffer, int sendLength)
        {
            Thread.Sleep(50);

            // Only for one wire mode
            if (TransmittionType == TransmissionType.OneWire)
            {
                // Busy-polls until as many bytes as were written are available, throwing once
                // Timeout ms have passed.
                var cts1 = new CancellationTokenSource(Timeout);
                while (_transportLayer.BytesToRead < sendLength)
                {
                    if (cts1.Token.IsCancellationRequested)
                    {
                        throw new XcpException("One wire reponse timeout.");
                    }
                }
                // These bytes are discarded so that the reply starts at index 0 of buffer.
                _transportLayer.Read(out byte[] temp, 0, sendLength);
            }
            else if (TransmittionType != TransmissionType.TwoWire)
            {
                // Only OneWire and TwoWire are handled; any other type throws before anything is
                // read.
                throw new XcpException("Invalid transmittion type.");
            }

            // A fresh Timeout budget covers both waiting for the first byte and draining.
            CancellationTokenSource cts = new CancellationTokenSource(Timeout);
            List<byte> recvData = new List<byte>();
            // Wait up to the timeout for the reply of a sent command
            while (sendLength > 0 && _transportLayer.BytesToRead == 0 && !cts.Token.IsCancellationRequested)
            {
                Thread.Sleep(10);
            }
            // Drains in chunks while bytes keep arriving; bytes that come after the transport
            // briefly reports zero are left for the next Read.
            while (_transportLayer.BytesToRead > 0)
            {
                if (cts.Token.IsCancellationRequested)
                {
                    throw new XcpException("Reponse timeout.");
                }
                _transportLayer.Read(out byte[] temp, 0, _transportLayer.BytesToRead);
                recvData.AddRange(temp);
            }
            buffer = recvData.ToArray();
            return buffer.Length;
        }

        /// <summary>
        /// Accumulates bytes across reads and cuts DAQ packets made of a length byte, DAQ number,
        /// ODT number and length data bytes; a partial packet stays in buffer until more bytes
        /// arrive.
        /// </summary>
        private void DaqHandle(CancellationToken ct)
        {
            var buffer = new List<byte>();
            while (!ct.IsCancellationRequested)
            {
                DaqPacket daqPacket = new DaqPacket();

                Read(out byte[] data, 0);
                buffer.AddRange(data);
                // A packet needs 3 + length bytes; for example, buffer 2, 0, 1, AA, BB is complete
                // at five bytes and yields DAQ 0, ODT 1 and Data AA BB.
                if (buffer.Count == 0 || buffer.Count < 3 + buffer[0])
                {
                    continue;
                }

                byte length = buffer[0];
                daqPacket.DAQ = buffer[1];
                daqPacket.ODT = buffer[2];
                daqPacket.Data = buffer.GetRange(3, length).ToArray();

                DaqPacketReceived?.Invoke(this, daqPacket);
                // At most one packet is removed per pass, and any bytes after it stay for the next
                // iteration.
                buffer.RemoveRange(0, length + 3);
            }
        }
        #endregion
    }
}
