/*
 * Defines two exception types deriving from ApplicationException, DataBLException and
 * MathException. Each only forwards its constructor arguments to the base class and adds no state
 * of its own.
 */
using System;

namespace Telnetia.Exceptions.BL
{
    /// <summary>
    /// This class is a custom exception class that inherits from
    /// System.ApplicationException.
    /// </summary>
    public class DataBLException : ApplicationException
    {
        public DataBLException()
        {
        }
        public DataBLException(string strMessage)
            :
            base(strMessage)
        {
        }
        /// <summary>
        /// Builds the message by plain concatenation of location then message, so "Load:" and "bad
        /// row" give "Load:bad row".
        /// </summary>
        public DataBLException(string strSourceCodeLocation, string strMessage)
            :
            base(strSourceCodeLocation + strMessage)
        {
        }
        public DataBLException(
            string strMessage,
            Exception inner)
            :
            base(strMessage, inner)
        {
        }
    }
    /// <summary>
    /// Unlike DataBLException, it has no location-prefixed constructor.
    /// </summary>
    public class MathException : ApplicationException
    {
        public MathException()
        {
        }
        public MathException(string strMessage)
            : base(strMessage)
        {
        }
        public MathException(
            string strMessage,
            Exception inner)
            : base(strMessage, inner)
        {
        }
    }
}
