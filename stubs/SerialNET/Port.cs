// Replacement for the SerialNET serial-port library: only Port.StringToByteArray, which
// Telnetia.ZigBee's SerialConnection.cs calls from a handler that nothing registers.
namespace SerialNET
{
    public class Port
    {
        /// <summary>One byte per character, the low byte of each.</summary>
        public static byte[] StringToByteArray(string data)
        {
            byte[] bytes = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) bytes[i] = (byte)data[i];
            return bytes;
        }
    }
}
