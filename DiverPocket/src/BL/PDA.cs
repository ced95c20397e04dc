using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Collections;

using DiverPocket.Export;
using DiverPocket.Comm;

namespace DiverPocket.BL
{
	// Summary:
	//     This class encapsulates device functionality that is not part of the CLR nor
	//     the .NET Compact Framework.
	public class PDA
	{
		/// <summary>
		/// This is 5,000,000 bytes, about 4.77 MiB. It is compared with the free bytes available to
		/// the caller.
		/// </summary>
		private const uint LIMIT = 5000000; // = 5 MB
		private const string REGISTRYKEYDIVERPOCKET=@"SOFTWARE\Fennovik Water Services\DiverPocket";
		private const string LICENSEVALUENAME = "License";
		private const string DRIVERSACTIVE	= @"Drivers\Active";
		private const string REGNAME = "Name";
		private const string REGKEY = "Key";
		private const string REGCOM = "COM";
		//USB SERIAL Port
		private const string FTDIDEVICE = @"Drivers\USB\FTDI_DEVICE";
		private const string REGPNPID = "Pnpid";
		private const string RATOCPID = "RATOC-REX-CF60_RS232C_CF+_Card-163C";

		[DllImport("coredll", EntryPoint="GetDiskFreeSpaceEx")]
		static extern bool GetDiskFreeSpaceEx(string directoryName, ref long freeBytesAvailable, ref long totalBytes, ref long totalFreeBytes);

		/// <summary>
		/// A reset only postpones the idle timeout once, so keeping the device on needs repeated
		/// calls.
		/// </summary>
		[DllImport("CoreDll.dll")]
		static extern void SystemIdleTimerReset();

		private static PDA pda;
		private object m_lockOfKeepProgramAlive;
        private bool m_couldRunKeepProgramAlive = true;

        /// <summary>
        /// -1 until a port is set. USB selection is the default.
        /// </summary>
        private int m_selectedPortNumber = -1;
        private bool m_isUSBPortSelected = true;

		private PDA()
		{
		}

		// Summary:
		//     Gets an instance of the PDA class.  PDA is a singleton.
		//
		// Returns:
		//     An instance of the PDA class.

		public static PDA GetInstance()
		{
			if (pda == null)
			{
				pda = new PDA();
			}
			return (pda);
		}


        /// <summary>
        /// KeepProgramAlive does not read this flag. This property only stores the value.
        /// </summary>
        public bool CouldRunKeepProgramAlive
        {
            get { return m_couldRunKeepProgramAlive; }
            set { m_couldRunKeepProgramAlive = value; }
        }

		// Summary:
		//     Determines if there is enough storage on the device to work with the application.
		//     The method will return false if the space available is less than 5000000 bytes.
		//
		// Returns:
		//     True if the space available on the device is more than 5000000 bytes; otherwise False.

		public bool HasEnoughMemory()
		{
			// "\\" is the root of the device file system. A failing query throws Win32Exception
			// instead of returning false.
			if (GetDiskFreeSpace("\\").FreeBytesAvailable < LIMIT)
			{
				return false; 
			}

			return true;
		}

		private struct DiskFreeSpace
		{
			public long FreeBytesAvailable;
			public long TotalBytes;
			public long TotalFreeBytes;
		}

		private static DiskFreeSpace GetDiskFreeSpace(string directoryName)
		{
			DiskFreeSpace freeSpace;

			freeSpace = new DiskFreeSpace();

			// The struct fields are passed by ref so the native call fills them in directly.
			if (!GetDiskFreeSpaceEx(directoryName, ref freeSpace.FreeBytesAvailable,
				ref freeSpace.TotalBytes, ref freeSpace.TotalFreeBytes))
			{
				throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(),
					"Error retrieving free disk space");
			}

			return freeSpace;
		}

		// Summary:
		//     Retrieves the application's license information from the device's Windows
		//     registry.
		//
		// Parameters:
		//   strLicense:
		//     The license information from the registry; otherwise an empty string will be returned.
		//
		// Returns:
		//     True if the license information is found and retrieved; otherwise False.

		public static bool ReadLicenseFromRegistry (out string strLicense)
		{
			RegistryKey localMachine = null;
			RegistryKey key = null;

			try
			{
				// Assigned first so the out parameter has a value on every return path. A missing
				// key or a missing value both return false with an empty string.
				strLicense = "";

				localMachine = Registry.LocalMachine;
				key = localMachine.OpenSubKey(REGISTRYKEYDIVERPOCKET);

				if (key == null)
				{
					return false;
				}

				object value = key.GetValue (LICENSEVALUENAME);

				if (value != null)
				{
					strLicense = value.ToString();
					return true; 
				}
				return false;
			}
			finally
			{
				if (key != null)
				{
					key.Close();
				}
				if (localMachine != null)
				{
					localMachine.Close();
				}
			}		
		}

		// Summary:
		//     Writes the application's license information to the device's Windows registry.
		//
		// Parameters:
		//   strLicense:
		//     The license information.
		//
		// Returns:
		//     True if the license information is written as expected; otherwise False.

		public static bool WriteLicenseFromRegistry (string strLicense)
		{
			// Upper-cased with the current culture before storing. The read-back comparison below
			// uses this same converted string.
			strLicense = strLicense.ToUpper();

			RegistryKey localMachine = null;
			RegistryKey key = null;

			try
			{
				localMachine = Registry.LocalMachine;
				// Opened writable and created if absent. If both attempts give null, false is
				// returned.
				key = localMachine.OpenSubKey(REGISTRYKEYDIVERPOCKET, true);

				if (key == null)
				{
					key = localMachine.CreateSubKey(REGISTRYKEYDIVERPOCKET);
				}

				if (key == null)
				{
					return false;
				}

				key.SetValue(LICENSEVALUENAME, strLicense);
				// The value is read back to confirm that the write took effect.
				object value = key.GetValue (LICENSEVALUENAME);
				if (value.ToString() == strLicense)
				{
					return true;  
				}
				return false;
			}
			finally
			{
				if (key != null)
				{
					key.Close();
				}
				if (localMachine != null)
				{
					localMachine.Close();
				}
			}	
		}

		// Summary:
		//     Searches the device's Windows registry for the port of a USB or RATOC Serial Adapter.
		//     If the port is found, the port number is stored in the nPortNumber parameter.
		//     If the port is not found, the port number is left unchanged.
		//
		// Parameters:
		//   nPortNumber:
		//     The port number.
		//
		// Returns:
		//     True if the port is found and assigned; otherwise False.

		public static bool GetPortNumber (ref int nPortNumber)
		{
			bool isUSBPort = false;

			RegistryKey localMachine = Registry.LocalMachine;
			// Each subkey of Drivers\Active is checked, and only those whose Name starts with
			// "COM" are considered.
			RegistryKey keyDriver = localMachine.OpenSubKey(DRIVERSACTIVE);

			string PortNumber = "";

			foreach(string strKeyActive in keyDriver.GetSubKeyNames())
			{
				RegistryKey clsid = keyDriver.OpenSubKey(strKeyActive);

				object objName = clsid.GetValue(REGNAME);
				if (objName != null)
				{
					if (objName.ToString().Substring(0, 3) == REGCOM)
					{
						// A Name such as "COM5:" trims to "COM5", and Substring(3) below turns it
						// into 5.
						PortNumber = objName.ToString().Trim(new Char[]{':'});
						object objKey = clsid.GetValue(REGKEY);
						if (objKey != null)
						{
							// A port matches if its Key contains the FTDI driver path, or else if
							// its Pnpid contains the RATOC id. Pnpid is read only when a Key value
							// exists. The loop stops at the first match.
							if (objKey.ToString().IndexOf(FTDIDEVICE) != -1)
							{
								isUSBPort = true;
								clsid.Close();
								break;
							}

							object objPnpid = clsid.GetValue(REGPNPID);
							if (objPnpid != null)
							{
								if (objPnpid.ToString().IndexOf(RATOCPID) != -1)
								{
									isUSBPort = true;
                                    clsid.Close();
									break;
								}
							}
						}
					}
				}
				clsid.Close();
			}

            if (keyDriver != null)
            {
                keyDriver.Close();
            }

            if (localMachine != null)
            {
                localMachine.Close();
            }



			// nPortNumber is changed only when a match was found.
			if (isUSBPort)
			{					
				nPortNumber = Convert.ToInt32 (PortNumber.Substring(3), 10);			
			}

			return (isUSBPort);
		}

		// Summary:
		//     Finds all the seirial ports available on the Pocket PC
		//
		// Parameters:
		//   NONE

		public string[] GetAllSeirialPorts()
		{
			bool isUSBPort = false;
			ArrayList ports = new ArrayList();

			RegistryKey localMachine = Registry.LocalMachine;
			RegistryKey keyDriver = localMachine.OpenSubKey(DRIVERSACTIVE);

			string PortNumber = "";

			// Collects COM ports that are not FTDI or RATOC adapters. Entries are names such as
			// "COM1", without the colon.
			foreach(string strKeyActive in keyDriver.GetSubKeyNames())
			{
				RegistryKey clsid = keyDriver.OpenSubKey(strKeyActive);

				object objName = clsid.GetValue(REGNAME);
				if (objName != null)
				{
					if (objName.ToString().Substring(0, 3) == REGCOM)
					{
						PortNumber = objName.ToString().Trim(new Char[]{':'});
						object objKey = clsid.GetValue(REGKEY);
						if (objKey != null)
						{
							isUSBPort = false;
							if (objKey.ToString().IndexOf(FTDIDEVICE) != -1)
							{
								isUSBPort = true;
							}
							else
							{
								object objPnpid = clsid.GetValue(REGPNPID);
								if (objPnpid != null)
								{
									if (objPnpid.ToString().IndexOf(RATOCPID) != -1)
									{
										isUSBPort = true;
									}
								}
							}
						}

						if (isUSBPort == false)
						{
							ports.Add(PortNumber);
						}
					}
				}
				clsid.Close();
			}

			if (keyDriver != null)
			{
				keyDriver.Close();
			}

			if (localMachine != null)
			{
				localMachine.Close();
			}
	
			// The order follows the registry's subkey enumeration.
			string[] returnPorts = new string[ports.Count];
			for (int i = 0; i < ports.Count; i++)
			{
				returnPorts[i] = ports[i] as string;
			}

			return returnPorts;
		}

        public bool USBPortSelected
        {
            get 
            {
                return m_isUSBPortSelected; 
            }
            set
            {
                m_isUSBPortSelected = value;
            }
        }

        public int SelectedPortNumber
        {
            get
            {
                return m_selectedPortNumber;
            }
            set
            {
                m_selectedPortNumber = value;
            }
        }

		// Summary:
		//     Resets the device timer to prevent the power from turning off.
		//     
		// Parameters:
		//     None.

		public static void KeepProgramAlive()
		{
			SystemIdleTimerReset();
		}
    }
}
