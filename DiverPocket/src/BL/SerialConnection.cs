using System;
using System.IO.Ports;
using Telnetia.Exceptions.BL;

namespace DiverPocket.BL
{
	/// <summary>
	/// The cable link to a Diver. The port is the USB or card serial adapter found in the
	/// handheld's registry, or the port picked on the communication-port form when USB is not
	/// selected. Each command is written whole and its reply read until the expected length has
	/// come or the time-out has passed.
	/// </summary>
	public class SerialConnection : ILoggerConnection
	{
		private const int BAUDRATE = 9600;
		private const int TIMEOUTINMILLISECONDS = 5000;

		private SerialPort port;

		public SerialConnection()
		{
			port = null;
		}

		/// <summary>
		/// Opens the port. An open connection stays as it is, so callers that connect twice keep
		/// one port. Throws CommunicationException with InvalidPort set when no port is found or it
		/// cannot be opened.
		/// </summary>
		public bool Connect()
		{
			if (port != null)
			{
				return true;
			}

			SerialPort newPort = new SerialPort();
			try
			{
				int nPortNumber = -1;
				PDA pda = PDA.GetInstance();
				if (pda.USBPortSelected)
				{
					PDA.GetPortNumber(ref nPortNumber);
				}
				else
				{
					nPortNumber = pda.SelectedPortNumber;
				}
				if (nPortNumber == -1)
				{
					throw new CommunicationException("Communication: Valid COM Port number can not be found.");
				}

				newPort.PortName = "COM" + nPortNumber.ToString();
				newPort.BaudRate = BAUDRATE;
				newPort.Parity = Parity.None;
				newPort.DataBits = 8;
				newPort.StopBits = StopBits.One;
				newPort.Open();
			}
			catch (Exception ex)
			{
				newPort.Dispose();
				CommunicationException cex = new CommunicationException("Communication: Connect()\n" + ex.Message, ex);
				cex.InvalidPort = true;
				throw cex;
			}
			port = newPort;
			return true;
		}

		/// <summary>
		/// Closes the port; a closed connection stays closed, so it may be called more than once.
		/// </summary>
		public void Disconnect()
		{
			if (port != null)
			{
				port.Close();
				port.Dispose();
				port = null;
			}
		}

		/// <summary>
		/// Sends the command and returns the whole reply: the echoed header, the pure data, ETX and
		/// checksum. Throws CommunicationException when the port is not open, when the reply is not
		/// complete within the time-out (Timeout set), or when it does not begin with the first
		/// nLengthOfCommandHeader characters of the command.
		/// </summary>
		public void SendAndReceive(
			string strCommand,
			int nLengthOfCommandHeader,
			int nExpectedDataLength,
			out byte[] obytesReceived)
		{
			if (port == null)
			{
				throw new CommunicationException("Communication: SendAndReceive()\nThe port is not open.");
			}

			byte[] byteCommand = new byte[strCommand.Length];
			for (int i = 0; i < strCommand.Length; i++)
			{
				byteCommand[i] = (byte)strCommand[i];
			}

			byte[] byteReceived = new byte[nExpectedDataLength];
			int nReceived = 0;
			try
			{
				// Whatever is left from an earlier reply that came too late is dropped first.
				port.DiscardInBuffer();
				port.Write(byteCommand, 0, byteCommand.Length);

				DateTime deadline = DateTime.Now.AddMilliseconds(TIMEOUTINMILLISECONDS);
				while (nReceived < nExpectedDataLength)
				{
					int nTimeLeft = (int)(deadline - DateTime.Now).TotalMilliseconds;
					if (nTimeLeft <= 0)
					{
						throw new TimeoutException();
					}
					port.ReadTimeout = nTimeLeft;
					nReceived += port.Read(byteReceived, nReceived, nExpectedDataLength - nReceived);
				}
			}
			catch (TimeoutException ex)
			{
				CommunicationException cex = new CommunicationException("Communication: SendAndReceive()\n TimeOut after "
					+ nReceived.ToString() + " of " + nExpectedDataLength.ToString() + " bytes", ex);
				cex.Timeout = true;
				throw cex;
			}
			catch (Exception ex)
			{
				CommunicationException cex = new CommunicationException("Communication: SendAndReceive()\n" + ex.Message, ex);
				cex.LostConnection = true;
				throw cex;
			}

			for (int i = 0; i < nLengthOfCommandHeader; i++)
			{
				if (i >= byteCommand.Length || byteReceived[i] != byteCommand[i])
				{
					throw new CommunicationException("Communication: SendAndReceive()\n Error Message From Diver");
				}
			}

			obytesReceived = byteReceived;
		}

		/// <summary>
		/// As the byte overload, with each reply byte as one character.
		/// </summary>
		public void SendAndReceive(
			string strCommand,
			int nLengthOfCommandHeader,
			int nExpectedDataLength,
			out string ostrReceived)
		{
			byte[] byteReceived;
			SendAndReceive(strCommand, nLengthOfCommandHeader, nExpectedDataLength, out byteReceived);

			char[] charReceived = new char[byteReceived.Length];
			for (int i = 0; i < byteReceived.Length; i++)
			{
				charReceived[i] = (char)byteReceived[i];
			}
			ostrReceived = new string(charReceived);
		}

		/// <summary>
		/// Addressed sending belongs to the radio link; a cable reaches one Diver only.
		/// </summary>
		public void SendAndReceive(
			string strCommand,
			int nLengthOfCommandHeader,
			int nExpectedDataLength,
			string aIEEEaddr)
		{
			throw new NotSupportedException("A cable connection has no radio address.");
		}
	}
}
