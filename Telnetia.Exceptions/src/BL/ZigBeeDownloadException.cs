using System;

namespace Telnetia.Exceptions.BL
{
    /// <summary>
    /// This class is a custom exception class that inherits from
    /// System.ApplicationException.
    /// </summary>
    public class ZigBeeDownloadException : ApplicationException
    {
        public ZigBeeDownloadException()
        {
        }
        /// <summary>
        /// This type adds no state over ApplicationException, so callers can tell this failure
        /// apart only by its type.
        /// </summary>
        public ZigBeeDownloadException(string strMessage)
            : base(strMessage)
        {
        }
        public ZigBeeDownloadException(
            string strMessage,
            Exception inner)
            : base(strMessage, inner)
        {
        }
    }
}
