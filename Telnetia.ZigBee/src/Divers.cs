/*
 * Keeps the known devices as Diver objects in an ArrayList and supports lookup by IEEE address
 * bytes or string, access by index, adding, removal and selection. AddDiver ignores an address
 * whose string form already exists. Otherwise it gives the new device a random short address that
 * no listed device uses, then appends it. Lookups scan in order and return the first match, or
 * null or -1 when none matches.
 */
using System;
using System.Collections;

namespace Telnetia.ZigBee {
	internal class Divers {		
		//Attributes
		private ArrayList aDivers;
		private object lockAddDivers;
		//Construction
		public Divers() {
			aDivers = new ArrayList();
			lockAddDivers = new object();
		}
		//Properties
		public int Length {
			get {
				int len = 0;
				if(aDivers != null)
					len = aDivers.Count;
				return len;
			}
		}
		/// <summary>
		/// A negative index gives null; an index at or past Length throws
		/// ArgumentOutOfRangeException from the ArrayList.
		/// </summary>
		public Diver this[int index] {
			get {
				if(index >= 0)
					return aDivers[index] as Diver;
				else return null;
			}
		}
		/// <summary>
		/// Compares the first IEEEAddressLength (8) bytes of the given address with each device's
		/// IEEEAddress and returns the first match.
		/// </summary>
		public Diver GetDiver(byte[] aIEEEAddr) {
			if(aDivers == null)
				return null;
			for(int i=0;i<aDivers.Count;i++) {
				Diver diver = aDivers[i] as Diver;
                if (Util.ArrayCompare(aIEEEAddr, 0, 
					diver.IEEEAddress, 0, CONSTDef.IEEEAddressLength))
					return diver;
			}
			return null;
		}
		public int GetIndex(byte[] aIEEEAddr) {
			if(aDivers == null)
				return -1;
			for(int i=0;i<aDivers.Count;i++) {
				Diver diver = aDivers[i] as Diver;
                if (Util.ArrayCompare(aIEEEAddr, 0,
				   diver.IEEEAddress, 0, CONSTDef.IEEEAddressLength))
					return i;
			}
			return -1;
		}
		/// <summary>
		/// Matches the text built by Diver.ByteArrayToIEEEString with case-sensitive Equals, so the
		/// argument must use the same last-byte-first, upper-case, colon-separated form.
		/// </summary>
		public int GetIndex(string sIEEEAddr) {
			if(aDivers == null)
				return -1;
			for(int i=0;i<aDivers.Count;i++) {
				Diver diver = aDivers[i] as Diver;
				if(diver.sIEEEAddress.Equals(sIEEEAddr))
					return i;
			}
			return -1;
		}
		/// <summary>
		/// A duplicate is found by its string form and ignored without error. A new device is
		/// appended at the end, so indexes obtained earlier stay valid.
		/// </summary>
		public void AddDiver(byte[] aIEEEAddr){		
			try {
				string sIEEAddr = Diver.ByteArrayToIEEEString(aIEEEAddr);
				if(this.IsDiverExist(sIEEAddr))
					return;
				Diver diver = new Diver();
				
				diver.SetArrayShortAddress(AllocateShortAddress());
				diver.SetArrayIEEEAdress(aIEEEAddr);
				aDivers.Add(diver);   
			}catch(Exception e) {
				throw e;
			}			
		}
		public void ClearAll(){
			aDivers.Clear();
		}
		bool IsDiverExist(string sIEEEAddr) {
			bool bFlag = false;
			for(int i=0;i<aDivers.Count;i++) {
				if((aDivers[i] as Diver).sIEEEAddress.Equals(sIEEEAddr))
					return true;
			}
			return bFlag;
		}
		bool IsDiverExist(byte[] aIEEEAddr) {
			bool bFlag = false;
			for(int i=0;i<aDivers.Count;i++) {
				Diver diver = aDivers[i] as Diver;
				bFlag = Util.ArrayCompare(aIEEEAddr, 0, 
					diver.IEEEAddress, 0, aIEEEAddr.Length); 
				if(bFlag)
					return bFlag;
			}
			return bFlag;
		}
		/// <summary>
		/// Draws random addresses until one matches no existing device's ShortAddress; each draw is
		/// checked against every device.
		/// </summary>
		public byte[] AllocateShortAddress() {
			byte[] aShortAddr = new byte[2];
			bool bComped = false;
			do{
				aShortAddr = RandomizeValidShortAddress();			
				bComped = false;
				for(int i=0;i<aDivers.Count;i++) {
					Diver diver = aDivers[i] as Diver;
					bComped = bComped || Util.ArrayCompare(aShortAddr, 0, 
						diver.ShortAddress, 0, aShortAddr.Length); 
				}
			}while(bComped); 
			return aShortAddr;
		}
		/// <summary>
		/// Draws again whenever the bytes come out as {0x00, 0x00} or {0xFE, 0xFF}.
		/// </summary>
		private byte[] RandomizeValidShortAddress() {	
			Random rnd = new Random();
			byte[] aShortAddr = new byte[2];
			byte[] aZeroAddr = new byte[] {0x00, 0x00};
			byte[] aFFAddr = new byte[] {0xFE, 0xFF};
			bool bComped = false;
			do{
				rnd.NextBytes(aShortAddr);
				bComped = Util.ArrayCompare(aShortAddr, 0, 
					aZeroAddr, 0, aShortAddr.Length) ||
					Util.ArrayCompare(aShortAddr, 0, 
					aFFAddr, 0, aShortAddr.Length);
			}
			while(bComped);
			return aShortAddr;
		}
		/// <summary>
		/// An empty string deselects all devices and returns false. An unknown address returns
		/// false and leaves selections as they were. A known one selects each device with that
		/// string, deselects the rest and returns true. A null argument throws
		/// NullReferenceException.
		/// </summary>
		public bool SelectDiver(string sIEEEAddr) {
			bool bFlag=false;
			if(sIEEEAddr.Equals(string.Empty)) {
				int nCount = aDivers.Count;
				for(int i=0;i<nCount;i++) {
					(aDivers[i] as Diver).Selected = false;
				}
				return bFlag;
			}
			if(this.IsDiverExist(sIEEEAddr)) {
				int nCount = aDivers.Count;
				for(int i=0;i<nCount;i++) {
					if((aDivers[i] as Diver).sIEEEAddress.Equals(sIEEEAddr)) {
						(aDivers[i] as Diver).Selected = true;
						bFlag = true;
					}
					else 
						(aDivers[i] as Diver).Selected = false;
				}
			}
			return bFlag;
		}
		public void ClearAllSelectedDiver() {
            for (int i = 0; i < aDivers.Count; i++)
            {
                (aDivers[i] as Diver).Selected = false;
			}
		}

        /// <summary>
        /// Later devices move down one index, so indexes obtained earlier from GetIndex no longer
        /// point at the same device.
        /// </summary>
        public void RemoveAt(int index)
        {
            aDivers.RemoveAt(index);
        }
	}
}
