/*
 * Sends command frames to one device through the UdaDevice wrapper and waits for the replies. Each
 * public command builds a byte frame, Write sends it to Address after installing a fresh
 * TaskCompletionSource, and ReadAsync waits until Uda_FrameReceived completes that source with the
 * reply frame. Read commands decode a four-byte value that starts at reply byte 3. Write commands
 * append the value's four bytes and report success when reply byte 2 equals _parameterAck. Because
 * _tcs is one shared field, only one request can be pending, so each call must be awaited before
 * the next starts. The frame handler also updates DoorClosed from status frames that arrive
 * without a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bsh.Eds.DBusWrapper;
using Microsoft.VisualStudio.Threading;

namespace GALLANIX.Framework.Communication20.Protocol.DBus
{
    public class DBusProtocol
    {
        /// <summary>
        /// Reply byte 2 must equal this value for a write or action command to return true.
        /// </summary>
        const byte _parameterAck = 0x02;
        readonly UdaDevice _udaDevice;

        public DBusProtocol(byte targetAddr, int timeout = 500, bool littleEndian = true)
        {
            // The port is set up here with flags that clear the receive queue before each send,
            // use 9600 baud and retry after a missing acknowledge.
            _udaDevice = new UdaDevice(true, DBusPortId.USB1, DBusPortFlags.ClearRxQueueBeforeSend | DBusPortFlags.Baud9600 | DBusPortFlags.RetryAfterMissingAck);
            // Replies only reach ReadAsync through this handler, so it is subscribed before any
            // frame can be sent.
            _udaDevice.FrameReceived += Uda_FrameReceived;

            LittleEndian = littleEndian;
            Timeout = timeout;
            Address = targetAddr;
        }

        /// <summary>
        /// Replaced by every Write and completed by the frame handler; ReadAsync awaits whichever
        /// instance is current.
        /// </summary>
        TaskCompletionSource<byte[]> _tcs;   // empfangene Daten

        /// <summary>
        /// Set only by the frame handler, from the two exact door-status frames; it stays false
        /// until one of them arrives.
        /// </summary>
        public bool DoorClosed { get; private set; }

        /// <summary>
        /// When true, the four value bytes are reversed on write (after BitConverter) and on read
        /// (in ToInt32), so a value that is written reads back unchanged.
        /// </summary>
        public bool LittleEndian { get; private set; }

        /// <summary>
        /// Milliseconds ReadAsync waits for a reply after its fixed 200 ms delay, so the default
        /// allows up to about 700 ms per request.
        /// </summary>
        public int Timeout { get; private set; }

        public byte Address { get; private set; }

        /// <summary>
        /// Connect to DBUS Interface
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            _udaDevice.SetSimulatedDevices(0x7FFE);
            _udaDevice.SendRetry = 10;

            // A PortState of zero is reported as a failed connection.
            return _udaDevice.PortState != 0;
        }

        /// <summary>
        /// Disconnects from DBUS Interface
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            _udaDevice?.Close();

            // Returns true whatever the outcome of Close.
            return true;
        }

        /// <summary>
        /// Sets the flag 'Flaglinegerdube' own66 to SetDoorStateClosed
        /// <para>Ressort = 02</para>
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SetDoorStateClosedAsync()
        {
            var request = new byte[] { 0x25, 0x42, 0x33 };
            Write(request);

            var response = await ReadAsync();
            // The action counts as done only if the reply's byte 2 is the acknowledge value; a
            // reply with fewer than three bytes throws IndexOutOfRangeException.
            return response[0x02] == _parameterAck;
        }

        /// <summary>
        /// Weicht to Anschlag -> Ressort = 03
        /// </summary>
        /// <returns></returns>
        public async Task<bool> MovePestlePushAsync()
        {
            var request = new byte[] { 0x25, 0x42, 0x03 };
            Write(request);

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        /// <summary>
        /// Zug to Anschlag -> Ressort =  04
        /// </summary>
        /// <returns></returns>
        public async Task<bool> MovePestlePullAsync()
        {
            var request = new byte[] { 0x25, 0x42, 0x04 };
            Write(request);

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        /// <summary>
        /// Reads the outlet direction - Installation option 11
        /// <para>-1 -> Unknown; 0 -> Left; 1 -> Right</para>
        /// </summary>
        /// <returns></returns>
        public async Task<int> ReadDirectionAsync()
        {
            var read_request = new byte[] { 0x25, 0x40, 0xB0 };
            Write(read_request);

            var response = await ReadAsync();
            // Bytes 3–6 are always reversed here, whatever LittleEndian is; on a little-endian
            // host, reply bytes 00 00 00 01 give 1.
            return BitConverter.ToInt32(response.Skip(0x03).Take(4).Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Switches the outlet direction - Installation option 11
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ChangeDirectionAsync()
        {
            // The current direction is read first because the write has to send its opposite.
            var dir = await ReadDirectionAsync();

            if (dir == -1)
            {
                return false;
            }

            byte inv;

            // Only 0 and 1 are flipped; -1 or any other value returns false before anything is
            // written.
            switch (dir)
            {
                case 0: inv = 1; break;
                case 1: inv = 0; break;
                default: return false;
            }

            // Reuses the read request's three bytes and appends the new direction as the last of
            // four value bytes, e.g. current 0 sends …00 00 00 01.
            var write_request = new byte[] { 0x25, 0x40, 0xB0, 0x00, 0x00, 0x00, inv };
            Write(write_request);

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        /// <summary>
        /// Liest den Eichwert des Drucksensors
        /// </summary>
        /// <returns></returns>
        public async Task<int> ReadPressureSensorCalibrationFactorAsync()
        {            
            var read_request = new byte[] { 0x25, 0x40, 0x01 };
            Write(read_request);

            var response =  await ReadAsync();
            // Byte order follows LittleEndian here, unlike ReadDirectionAsync.
            return ToInt32(response);
        }

        /// <summary>
        /// Schreibt den Eichwert des Drucksensors
        /// </summary>
        /// <returns></returns>
        public async Task<bool> WritePressureSensorCalibrationFactorAsync(uint factor)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x01 };
            // BitConverter returns host-order bytes, e.g. 1 on a little-endian host gives 01 00 00
            // 00, reversed to 00 00 00 01, so the frame is 25 40 01 00 00 00 01.
            var content = BitConverter.GetBytes(factor);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        /// <summary>
        /// Liest die Auftragsnummer des Drucksensors
        /// </summary>
        /// <returns></returns>
        public async Task<int> ReadPressureSensorTrackingNumberAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xEF };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        /// <summary>
        /// Schreibt die Auftragsnummer des Drucksensors
        /// </summary>
        /// <returns></returns>
        public async Task<bool> WritePressureSensorTrackingNumberAsync(uint trackingNumber)
        {
            var request = new List<byte>() { 0x25, 0x40, 0xEF };
            var content = BitConverter.GetBytes(trackingNumber);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<bool> WriteToRomAsync()
        {
            // A three-byte command with no value bytes; success is judged by the acknowledge byte
            // like the other writes.
            var request = new List<byte>() { 0x25, 0x41, 0x01 };
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadMotorTemperatureAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xF2 };
            Write(request);

            var response = await ReadAsync();
            // Values that the write methods send as uint read back negative once they exceed
            // int.MaxValue, because ToInt32 decodes a signed value.
            return ToInt32(response);
        }

        public async Task<int> ReadHoldCurrentAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x49 };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WriteHoldCurrentAsync(uint current)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x49 };
            var content = BitConverter.GetBytes(current);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadMotorCurrentAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xCD };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WriteMotorCurrentAsync(uint current)
        {
            var request = new List<byte>() { 0x25, 0x40, 0xCD };
            var content = BitConverter.GetBytes(current);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadPushWayAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x44 };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WritePushWayAsync(uint path)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x44 };
            var content = BitConverter.GetBytes(path);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadPullWayAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x58 };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WritePullWayAsync(uint path)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x58 };
            var content = BitConverter.GetBytes(path);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadDoorCheckXSecondsAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x67 };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WriteDoorCheckXSecondsAsync(uint seconds)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x67 };
            var content = BitConverter.GetBytes(seconds);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadDoorCheckSpeedAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x68 };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WriteDoorCheckSpeedAsync(uint speed)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x68 };
            var content = BitConverter.GetBytes(speed);

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadDoorCheckTimeAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xA3 };  
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WriteDoorCheckTimeAsync(uint miliseconds)
        {
            var request = new List<byte>() { 0x25, 0x40, 0xA3 };
            var content = BitConverter.GetBytes(miliseconds 
                );

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadDoaBoardEnderIdAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xEE };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<int> ReadPushDoorHoldingTimeAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x48 };  
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WritePushDoorHoldingTimeAsync(uint miliseconds)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x48 };
            var content = BitConverter.GetBytes(miliseconds
                );

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadPullDoorHoldingTimeAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x5C };  
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WritePullDoorHoldingTimeAsync(uint miliseconds)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x5C };
            var content = BitConverter.GetBytes(miliseconds
                );

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadDrivePowerUpDelayAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xDB };  
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        public async Task<bool> WriteDrivePowerUpDelayAsync(uint miliseconds)
        {
            var request = new List<byte>() { 0x25, 0x40, 0xDB };
            var content = BitConverter.GetBytes(miliseconds
                );

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadNonSensitiveAfterClosingTimeAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0x07 };
            Write(request);

            var response = await ReadAsync();
            return ToInt32(response);
        }

        /// <summary>
        /// Takes a signed int, unlike the other write methods, so negative values are sent in
        /// two's-complement form.
        /// </summary>
        public async Task<bool> WriteNonSensitiveAfterClosingTimeAsync(int miliseconds)
        {
            var request = new List<byte>() { 0x25, 0x40, 0x07 };
            var content = BitConverter.GetBytes(miliseconds
                );

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            request.AddRange(content);
            Write(request.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<string> ReadSerialLowStringAsync()
        {
            // This request embeds Address in the payload as well as passing it to SendFrame, and
            // its reply is routed by the frame handler's "F" prefix check.
            var request = new byte[] { 0xF0, 0x00, Address, 0x1E, 0xFC, 0x10 };
            Write(request);

            var response = await ReadAsync();
            // Ten ASCII characters are taken from byte 18 of the reply; a shorter reply yields a
            // shorter string.
            var serialNumber = Encoding.ASCII.GetString(response.Skip(18).Take(10).ToArray());
            // For "ABCDEFGHIJ" the steps give "ABC-DEFGHIJ", then "ABC-DE-FGHIJ", then
            // "ABC-DE-GHIJ". Character index 5 of the received ten is dropped, which is where
            // WriteSerialStringAsync puts its extra byte. Fewer than six characters make Insert
            // throw.
            return serialNumber.Insert(3, "-").Insert(6, "-").Remove(7, 1);
        }

        public async Task<SerialInformation> ReadSerialHighStringAsync()
        {
            var request = new byte[] { 0xF0, 0x00, Address, 0x1E, 0xFC, 0x00 };
            Write(request);

            var response = await ReadAsync();

            // Fixed offsets need a reply of at least 33 bytes; otherwise GetString throws
            // ArgumentOutOfRangeException. Bytes 14 and 25 lie between fields and are skipped.
            var bshmaterialCode = Encoding.UTF8.GetString(response, 4, 10);
            var firmwareDate = Encoding.UTF8.GetString(response, 15, 10);
            var firmwareVersion = Encoding.UTF8.GetString(response, 26, 7);

            return new SerialInformation(bshmaterialCode, firmwareDate, firmwareVersion);
        }

        public async Task<bool> WriteSerialStringAsync(string serialNumber)
        {
            // Only the number of parts is checked, and empty parts are discarded first, so
            // "123--45-6789" also passes. Part lengths are not validated.
            var parts = serialNumber.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3)
                throw new DBusException("Invaild serial number. must be in the format ###-##-####");

            var cmd = new List<byte>() { 0x25, 0x40, 0xFF};
            var firstPart = Encoding.ASCII.GetBytes(parts[0]);
            var secondPart = Encoding.ASCII.GetBytes(parts[1]);
            var thirdPart = Encoding.ASCII.GetBytes(parts[2]);

            cmd.AddRange(firstPart);
            cmd.AddRange(secondPart);
            // Placed between the second and third parts; for "123-45-6789" the payload is ASCII
            // "123450" followed by "6789".
            cmd.Add(0x30);
            cmd.AddRange(thirdPart);

            Write(cmd.ToArray());

            var response = await ReadAsync();
            return response[0x02] == _parameterAck;
        }

        public async Task<int> ReadPressureSensorValueAsync()
        {
            var request = new byte[] { 0x25, 0x40, 0xF3 };
            Write(request);

            var response =  await ReadAsync();
            return ToInt32(response);
        }

        /// <summary>
        /// Sends without waiting for a reply and always returns true; the async methods here
        /// contain no await, so they complete synchronously once Write returns or throws.
        /// </summary>
        public async Task<bool> SendRequestIdentificationAsync()
        {
            var identificationRequest = new byte[] { 0x01, 0x00, 0x11 };
            Write(identificationRequest);
            return true;
        }

        /// <summary>
        /// Like the confirmation methods below, this only writes a fixed frame. Write still
        /// replaces _tcs, so a pending read must finish before calling it.
        /// </summary>
        public async Task SendApplianceTypeAsync()
        {
            var data = new byte[] { 0x01, 0x03, 0x01, 0x12 };
            Write(data);
        }

        public async Task SendInitResponseAsync()
        {
            var data = new byte[] { 0x01, 0x02, 0x83, 0x50, 0x84, 0x51 };
            Write(data);
        }

        public async Task ConfirmSubscriptionAsync()    // (listenbestätigung)
        {
            var data = new byte[] { 0x01, 0x05, 0x01, 0x10, 0x00 };
            Write(data);
        }

        public async Task ConfirmStatusAsync()   // (Statusbestätigung)
        {
            var data = new byte[] { 0x01, 0x06, 0x11, 0x00, 0x29, 0x00, 0x01 };
            Write(data);
        }

        public async Task ConfirmTriggerAsync()  // (Auslösebestätigung)
        {
            var data = new byte[] { 0x01, 0x06, 0x11, 0x00, 0x29, 0x01, 0x01 };
            Write(data);
        }
        
        public async Task ConfirmForceAsync()   // (Kraftbestätigung)
        {
            var data = new byte[] { 0x01, 0x06, 0x11, 0x00, 0x29, 0x02, 0x00 };
            Write(data);
        }

        public async Task ConfirmDurationAsync()    // (Haltezeitbestätigung)
        {
            var data = new byte[] { 0x01, 0x06, 0x11, 0x00, 0x29, 0x03, 0x02 };
            Write(data);
        }

        /// <summary>
        /// Unlike the other confirmations, this frame has six bytes and no final value byte.
        /// </summary>
        public async Task ConfirmDoorStatusAsync()  // (Türstatusbestätigung)
        {
            var data = new byte[] { 0x01, 0x06, 0x11, 0x00, 0x29, 0x01 };
            Write(data);
        }

        /// <summary>
        /// Liest den Wert ab Byte 3 der Antwort, in der Byte-Reihenfolge, in der er geschrieben wird
        /// </summary>
        private int ToInt32(byte[] response)
        {
            // Value bytes 3–6 are read; a reply shorter than seven bytes leaves fewer than four,
            // and BitConverter.ToInt32 then throws ArgumentException.
            var content = response.Skip(0x03).Take(4).ToArray();

            if (LittleEndian)
            {
                Array.Reverse(content);
            }

            return BitConverter.ToInt32(content, 0);
        }

        /// <summary>
        /// Wartet auf Antwort
        /// </summary>
        /// <returns>empfangene Bytes</returns>
        private async Task<byte[]> ReadAsync()
        {
            var cts = new CancellationTokenSource();

            await Task.Delay(200); // irgendwie kommt ohne delay in einigen Fällen immer der Statusframe zurück

            try
            {                
                cts.CancelAfter(Timeout);

                // WithCancellation ends the wait when the token fires without touching _tcs, so a
                // late reply still completes that source but is not read.
                return await _tcs.Task.WithCancellation(cts.Token);
            }
            catch (OperationCanceledException)
            {
                // Callers see a timeout only as DBusException, not as OperationCanceledException.
                throw new DBusException("Response timeout");
            }
        }

        /// <summary>
        /// Versendet das Frame
        /// </summary>
        /// <param name="data"></param>
        private void Write(byte[] data)
        {
            // The new source must exist before SendFrame so that a reply arriving during the send
            // completes this request and not the previous one.
            _tcs = new TaskCompletionSource<byte[]>();

            // A false result from SendFrame throws and ReadAsync is never reached.
            if (!_udaDevice.SendFrame(Address, data))
            {
                throw new DBusException("Send failed");
            }
        }

        private void Uda_FrameReceived(object sender, DBusFrameEventArgs e)
        {
            // Alles im Hintergrund Threat ausführen
            Task.Run(() =>
            {
                // Frames with fewer than two bytes cannot be classified and are dropped.
                if (e.Frame.Data.Length < 2)
                {
                    return;
                }

                // The first two bytes become an uppercase hex key without dashes, e.g. 01 06 gives
                // "0106".
                string cmd = BitConverter.ToString(e.Frame.Data, 0, 2).Replace("-", "");

                // Status frames starting 01 06 update DoorClosed only on an exact match of the
                // whole frame. Any other 0106 frame is dropped and never completes a pending
                // request.
                if (cmd == "0106")
                {
                    string str = BitConverter.ToString(e.Frame.Data, 0, e.Frame.Data.Length).Replace("-", "");

                    if (str == "01068300100800")
                    {
                        DoorClosed = true;
                        return;
                    }
                    else if (str == "01068300100801")
                    {
                        DoorClosed = false;
                        return;
                    }
                }

                // DBUS-Frames für spezielle Kommandos empfangen
                else if (cmd.StartsWith("25") || cmd.StartsWith("F"))
                {
                    // Only frames whose first byte is 0x25 or 0xF0–0xFF complete the request.
                    // TrySetResult keeps the first such frame and ignores later ones until Write
                    // installs a new source.
                    _tcs?.TrySetResult(e.Frame.Data);
                }
            });
        }
    }
}
