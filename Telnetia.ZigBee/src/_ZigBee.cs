/*
 * Exposes the operations of a SerialConnection to COM and .NET callers through a facade that
 * forwards each IZigBee call to one connection created in the constructor. That connection is
 * given a reference back to this object, whose IZigBeeEventSender methods raise the diver list,
 * exception and M-data events. Each of those methods wraps its payload in an EventArgs object and
 * invokes the event only when a handler is attached. A queue of returned M data, a signalling
 * event and two string-keyed dictionaries are held here and handed out through public properties
 * so other code can share them. The catch blocks rethrow the caught exception object unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using Telnetia.Exceptions.BL;

namespace Telnetia.ZigBee
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IZigBee
    {
        /// <summary>
        /// Every member has a fixed DispId, and the three SendAndReceive overloads get separate
        /// ones (4, 5 and 9) so dispatch callers can address each overload.
        /// </summary>
        [DispId(1)]
        RadioDiverPair[] GetDiverList( string locationCommand );
        [DispId(2)]
        bool Connect( string IEEEAddress );
        [DispId(3)]
        void Disconnect();
        [DispId(4)]
        void SendAndReceive(string strCmm,int nLengthOfCommandHeader, out string strReceive);
        [DispId(5)]
        void SendAndReceive(string strCmm, int nLengthOfCommandHeader, out byte[] aReceive);
        [DispId(6)]
        void ExitNetWork();
        [DispId(7)]
        bool InitializeDongle( string key, bool useBackupKey );
        [DispId(8)]
        bool ChangeRadioKey( string IEEEAddress, string key );
        [DispId(9)]
        void SendAndReceive(string strCmm, int nLengthOfCommandHeader, string aIEEEaddr);
    }

    public interface IZigBeeEventSender
    {
        void IFireDiverListEvent(RadioDiverPair[] sDiverList);
        void IFireExceptionEvent(CommunicationException commException);
        void IReturnMDataEvent(ReturnMCommandData returnMData);
    }

    /// <summary>
    /// Represents the event interface exposed by the object dervied from IZigBee interface.
    /// </summary>    
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DZigBeeEvent
    {
        /// <summary>
        /// DispIds 1 to 3 identify the callbacks for IDispatch clients; only the ids matter, not
        /// the order of declaration.
        /// </summary>
        [DispId(3)]
        void ReturningMData(ReturnMCommandData returnMData);
        [DispId(2)]
        void ExceptionComing(CommunicationException commException);
        [DispId(1)]
        void DiverListReturning(RadioDiverPair[] sDiverList);
    }

	/// <summary>
	/// ClassInterfaceType.None means COM clients see only the implemented interfaces, not a
	/// generated class interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class ZigBee:IZigBee, IZigBeeEventSender
	{ 
		/// <summary>
		/// This delegate is an eventhandler for Diver List Returning
		/// </summary>
		public delegate void DiverListEventHandler(object sender, DiverListEventArgs e);
        /// <summary>
        /// This delegate is an eventhandler for driver exception
        /// </summary>
        public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
        /// <summary>
        /// This delegate is an eventhandler for Returning M data
        /// </summary>
        public delegate void ReturnMDataHandler(object sender, ReturnMDataEventArgs e);

        /// <summary>
        /// Defines the diver list eventhandler
        /// </summary>
        public event DiverListEventHandler DiverListReturning;
        /// <summary>
        /// Defines the exception eventhandler
        /// </summary>
        public event ExceptionEventHandler ExceptionComing;
        /// <summary>
        /// Defines the event handler for Receiving mdata
        /// </summary>
        public event ReturnMDataHandler ReturningMData;

        /// <summary>
        /// volatile applies only to the field reference; it does not synchronise the queue's
        /// contents.
        /// </summary>
        private volatile Queue<ReturnMCommandData> m_returnMData = new Queue<ReturnMCommandData>();
        private AutoResetEvent m_autoReceivedMDataEventFromExternal = new AutoResetEvent(false);
        /// <summary>
        /// Both dictionaries are keyed by string and start empty; nothing in this class adds
        /// entries to them.
        /// </summary>
        private Dictionary<string, AutoResetEvent> m_autoDiverListEvent = new Dictionary<string, AutoResetEvent>();
        private Dictionary<string, Queue<byte[]>> m_selectDiverListReturnArray = new Dictionary<string, Queue<byte[]>>();
        private SerialConnection m_SerialCon;
        private volatile bool m_isStartDownloadFromMultiDivers = false;

		public ZigBee()
		{
			try
			{
                m_SerialCon = new SerialConnection();
                // Hands the new connection a reference to this object before any caller can use
                // it.
                m_SerialCon.m_ZigBee = this;
			}
            catch (System.Exception ex)
			{
				throw ex;
			}
		}

        public RadioDiverPair[] GetDiverList( string locationCommand )
        {
            try
            {
                RadioDiverPair[] diverList = m_SerialCon.GetDiverList( locationCommand );
                return diverList;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public bool Connect( string IEEEAddress )
        {
            try
            {
                return m_SerialCon.ConnectDiver( IEEEAddress );
            }
            catch( System.Exception ex )
            {
                throw ex;
            }
        }

        public void Disconnect()
        {
            try
            {
                m_SerialCon.DisconnectDiver();
            }
            catch( System.Exception ex )
            {
                throw ex;
            }
        }

        public void SendAndReceive(string strCmm, int nLengthOfCommandHeader, out string strReceive)
		{
			try
			{
				strReceive = string.Empty;
				byte[] receiveByte = null;
                // Delegates to the byte[] overload, where Util.Asc narrows the command; a null or
                // empty reply becomes string.Empty, and any other reply maps byte to char through
                // Util.ToStr.
                this.SendAndReceive( strCmm, nLengthOfCommandHeader, out receiveByte );

				if( receiveByte==null )
				{
					strReceive = string.Empty;
				}
				else if( receiveByte.Length == 0 )
				{
					strReceive = string.Empty;
				}
				else
				{
					strReceive = Util.ToStr(receiveByte);
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

        public void SendAndReceive(string strCmm, int nLengthOfCommandHeader, out byte[] aReceive)
        {
			try
			{
				byte[] Receive = null;
                m_SerialCon.SendAndReceive( Util.Asc( strCmm ), nLengthOfCommandHeader, out Receive );
				if(Receive == null)
				{
					// A null reply becomes an empty array, so callers of this overload never
					// receive null.
					aReceive = new byte[0];
					return;
				}
				int iLen = Receive.Length;
				// The reply is copied into a new array of the same length; because the lengths
				// match, ArrayCopy's range check always passes.
				aReceive = new byte[iLen];
				Util.ArrayCopy(Receive, 0, ref aReceive, 0, iLen);
			}
			catch(System.Exception ex)
			{
				throw ex;
			}
        }

        /// <summary>
        /// Unlike the other overloads, this one hands nothing back to the caller; the target
        /// address is passed straight to SerialConnection.
        /// </summary>
        public void SendAndReceive(string strCommand, int nLengthOfCommandHeader, string aIEEEaddr)
        {
            try
            {
                m_SerialCon.SendAndReceive(Util.Asc(strCommand), nLengthOfCommandHeader, aIEEEaddr);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

		public void ExitNetWork()
		{
			try
			{
				m_SerialCon.ExitNetWork();
			}
			catch(System.Exception ex)
			{
				throw ex;
			}
		}

        public void StopKeepAlive()
        {
            m_SerialCon.StopKeepAlive();
        }

        public void StartKeepAlive()
        {
            m_SerialCon.StartKeepAlive();
        }

        public bool InitializeDongle( string key, bool useBackupKey )
		{
			try
			{
                return m_SerialCon.InitializeDongle(key, useBackupKey);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

        public bool ChangeRadioKey( string IEEEAddress, string key )
        {
            try
            {
                return m_SerialCon.ChangeRadioKey( IEEEAddress, key );
            }
            catch(System.Exception ex)
            {
                throw ex;
            }
        }

        public void IFireDiverListEvent(RadioDiverPair[] sDiverList)
        {
            // Handlers run synchronously on the calling thread; with no subscriber the diver list
            // is dropped.
            if (DiverListReturning != null)
            {
                DiverListEventArgs args = new DiverListEventArgs();
                args.DiverList = sDiverList;
                DiverListReturning(this, args);
            }
        }

        public void IFireExceptionEvent( CommunicationException commException )
        {
            if (ExceptionComing != null)
            {
                ExceptionEventArgs args = new ExceptionEventArgs();
                args.CommunicationException = commException;
                ExceptionComing(this, args);
            }
        }

        public void IReturnMDataEvent(ReturnMCommandData returnMData)
        {
            if (ReturningMData != null)
            {
                ReturnMDataEventArgs args = new ReturnMDataEventArgs();
                args.ReturnMData = returnMData;
                ReturningMData(this, args);
            }
        }

        public void SetSelectedDiversForMultiDownloading(string aIEEEaddr, bool b)
        {
            m_SerialCon.SetSelectedDiversForMultiDownloading(aIEEEaddr, b);
        }

        /// <summary>
        /// These properties are write-only, and each value is stored on the SerialConnection rather
        /// than here.
        /// </summary>
        public bool Connected { set { m_SerialCon.Connected = value; } }
        public bool UseSelectedPortNumber { set { m_SerialCon.UseSelectedPortNumber = value; } }
        public int SelectedPortNumber { set { m_SerialCon.SelectedPortNumber = value; } }

        /// <summary>
        /// Returns the live queue, not a copy, so callers enqueue and dequeue on the same instance
        /// this object holds.
        /// </summary>
        public Queue<ReturnMCommandData> ReturnMData { get { return m_returnMData; } }

        public bool IsStartedDownloadFromMultiDivers { get { return m_isStartDownloadFromMultiDivers; } set { m_isStartDownloadFromMultiDivers = value; } }
        /// <summary>
        /// Because these setters exist, outside code can replace the shared signal or dictionaries,
        /// and later readers then get the replacement.
        /// </summary>
        public AutoResetEvent AutoReceiveMDataEventFromExternal { get { return m_autoReceivedMDataEventFromExternal; } set { m_autoReceivedMDataEventFromExternal = value; } }
        public Dictionary<string, AutoResetEvent> SelectDiverListEvent { get { return m_autoDiverListEvent; } set { m_autoDiverListEvent = value; } }
        public Dictionary<string, Queue<byte[]>> SelectDiverListReturnArray { get { return m_selectDiverListReturnArray; } set { m_selectDiverListReturnArray = value; } }
    }
}
