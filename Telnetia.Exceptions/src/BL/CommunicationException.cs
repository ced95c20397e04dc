/*
 * Defines an application exception for communication failures that carries three flags beside the
 * message: timeout, invalid port and lost connection. Every constructor clears the flags through
 * Init, and code that throws it sets them afterwards through the public properties.
 */
using System;

namespace Telnetia.Exceptions.BL
{
    /// <summary>
    /// This class is a custom exception class that inherits from
    /// System.ApplicationException.
    /// </summary>
    public class CommunicationException : ApplicationException
    {
        private bool timeout;
        public bool Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        private bool invalidPort;
        public bool InvalidPort
        {
            get { return invalidPort; }
            set { invalidPort = value; }
        }

        private bool lostConnection;
        public bool LostConnection
        {
            get { return lostConnection; }
            set { lostConnection = value; }
        }

        public CommunicationException()
        {
            Init();
        }
        public CommunicationException(string strMessage)
            : base(strMessage)
        {
            Init();
        }
        public CommunicationException(
            string strMessage,
            Exception inner)
            : base(strMessage, inner)
        {
            Init();
        }

        /// <summary>
        /// Runs last in each constructor, after the base constructor has stored the message and any
        /// inner exception, so a new instance starts with all three flags false.
        /// </summary>
        private void Init()
        {
            timeout = false;
            invalidPort = false;
            lostConnection = false;
        }
    }
}
