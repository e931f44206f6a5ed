/*
 * Exception type for XCP protocol errors; its three constructors pass message and inner exception
 * straight to Exception.
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class XcpException : Exception
    {
        public XcpException() : base()
        {
        }

        public XcpException(string message) : base(message)
        {
        }

        public XcpException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
