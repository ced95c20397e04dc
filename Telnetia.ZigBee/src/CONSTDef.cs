/*
 * Holds the constants the ZigBee code shares: MAC service primitive codes, MAC and PHY attribute
 * ids, MAC result codes, address lengths and modes, transmission option bits, slave-module command
 * header codes, frame-size limits and error-flag bits. The class has no state or methods, and
 * every member is a compile-time constant read as CONSTDef.Name. Diver sizes its address, key and
 * payload arrays from these values. Divers compares IEEE addresses over IEEEAddressLength bytes.
 * Several groups reuse the same byte values, so a byte is only meaningful once the caller knows
 * which group it belongs to.
 */
namespace Telnetia.ZigBee {
	internal class CONSTDef {
		//service primitive names

		//service primitives support IEEE and short addressing modes.
		//MCPS=Mac Common Part Sublayer
		//MLME=Mac Layer Management Entity
		//MCPS_DATA类型符号
		public const byte MAC_MCPS_DATA_REQUEST				= 0x40;
		/// <summary>
		/// MCPS codes run consecutively from 0x40, and the MLME codes that follow continue without
		/// gaps up to 0x62; each confirm is its request plus one, e.g. DATA_REQUEST 0x40 and
		/// DATA_CONFIRM 0x41.
		/// </summary>
		public const byte MAC_MCPS_DATA_CONFIRM				= 0x41;
		public const byte MAC_MCPS_DATA_INDICATION			= 0x42;
		public const byte MAC_MCPS_PURGE_REQUEST			= 0x43;
		public const byte MAC_MCPS_PURGE_CONFIRM			= 0x44;

		//service primitives only support IEEE addressing mode.

		//MLME_ASSOCIATED类型符号
		public const byte MAC_MLME_ASSOCIATE_REQUEST		= 0x45;
		public const byte MAC_MLME_ASSOCIATE_CONFIRM		= 0x46;
		public const byte MAC_MLME_ASSOCIATE_INDICATION		= 0x47;
		public const byte MAC_MLME_ASSOCIATE_RESPONSE		= 0x48;
		//MLME_DISSOCIATE类型符号
		public const byte MAC_MLME_DISASSOCIATE_REQUEST		= 0x49;
		public const byte MAC_MLME_DISASSOCIATE_CONFIRM		= 0x4A;
		public const byte MAC_MLME_DISASSOCIATE_INDICATION	= 0x4B;

		public const byte MAC_MLME_BEACON_NOTIFY_INDICATION	= 0x4C;

		//MLME_GET类型符号
		public const byte MAC_MLME_GET_REQUEST				= 0x4D;
		public const byte MAC_MLME_GET_CONFIRM				= 0x4E;
		//MLME_GTS类型符号
		public const byte MAC_MLME_GTS_REQUEST				= 0x4F;
		public const byte MAC_MLME_GTS_CONFIRM				= 0x50;
		public const byte MAC_MLME_GTS_INDICATION			= 0x51;
		//MLME_ORPHAN类型符号
		public const byte MAC_MLME_ORPHAN_INDICATION		= 0x52;
		public const byte MAC_MLME_ORPHAN_RESPONSE			= 0x53;
		//MLME_RESET类型符号
		public const byte MAC_MLME_RESET_REQUEST			= 0x54;
		public const byte MAC_MLME_RESET_CONFIRM			= 0x55;

		//MLME_RX_ENABLE类型符号
		public const byte MAC_MLME_RX_ENABLE_REQUEST		= 0x56;
		public const byte MAC_MLME_RX_ENABLE_CONFIRM		= 0x57;
		//MLME_SCAN类型符号
		public const byte MAC_MLME_SCAN_REQUEST				= 0x58;
		public const byte MAC_MLME_SCAN_CONFIRM				= 0x59;
		//MLME_COMM_STATUS类型符号
		public const byte MAC_MLME_COMM_STATUS_INDICATION	= 0x5A;

		//MLME_SET类型符号
		public const byte MAC_MLME_SET_REQUEST				= 0x5B;
		public const byte MAC_MLME_SET_CONFIRM				= 0x5C;

		//MLME_START类型符号
		public const byte MAC_MLME_START_REQUEST			= 0x5D;
		public const byte MAC_MLME_START_CONFIRM			= 0x5E;
		//MLME_SYNC类型符号
		public const byte MAC_MLME_SYNC_REQUEST				= 0x5F;
		public const byte MAC_MLME_SYNC_LOSS_INDICATION		= 0x60;
		//MLME_POLL类型符号
		public const byte MAC_MLME_POLL_REQUEST				= 0x61;
		public const byte MAC_MLME_POLL_CONFIRM				= 0x62;

		//service primitives to support MAC security.

		public const byte MAC_MLME_DISASSOCIATE_EX_REQUEST	= 0x6B;

		/// <summary>
		/// Codes 0x63 to 0x6A are not assigned here; the security codes resume at 0x6B, and each
		/// confirm is again its request plus one.
		/// </summary>
		public const byte MAC_MLME_GET_ACL_REQUEST			= 0x6C;
		public const byte MAC_MLME_GET_ACL_CONFIRM			= 0x6D;

		public const byte MAC_MLME_SET_ACL_REQUEST			= 0x6E;
		public const byte MAC_MLME_SET_ACL_CONFIRM			= 0x6F;

		/// <summary>
		/// 0xFF lies outside the 0x40 to 0x6F range used by every other primitive code above, so it
		/// cannot collide with them.
		/// </summary>
		public const byte MAC_MLME_PROTOCOL_ERROR_INDICATION= 0xFF;


		//PIB attributes as defined in 802.15.4 Table 79
		public const byte MAC_PIB_ID_BASE = 0x40;
		/// <summary>
		/// Attribute ids start at MAC_PIB_ID_BASE and reuse the primitive byte values:
		/// macAckWaitDuration and MAC_MCPS_DATA_REQUEST are both 0x40, and macIEEEAddress and
		/// MAC_MLME_SET_ACL_CONFIRM are both 0x6F. The caller must know from context which set a
		/// byte belongs to.
		/// </summary>
		public const byte macAckWaitDuration = 0x40;
		public const byte macAssociationPermit = 0x41;
		public const byte macAutoRequest = 0x42;
		public const byte macBattLifeExt = 0x43;
		public const byte macBattLifeExtPeriods = 0x44;
		public const byte macBeaconPayload = 0x45;
		public const byte macBeaconPayloadLength = 0x46;
		public const byte macBeaconOrder = 0x47;
		public const byte macBeaconTxTime = 0x48;
		public const byte macBSN = 0x49;
		public const byte macCoordExtendedAddress = 0x4A;
		public const byte macCoordShortAddress = 0x4B;
		public const byte macDSN = 0x4C;
		public const byte macGTSPermit = 0x4D;
		public const byte macMaxCSMABackoffs = 0x4E;
		public const byte macMinBE = 0x4F;
		public const byte macPANId = 0x50;
		public const byte macPromiscuousMode = 0x51;
		public const byte macRxOnWhenIdle = 0x52;
		public const byte macShortAddress = 0x53;
		public const byte macSuperframeOrder = 0x54;
		public const byte macTransactionPersistenceTime = 0x55;
		/// <summary>
		/// The ids jump from 0x55 to 0x6F here; values in between are not defined in this class.
		/// </summary>
		public const byte macIEEEAddress = 0x6F;
		public const byte macDefaultSecurity = 0x72;
		public const byte macDefaultSecurityMaterialLength = 0x73;
		public const byte macDefaultSecurityMaterial = 0x74;
		public const byte macDefaultSecuritySuite = 0x75;
		public const byte macSecurityMode = 0x76;

		//additional MAC symbols -- not defined in 802.15.4 spec
		public const byte phyCurrentChannel = 0x00;
		/// <summary>
		/// These PHY ids start at 0x00 and overlap the result codes below; phyCurrentChannel and
		/// MAC_SUCCESS are both 0x00.
		/// </summary>
		public const byte phyChannelsSupported = 0x01;
		public const byte phyTransmitPower = 0x02;
		public const byte phyCCAMode = 0x03;
		//result values
		public const byte MAC_SUCCESS = 0x00;
		/// <summary>
		/// Failures fill the consecutive block 0xE0 to 0xF4 and 0x00 alone means success, so a
		/// status can be tested against MAC_SUCCESS without listing every failure.
		/// </summary>
		public const byte BEACON_LOST = 0xE0;
		public const byte CHANNEL_ACCESS_FAILURE = 0xE1;
		public const byte DENIED = 0xE2;
		public const byte DISABLE_TRX_FAILURE = 0xE3;
		public const byte FAILED_SECURITY_CHECK = 0xE4;
		public const byte FRAME_TOO_LONG = 0xE5;
		public const byte INVALID_GTS = 0xE6;
		public const byte INVALID_HANDLE = 0xE7;
		public const byte INVALID_PARAMETER = 0xE8;
		public const byte NO_ACK = 0xE9;
		public const byte NO_BEACON = 0xEA;
		public const byte MAC_NO_DATA = 0xEB;
		public const byte NO_SHORT_ADDRESS = 0xEC;
		public const byte OUT_OF_CAP = 0xED;
		public const byte PAN_ID_CONFLICT = 0xEE;
		public const byte REALIGNMENT = 0xEF;
		public const byte TRANSACTION_EXPIRED = 0xF0;
		public const byte TRANSACTION_OVERFLOW = 0xF1;
		public const byte TX_ACTIVE = 0xF2;
		public const byte UNAVAILABLE_KEY = 0xF3;
		public const byte UNSUPPORTED_ATTRIBUTE = 0xF4;






		/// <summary>
		/// Same value as MAC_SUCCESS, so either constant matches a zero status byte.
		/// </summary>
		public const byte SUCCESS	= 0x00;

		public const ushort		MAX_Diver_NUMBER		= 8;

		//Z-Stack compliant values

		public const int IEEEAddressLength	= 8;
		public const int ShortAddressLength	= 2;
		public const byte IEEEAddressMode	= 3; // ADDR_64BIT
		public const byte ShortAddressMode	= 2; // ADDR_16BIT

		//zigbee specific parameters used in request primitives
		public const byte ACKNOWLEDGED_TRANSMISSION			= 0x01;
		/// <summary>
		/// The options are distinct single bits and combine with bitwise OR; an acknowledged,
		/// security-enabled send carries 0x01 | 0x08 = 0x09.
		/// </summary>
		public const byte GTS_TRANSMISSION					= 0x02;
		public const byte INDIRECT_TRANSMISSION				= 0x04;
		public const byte SECURITY_ENABLED_TRANSMISSION		= 0x08;

		// 从机模块的命令头取值
		public const byte VE_CMD_DATA_REQ		= 0x00;
		/// <summary>
		/// Requests use 0x00 to 0x09, and each response defined here is its request plus 0x10, e.g.
		/// VE_CMD_RESET_REQ 0x02 with VE_CMD_RESET_RSP 0x12, or GET_ERRORFLAGS 0x09 with 0x19.
		/// </summary>
		public const byte VE_CMD_ACK			= 0x01;
		public const byte VE_CMD_RESET_REQ		= 0x02;
		public const byte VE_CMD_GET_CFG_REQ	= 0x03;
		public const byte VE_CMD_SET_CFG_REQ	= 0x04;

		public const byte VE_CMD_PING_REQ		= 0x05;
		public const byte VE_CMD_KEEPALIVE		= 0x06;
		public const byte VE_CMD_GET_FWRELEASE_REQ	= 0x07;
		public const byte VE_CMD_ECHO_REQ		= 0x08;

		public const byte VE_CMD_GET_ERRORFLAGS_REQ	= 0x09;

		public const byte VE_CMD_DATA_RSP		= 0x10;

		public const byte VE_CMD_RESET_RSP		= 0x12;
		public const byte VE_CMD_GET_CFG_RSP	= 0x13;
		public const byte VE_CMD_SET_CFG_RSP	= 0x14;

		public const byte VE_CMD_PING_RSP		= 0x15;

		public const byte VE_CMD_GET_FWRELEASE_RSP	= 0x17;

		public const byte VE_CMD_GET_ERRORFLAGS_RSP	= 0x19;
		/// <summary>
		/// 0x80 is the top bit, which is clear in every other command code of this group.
		/// </summary>
		public const byte VE_CMD_ACK_REQUEST	= 0x80;

		public const ulong VE_OUI					= 0x0102030000000000;
		public const ulong VE_SERIAL				= 1;
		public const byte VE_DEFAULT_ASSOCIATION_CHANNEL	= 0x15;
		/// <summary>
		/// These request/confirm pairs also differ by one, in the blocks 0x20 to 0x25 and 0x30 to
		/// 0x31, apart from the command codes above.
		/// </summary>
		public const byte USER_DEFINED_REQUEST		=0x30;
		public const byte USER_DEFINED_CONFIRM		=0x31;
		public const byte CONNECT_REQUEST			=0x20;
		public const byte CONNECT_CONFIRM			=0x21;
		public const byte DISCONNECT_REQUEST		=0x22;
		public const byte DISCONNECT_CONFIRM		=0x23;
		public const byte RESET_REQUEST				=0x24;
		public const byte RESET_CONFIRM				=0x25;
		/// <summary>
		/// These three equal the ASCII control characters SOH, STX and ETX.
		/// </summary>
		public const byte VE_SOH					=0x01;
		public const byte VE_STX					=0x02;
		public const byte VE_ETX					=0x03;
		public const byte aMaxPHYPacketSize			=127;
		public const byte aMaxFrameOverhead			=25;
		public const byte VE_MAX_NUM_FRAGMENTS_PER_FRAME=7;
		public const byte VE_FRAGMENT_OVERHEAD			=2;
		public const byte VE_SECURITY_OVERHEAD			=5;
		public const byte SIZEOF_KEY					= 16;       
		/// <summary>
		/// The PHY packet limit minus frame, fragment and security overhead gives 127 - 25 - 2 - 5
		/// = 95 data bytes per fragment, computed at compile time. With up to 7 fragments, a frame
		/// carries at most 95 * 7 = 665 bytes.
		/// </summary>
		public const byte VE_MAX_DATABYTES_PER_FRAGMENT	= (aMaxPHYPacketSize-   
			aMaxFrameOverhead-   
			VE_FRAGMENT_OVERHEAD-   
			VE_SECURITY_OVERHEAD); 

		/// <summary>
		/// Each flag is one distinct bit, and together they fill all 16 bits of a ushort. Flags
		/// combine with OR and are tested with AND, e.g. watchdog reset plus synch loss gives
		/// 0x0001 | 0x0080 = 0x0081.
		/// </summary>
		public const ushort VE_ERRORFLAG_WDT_RESET					= 0x0001;
		public const ushort VE_ERRORFLAG_XOSC_FAILURE				= 0x0002;
		public const ushort VE_ERRORFLAG_INVALID_SLEEP_STATE		= 0x0004;
		public const ushort VE_ERRORFLAG_INVALID_MAIN_STATE			= 0x0008;
		public const ushort VE_ERRORFLAG_INVALID_RSSI_VALUE			= 0x0010;
		public const ushort VE_ERRORFLAG_DATA_CONFIRM_FAILED		= 0x0020;
		public const ushort VE_ERRORFLAG_RESERVED0					= 0x0040;
		public const ushort VE_ERRORFLAG_SYNCH_LOSS					= 0x0080;
		public const ushort VE_ERRORFLAG_RXENGINE_FIFO_RESET		= 0x0100;
		public const ushort VE_ERRORFLAG_RXENGINE_FIFOP_I_DISABLED	= 0x0200;
		public const ushort VE_ERRORFLAG_RXENGINE_FIFOP_IFG_RESET	= 0x0400;
		public const ushort VE_ERRORFLAG_DISASSOCIATION_TIMEOUT		= 0x0800;
		public const ushort VE_ERRORFLAG_MAINLOOP_TIMEOUT			= 0x1000;
		public const ushort VE_ERRORFLAG_RESERVED3					= 0x2000;
		public const ushort VE_ERRORFLAG_RESERVED4					= 0x4000;
		public const ushort VE_ERRORFLAG_RESERVED5					= 0x8000;
	}
}
