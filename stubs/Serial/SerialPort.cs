// Replacement for System.IO.Ports.SerialPort (System.dll) on Linux under Mono, where the real class
// cannot open a pseudo-terminal and never raises DataReceived. It has the same full name and is
// internal, so this copy, compiled into Telnetia.ZigBee and DiverPocket, shadows System.dll's
// (warning CS0436). Only the members Telnetia.ZigBee's SerialConnection.cs and DiverPocket's
// BL/SerialConnection.cs use are here. The port name "COMn" maps to the file DIR/COMn, where DIR is
// the environment variable DIVERPOCKET_PORTS (default /tmp/diverpocket-ports); socat makes that
// file a link to a pseudo-terminal whose other end is the device stand-in. The file is read and
// written with FileStreams; a reader thread waits for input with poll(2) and raises DataReceived.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.IO.Ports
{
    internal class SerialPort
    {
        private const string PORTSFOLDERVARIABLE = "DIVERPOCKET_PORTS";
        private const string DEFAULTPORTSFOLDER = "/tmp/diverpocket-ports";
        private const int READCHUNKSIZE = 512;
        // How long the reader thread waits in poll before it looks at the stop flag again.
        private const int POLLINTERVALINMILLISECONDS = 100;

        private const short POLLIN = 0x0001;
        private const int EINTR = 4;
        private const int TCIFLUSH = 0;
        private const int TCOFLUSH = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] fds, UIntPtr nfds, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcflush(int fd, int queueSelector);

        private string portName = "COM1";
        private int baudRate = 9600;
        private Parity parity = Parity.None;
        private int dataBits = 8;
        private StopBits stopBits = StopBits.One;
        private bool rtsEnable;
        private bool dtrEnable;
        private int readTimeout = Timeout.Infinite;

        private FileStream readStream;
        private FileStream writeStream;
        private Thread readerThread;
        private volatile bool stopReader;
        // Bytes the reader thread has taken from the port and Read has not handed out yet.
        private readonly Queue<byte> received = new Queue<byte>();
        private readonly object receivedLock = new object();

        public event SerialDataReceivedEventHandler DataReceived;
        /// <summary>
        /// A pseudo-terminal has no line errors (framing, parity, overrun), so nothing raises this;
        /// a lost link shows up as an IOException from Write or Read instead.
        /// </summary>
        public event SerialErrorReceivedEventHandler ErrorReceived;

        public string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        /// <summary>
        /// Line settings are kept for the caller; a pseudo-terminal carries bytes whatever they are.
        /// </summary>
        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        public Parity Parity
        {
            get { return parity; }
            set { parity = value; }
        }

        public int DataBits
        {
            get { return dataBits; }
            set { dataBits = value; }
        }

        public StopBits StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }

        public bool RtsEnable
        {
            get { return rtsEnable; }
            set { rtsEnable = value; }
        }

        public bool DtrEnable
        {
            get { return dtrEnable; }
            set { dtrEnable = value; }
        }

        /// <summary>
        /// Milliseconds Read waits for the first byte before it throws TimeoutException.
        /// </summary>
        public int ReadTimeout
        {
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        public bool IsOpen
        {
            get { return readStream != null; }
        }

        /// <summary>
        /// The file that stands for the port: DIVERPOCKET_PORTS (or the default folder) + "/COMn".
        /// </summary>
        public static string GetPortPath(string strPortName)
        {
            string folder = Environment.GetEnvironmentVariable(PORTSFOLDERVARIABLE);
            if (string.IsNullOrEmpty(folder))
            {
                folder = DEFAULTPORTSFOLDER;
            }
            return Path.Combine(folder, strPortName);
        }

        public void Open()
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("The port is already open.");
            }
            string path = GetPortPath(portName);
            if (!File.Exists(path))
            {
                throw new IOException("The port '" + portName + "' does not exist (" + path + ").");
            }
            readStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            try
            {
                writeStream = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            }
            catch
            {
                readStream.Close();
                readStream = null;
                throw;
            }
            lock (receivedLock)
            {
                received.Clear();
            }
            stopReader = false;
            readerThread = new Thread(new ThreadStart(ReadPort));
            readerThread.IsBackground = true;
            readerThread.Start();
        }

        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            stopReader = true;
            // The reader never blocks longer than one poll interval, so the join ends soon; it is
            // skipped when Close runs on the reader thread itself (from a DataReceived handler).
            if (readerThread != null && readerThread != Thread.CurrentThread)
            {
                readerThread.Join();
            }
            readerThread = null;
            writeStream.Close();
            readStream.Close();
            writeStream = null;
            readStream = null;
            lock (receivedLock)
            {
                // Wakes a Read that is waiting, which then reports the closed port as a time-out.
                Monitor.PulseAll(receivedLock);
            }
        }

        public void Dispose()
        {
            Close();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            writeStream.Write(buffer, offset, count);
            writeStream.Flush();
        }

        /// <summary>
        /// Hands out up to count bytes already received, waiting up to ReadTimeout for the first
        /// one; returns the number of bytes copied.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            lock (receivedLock)
            {
                if (received.Count == 0)
                {
                    if (readTimeout == Timeout.Infinite)
                    {
                        while (received.Count == 0 && IsOpen)
                        {
                            Monitor.Wait(receivedLock);
                        }
                    }
                    else
                    {
                        DateTime deadline = DateTime.Now.AddMilliseconds(readTimeout);
                        while (received.Count == 0 && IsOpen)
                        {
                            int wait = (int)(deadline - DateTime.Now).TotalMilliseconds;
                            if (wait <= 0)
                            {
                                break;
                            }
                            Monitor.Wait(receivedLock, wait);
                        }
                    }
                    if (received.Count == 0)
                    {
                        throw new TimeoutException("The operation has timed out.");
                    }
                }
                int n = 0;
                while (n < count && received.Count > 0)
                {
                    buffer[offset + n] = received.Dequeue();
                    n++;
                }
                return n;
            }
        }

        /// <summary>
        /// Drops what was received and not read yet, here and in the terminal's input queue.
        /// </summary>
        public void DiscardInBuffer()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            tcflush(readStream.SafeFileHandle.DangerousGetHandle().ToInt32(), TCIFLUSH);
            lock (receivedLock)
            {
                received.Clear();
            }
        }

        /// <summary>
        /// Drops what the terminal has not sent yet.
        /// </summary>
        public void DiscardOutBuffer()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            tcflush(writeStream.SafeFileHandle.DangerousGetHandle().ToInt32(), TCOFLUSH);
        }

        /// <summary>
        /// Reader thread: waits for input with poll so that Close can stop it, moves each chunk
        /// into the receive queue and raises DataReceived. It ends on Close or when the other
        /// end of the pseudo-terminal goes away.
        /// </summary>
        private void ReadPort()
        {
            PollFd[] fds = new PollFd[1];
            fds[0].fd = readStream.SafeFileHandle.DangerousGetHandle().ToInt32();
            fds[0].events = POLLIN;
            byte[] chunk = new byte[READCHUNKSIZE];
            while (!stopReader)
            {
                fds[0].revents = 0;
                int ready = poll(fds, (UIntPtr)1, POLLINTERVALINMILLISECONDS);
                // A signal (the runtime suspends threads with signals for garbage collection)
                // interrupts poll with EINTR; that is no end of input.
                if (ready == 0 || (ready < 0 && Marshal.GetLastWin32Error() == EINTR))
                {
                    continue;
                }
                if (ready < 0 || (fds[0].revents & POLLIN) == 0)
                {
                    // The other end hung up (or poll failed): nothing more will come.
                    break;
                }
                int length;
                try
                {
                    length = readStream.Read(chunk, 0, chunk.Length);
                }
                catch (IOException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                if (length <= 0)
                {
                    break;
                }
                lock (receivedLock)
                {
                    for (int i = 0; i < length; i++)
                    {
                        received.Enqueue(chunk[i]);
                    }
                    Monitor.PulseAll(receivedLock);
                }
                SerialDataReceivedEventHandler handler = DataReceived;
                if (handler != null)
                {
                    handler(this, CreateDataReceivedEventArgs(SerialData.Chars));
                }
            }
        }

        /// <summary>
        /// SerialDataReceivedEventArgs has only an internal constructor.
        /// </summary>
        private static SerialDataReceivedEventArgs CreateDataReceivedEventArgs(SerialData eventType)
        {
            ConstructorInfo constructor = typeof(SerialDataReceivedEventArgs).GetConstructor(
                BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(SerialData) }, null);
            return (SerialDataReceivedEventArgs)constructor.Invoke(new object[] { eventType });
        }
    }
}
