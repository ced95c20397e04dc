/*
 * Builds the byte frames sent to a radio dongle over a SerialConnection and runs a periodic
 * keep-alive sweep over the known divers. Setup runs as numbered StartExploration steps that each
 * return one frame, and the last step picks a random PAN id. That PAN id, the dongle's own 8-byte
 * address and nTXOptions then go into data frames. Data frames share a 24-byte head, a command
 * block with the diver's sequence number, and a 2-byte tail whose handle is recorded in the serial
 * connection's MsduDictionay. Most frames start with a byte counting the bytes after it.
 */
#region Using Directives
using System;
using Telnetia.Exceptions.BL;
#endregion

namespace Telnetia.ZigBee
{
	/// <summary>
	/// Realisiert das Software Interfacedocument Dokument Zigbee-1234-TG2 V1.0
	/// Ersetzt Klasse BILogger
	/// </summary>
	internal class Dongle
	{
		// Class variables
		private Divers mDivers;
		/// <summary>
		/// Thread-pool timer that drives KeepAliveTimely; it is null until InitTimeoutKeepAlive
		/// creates it disabled, and only StartKeepAlive arms it.
		/// </summary>
		private System.Threading.Timer timeoutKeepAlive;		
		/// <summary>
		/// Guards StartKeepAlive and StopKeepAlive so repeated calls don't re-arm or re-stop the
		/// timers; the KeepAliveIsStarted setter changes it without touching the timers.
		/// </summary>
		private bool bKeepAliveIsStarted = false;

		private bool bIsDiverConnected = false;
		private bool bIsDongleSetup = false;

		private byte[] aLocationCommand;

		private byte nDataConfirmStatus = 0;
		/// <summary>
		/// Transmit options byte appended to data frame tails; it stays 0 until StartExploration
		/// computes it from bUseBeacons and bUseEncryption.
		/// </summary>
		private byte nTXOptions;
		private bool bUseBackupKey = false;

		private SerialConnection mSerialConn;
		/// <summary>
		/// True while DisassociateDivers is looping; StopKeepAlive polls it so the timers are not
		/// stopped in the middle of a disassociation pass.
		/// </summary>
		private bool bIsDisassociateRunning = false;

		/// <summary>
		/// Milliseconds DisassociateDivers waits per diver for autoEventDisassociate before moving
		/// on.
		/// </summary>
		private const int TIMEOUTDISASSOCIATE = 1000;
		/// <summary>
		/// Set from outside through EventDisassociate; an AutoResetEvent releases one WaitOne and
		/// resets itself, so each diver's wait needs its own signal.
		/// </summary>
		private System.Threading.AutoResetEvent autoEventDisassociate = new System.Threading.AutoResetEvent(false);
		private System.Threading.AutoResetEvent autoEventWaitTime = new System.Threading.AutoResetEvent(false);

		// Constants related to timer control.
		private const int TIMEOUTINITKEEPALIVE = 1000;
		private const int TIMEOUTINITRETURNDIVER = 3000;

		/// <summary>
		/// Both timers repeat every 5000 ms once StartKeepAlive arms them; the keep-alive sweep
		/// first fires after 1000 ms and the return-diver timer after 3000 ms.
		/// </summary>
		private const int TIMERINTERVALKEEPALIVE = 5000;		
		private const int TIMERINTERVALRETURNDIVER = 5000;

		/// <summary>
		/// Counter behind the msdu handle in each frame tail; only MCPS_DATA_REQUEST_Tail changes
		/// it, and it does so under locknmsduHandle.
		/// </summary>
		private volatile byte nmsduHandle = 0;
		/// <summary>
		/// Held by KeepAliveTimely for a whole sweep and exposed as LockOfKeepAlive, so code that
		/// takes it waits for a running sweep to finish.
		/// </summary>
		private object lockKeepAlive;
		private object locknmsduHandle;
		/// <summary>
		/// Serializes this class's check-then-add on the serial connection's MsduDictionay.
		/// </summary>
		private object lockDictionary;
		/// <summary>
		/// True while KeepAliveTimely is running past its start.
		/// </summary>
		private bool m_isReadyForKeepingAlive;

		//MAC-primitives
		private byte          nCurrentChannel  = 21;
		/// <summary>
		/// Two-byte short address sent in step 1 of StartExploration; in address mode 0x03 that
		/// step rewrites it to FE FF first.
		/// </summary>
		private byte[]        nshortAddress    = new byte[] {0xFE,0xFF};
		private byte          nPermitAssociation = (byte)(0x01);
		private byte          nRxOnWhileIdle = (byte)(0x01);
		private byte          nDefaultSecurity = (byte)(0x01);
		private byte          nDefaultSecurityMaterialLength = (byte)(0x15);
		/// <summary>
		/// Filled from a key string by SetDefaultSecurityMaterial and sent as it stands in step 6
		/// of StartExploration, so the key must be set before that step.
		/// </summary>
		private byte[]        nDefaultSecurityMaterial = new byte[] 
										{	0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
											0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
											0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

		private byte          nDefaultSecuritySuite =(byte)(0x01);
		private byte          nSecurityMode = (byte)(0x02);
		private byte[]        nTransactionPersistenceTime = new byte[] {0x21,0x00};

		//End MAC-primitives
			
		private bool bUseBeacons = true;
		private bool bUseEncryption = true;
		/// <summary>
		/// Source of the dongle's random address in the constructor and of a new PAN id on every
		/// DongleStart.
		/// </summary>
		private Random rnd = new Random();
		private byte[] aPANId = new byte[2];
		private byte[] aIEEEAddress = new byte[8];
		/// <summary>
		/// Frame sizes here assume 0x03: MCPS_DATA_REQUEST_Head and GetLocationCode size their
		/// buffers only in that case, and nothing in this class assigns another value.
		/// </summary>
		private byte nUsedAddressMode = ((byte)(0x03));
		
		/// <summary>
		/// A null or empty value turns off location-code sending in KeepAliveTimely; it is set
		/// through strLocationCommand.
		/// </summary>
		private string sLocationCommand = string.Empty;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public Dongle()
		{
			// The dongle keeps eight random address bytes until SetDongleIEEEAddress or the
			// IEEEAddress setter supplies a real address; the PAN id is randomized later, by
			// DongleStart.
			rnd.NextBytes(aIEEEAddress);
			    
			mDivers           = new Divers();
									
			lockKeepAlive     = new object();
			locknmsduHandle	  = new object();
			lockDictionary    = new object();
					
		}

		/// <summary>
		/// Sets the Dongle's IEEE-Address.
		/// </summary>
		/// <param name="IEEEAddr"></param>
		public void SetDongleIEEEAddress(byte[] IEEEAddr)
		{
			// Copies into the existing 8-byte array, so holders of the IEEEAddress reference see
			// the change; a shorter input leaves the remaining random bytes, and a longer one
			// throws IndexOutOfRangeException.
			for (int i=0; i<IEEEAddr.Length; i++)
			{
				aIEEEAddress[i] = IEEEAddr[i];
			}
		}

		/// <summary>
		/// Initialization of the thread for KeepAlive-Timerutine
		/// </summary>
		public void InitTimeoutKeepAlive()
		{
			// The timer is created with infinite due time and period, so it never fires until
			// StartKeepAlive arms it.
			timeoutKeepAlive = new System.Threading.Timer(new System.Threading.TimerCallback(this.KeepAliveTimely), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
			timeoutKeepAlive.Change(System.Threading.Timeout.Infinite , System.Threading.Timeout.Infinite);
		}

		/// <summary>
		/// M_ControlProcess TEL = 0283 
		/// </summary>
		/// <returns></returns>
		public byte[] Disconnect_tel()
		{
			// Fixed three-byte control frame; Reset_tel and Connect_tel differ only in the last
			// byte.
			byte[] command = new byte[3];
			command[0] = (byte)(0x02);
			command[1] = (byte)(0x30);
			command[2] = (byte)(0x22);

			return command;
		}

		/// <summary>
		/// M_ControlProcess TEL = 0284 
		/// </summary>
		/// <returns></returns>
		public byte[] Reset_tel()
		{
			byte[] command = new byte[3];
			command[0] = (byte)(0x02);
			command[1] = (byte)(0x30);
			command[2] = (byte)(0x24);

			return command;
		}

		/// <summary>
		/// M_ControlProcess TEL = 0280 
		/// </summary>
		/// <returns></returns>
		public byte[] Connect_tel()
		{
			byte[] command = new byte[3];
			command[0] = (byte)(0x02);
			command[1] = (byte)(0x30);
			command[2] = (byte)(0x20);

			return command;
		}

		/// <summary>
		/// Defines MAC-PIB-Attribute for the Dongle
		/// </summary>
		/// <returns></returns>
		public byte[] DongleSetup()
		{
			// Sends the dongle's current 8-byte address as one attribute-set frame: 11 bytes
			// starting with 10, 0x5B, 0x6F.
			return DongleSetRequest((byte)(0x6F), this.aIEEEAddress);
		}

		/// <summary>
		/// Only ONE Request is sent to the Dongle!!
		/// </summary>
		/// <param name="nState"> see Dongle.cs </param>
		/// <returns></returns>
		public byte[] StartExploration(int nState)
		{
					
			#region 2006-05-04
			// nTXOptions is recomputed on every step. Beacons give 0x05, otherwise 0x01, and
			// encryption adds bit 0x08, so with both flags set the value is 0x0D; masking with
			// 0xF7 clears only that bit.
			if (bUseBeacons)
			{
				nTXOptions = (byte)(0x05);
			}
			else
			{
				nTXOptions = (byte)(0x01);
			}

			if (bUseEncryption)
			{
				nTXOptions |= (byte)(0x08);
			}
			else
			{				
				nTXOptions &= (byte)(0xF7);			
			}
			#endregion

			// Each call returns one frame for the step number given. nState is a local copy, so
			// the caller must pass the next number from 0 to 10 itself; any other number returns
			// null.
			byte[] command = null;

			switch(nState)
			{
				case 0:						
					command = DongleSetRequest((byte)(0x00), this.nCurrentChannel);					
					nState++;
					break;					

				case 1:
					if (nUsedAddressMode == ((byte)(0x03)))
					{
						this.nshortAddress[0] = (byte)(0xFE);
						this.nshortAddress[1] = (byte)(0xFF);
					}
										
					// With the default short address the array overload yields [4, 0x5B, 0x53,
					// 0xFE, 0xFF].
					command = DongleSetRequest((byte)(0x53), this.ShortAddress);					
					nState++;
					break;
				
				case 2:  // Association Permit ON
					command = DongleSetRequest((byte)(0x41), this.nPermitAssociation);					
					nState++;
					break;  
														
				case 3:
					command = DongleSetRequest((byte)(0x52), this.nRxOnWhileIdle);					
					nState++;
					break;				

				case 4:
					command = DongleSetRequest((byte)(0x72), this.nDefaultSecurity);					
					nState++;
					break;
								
				case 5:
					command = DongleSetRequest((byte)(0x73), this.nDefaultSecurityMaterialLength);							
					nState++;
					break;

				case 6:
					command = DongleSetRequest((byte)(0x74), this.nDefaultSecurityMaterial);							
					nState++;
					break;

				case 7:
					command = DongleSetRequest((byte)(0x75), this.nDefaultSecuritySuite);							
					nState++;
					break;							

				case 8:
					command = DongleSetRequest((byte)(0x76), this.nSecurityMode);							
					nState++;
					break;		
		
				case 9:
					command = DongleSetRequest((byte)(0x55), this.nTransactionPersistenceTime);							
					nState++;
					break;											

				case 10:
					// Last step: DongleStart picks the PAN id that later data frames carry, so
					// frames built before this step hold the old PAN id.
					command = DongleStart();
					nState++;
					break;		
			}

			return command;
		}

		/// <summary>
		///  MLME-GET.request für ein MAC-Attribut
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public byte[] GetAttibute(byte attribute)
		{
			int cmdLength = 3;

			byte[] command = new byte[cmdLength];
			command[0] = (byte)(0x02);
			command[1] = (byte)(0x4D);
			command[2] = attribute;

			// The checksum is the byte sum of the three command bytes, wrapping at 256. For
			// attribute 0x10 it is 0x02+0x4D+0x10 = 0x5F, giving the frame 02 02 4D 10 5F; unlike
			// set frames, it leads with 0x02 rather than a length byte.
			byte nCheckSum = 0;
			for (int ii=0; ii < cmdLength; ii++)
			{
				nCheckSum += command[ii];
			}

			byte[] bytecmd = new byte[cmdLength +2];

			bytecmd[0] = (byte)(0x02);
			bytecmd[cmdLength+1] = nCheckSum;
			
			for (int j=0; j<cmdLength; j++)
			{
				bytecmd[j+1] = command[j];
			}

			return bytecmd;
		}

		/// <summary>
		/// Four-byte set frame for a single-byte value; the leading 3 counts the bytes after it.
		/// </summary>
		private byte[] DongleSetRequest(byte attribute, byte attributeValue)
		{
			byte[] data = new byte[4];

			data[1] = (byte)(0x5B);
			data[2] = attribute;
			data[3] = attributeValue;

			data[0] = (byte)(data.Length - 1);

			return data;
		}

		/// <summary>
		/// Array-valued variant: the length byte is the value length plus 2, so the 22-byte
		/// security material gives a 25-byte frame starting with 24.
		/// </summary>
		private byte[] DongleSetRequest(byte attribute, byte[] attributeValue)
		{
			int nLenAttributeValue = attributeValue.Length;
			byte[] data = new byte[nLenAttributeValue + 3];

			data[1] = (byte)(0x5B);
			data[2] = attribute;

			for (int j=0; j<nLenAttributeValue; j++)
			{
				data[j+3] = attributeValue[j];
			}

			data[0] = (byte)(nLenAttributeValue + 2);

			return data;
		}

		/// <summary>
		/// Fills aPANId in place with two new random bytes on every call, so each start announces a
		/// new PAN id. It returns [6, 0x5D, PAN id, channel, 0x00, 0x01].
		/// </summary>
		private byte[] DongleStart()
		{
			rnd.NextBytes(aPANId);

			byte[] command = new byte[7];

			command[0] = (byte)(command.Length - 1);
			command[1] = (byte)(0x5D);
			command[2] = aPANId[0];
			command[3] = aPANId[1];
			command[4] = nCurrentChannel;
			command[5] = (byte)(0x00);
			command[6] = (byte)(0x01);

			return command;			
		}

		/// <summary>
		/// The parameter hides the dongle's own address field, so the frame carries the address
		/// passed in. The layout is [13, 0x48, 8 address bytes, 2 short-address bytes, key option,
		/// 0x00], and the address needs at least 8 bytes.
		/// </summary>
		public byte[] AssociateResponse(byte[] aIEEEAddress, byte[] aShortAddress)
		{
			byte[] bytecmd;			

			bytecmd = new byte[14];
			bytecmd[0] = (byte)(bytecmd.Length - 1);
			bytecmd[1] = (byte)(0x48);

			for (int n=0; n<8; n++)
			{
				bytecmd[n+2] = aIEEEAddress[n];
			}

			//Shortaddress <---
			if (nUsedAddressMode == ((byte)(0x03)))
			{
				// In address mode 0x03 this overwrites the caller's short-address array with FE
				// FF, so the caller sees the change as well.
				aShortAddress[0] = (byte)(0xFE);
				aShortAddress[1] = (byte)(0xFF);
			}

			for (int n=0; n<2; n++)
			{
				bytecmd[n+2+8] = aShortAddress[n];
			}
						
			// The option byte is 0x03 when UseBackupKey is set and 0x00 otherwise.
			if (bUseBackupKey)
			{
				bytecmd[12]      = (byte)(0x03);
			}
			else
			{
				bytecmd[12]      = (byte)(0x00);
			}

			bytecmd[13]      = (byte)(0x00);

			return bytecmd;			
		}

		/// <summary>
		/// Returns null when the diver lookup yields no Diver. The frame uses the built-in code
		/// from LocationCodeCommand and ends with a fixed 0x01 handle byte and nTXOptions, so no
		/// handle-to-diver mapping is recorded for it.
		/// </summary>
		public byte[] GetLocationCode(byte[] aDiverIEEEAddress)
		{			
			int cmdLength = 0;

			int nIndex = mDivers.GetIndex(aDiverIEEEAddress);
			Diver dDiver = mDivers[nIndex];

			if (dDiver == null)
			{
				return null;
			}
			
			byte[] aLocationCodeCmd;

			aLocationCodeCmd = LocationCodeCommand();		//Eigene Methode aufrufen und den LocationCode erzeugen.
			int nLenLocationCode = aLocationCodeCmd.Length;

			//wenn die aIEEEAddress der einz. Station gelesen ist, dann LocationCode ermitteln			
			if (nUsedAddressMode == ((byte)(0x03)))
			{
				// 28 covers the 24-byte address head plus the four-byte block header. With the
				// 7-byte built-in code the frame is 37 bytes, with first byte 36 and block count
				// 10.
				cmdLength = 28 + nLenLocationCode + 1 + 1;				
			}

			//Alloc Space for all necessary Primitives
			byte[] commandData = new byte[cmdLength];

			//Encode	
			int i=0;
			commandData[i++] = (byte)(cmdLength -1);
			commandData[i++] = (byte)(0x40);
			commandData[i++] = (byte)(0x03);

			Util.ArrayCopy(aPANId, 0, ref commandData, i, 2);
			i += 2;
			// aIEEEAddress here is the dongle's own address field; the diver's address follows
			// after the second PAN id.
			Util.ArrayCopy(aIEEEAddress, 0, ref commandData, i, 8);
			i += 8;

			commandData[i++] = (byte)(0x03);

			Util.ArrayCopy(aPANId, 0, ref commandData, i, 2);
			i += 2;
			Util.ArrayCopy(aDiverIEEEAddress, 0, ref commandData, i, 8);
			i += 8;

			commandData[i++] = (byte)(0x03 + nLenLocationCode);
			// Post-increment: the frame carries the current sequence number, and the diver's
			// counter then moves on.
			commandData[i++] = mDivers[nIndex].TxSequenceNumber++;
			commandData[i++] = (byte)(0x11);
			commandData[i++] = (byte)(0x00);

			Util.ArrayCopy(aLocationCodeCmd, 0, ref commandData, i, nLenLocationCode);
			i += nLenLocationCode;

			commandData[i++] = (byte)(0x01);
			commandData[i++] = nTXOptions;

			return commandData;
		}

		/// <summary>
		/// Builds the same frame as the one-argument overload, but with a code supplied by the
		/// caller; KeepAliveTimely passes the converted location command. Returns null for an
		/// unknown diver or a null code, and the tail comes from MCPS_DATA_REQUEST_Tail, so a fresh
		/// handle is registered.
		/// </summary>
		public byte[] GetLocationCode(byte[] aDiverIEEEAddress, byte[] aLocationCodeCmd)
		{			
			int cmdLength = 0;

			int nIndex = mDivers.GetIndex(aDiverIEEEAddress);
			Diver dDiver = mDivers[nIndex];

			if (dDiver == null)
			{
				return null;
			}
			
			if (aLocationCodeCmd == null)
			{
				return null;
			}

			int nLenLocationCode = aLocationCodeCmd.Length;

			//wenn die aIEEEAddress der einz. Station gelesen ist, dann LocationCode ermitteln			
			if (nUsedAddressMode == ((byte)(0x03)))
			{
				cmdLength = 28 + nLenLocationCode + 1 + 1;				
			}

			//Alloc Space for all necessary Primitives
			byte[] commandData = new byte[cmdLength];

			//Encode	
			int i=0;
			commandData[i++] = (byte)(cmdLength -1);
			commandData[i++] = (byte)(0x40);
			commandData[i++] = (byte)(0x03);

			Util.ArrayCopy(aPANId, 0, ref commandData, i, 2);
			i += 2;
			Util.ArrayCopy(aIEEEAddress, 0, ref commandData, i, 8);
			i += 8;

			commandData[i++] = (byte)(0x03);

			Util.ArrayCopy(aPANId, 0, ref commandData, i, 2);
			i += 2;
			Util.ArrayCopy(aDiverIEEEAddress, 0, ref commandData, i, 8);
			i += 8;

			commandData[i++] = (byte)(0x03 + nLenLocationCode);
			commandData[i++] = mDivers[nIndex].TxSequenceNumber++;
			commandData[i++] = (byte)(0x11);
			commandData[i++] = (byte)(0x00);

			Util.ArrayCopy(aLocationCodeCmd, 0, ref commandData, i, nLenLocationCode);
			i += nLenLocationCode;

			byte[] aTail = MCPS_DATA_REQUEST_Tail(aDiverIEEEAddress);

			commandData[i++] = aTail[0];
			commandData[i++] = aTail[1];
			
			return commandData;		
		}

		/// <summary>
		/// Liefert aus dem Dongle den eigentlichen LocationCode.
		/// (wird eventuell verschlüsselt im Diver abgelegt)
		/// </summary>
		/// <returns></returns>
		private byte[] LocationCodeCommand()
		{
			// Seven bytes: 0x01, the characters L, 1 and 4, then 0x02, 0x03, and a last byte from
			// Util.GetCheckSum over the six bytes before it.
			byte[] bytecmd = new byte[7];

			int n=0;
						
			bytecmd[n++] = 0x01;

			// LocationCode-Id
			bytecmd[n++] = Util.Asc('L');
			bytecmd[n++] = Util.Asc('1');
			bytecmd[n++] = Util.Asc('4');

			bytecmd[n++] = (byte)(0x02);

			bytecmd[n++] = (byte)(0x03);		

			bytecmd[n++] = Util.GetCheckSum(bytecmd, 0, n);


			return bytecmd;
		}


		/// <summary>
		/// Ping frame: head, a five-byte block [4, sequence number, 0x11, 0x05, 0xCC] and tail, 31
		/// bytes in address mode 0x03 with first byte 30. The diver's sequence counter advances
		/// only after the frame is built.
		/// </summary>
		public byte[] PingAlive(byte[] aIEEEAddress)
		{
			int nIndex = mDivers.GetIndex(aIEEEAddress);

			byte[] bytecmdHead = MCPS_DATA_REQUEST_Head(aIEEEAddress);
			
			byte[] aCmdID = new byte[5];

			aCmdID[0] = (byte)(0x04);
			aCmdID[1] = mDivers[nIndex].TxSequenceNumber;
			aCmdID[2] = (byte)(0x11);
			aCmdID[3] = (byte)(0x05);
			aCmdID[4] = (byte)(0xCC);

			byte[] bytecmdData = MCPS_DATA_REQUEST_Tail(aIEEEAddress);

			int nAnz = bytecmdHead.Length + aCmdID.Length + bytecmdData.Length;
			byte[] bytecmd = new byte[nAnz];

			for (int i=0; i<bytecmdHead.Length; i++)
			{
				bytecmd[i] = bytecmdHead[i];
			}

			for (int i=0; i<aCmdID.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length] = aCmdID[i];
			}

			for (int i=0; i<bytecmdData.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length+aCmdID.Length] = bytecmdData[i];
			}

			// Overwrites the head's placeholder at index 0 with the total length minus one.
			bytecmd[0] = (byte)(bytecmdHead.Length + aCmdID.Length + bytecmdData.Length - 1);

			mDivers[nIndex].TxSequenceNumber += 1;

			return bytecmd;
		}

		/// <summary>
		/// Same layout as PingAlive with the four-byte block [3, sequence, 0x11, 0x06], 30 bytes in
		/// all; the diver's sequence counter is read but not advanced here.
		/// </summary>
		public byte[] KeepAlive(byte[] aIEEEAddress)
		{
			int nIndex = mDivers.GetIndex(aIEEEAddress);

			byte[] bytecmdHead = MCPS_DATA_REQUEST_Head(aIEEEAddress);

			byte[] aCmdID = new byte[4];

			aCmdID[0] = (byte)(0x03);
			aCmdID[1] = mDivers[nIndex].TxSequenceNumber;
			aCmdID[2] = (byte)(0x11);
			aCmdID[3] = (byte)(0x06);						

			byte[] bytecmdData = MCPS_DATA_REQUEST_Tail(aIEEEAddress);
		
			int nAnz = bytecmdHead.Length + aCmdID.Length + bytecmdData.Length;
			byte[] bytecmd = new byte[nAnz];
					
			for (int i=0; i<bytecmdHead.Length; i++)
			{
				bytecmd[i] = bytecmdHead[i];																
			}

			for (int i=0; i<aCmdID.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length] = aCmdID[i];
			}

			for (int i=0; i<bytecmdData.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length+aCmdID.Length] = bytecmdData[i];
			}

			bytecmd[0] = (byte)(bytecmdHead.Length + aCmdID.Length + bytecmdData.Length - 1);

			return bytecmd;
		}

		/// <summary>
		/// Puts the four-byte block [3, sequence, 0x11, 0x03] between head and tail, then advances
		/// the diver's sequence counter.
		/// </summary>
		public byte[] ReadCFG(byte[] aIEEEAddress)
		{
			int nIndex = mDivers.GetIndex(aIEEEAddress);

			byte[] bytecmdHead = MCPS_DATA_REQUEST_Head(aIEEEAddress);
			
			byte[] aCmdID = new byte[4];

			aCmdID[0] = (byte)(0x03);
			aCmdID[1] = mDivers[nIndex].TxSequenceNumber;
			aCmdID[2] = (byte)(0x11);
			aCmdID[3] = (byte)(0x03);

			byte[] bytecmdData = MCPS_DATA_REQUEST_Tail(aIEEEAddress);

			int nAnz = bytecmdHead.Length + aCmdID.Length + bytecmdData.Length;
			byte[] bytecmd = new byte[nAnz];

			for (int i=0; i<bytecmdHead.Length; i++)
			{
				bytecmd[i] = bytecmdHead[i];
			}

			for (int i=0; i<aCmdID.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length] = aCmdID[i];
			}

			for (int i=0; i<bytecmdData.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length+aCmdID.Length] = bytecmdData[i];
			}

			bytecmd[0] = (byte)(bytecmdHead.Length + aCmdID.Length + bytecmdData.Length - 1);

			mDivers[nIndex].TxSequenceNumber += 1;

			return bytecmd;		
		}

		/// <summary>
		/// Returns null when the diver is not in mDivers. The payload is the diver's address
		/// followed by its stored configuration fields in a fixed order.
		/// </summary>
		public byte[] WriteCFG(byte[] aIEEEAddress)
		{
			int nIndex = mDivers.GetIndex(aIEEEAddress);

			if (nIndex < 0)
				return null;

			// This size must count every field written below; adding a field means changing both
			// places, or the copy overruns the buffer or leaves trailing zeros.
			int nAnz = aIEEEAddress.Length + mDivers[nIndex].CoordOUI.Length + 1 + 1 + 1 + 1 + 1 + 1 + 1 + mDivers[nIndex].Defaultkey.Length + mDivers[nIndex].BackUpKey.Length + 1 + mDivers[nIndex].LongSleepDuration.Length + mDivers[nIndex].BeginOfDay.Length + mDivers[nIndex].EndOfDay.Length + mDivers[nIndex].Minutes.Length + 1;			
			byte[] bytecmdData = new byte[nAnz];
			
			int n = 0;

			Util.ArrayCopy(aIEEEAddress, 0, ref bytecmdData, n, aIEEEAddress.Length);				
			n += aIEEEAddress.Length;

			Util.ArrayCopy(mDivers[nIndex].CoordOUI, 0, ref bytecmdData, n, mDivers[nIndex].CoordOUI.Length);
			n += mDivers[nIndex].CoordOUI.Length;

			bytecmdData[n++] = mDivers[nIndex].SleepDuration;

			bytecmdData[n++] = mDivers[nIndex].ScanDuration;

			bytecmdData[n++] = mDivers[nIndex].AssociationChannel;

			bytecmdData[n++] = mDivers[nIndex].KeepAliveTimeout;

			bytecmdData[n++] = mDivers[nIndex].RetrySleepDuration;

			bytecmdData[n++] = mDivers[nIndex].SyncRetrys;

			bytecmdData[n++] = mDivers[nIndex].UseEncryption;

			Util.ArrayCopy(mDivers[nIndex].Defaultkey, 0, ref bytecmdData, n, mDivers[nIndex].Defaultkey.Length);
			n += mDivers[nIndex].Defaultkey.Length;

			Util.ArrayCopy(mDivers[nIndex].BackUpKey, 0, ref bytecmdData, n, mDivers[nIndex].BackUpKey.Length);
			n += mDivers[nIndex].BackUpKey.Length;

			bytecmdData[n++] = mDivers[nIndex].TimeSynchInterval;

			Util.ArrayCopy(mDivers[nIndex].LongSleepDuration, 0, ref bytecmdData, n, mDivers[nIndex].LongSleepDuration.Length);
			n += mDivers[nIndex].LongSleepDuration.Length;

			Util.ArrayCopy(mDivers[nIndex].BeginOfDay, 0, ref bytecmdData, n, mDivers[nIndex].BeginOfDay.Length);
			n += mDivers[nIndex].BeginOfDay.Length;

			Util.ArrayCopy(mDivers[nIndex].EndOfDay, 0, ref bytecmdData, n, mDivers[nIndex].EndOfDay.Length);
			n += mDivers[nIndex].EndOfDay.Length;

			Util.ArrayCopy(mDivers[nIndex].Minutes, 0, ref bytecmdData, n, mDivers[nIndex].Minutes.Length);
			n += mDivers[nIndex].Minutes.Length;

			bytecmdData[n++] = mDivers[nIndex].Seconds;

			//Plus Header
			byte[] bytecmdHead = new byte[4 + bytecmdData.Length];
			
			n = 0;
			// The block header [length-1, sequence, 0x11, 0x04] goes in front of the payload; as
			// in the other blocks, the leading count excludes itself.
			bytecmdHead[n++] = (byte)(bytecmdHead.Length - 1);
			bytecmdHead[n++] = mDivers[nIndex].TxSequenceNumber;

			bytecmdHead[n++] = (byte)(0x11);
			bytecmdHead[n++] = (byte)(0x04);

			for (int i=0; i<nAnz; i++)
			{
				bytecmdHead[n+i] = bytecmdData[i];
			}

			// Head and tail are built after the payload; the tail call registers a new handle for
			// this diver.
			byte[] bytecmdMacHead = MCPS_DATA_REQUEST_Head(aIEEEAddress);

			byte[] bytecmdTail = MCPS_DATA_REQUEST_Tail(aIEEEAddress);
			
			nAnz = (bytecmdMacHead.Length + bytecmdHead.Length + bytecmdTail.Length);

			byte[] bytecmd = new byte[nAnz];

			n = 0;
			for (; n<bytecmdMacHead.Length; n++)
			{
				bytecmd[n] = bytecmdMacHead[n];
			}

			n = 0;
			for (; n<bytecmdHead.Length; n++)
			{
				bytecmd[n+bytecmdMacHead.Length] = bytecmdHead[n];
			}

			n = 0;
			for (; n<bytecmdTail.Length; n++)
			{
				bytecmd[n+bytecmdMacHead.Length+bytecmdHead.Length] = bytecmdTail[n];
			}

			// Total frame is the 24-byte head plus the block plus the 2-byte tail, with first byte
			// equal to the total minus one.
			bytecmd[0] = (byte)(bytecmdMacHead.Length + bytecmdHead.Length + bytecmdTail.Length - 1);
			
			mDivers[nIndex].TxSequenceNumber += 1;

			return bytecmd;
		}

		/// <summary>
		/// Builds the 24-byte address part shared by data frames. It holds a placeholder at index 0
		/// that callers overwrite with the frame length, then 0x40, 0x03, PAN id, the dongle's own
		/// address, 0x03, PAN id again, and the diver's address.
		/// </summary>
		private byte[] MCPS_DATA_REQUEST_Head(byte[] aDiverIEEEAddress)
		{
			int nAnz = 0;
			if (nUsedAddressMode == ((byte)(0x03)))
			{
				nAnz = 24;
			}

			byte[] bytecmd = new byte[nAnz];

			int n=0;
			//Encode	

			n++;  // Die Länge kommt am Schluss

			bytecmd[n++] = (byte)(0x40);
			bytecmd[n++] = (byte)(0x03);

			Util.ArrayCopy(aPANId, 0, ref bytecmd, n, 2);
			n += 2;
			Util.ArrayCopy(aIEEEAddress, 0, ref bytecmd, n, 8);
			n += 8;
			bytecmd[n++] = (byte)(0x03);

			Util.ArrayCopy(aPANId, 0, ref bytecmd, n, 2);
			n += 2;
			Util.ArrayCopy(aDiverIEEEAddress, 0, ref bytecmd, n, 8);
			n += 8;

			return bytecmd;
		}

		/// <summary>
		/// Returns [handle, nTXOptions]. Each call advances the shared counter by two under
		/// locknmsduHandle, for example from 4 to 6, and 254 wraps through 255 to 0.
		/// </summary>
		private byte[] MCPS_DATA_REQUEST_Tail(byte[] aIEEEAddress)
		{			
			byte[] bytecmd = new byte[2];
					
			//nMsduHandle eine eigene Nummer zuordnen

			lock (locknmsduHandle)
			{

				this.nmsduHandle++;

				//Welchen MsduHandle kann man verwenden?
				bytecmd[0] = this.nmsduHandle = (byte)(this.nmsduHandle + 1);
			}
			bytecmd[1] = nTXOptions;

			// For a known diver, the handle is mapped to that diver's address string. A handle
			// already in the dictionary keeps its earlier entry, and an unknown address adds
			// nothing.
			Diver dDiver = m_Divers.GetDiver(aIEEEAddress);

			if (dDiver != null)
			{
				lock(lockDictionary) 
				{
					if (!mSerialConn.MsduDictionay.ContainsKey(bytecmd[0]))
					{
						mSerialConn.MsduDictionay.Add(bytecmd[0], dDiver.sIEEEAddress);
					}
				}
			}
			//durch den Dongle wird unter diesre Milmmer gespeichert, welche Msdu-Nr auf welchen Diver geht.
			//in der Serialconnection kann ich bei der Confirm-Message Confirm den Diver ausfindig machen

			return bytecmd;
		}

		/// <summary>
		/// Wraps a caller payload for the selected diver. If several divers are selected, the one
		/// with the highest index is used; if none is, the method returns null.
		/// </summary>
		public byte[] MCPS_DATA_REQUEST(byte[] bytecmd)
		{			
			int nIndex = -1;
			
			for (int i=0; i<mDivers.Length; i++)
			{
				if (mDivers[i].Selected)
				{
					nIndex = i;
				}
			}

			if (nIndex < 0)
				return null;
			
			byte[] aCmdHead = MCPS_DATA_REQUEST_Head(mDivers[nIndex].IEEEAddress);

			byte[] bytecmdData = MCPS_DATA_REQUEST_Tail(mDivers[nIndex].IEEEAddress);
					
			// The block is the payload plus four bytes: a count (payload length + 3), the
			// post-incremented sequence number, 17 (0x11) and 0. A 5-byte payload gives a 9-byte
			// block and a 35-byte frame with first byte 34.
			int nAnz = bytecmd.Length + 3 + 1;
			byte[] aCmdReq = new byte[nAnz];

			int k=0;
			aCmdReq[k++] = (byte)(bytecmd.Length + 3);
			aCmdReq[k++] = mDivers[nIndex].TxSequenceNumber++;
			
			//CMD-ID bleibt aktiv
			aCmdReq[k++] = (byte)(17);
			aCmdReq[k++] = (byte)(0);

			Util.ArrayCopy(bytecmd, 0, ref aCmdReq, k, bytecmd.Length);
			k += bytecmd.Length;

			byte[] bytecmd2 = new byte[aCmdHead.Length + aCmdReq.Length + bytecmdData.Length];

			for (int i=0; i<aCmdHead.Length; i++)
			{
				bytecmd2[i] = aCmdHead[i];
			}

			for (int i=0; i<aCmdReq.Length; i++)
			{
				bytecmd2[i + aCmdHead.Length] = aCmdReq[i];
			}

			for (int i=0; i<bytecmdData.Length; i++)
			{
				bytecmd2[i + aCmdHead.Length + aCmdReq.Length] = bytecmdData[i];
			}
						
			bytecmd2[0] = (byte)(aCmdHead.Length + aCmdReq.Length + bytecmdData.Length - 1);

			return bytecmd2;
		}

		/// <summary>
		/// Three-byte frames with a fixed count byte of 2; MLME_PURGE_REQUEST takes an msdu handle
		/// of the kind placed in a frame tail.
		/// </summary>
		public byte[] MLME_RESET_REQUEST(byte SetDefaultPIB)
		{
			byte[] bytecmd = new byte[3];

			bytecmd[0] = (byte)(2);
			bytecmd[1] = (byte)(0x54);
			bytecmd[2] = SetDefaultPIB;

			return bytecmd;
		}

		public byte[] MLME_PURGE_REQUEST(byte msduHandle)
		{
			byte[] bytecmd = new byte[3];

			bytecmd[0] = (byte)(2);
			bytecmd[1] = (byte)(0x43);
			bytecmd[2] = msduHandle;

			return bytecmd;
		}		

		/// <summary>
		/// Twelve bytes: count 11, 0x49, the diver's 8-byte address, 0x01, 0x00. DisassociateDivers
		/// sends one per diver.
		/// </summary>
		public byte[] MLME_DISASSOCIATE_REQUEST(byte[] aDiverIEEEAddress)
		{
			byte[] bytecmd = new byte[12];
			int i=1;
			bytecmd[i++] = (byte)(0x49);
			Util.ArrayCopy(aDiverIEEEAddress, 0, ref bytecmd, i, 8);
			i += 8;
			bytecmd[i++] = (byte)(0x01);
			bytecmd[i++] = (byte)(0x00);

			bytecmd[0] = (byte)11;

			return bytecmd;
		}

		/// <summary>
		/// Like PingAlive, with the block [4, sequence, 0x11, 0x07, 0]; the fifth byte stays zero
		/// and is covered by the count 4. The sequence counter advances afterwards.
		/// </summary>
		public byte[] GetFWrelease(byte[] aIEEEAddress)
		{			
			int nIndex = mDivers.GetIndex(aIEEEAddress);

			byte[] bytecmdHead = MCPS_DATA_REQUEST_Head(aIEEEAddress);
			
			byte[] aCmdID = new byte[5];

			aCmdID[0] = (byte)(0x04);
			aCmdID[1] = mDivers[nIndex].TxSequenceNumber;
			aCmdID[2] = (byte)(0x11);
			aCmdID[3] = (byte)(0x07);						

			byte[] bytecmdData = MCPS_DATA_REQUEST_Tail(aIEEEAddress);

			int nAnz = bytecmdHead.Length + aCmdID.Length + bytecmdData.Length;
			byte[] bytecmd = new byte[nAnz];

			for (int i=0; i<bytecmdHead.Length; i++)
			{
				bytecmd[i] = bytecmdHead[i];
			}

			for (int i=0; i<aCmdID.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length] = aCmdID[i];
			}

			for (int i=0; i<bytecmdData.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length+aCmdID.Length] = bytecmdData[i];
			}

			bytecmd[0] = (byte)(bytecmdHead.Length + aCmdID.Length + bytecmdData.Length - 1);

			mDivers[nIndex].TxSequenceNumber += 1;

			return bytecmd;
		}

		/// <summary>
		/// Same as GetFWrelease, with command byte 0x09.
		/// </summary>
		public byte[] GetErrorFlag(byte[] aIEEEAddress)
		{
			int nIndex = mDivers.GetIndex(aIEEEAddress);

			byte[] bytecmdHead = MCPS_DATA_REQUEST_Head(aIEEEAddress);
			
			byte[] aCmdID = new byte[5];

			aCmdID[0] = (byte)(0x04);
			aCmdID[1] = mDivers[nIndex].TxSequenceNumber;
			aCmdID[2] = (byte)(0x11);
			aCmdID[3] = (byte)(0x09);						

			byte[] bytecmdData = MCPS_DATA_REQUEST_Tail(aIEEEAddress);

			int nAnz = bytecmdHead.Length + aCmdID.Length + bytecmdData.Length;
			byte[] bytecmd = new byte[nAnz];

			for (int i=0; i<bytecmdHead.Length; i++)
			{
				bytecmd[i] = bytecmdHead[i];																
			}

			for (int i=0; i<aCmdID.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length] = aCmdID[i];
			}

			for (int i=0; i<bytecmdData.Length; i++)
			{
				bytecmd[i+bytecmdHead.Length+aCmdID.Length] = bytecmdData[i];
			}

			bytecmd[0] = (byte)(bytecmdHead.Length + aCmdID.Length + bytecmdData.Length - 1);

			mDivers[nIndex].TxSequenceNumber += 1;

			return bytecmd;
		}

		/// <summary>
		/// M_ControlProcess TEL = 0281 
		/// </summary>
		public void StartKeepAlive()
		{
			// Needs InitTimeoutKeepAlive and m_SerialConn set first. Arms both the keep-alive
			// timer and the serial connection's return-diver timer; a second call while started
			// changes nothing.
			if (!this.bKeepAliveIsStarted)
			{
				timeoutKeepAlive.Change(TIMEOUTINITKEEPALIVE ,TIMERINTERVALKEEPALIVE);							
			    mSerialConn.TimerReturnDiverInfo.Change(TIMEOUTINITRETURNDIVER , TIMERINTERVALRETURNDIVER);

				bKeepAliveIsStarted = true;
			}										
		}

		/// <summary>
		/// Arms only the keep-alive timer, with the given first delay in milliseconds; the
		/// return-diver timer keeps whatever state it has.
		/// </summary>
		public void StartKeepAlive(int iDuetime)
		{
			if (!this.bKeepAliveIsStarted)
			{
				timeoutKeepAlive.Change(iDuetime, TIMERINTERVALKEEPALIVE);

				bKeepAliveIsStarted = true;
			}
		}

		/// <summary>
		/// M_ControlProcess TEL = 0282 
		/// </summary>
		public void StopKeepAlive()
		{
			if (this.bKeepAliveIsStarted)
			{
                // Polls every 20 ms until DisassociateDivers finishes, which blocks the caller for
                // up to about one second per diver.
                while (this.bIsDisassociateRunning == true)
                {                    
                    System.Threading.Thread.Sleep(20);
                }

				// Both timers are disabled, not disposed, so StartKeepAlive can arm them again.
				timeoutKeepAlive.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);				
				mSerialConn.TimerReturnDiverInfo.Change(-1,-1);

                this.bKeepAliveIsStarted = false;								
			}													
		}

		/// <summary>
		/// Timer callback on a thread-pool thread. A sweep can outlast the 5 s period, and
		/// lockKeepAlive makes overlapping callbacks run one after another.
		/// </summary>
		private void KeepAliveTimely(Object state)
		{
		    byte[] aPing, aLocationCode;
		    
            m_isReadyForKeepingAlive = true;
	
            // With the port closed no frames are sent: link quality is cleared for divers that are
            // not downloading, and the sweep ends.
            if (!mSerialConn.PortStatus)
			{
				for (int i=0; i < mDivers.Length; i++)
				{
					if (!mDivers[i].Downloading)
					{
						mDivers[i].LQI = 0;
					}
				}						

				return;
            }

		    // Waits in 50 ms steps for the serial connection's current exchange to finish before
		    // taking the lock.
		    while (mSerialConn.IsSendAndReceive == true)
		    {
		        System.Threading.Thread.Sleep(50);
            }
			
			lock(lockKeepAlive)
			{				
				for (int i=0; i < mDivers.Length; i++)
				{
					// Each diver's LQI is reset at the start of its turn, including divers that
					// get no frame.
					mDivers[i].LQI = 0;
					
					if (mDivers[i].CommStatus && !mSerialConn.IsStartedDownloadFromMultiDivers)				
					{						
						// A diver without a location code gets the configured location command
						// instead of a ping, but only while no exchange is running and a non-empty
						// command string is set; otherwise it is pinged. Nothing is sent to any
						// diver while a multi-diver download runs.
						if ( (! mDivers[i].HasLocationCode) && (! mSerialConn.IsSendAndReceive) && (sLocationCommand != null) && (! sLocationCommand.Equals(string.Empty)))
						{
							aLocationCode = GetLocationCode(mDivers[i].IEEEAddress, aLocationCommand);
                            if (aLocationCode != null)
                            {
                                mSerialConn.SendCommand(aLocationCode);                                    
                            }
							
							System.Threading.Thread.Sleep(50);
						}
						else
						{
							aPing = PingAlive(mDivers[i].IEEEAddress);				
                            if (aPing != null)
                            {					
							    mSerialConn.SendCommand(aPing);
                            }

							System.Threading.Thread.Sleep(50);
						}						
					}						
				}
			}
            m_isReadyForKeepingAlive = false;
		}

		/// <summary>
		/// Sends a disassociate frame to each diver in turn and waits up to TIMEOUTDISASSOCIATE ms
		/// per diver, less when EventDisassociate is set. With 3 divers and no signals this takes
		/// about 3 s.
		/// </summary>
		public void DisassociateDivers()
		{
            bIsDisassociateRunning = true;

			for (int iIndexDiver = 0; iIndexDiver < mDivers.Length; iIndexDiver++)
			{						
				mSerialConn.SendCommand(this.MLME_DISASSOCIATE_REQUEST(mDivers[iIndexDiver].IEEEAddress));			    
				autoEventDisassociate.WaitOne(TIMEOUTDISASSOCIATE, false);
			}
			
			bIsDisassociateRunning = false;
        }

		/// <summary>
		/// Copies the converted key over the start of the 22-byte security material. A shorter key
		/// leaves the later bytes unchanged, and a longer one throws IndexOutOfRangeException after
		/// a partial copy.
		/// </summary>
		public void SetDefaultSecurityMaterial(string Key)
		{
			byte[] aKey = Util.ConvertStringKeyToByteArray(Key);

			for (int i=0; i<aKey.Length; i++)
			{
				nDefaultSecurityMaterial[i] = aKey[i];
			}
		}


		/// <summary>
		/// True if any diver is Selected; false for an empty list.
		/// </summary>
		public bool CheckIfExistDiverConnected()
		{
			bool bDiverConnected = false;

			for (int i=0, k=mDivers.Length;  i<k; i++)
			{
				if (mDivers[i].Selected)
				{
					bDiverConnected = true;
				}
			}

			return bDiverConnected;
		}


		/****************************************
		//Eigenschaften dieser Klasse
		****************************************/		 

		//Array with connected Divers
		public Divers m_Divers
		{
			// Returns the live collection, which MCPS_DATA_REQUEST_Tail also uses for its diver
			// lookups.
			get 
			{
				return mDivers;
			}
		}

		/// <summary>
		/// Must be set before frame tails for known divers, StartKeepAlive, StopKeepAlive, a
		/// keep-alive sweep or DisassociateDivers run, because all of them use the serial
		/// connection.
		/// </summary>
		public SerialConnection m_SerialConn
		{
			set
			{
				this.mSerialConn = value;
			}
		}

		public System.Threading.Timer TimerKeepAlive
		{
			get
			{
				return this.timeoutKeepAlive;
			}
		}

		/// <summary>
		/// Setting this event ends DisassociateDivers' wait for the current diver early.
		/// </summary>
		public System.Threading.AutoResetEvent EventDisassociate
		{
			get
			{
				return this.autoEventDisassociate;
			}
		}

		public byte CurrentChannel
		{
			get
			{
				return nCurrentChannel;
			}
		}

		/// <summary>
		/// Returns the internal array, so changes made by a caller go into later step-1 frames.
		/// </summary>
		public byte[] ShortAddress
		{
			get
			{
				return nshortAddress;
			}
		}

		public byte PermitAssociation
		{
			get
			{
				return nPermitAssociation;
			}
		}

		public byte RxWhileOnIdle
		{
			get
			{
				return nRxOnWhileIdle;
			}
		}

		public byte DefaultSecurity
		{
			get
			{
				return nDefaultSecurity;
			}
		}

		public byte DefaultSecurityMaterialLength
		{
			get
			{
				return nDefaultSecurityMaterialLength;
			}
		}

		public byte[] DefaultSecurityMaterial
		{
			get
			{
				// Returns the internal array itself, the same one sent in step 6 of
				// StartExploration.
				return nDefaultSecurityMaterial;
			}
		}

		public byte DefaultSecuritySuite
		{
			get
			{
				return nDefaultSecuritySuite;
			}
		}

		public byte SecurityMode
		{
			get
			{
				return nSecurityMode;
			}
		}

		public byte[] TransactionPersistenceTime
		{
			get
			{
				return nTransactionPersistenceTime;
			}
		}

		public byte[] PANId
		{
			// The setter replaces the array reference; the next DongleStart then fills that array
			// in place with new random bytes.
			set
			{
				aPANId = value;		//Wird mit zufallswerten initialisiert
			}
			get
			{
				return aPANId;
			}
		}	

		public byte[] IEEEAddress
		{
			// The setter swaps the array reference, unlike SetDongleIEEEAddress, which copies into
			// the existing array.
			set
			{
				aIEEEAddress = value;		//Wird mit Zufallswerten initialisiert
			}
			get
			{
				return aIEEEAddress;
			}
		}

		/// <summary>
		/// Gibt den Array mit dem Location.Befehl zurück
		/// </summary>
		public byte[] LocationCommand
		{
			get
			{
				return aLocationCommand;
			}
		}

		/// <summary>
		/// Legt den string des Location-Code-Befehls fest
		/// </summary>
		public string strLocationCommand
		{
			// A null or empty string is stored but leaves the previous byte array in place;
			// KeepAliveTimely checks the string before sending, so that array is not used then.
			set
			{
				sLocationCommand = value;	
				
				if (sLocationCommand != null && ! sLocationCommand.Equals(string.Empty))
				{
					aLocationCommand = Util.Asc(sLocationCommand);	
				}
			}

			get
			{
				return sLocationCommand;
			}
		}

		public bool IsDiverConnected
		{
			set 
			{ 
				bIsDiverConnected = value; 						
			}
			get
            {
                return bIsDiverConnected;				
            }
		}

		public bool IsDongleSetup
		{
			set
			{
				bIsDongleSetup = value; 
			}
			get
			{
				return bIsDongleSetup;
			}
		}

		public byte DataConfirmStatus
		{
			set
			{
				nDataConfirmStatus = value;
			}
			get
			{
				return nDataConfirmStatus;
			}
		}

		public bool IsDisassociateRunning
		{
			get
			{
				return bIsDisassociateRunning;
			}
		}

		public byte msduHandle
		{
			// The handle from the most recent frame tail.
			get
			{
				return nmsduHandle;
			}
		}


		public  object LockOfKeepAlive
		{
			get
			{
				return this.lockKeepAlive;
			}
		}

		/// <summary>
		/// Gets / Sets if within ASSOCIATE.response TXOption: 
		/// The Dongle sends the Transport Key with a different key in plain text.
		/// </summary>
		public bool UseBackupKey
		{
			set
			{
				bUseBackupKey = value;
			}
			get
			{
				return bUseBackupKey;
			}
		}

		public bool KeepAliveIsStarted
		{
			// Setting this only changes the flag while the timers keep their state; setting it to
			// false lets StartKeepAlive arm them again.
			set
			{
				this.bKeepAliveIsStarted = value;
			}
			get
			{
				return this.bKeepAliveIsStarted;
			}
		}

		public bool IsReadyForKeepingAlive
		{
			// KeepAliveTimely sets this to true when it starts and back to false at the end of a
			// sweep.
			set
			{
				m_isReadyForKeepingAlive = value;
			}
			get
			{
				return m_isReadyForKeepingAlive;
			}
		}


			
	}
}
