/*
 * Wraps an FTDI D2XX device; nearly every operation returns the library's FT_STATUS code instead
 * of throwing, so callers must check each result. Counts and pin states come back through ref
 * parameters.
 */
using FTD2XX_NET;

namespace GALLANIX.Framework.Communication20.Interface
{
    public interface IFtdiCommunication
    {
        string SerialNumber { get; }
        bool IsOpen { get; }

        FTDI.FT_STATUS CheckAndSetCbusIoMode();
        FTDI.FT_STATUS ClearBuffers();
        FTDI.FT_STATUS Close();
        FTDI.FT_STATUS GetPinStates(ref byte pinState);
        FTDI.FT_STATUS GetRxBytesAvailable(ref uint bytesToRead);
        /// <summary>
        /// Unlike most members, this returns a plain string rather than a status code.
        /// </summary>
        string GetComPort();
        FTDI.FT_STATUS Open();
        FTDI.FT_STATUS Read(byte[] buffer, uint count, ref uint bytesRead);
        FTDI.FT_STATUS SetBaudRate(uint baudRate);
        FTDI.FT_STATUS SetBitModeCBUS_BITBANG(byte mask);
        FTDI.FT_STATUS SetDataCharacteristics(byte dataBits, byte stopBits, byte parity);
        FTDI.FT_STATUS SetRTS(bool v);
        FTDI.FT_STATUS SetTimeouts(uint timeout1, uint timeout2);
        FTDI.FT_STATUS Write(byte[] buffer, int length, ref uint bytesWritten);
    }
}
