/*
 * Adapts the Telnetia ZigBee library object to ILoggerConnection and exposes its dongle, radio,
 * keep-alive and multi-download settings, mostly passing calls straight through. The library's
 * DiverListReturning and ReturningMData events are re-raised as this class's events, with this
 * object as sender. Connect returns true and Disconnect does nothing; the radio link is made
 * through ConnectRadio and ended through ShutdownDongle.
 */
using System.Collections.Generic;

using Telnetia.ZigBee;


namespace DiverPocket.BL
{
    class ZigBeeConnection :  ILoggerConnection   // Interface
    {
        private Telnetia.ZigBee.ZigBee m_ZigBee;

        public event DiverListEventHandler DiverListComing;
        public event ReturnMDataEventHandler ReturningMData;

        public ZigBeeConnection()
        {
            m_ZigBee = new Telnetia.ZigBee.ZigBee();
            m_ZigBee.DiverListReturning += new Telnetia.ZigBee.ZigBee.DiverListEventHandler(m_ZigBee_DiverListReturning);
            m_ZigBee.ReturningMData += new Telnetia.ZigBee.ZigBee.ReturnMDataHandler(m_ZigBee_ReturningMData);
        }

        void m_ZigBee_ReturningMData(object sender, Telnetia.ZigBee.ReturnMDataEventArgs e)
        {
            ReturningMData(this, e);
        }

        /// <summary>
        /// Forwards each diver list; ZigBeeController subscribes to DiverListComing in its
        /// constructor.
        /// </summary>
        void m_ZigBee_DiverListReturning(object sender, Telnetia.ZigBee.DiverListEventArgs e)
        {
            PDA.KeepProgramAlive();
            DiverListComing(this, e);
        }

        /// <summary>
        /// The argument is an already constructed command string; the controller passes an L14
        /// command and unpacks the pairs returned.
        /// </summary>
        public RadioDiverPair[] GetDiverList(string locationCommand)
        {
            RadioDiverPair[] buff;
            buff = m_ZigBee.GetDiverList(locationCommand);
            return buff;
        }

        /// <summary>
        /// Returns the library's queue itself; the controller clears it before the monitor thread
        /// starts and again after multi downloading.
        /// </summary>
        public Queue<Telnetia.ZigBee.ReturnMCommandData> ReturnMData
        {
            get { return m_ZigBee.ReturnMData; }
        }

        /// <summary>
        /// The controller sets this true when its monitor thread starts and false once every diver
        /// has finished.
        /// </summary>
        public bool IsStartedDownloadFromMultiDivers
        {
            get
            {
                return m_ZigBee.IsStartedDownloadFromMultiDivers;
            }
            set
            {
                m_ZigBee.IsStartedDownloadFromMultiDivers = value;
            }
        }

        public bool InitializeDongle(string key, bool useBackupKey)
        {
            return m_ZigBee.InitializeDongle(key, useBackupKey);
        }

        public bool ConnectRadio(string addressIEEE)
        {
            return m_ZigBee.Connect(addressIEEE);
        }

        public bool ChangeRadioPassword(string addressIEEE, string newPassword)
        {
            return m_ZigBee.ChangeRadioKey(addressIEEE, newPassword);
        }

        /// <summary>
        /// Disconnects first, then leaves the network.
        /// </summary>
        public void ShutdownDongle()
        {
            m_ZigBee.Disconnect();
            m_ZigBee.ExitNetWork();
        }

        /// <summary>
        /// Returns true without contacting any device.
        /// </summary>
        public bool Connect()
        {
            return true;
        }

        public bool Connected
        {
            set
            {
                m_ZigBee.Connected = value;
            }
        }

        public bool UseSelectedPortNumber
        {
            set
            {
                m_ZigBee.UseSelectedPortNumber = value;
            }
        }

        public int SelectedPortNumber
        {
            set
            {
                m_ZigBee.SelectedPortNumber = value;
            }
        }

        public void Disconnect()
        {
        }

        public void ExitNetWork()
        {
            m_ZigBee.ExitNetWork();
        }

        /// <summary>
        /// nExpectedDataLength is not passed on, and no reply is returned. SelectedDiver takes its
        /// data from the queue registered under aIEEEaddr through SelectDiverListReturnArray.
        /// </summary>
        public void SendAndReceive(
            string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,
            string aIEEEaddr)
        {
            m_ZigBee.SendAndReceive(strCommand, nLengthOfCommandHeader, aIEEEaddr);
        }

        /// <summary>
        /// nExpectedDataLength is not passed on; the library fills the reply bytes.
        /// </summary>
        public void SendAndReceive(
            string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,
            out byte[] obytesReceived)
        {
            m_ZigBee.SendAndReceive(strCommand, nLengthOfCommandHeader, out obytesReceived);
        }

        public void SendAndReceive(
            string strCommand,
            int nLengthOfCommandHeader,
            int nExpectedDataLength,
            out string ostrReceived)
        {
            m_ZigBee.SendAndReceive(strCommand, nLengthOfCommandHeader, out ostrReceived);
        }

        public void StartKeepAlive()
        {
            m_ZigBee.StartKeepAlive();
        }

        public void StopKeepAlive()
        {
            m_ZigBee.StopKeepAlive();
        }

        public void SetSelectedDiversForMultiDownloading(string aIEEEaddr, bool b)
        {
            m_ZigBee.SetSelectedDiversForMultiDownloading(aIEEEaddr, b);
        }

        /// <summary>
        /// The controller passes its own event here, and ProcessReturnMData waits on it.
        /// </summary>
        public System.Threading.AutoResetEvent AutoReceiveMDataEventFromExternal
        {
            set
            {
                m_ZigBee.AutoReceiveMDataEventFromExternal = value;
            }
        }

        /// <summary>
        /// Keyed by IEEE address; each value is a SelectedDiver's AutoReceivedMDataEvent.
        /// </summary>
        public Dictionary<string, System.Threading.AutoResetEvent> AutoSelectDiverListEvent
        {
            set
            {
                m_ZigBee.SelectDiverListEvent = value;
            }
        }

        /// <summary>
        /// Keyed by IEEE address; each value is a SelectedDiver's ReturnedMCommandData queue.
        /// </summary>
        public Dictionary<string, Queue<byte[]>> SelectDiverListReturnArray
        {
            set
            {
                m_ZigBee.SelectDiverListReturnArray = value;
            }
        }        
    }
}
