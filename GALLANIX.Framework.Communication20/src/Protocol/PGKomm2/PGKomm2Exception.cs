/*
 * Exception type for PGKomm2 protocol errors; the three constructors pass message and inner
 * exception to Exception.
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.PGKomm2
{
    public class PGKomm2Exception : Exception
    {
        public PGKomm2Exception()
        {
        }

        public PGKomm2Exception(string message)
            : base(message)
        {
        }

        public PGKomm2Exception(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
