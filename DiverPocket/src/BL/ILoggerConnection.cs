/*
 * Declares the diver-list event delegate and the logger connection contract. The contract has
 * Connect, Disconnect and three SendAndReceive overloads: two return the reply as bytes or as a
 * string, and one sends to a single radio address without returning a reply.
 */
using Telnetia.ZigBee;


namespace DiverPocket.BL
{
    public delegate void DiverListEventHandler(object sender, DiverListEventArgs e);

    public interface ILoggerConnection
    {
        bool Connect();
        void Disconnect();
        void SendAndReceive(
            string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,
            out byte[] obytesReceived);
        void SendAndReceive(
            string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,
            out string ostrReceived);
        void SendAndReceive(
            string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,
            string aIEEEaddr);
    }
}
