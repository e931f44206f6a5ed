using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    /// <summary>
    /// This class is for more detailed specification of exceptions
    /// </summary>
    public class ES2PException : Exception
    {
        /// <summary>
        /// Adds no data of its own; the separate type lets callers catch ES2P errors apart from
        /// others.
        /// </summary>
        public ES2PException()
        {
        }

        public ES2PException(string message)
            : base(message)
        {
        }

        public ES2PException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
