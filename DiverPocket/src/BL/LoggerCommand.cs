using System;
using System.Text;

namespace DiverPocket.BL
{
	/// <summary>
	/// Builds one Diver command and knows the layout of its reply. A command goes out as SOH, the
	/// command code, STX, the data, ETX and a checksum that is the byte sum of everything before
	/// it. The reply echoes SOH, the code and STX, then carries the pure data, then ETX and its
	/// checksum. The digits after the command letter give the pure-data length in hex, so "L14"
	/// answers 20 bytes and "M80" 128; a code without digits, such as "B", answers none.
	/// </summary>
	public class LoggerCommand
	{
		private const char SOH = (char)0x01;
		private const char STX = (char)0x02;
		private const char ETX = (char)0x03;

		/// <summary>
		/// ETX and the checksum that close every reply.
		/// </summary>
		private const int LENGTHOFREPLYTAIL = 2;

		/// <summary>
		/// Marks the end of the logged data in the memory image read with M80.
		/// </summary>
		public const byte DataEndByte = 0xFD;

		private string m_commandCode;
		private string m_constructedCommand;

		public LoggerCommand()
		{
			m_commandCode = "";
			m_constructedCommand = "";
		}

		/// <summary>
		/// A command without data, which reads the value the code names.
		/// </summary>
		public void Construct(string strCommandCode)
		{
			Construct(strCommandCode, "");
		}

		/// <summary>
		/// A command with text data; with a value the same code writes it.
		/// </summary>
		public void Construct(string strCommandCode, string strData)
		{
			Construct(strCommandCode, strData, new byte[0]);
		}

		/// <summary>
		/// A command with text data followed by binary data, e.g. an M20 address with a colon and
		/// the bytes to write there. Each byte goes out as one character.
		/// </summary>
		public void Construct(string strCommandCode, string strData, byte[] byteData)
		{
			StringBuilder sbCommand = new StringBuilder();
			sbCommand.Append(SOH);
			sbCommand.Append(strCommandCode);
			sbCommand.Append(STX);
			sbCommand.Append(strData);
			for (int i = 0; i < byteData.Length; i++)
			{
				sbCommand.Append((char)byteData[i]);
			}
			sbCommand.Append(ETX);

			// The checksum wraps modulo 256; only the low byte of each character counts.
			byte checkSum = 0;
			for (int i = 0; i < sbCommand.Length; i++)
			{
				checkSum += (byte)sbCommand[i];
			}
			sbCommand.Append((char)checkSum);

			m_commandCode = strCommandCode;
			m_constructedCommand = sbCommand.ToString();
		}

		/// <summary>
		/// The whole command as sent, one character per byte.
		/// </summary>
		public string ConstructedCommand
		{
			get { return m_constructedCommand; }
		}

		/// <summary>
		/// Where the pure data starts in the reply: after SOH, the echoed code and STX, so 5 for a
		/// three-character code such as "L14".
		/// </summary>
		public int PureDataOffset
		{
			get { return 1 + m_commandCode.Length + 1; }
		}

		/// <summary>
		/// The number of pure-data bytes the reply carries for the current command.
		/// </summary>
		public int PureDataLength
		{
			get { return GetPureDataLength(m_commandCode); }
		}

		/// <summary>
		/// The full length of the reply: header echo, pure data, ETX and checksum.
		/// </summary>
		public int ExpectedDataLength
		{
			get { return PureDataOffset + PureDataLength + LENGTHOFREPLYTAIL; }
		}

		/// <summary>
		/// The pure-data length a command code announces: the digits after its first character
		/// read as hex, e.g. "N24" gives 36 and "!5" gives 5. A one-character code gives 0.
		/// </summary>
		public static int GetPureDataLength(string strCommandCode)
		{
			if (strCommandCode.Length <= 1)
			{
				return 0;
			}
			return Convert.ToInt32(strCommandCode.Substring(1), 16);
		}
	}
}
