/*
 * Provides a transport layer over an FTDI device reached through an injected IFtdiCommunication
 * wrapper. The constructor opens the device, then sets the baud rate, the data format and a 500 ms
 * timeout, in that order. Every device call returns an FT_STATUS, and any status other than FT_OK
 * becomes an FT_EXCEPTION. Read returns the received bytes and raises DataReceived with them. Open
 * can pulse RTS high, then low, when ConnectWithReset is set.
 */
using GALLANIX.Framework.Communication20.Interface;
using FTD2XX_NET;
using System;

namespace GALLANIX.Framework.Communication20.TransportLayer.D2XX
{
    public class D2XXLayer : ITransportLayer
    {
        private readonly IFtdiCommunication ftdiCommunication;

        public string PortName
        {
            get
            {
                return ftdiCommunication.SerialNumber;
            }
        }
        public int BytesToRead
        {
            get
            {
                // The driver is queried on each access; the count is not cached.
                uint bytesAvailable = 0;
                FTDI.FT_STATUS status = ftdiCommunication.GetRxBytesAvailable(ref bytesAvailable);

                if (status == FTDI.FT_STATUS.FT_OK)
                {
                    return (int)bytesAvailable;
                }
                else
                {
                    throw new FTDI.FT_EXCEPTION($"Unable to get Rx availabe bytes: {status}");
                }
            }
        }

        /// <summary>
        /// Open reads the properties below, but when the constructor calls it they still hold their
        /// initial values, so construction never pulses RTS or waits after opening.
        /// </summary>
        public bool ConnectWithReset { get; set; }
        public int DelayAfterOpen { get; set; }
        /// <summary>
        /// All delays are in milliseconds, because they are passed to Thread.Sleep.
        /// </summary>
        public int RtsOnDelay { get; set; } = 500;
        public int RtsOffDelay { get; set; } = 50;

        /// <summary>
        /// Raised synchronously from Read, on the caller's thread, with a new array of just the
        /// bytes read.
        /// </summary>
        public event EventHandler<byte[]> DataReceived;

        public D2XXLayer(IFtdiCommunication ftdiCommunication, uint baudRate, FTParity parity, FTDataBits dataBits, FTStopBits stopBits)
        {
            this.ftdiCommunication = ftdiCommunication;
            // Open runs first so the setting calls below act on an open device; any failure throws
            // out of the constructor.
            Open();
            ChangeBaudRate(baudRate);
            ChangeDataCharacteristics(dataBits, stopBits, parity);
            ChangeTimeout(500);
        }

        /// <summary>
        /// Returns true at once if the device is already closed; otherwise it returns whether the
        /// device reports closed after a successful Close.
        /// </summary>
        public bool Close()
        {
            if (!ftdiCommunication.IsOpen)
            {
                return true;
            }
            FTDI.FT_STATUS result = ftdiCommunication.Close();
            if(result == FTDI.FT_STATUS.FT_OK)
            {
                return !ftdiCommunication.IsOpen;
            }
            else
            {
                throw new FTDI.FT_EXCEPTION($"Unable to close connection. Status: {result}.");
            }
        }

        public bool Open()
        {
            try
            {
                // Opening is skipped if the device is already open, so a repeat call only repeats
                // the optional RTS pulse.
                if (!ftdiCommunication.IsOpen)
                {
                    FTDI.FT_STATUS result = ftdiCommunication.Open();
                    if (result != FTDI.FT_STATUS.FT_OK)
                    {
                        throw new FTDI.FT_EXCEPTION($"Unable open the FTDI device with serial number {PortName}. Status: {result}.");
                    }
                    System.Threading.Thread.Sleep(DelayAfterOpen);
                }

                if (!ConnectWithReset)
                {
                    return ftdiCommunication.IsOpen;
                }

                // RTS
                FTDI.FT_STATUS status = ftdiCommunication.SetRTS(true);
                if (status != FTDI.FT_STATUS.FT_OK)
                {
                    throw new FTDI.FT_EXCEPTION($"Unable to set the RTS to true. Status: {status}.");
                }
                // RTS stays high for RtsOnDelay (500 by default), then low for RtsOffDelay (50 by
                // default), before the open state is returned.
                System.Threading.Thread.Sleep(RtsOnDelay);

                status = ftdiCommunication.SetRTS(false);
                if (status != FTDI.FT_STATUS.FT_OK)
                {
                    throw new FTDI.FT_EXCEPTION($"Unable to set the RTS to false. Status: {status}.");
                }
                System.Threading.Thread.Sleep(RtsOffDelay);

                return ftdiCommunication.IsOpen;
            }
            catch
            {
                throw;
            }
        }

        public int Read(out byte[] buffer, int offset, int count)
        {
            // Data lands at index offset. For offset 2, count 4 and 3 bytes read, the buffer has
            // length 6, with data at indices 2 to 4 and zeros at 0, 1 and 5.
            buffer = new byte[offset + count];
            byte[] received = new byte[count];
            uint bytesRead = 0;
            // The driver can return fewer bytes than requested, so only bytesRead bytes are
            // copied, reported and returned.
            FTDI.FT_STATUS result = ftdiCommunication.Read(received, (uint)count, ref bytesRead);
            if (result != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Unable to read data. Status: {result}.");
            }
            Array.Copy(received, 0, buffer, offset, bytesRead);
            DataReceived?.Invoke(this, received[..(int)bytesRead]);
            return (int)bytesRead;
        }

        public int Write(byte[] buffer)
        {
            uint bytesWritten = 0;
            // The whole buffer is sent; the return value is the count the driver reports as
            // written, which callers can compare with buffer.Length.
            FTDI.FT_STATUS status = ftdiCommunication.Write(buffer, buffer.Length, ref bytesWritten);
            if (status != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Unable to send data. Status: {status}.");
            }
            return (int)bytesWritten;
        }

        public void ClearBuffers()
        {
            FTDI.FT_STATUS result = ftdiCommunication.ClearBuffers();
            if (result != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Unable to clear buffers. Status: {result}.");
            }
        }

        #region .. private helper ..

        /// <summary>
        /// Changes the baud rate.
        /// </summary>
        private void ChangeBaudRate(uint baudRate)
        {
            FTDI.FT_STATUS result = ftdiCommunication.SetBaudRate(baudRate);
            if (result != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Not possible to change the baud rate. Status: {result}.");
            }
        }

        /// <summary>
        /// Changes the data characteristics.
        /// </summary>
        private void ChangeDataCharacteristics(FTDataBits dataBits, FTStopBits stopBits, FTParity parity)
        {
            // The enum values are cast to bytes and passed straight to the driver, so their
            // numeric values must match the driver's codes.
            FTDI.FT_STATUS result = ftdiCommunication.SetDataCharacteristics((byte)dataBits, (byte)stopBits, (byte)parity);
            if (result != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Not possible to change the data characteristics. Status: {result}.");
            }
        }

        /// <summary>
        /// Changes the timeout
        /// </summary>
        private void ChangeTimeout(uint timeout)
        {
            // Zero is rejected before the device is called; the same value is then set for both
            // the read and the write timeout.
            if (timeout == 0)
            {
                throw new FTDI.FT_EXCEPTION("Invaild timeout.");
            }

            FTDI.FT_STATUS result = ftdiCommunication.SetTimeouts(timeout, timeout);
            if (result != FTDI.FT_STATUS.FT_OK)
            {
                throw new FTDI.FT_EXCEPTION($"Not possible to change the baud rate. Status: {result}");
            }
        }
        #endregion
    }
}
