using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    /// <summary>
    /// In this class the results of all methods of IES2PProtoccol classes are put together
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ES2PResult<T>
    {
        /// <summary>
        /// The result as T object. If IsSucces is false this is null
        /// </summary>
        public T Result { get; set; }

        /// <summary>
        /// Returns true if the operation was succesfully, otherwise false
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// The Error Message. If IsSucces is true this is empty string
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// the Exception, if there is one
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Returns the short type name of Exception, or an empty string when Exception is null.
        /// </summary>
        public string GetExceptionType()
        {
            if (Exception != null)
            {
                // Subclasses of ES2PException or FT_EXCEPTION report the base name, not their own,
                // so callers can compare against just these two names.
                if (Exception is ES2PException)
                {
                    return typeof(ES2PException).Name;
                }
                else if (Exception is FTD2XX_NET.FTDI.FT_EXCEPTION)
                {
                    return typeof(FTD2XX_NET.FTDI.FT_EXCEPTION).Name;
                }
                else
                {
                    return Exception.GetType().Name;
                }
            }

            return string.Empty;
        }
    }
}
