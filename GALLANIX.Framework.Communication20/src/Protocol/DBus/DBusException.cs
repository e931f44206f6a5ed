/*
 * Exception type for send failures, response timeouts and invalid serial-number input.
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.DBus
{
    public class DBusException : Exception
    {
        public DBusException() : base() { }
        public DBusException(string message) : base(message) { }
        public DBusException(string message, Exception inner) : base(message, inner) { }
    }
}
