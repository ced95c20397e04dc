/*
 * Finds the COM port number of a supported wireless device by walking the active-driver registry
 * entries under HKEY_LOCAL_MACHINE. GetPortNumber takes each subkey whose Name value starts with
 * "COM". It accepts the subkey when its Key value contains the PCMCIA driver path of an identifier
 * from GetRATOCPIDARRAY, or, failing that, when its Pnpid value contains such an identifier. The
 * first accepted entry ends the search.
 */
using System;
using Microsoft.Win32;


namespace Telnetia.ZigBee
{
	/// <summary>
	/// Definition of the RATOC Wireless port driver
	/// </summary>
	internal class WirelessPort
	{
		/// <summary>
		/// Each member's value equals the rate it names, so (int)R9600 is 9600.
		/// </summary>
		public enum StanderdRate
		{
			R50 = 50,
			R75 = 75,
			R110 = 110,
			R150 = 150,
			R300 = 300,
			R600 = 600,
			R1200 = 1200,
			R2400 = 2400,
			R4800 = 4800,
			R9600 = 9600,
			R19200 = 19200,
			R38400 = 38400,
			R57600 = 57600,
			R76800 = 76800,
			R115200 = 115200
		}

		private const string LICENSEVALUENAME = "License";
		private const string DRIVERSACTIVE = @"Drivers\Active";
		private const string REGNAME = "Name";
		private const string REGKEY = "Key";
		private const string REGCOM = "COM";
		private const string FTDIDEVICE = @"Drivers\PCMCIA\Fennovik_Water_Services-Diver-DXD-41A1";
		private const string REGPNPID = "Pnpid";
		private const string RATOCPID = "Fennovik_Water_Services-Diver-DXD-41A1";
		private const string FTDIDEVICEPATH = @"Drivers\PCMCIA\";

		public static bool GetPortNumber( ref int nPortNumber )
		{
			bool retVal = false;
			RegistryKey regkey = Registry.LocalMachine;
			RegistryKey driversActive = regkey.OpenSubKey( DRIVERSACTIVE );
			string strPortNumber = "";

			string[] subKeyNames = driversActive.GetSubKeyNames();
			foreach( string aSubkeyName in subKeyNames )
			{
				RegistryKey srSubkey = driversActive.OpenSubKey( aSubkeyName );
				object portNameValue = srSubkey.GetValue(REGNAME);
				if( portNameValue != null )
				{
					if( portNameValue.ToString().Substring(0, 3) == REGCOM ) // comport device
					{
						// This is overwritten for every COM entry, but it is read only when retVal
						// is set just before break, so it then holds the matched entry's name.
						strPortNumber = portNameValue.ToString().Trim(':');
						object keyValue= srSubkey.GetValue(REGKEY);
						if( keyValue != null )
						{
							if( IsInKeyValue( keyValue )  )
							{
								retVal = true;
								srSubkey.Close();
								break;
							}
							else
							{
								object pnpidValue= srSubkey.GetValue(REGPNPID );
								if( pnpidValue != null )
								{
									if( IsInPnpidValue( pnpidValue ) )
									{
										retVal = true;
										srSubkey.Close();
										break;
									}
								}
							}
						}
					}
				}

				srSubkey.Close();
			}

			if( driversActive != null )
			{
				driversActive.Close();
			}

			if( regkey != null )
			{
				regkey.Close();
			}

			if( retVal )
			{
				// The digits after "COM" become the port number, so "COM5:" trimmed to "COM5"
				// gives 5; when nothing matches, nPortNumber keeps the value passed in.
				nPortNumber = Convert.ToInt32( strPortNumber.Substring(3 ) );
			}

			return retVal ;
		}
		private static bool IsInKeyValue(object keyValue )
		{
			string[] strRATOC_PID = GetRATOCPIDARRAY();

			for(int i=0; i<strRATOC_PID.Length; i++)
			{
				// The identifier is prefixed with FTDIDEVICEPATH, and a match anywhere inside the
				// Key value counts.
				string strSubKey = FTDIDEVICEPATH + strRATOC_PID[i];
				if( keyValue.ToString().IndexOf( strSubKey ) != -1 )
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsInPnpidValue( object pnpidValue )
		{
			string[] strRATOC_PID = GetRATOCPIDARRAY();
			for( int i=0; i<strRATOC_PID.Length; i++)
			{
				if( pnpidValue.ToString().IndexOf( strRATOC_PID[i] ) != -1 )
				{
					return true;
				}
			}
			return false;
		}

		private static string[] GetRATOCPIDARRAY()
		{
			string[] strRATOC_PID = new string[] { 
				"AMBER_wireless_GmbH_Germany,_c2007.-AMB2150-41EB" ,
				"FenneVia_Instruments-Diver-DXD-" , 
				RATOCPID
			};
			return strRATOC_PID;
		}
	}
}
