/*
 * Holds the state of one device: its 8-byte IEEE and 2-byte short address, sequence numbers,
 * fragment position, link quality, connection and range flags, and sleep, scan, channel,
 * keep-alive and encryption settings. The array fields have fixed sizes taken from CONSTDef, and
 * the Set methods copy bytes into them rather than keeping the caller's array. Array properties
 * return the internal arrays themselves, so writing through them changes this device. Divers
 * creates each instance, sets its short and IEEE addresses, and finds it later by either form of
 * the IEEE address.
 */
namespace Telnetia.ZigBee {
	/// <summary>
	/// 终端设备类
	/// </summary>
	internal class Diver{
		//属性
		private byte[] aIEEEAddress = new byte[8];
		private byte[] aShortAddress = new byte[2];
		private string strIEEEAddress = string.Empty;
		private string strLocationCode = string.Empty;
		private byte nTxSequenceNumber = 0x00;
		private byte nRxSequenceNumber = 0xFF;
		private byte nLastFragment = 0x00;
		private byte nFragmentExpected = 0x00;
		/// <summary>
		/// Sized 95 * 7 - 1 = 664 bytes from CONSTDef, so any write at index 664 or beyond throws
		/// IndexOutOfRangeException.
		/// </summary>
		public byte[] DataPayLoad = new byte[CONSTDef.VE_MAX_DATABYTES_PER_FRAGMENT*CONSTDef.VE_MAX_NUM_FRAGMENTS_PER_FRAME -1];
		private int nFragmentDataOffset = 0x00;
		private byte nLQI = 0x00;
		/// <summary>
		/// Starts true, so each new device counts as selected until Divers.SelectDiver or
		/// ClearAllSelectedDiver changes it.
		/// </summary>
		private bool bSelected = true;
		private bool bCommStatus = false;
		private bool bHasLocationCode = false;
		private bool bConnectWaitCommStatus = false;
		private int nNoSignalTimes = 0;
		//当前从机模块是否超出主机通信范围
		private bool bOutOfRange = false;
		//从机模块是否正在下载数据
		private volatile bool bDownloading = false;
		//标明已经收到的DataConfirm包数      
		private int ndataConfirm = 0;
		//标明每次睡眠的时间，单位是秒
		private byte nSleepDuration = 0x00;
		//标明每次扫描的时间，单位是秒
		private byte nScanDuration = 0x00;
		//标明工作频道号，用于设置主机模块的工作频道。
		private byte nAssociationChannel = 0x00;
		//标明保活状态存在的时间
		private byte nKeepAliveTimeout = 0x00;
		//表示从机了匹配的时间多少，单位为秒。
		private byte nRetrySleepDuration = 0x00;
		//表示在多少次保活多少次失败后
		//认为同步网络失败，从机从新开始扫描
		//寻找主机进行匹配
		private byte nSyncRetrys = 0x00;
		//表示是否使用简单加密，0x01为使用加密，0x00为不使用加密
		private byte nUseEncryption = 0x00;
		//表示网络中的密钥，用于对空中传输数据的简单加密处理。
		private byte[] aDefaultkey = new  byte[CONSTDef.SIZEOF_KEY];		
		//表示后备密钥
		private byte[] aBackUpKey = new  byte[CONSTDef.SIZEOF_KEY];
		//标明主机的EUI64
		private byte[] aCoordOUI = new byte[8];		
		private byte nTimeSynchInterval = 0x00;	
		private byte nSeconds = 0x00;
		//长时间休眠的时间间隔单位：min
		private byte[] aLongSleepDuration = new byte[2];
		//应用程序开始工作的时间,单位min
		private byte[] aBeginOfDay = new byte[2];
		//应用程序停止工作的时间,单位min
		private byte[] aEndOfDay = new byte[2];
		private byte[] aMinutes = new byte[2];
		/// <summary>
		/// Copies as many bytes as the input holds into the 2-byte field. A shorter input leaves
		/// the remaining bytes as they were, a longer one throws IndexOutOfRangeException after a
		/// partial copy, and null throws NullReferenceException. The other array setters below
		/// follow this rule for their own field sizes.
		/// </summary>
		public void SetArrayShortAddress(byte[] aShortAddr) {
			for(int i=0;i<aShortAddr.Length;i++) {
				aShortAddress[i] = aShortAddr[i];
			}
		}
		/// <summary>
		/// Also rebuilds sIEEEAddress from the same input, and Divers uses that string for
		/// duplicate checks and string lookups.
		/// </summary>
		public void SetArrayIEEEAdress(byte[] aIEEEAddr) {
			for(int i=0;i<aIEEEAddr.Length; i++) {
				aIEEEAddress[i] = aIEEEAddr[i];
			}	
			this.strIEEEAddress = ByteArrayToIEEEString(aIEEEAddr);		
		}
		public void SetDefaultKey(byte[] aKey) {
			for(int i=0;i<aKey.Length; i++) {
				this.aDefaultkey[i] = aKey[i];
			}
		}
		/// <summary>
		/// Parses the text with Util.ConvertStringKeyToByteArray, then copies the result; the
		/// parsed key must fit in SIZEOF_KEY (16) bytes.
		/// </summary>
		public void SetDefaultKey(string key) {
			byte[] aKey = Util.ConvertStringKeyToByteArray(key);
			this.SetDefaultKey(aKey);
		}
		public void SetBackUpKey(byte[] aKey) {
			for(int i=0;i<aKey.Length; i++) {
				this.aBackUpKey[i] = aKey[i];
			}
		}
		public void SetCoordOUI(byte[] aCoordinatorOUI) {
			for(int i=0;i<aCoordinatorOUI.Length; i++) {
				this.aCoordOUI[i] = aCoordinatorOUI[i];
			}	
		}
		public void SetLongSleepDuration(byte[] longSleepDuration) {
			for(int  i=0;i<longSleepDuration.Length ;i++) {
				this.aLongSleepDuration[i] = longSleepDuration[i];
			}
		}
		public void SetBeginOfDay(byte[] beginOfDay) {
			for(int  i=0;i<beginOfDay.Length;i++) {
				this.aBeginOfDay[i] = beginOfDay[i];
			}
		}
		public void SetEndOfDay(byte[] endOfDay) {
			for(int  i=0;i<endOfDay.Length;i++) {
				this.aEndOfDay[i] = endOfDay[i];
			}
		}
		public void SetMinutes(byte[] minutes) {
			for(int i=0;i<minutes.Length;i++) {
				this.aMinutes[i] = minutes[i];
			}
		}
		private void ConvertUInt16ToByteArray(ushort nShortAddress) {
			aShortAddress[1] = 0x00;
			aShortAddress[0] = (byte)nShortAddress;
		}
		/// <summary>
		/// 清空数据负载
		/// </summary>
		public void ClearDataPayLoad() {
			// Zeroes all 664 bytes in place; the array reference stays the same.
			for(int i=0; i<DataPayLoad.Length; i++) {
				this.DataPayLoad[i] = 0x00;
			}
		}
		/// <summary>
		/// Each byte is prepended, so the text runs from the array's last byte to its first, in
		/// upper-case two-digit hex with colons between. For example, {0x01, 0x02, 0x03} becomes
		/// "03:02:01", and an empty array gives an empty string.
		/// </summary>
		public static string ByteArrayToIEEEString(byte[] aIEEEAddr) {
			string str = string.Empty;
			for(int i=0;i<aIEEEAddr.Length;i++) {
				if(i==0)
					str = aIEEEAddr[i].ToString("X2") + str;
				else str = aIEEEAddr[i].ToString("X2") + ":" + str;
			}           
			return str;
		}
		//以下是属性声明
		public string sIEEEAddress {
			get { return strIEEEAddress; }
			// Setting the string leaves the IEEEAddress bytes untouched, so the two forms can
			// differ; Divers' string lookups read this value and its byte lookups read the array.
			set { strIEEEAddress = value; }
		}
		/// <summary>
		/// Returns the internal array, not a copy, so writing into it changes the address that
		/// Divers compares against.
		/// </summary>
		public byte[] IEEEAddress {
			get { return aIEEEAddress; }
		}
		public byte[] ShortAddress {
			get {return  aShortAddress;}
		}
		public string LocationCode {
			get { return strLocationCode; }
			set { strLocationCode = value; }
		}
		public byte TxSequenceNumber {
			get { return nTxSequenceNumber; }
			set { nTxSequenceNumber = value; }
		}
		public byte RxSequenceNumber {
			get { return nRxSequenceNumber; }
			set { nRxSequenceNumber = value; }
		}
		public byte LastFragment {
			get { return nLastFragment; }
			set { nLastFragment = value; }
		}
		public byte FragmentExpected {
			get { return nFragmentExpected; }
			set { nFragmentExpected = value; }
		}
		public bool Selected {
			get { return bSelected; }
			set { bSelected = value; }
		}
		public int FragmentDataOffset {
			get { return nFragmentDataOffset; }
			set { nFragmentDataOffset = value; }
		}
		public byte LQI {
			get { return nLQI; }
			set { nLQI = value; }
		}
		public bool CommStatus {
			get { return bCommStatus; }
			set { bCommStatus = value; }
		}
		public bool HasLocationCode {
			get { return bHasLocationCode; }
			set { bHasLocationCode = value; }
		}
		public bool ConnectWaitCommStatus {
			get { return bConnectWaitCommStatus;}
			set { bConnectWaitCommStatus = value;}
		}
		public bool OutOfRange {
			get { return bOutOfRange;}
			set { bOutOfRange = value;}
		}
		public int NoSignalTimes {
			get {return nNoSignalTimes;}
			set {nNoSignalTimes = value;}
		}
		public byte[] CoordOUI {
			get { return aCoordOUI; }
		}
		public byte SleepDuration {
			get { return nSleepDuration; }
			set { nSleepDuration = value; }
		}
		public byte ScanDuration {
			get { return nScanDuration; }
			set { nScanDuration = value; }
		}
		public byte  AssociationChannel{
			get { return nAssociationChannel; }
			set { nAssociationChannel = value; }
		}
		public byte KeepAliveTimeout {
			get { return nKeepAliveTimeout; }
			set { nKeepAliveTimeout = value; }
		}
		public byte RetrySleepDuration {
			get { return nRetrySleepDuration; }
			set { nRetrySleepDuration = value; }
		}
		public byte SyncRetrys {
			get { return nSyncRetrys; }
			set { nSyncRetrys = value; }
		}
		public byte UseEncryption {
			get { return nUseEncryption; }
			set { nUseEncryption = value; }
		}
		public byte[] Defaultkey{
			get { return aDefaultkey; }
		}
		public byte[] BackUpKey {
			get { return aBackUpKey; }
		}
		public byte TimeSynchInterval {
			get { return nTimeSynchInterval; }
			set { nTimeSynchInterval = value; }
		}
		public byte[] LongSleepDuration {
			get { return aLongSleepDuration; }
		}
		public byte[] BeginOfDay {
			get { return aBeginOfDay; }
		}
		public byte[] EndOfDay {
			get { return aEndOfDay; }
		}
		public byte[] Minutes {
			get { return aMinutes; }
		}
		public byte Seconds {
			get { return nSeconds ; }
			set { nSeconds = value;}
		}
		public int DataConfirm {
			get {return ndataConfirm;}
			set { ndataConfirm = value;}
		}
		/// <summary>
		/// The backing field is volatile, so a write from one thread is seen by reads on other
		/// threads without caching.
		/// </summary>
		public bool Downloading {
			get { return bDownloading;}
			set { bDownloading = value;}
		}
	}
}
