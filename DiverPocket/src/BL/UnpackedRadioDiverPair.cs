/*
 * Holds one diver found over the radio: its IEEE address, the location text cut from the logger's
 * reply, and its signal strength. An event args class carries an array of these to DiverListComing
 * subscribers.
 */
using System;



namespace DiverPocket.BL
{ 
    public class UnpackedRadioDiverPair
    {
        private int strengthOfSignal;
        string addressIEEE = string.Empty;
        string locationOfConnectedLogger = string.Empty;

        public UnpackedRadioDiverPair(
            string ieeeAddress,
            string location,
            int signalStrength)
        {
            addressIEEE = ieeeAddress;
            locationOfConnectedLogger = location;
            strengthOfSignal = signalStrength;
        }

        public string AddressIEEE
        {
            get { return addressIEEE; }
        }

        public string LocationOfConnectedLogger
        {
            get { return locationOfConnectedLogger; }
        }

        public int StrengthOfSignal
        {
            get { return strengthOfSignal; }
        }
    }

    /// <summary>
    /// DiverList is null when the library reported no list, because UnpackDiverList returns null
    /// for null input.
    /// </summary>
    public class UnpackedDiverListEventArgs : EventArgs   //  NOT singleton pattern.
    {
        private UnpackedRadioDiverPair[] diverList;

        public UnpackedDiverListEventArgs()
        {
        }

        public UnpackedRadioDiverPair[] DiverList
        {
            get { return diverList; }
            set { diverList = value; }
        }
    }
}
