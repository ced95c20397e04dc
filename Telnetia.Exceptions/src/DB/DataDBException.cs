using System;

namespace Telnetia.Exceptions.DB
{
    /// <summary>
    /// This class is a custom exception class that inherits from
    /// System.ApplicationException.
    /// </summary>
    public class DataDBException : ApplicationException
    {
        /// <summary>
        /// This type carries no extra state, so catch blocks can tell it apart only by its type.
        /// </summary>
        public DataDBException()
        {
        }
        public DataDBException(string strMessage)
            :
            base(strMessage)
        {
        }
        public DataDBException(
            string strMessage,
            Exception inner)
            :
            base(strMessage, inner)
        {
        }
    }
}
