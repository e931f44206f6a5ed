using System;

namespace GALLANIX.Framework.Communication20.TransportLayer
{
    
    public interface ITransportLayer
    {

        /// <summary>
        /// The event is nullable, so raisers must check for no subscribers.
        /// </summary>
        event EventHandler<byte[]>? DataReceived;

        string PortName { get; }

        int BytesToRead { get; }
        bool ConnectWithReset { get; set; }
        /// <summary>
        /// Inside this library is the RTS On Delay in milliseconds
        /// </summary>
        int RtsOnDelay { get; set; }
        /// <summary>
        /// Inside this library is the RTS Off Delay in milliseconds
        /// </summary>
        int RtsOffDelay { get; set; }
        bool Open();
        bool Close();
        int Write(byte[] buffer);
        /// <summary>
        /// The buffer comes back through out. Check the returned int before relying on count bytes.
        /// </summary>
        int Read(out byte[] buffer, int offset, int count);
        void ClearBuffers();
    }
}
