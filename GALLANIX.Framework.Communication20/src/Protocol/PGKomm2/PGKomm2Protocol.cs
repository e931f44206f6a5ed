using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.TransportLayer;

namespace GALLANIX.Framework.Communication20.Protocol.PGKomm2
{
    /// <summary>
    /// Connection settings for this protocol. The defaults are Timeout 500, RtsOnDelay 500,
    /// RtsOffDelay 50 and checksum on. CheckSumActiv can only be changed inside this class. The
    /// addresses and transmission type are get-only.
    /// </summary>
    public class PGKomm2Protocol
    {
        #region public property
        /// <summary>
        /// Is the protocol connected to the target sensor
        /// </summary>
        public bool Connected { get; private set; }

        /// <summary>
        /// Get the sender address of the connected target sensor.
        /// </summary>
        public byte SenderAddress { get; }

        /// <summary>
        /// Get the target address of the connected target sensor.
        /// </summary>
        public byte TargetAddress { get; }

        /// <summary>
        /// Get the transmittion type.
        /// </summary>
        public TransmissionType TransmittionType { get; }

        /// <summary>
        /// Gets or sets a value to indicate whether a reset to the target sensor will be performed in connect startup.
        /// </summary>
        public bool ConnectWithReset { get; set; }

        /// <summary>
        /// Timeout value of connection
        /// </summary>
        public int Timeout { get; set; } = 500;

        /// <summary>
        /// If set to true, checksum will be calculated. Send packet will also contain checksum.
        /// </summary>
        public bool CheckSumActiv { get; private set; } = true;

        /// <summary>
        /// Delay time for RTS pin control. After applying a received RTS On (low) signal the delay arms.
        /// </summary>
        public int RtsOnDelay { get; set; } = 500;

        /// <summary>
        /// Delay time for RTS pin control. After applying a received RTS Off (high) signal the delay arms. Not using yet!!
        /// </summary>
        public int RtsOffDelay { get; set; } = 50;

        #endregion

        #region construct
        /// <summary>
        /// Assigns nothing, so every property keeps its initializer or type default.
        /// </summary>
        public PGKomm2Protocol()
        {

        }
        #endregion
    }
}
