/*
 * Defines an application exception whose constructors pass message and inner exception to the base
 * class, plus one location-prefixed form.
 */
using System;

namespace Telnetia.Exceptions.BL
{
    public class CustomBLExpcetion : ApplicationException
    {
        public CustomBLExpcetion()
        {
        }
        public CustomBLExpcetion(string strMessage)
            :
            base(strMessage)
        {
        }
        /// <summary>
        /// Joins location and message with no separator, so "Save: " and "failed" give "Save:
        /// failed".
        /// </summary>
        public CustomBLExpcetion(string strSourceCodeLocation, string strMessage)
            :
            base(strSourceCodeLocation + strMessage)
        {
        }
        public CustomBLExpcetion(
            string strMessage,
            Exception inner)
            :
            base(strMessage, inner)
        {
        }
    }
}
