using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using VELROREN.ZigBee.Exceptions;

namespace DiverPocket.BL
{
    public class DeviceInfoController
    {
        /// <summary>
        /// Represents the Device ID exception.
        /// </summary>
        public sealed class DeviceIDException : Exception
        {
            /// <summary>
            /// Initializes a new instance of the DeviceIDException class
            /// </summary>
            public DeviceIDException() : base()
            {
            }

            /// <summary>
            /// Initializes a new instance of the DeviceIDException class with a specified error message.
            /// </summary>
            /// <param name="message">The message that describes the error.</param>
            public DeviceIDException(string message) : base(message)
            {
            }


            /// <summary>
            /// Initializes a new instance of the DeviceIDException class with a specified error message
            /// and a reference to the inner exception that is the cause of this exception.
            /// </summary>
            /// <param name="message">The error message that explains the reason for the exception.</param>
            /// <param name="innerException">The exception that is the cause of the current exception.
            /// If the <paramref name="innerException"/> parameter is not a null reference (Nothing in Visual Basic),
            /// the current exception is raised in a catch block that handles the inner exception.</param>
            public DeviceIDException(string message, Exception innerException)
                : base(message, innerException)
            {
            }
        }

        // OEM info of Archer would be HP iPAQ hw6900 Series;HP_WNP_HW6900 So simply it just contains HP
        private const string ARCHER = "ARCHER";
        private const string HP = "HP";

        public const string HPPortNumberFileName = "HPWM6SelectedPort.txt";
        public const string UUIDFile = "UUIDInformation.txt";

        #region Native methods
        public enum SystemParametersInfoActions : uint
        {
            SPI_GETPLATFORMTYPE = 0x0101,
            SPI_GETOEMINFO = 0x0102
        }
        /// <summary>
        /// This struct is passed by reference to the native GetSystemInfo, so its field order and
        /// sizes must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            /// DWORD->unsigned int
            public uint dwOemId;

            /// DWORD->unsigned int
            public uint dwPageSize;

            /// PVOID->void*
            public uint lpMinimumApplicationAddress;

            /// PVOID->void*
            public uint lpMaximumApplicationAddress;

            /// DWORD_PTR->unsigned int
            public uint dwActiveProcessorMask;

            /// DWORD->unsigned int
            public uint dwNumberOfProcessors;

            /// DWORD->unsigned int
            public uint dwProcessorType;

            /// DWORD->unsigned int
            public uint dwAllocationGranularity;

            /// WORD->unsigned short
            public uint dwProcessorLevel;

            /// WORD->unsigned short
            public uint dwProcessorRevision;
        }
        [DllImport("Coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet = CharSet.Unicode)]
        static extern int SystemParametersInfo4Strings(
            uint uiAction,
            uint uiParam,
            StringBuilder pvParam,
            uint fWinIni);
        // Gets a unique ID for this device.
        [DllImport("coredll.dll")]
        private static extern int GetDeviceUniqueID(
            [Out, In] Byte[] appdata,
            Int32 cbApplictionData,
            Int32 dwDeviceIDVersion,
            [Out, In] Byte[] deviceIDOuput,
            out UInt32 pcbDeviceIDOutput);
        // Returns system-level information
        [DllImport("coredll.dll")]
        private static extern void GetSystemInfo(ref SYSTEM_INFO pSI);
        #endregion

        /// <summary>
        /// Is the device Archer
        /// </summary>
        public static bool IsArcher()
        {
            bool isArcher = false;
            try
            {
                // The match is exact after uppercasing, unlike IsHP, which accepts any OEM string
                // containing HP. Any failure to read the OEM info counts as false.
                if (GetOemInfo().ToUpper().Equals(ARCHER))
                {
                    isArcher = true;
                }
            }
            catch { }

            return isArcher;
        }

        /// <summary>
        /// Is the device HP.This would include HP archer
        /// </summary>
        private static bool IsHP()
        {
            bool isHP = false;
            try
            {
                if (GetOemInfo().ToUpper().IndexOf(HP) >= 0)
                {
                    isHP = true;
                }
            }
            catch { }

            return isHP;
        }

        /// <summary>
        /// Hp wm6 device
        /// </summary>
        public static bool IsHPWM6()
        {
            bool isHP = false;
            try
            {
                // Windows CE OS version 5.2 is treated as WM6 here. Both the OEM check and the
                // version check must hold.
                if ((GetOemInfo().ToUpper().IndexOf(HP) >= 0) &&
                    (System.Environment.OSVersion.Version.Major == 5) &&
                    (System.Environment.OSVersion.Version.Minor == 2))
                {
                    isHP = true;
                }
            }
            catch { }

            return isHP;
        }

        /// <summary>
		/// Gets the OEM Information.
		/// </summary>
		/// <returns>Returns a string that represents OEM information.</returns>
        public static string GetOemInfo()
		{
			// The capacity of 50 is passed as the buffer size, so longer OEM strings depend on how
			// the platform truncates them. A zero return means failure and throws.
			StringBuilder sbOemInfo = new StringBuilder(50);

			if (0 == SystemParametersInfo4Strings((uint)SystemParametersInfoActions.SPI_GETOEMINFO,
				(uint)sbOemInfo.Capacity, sbOemInfo, 0))
			{
				throw new Exception("Error getting OEM info.");
			}
			return sbOemInfo.ToString();
		}


        /// <summary>
        /// Used for reading the temp file content from the RS-232 setting form.
        /// </summary>
        /// <param name="fileName">the temp storage file path for usability</param>
        public static string ReadFiles(string fileName)
        {
            StringBuilder sbText = new StringBuilder();

            if (File.Exists(fileName))
            {
                StreamReader myFile = File.OpenText(fileName);
                string strRead = string.Empty;

                // Lines are joined without separators, so a multi-line file comes back as one
                // string. A missing file returns an empty string.
                while ((strRead = myFile.ReadLine()) != null)
                {
                    sbText.Append(strRead);
                }

                myFile.Close();
            }

            return sbText.ToString();
        }

        /// <summary>
        /// The file is overwritten, not appended. Any I/O failure is reported as false instead of
        /// throwing.
        /// </summary>
        public static bool WriteFile(string fileName, string content)
        {
            bool isSucceed = true;
            try
            {
                StreamWriter writer = new StreamWriter(fileName, false);
                writer.WriteLine(content);
                writer.Flush();
                writer.Close();
            }
            catch (Exception)
            {
                isSucceed = false;
            }

            return isSucceed;
        }

        /// <summary>
        /// This is for the HPWM6 device to record the com port number.
        /// 
        /// Because the zigbee will be released when the application exit.
        /// But we need the port number to keep the last set for the 
        /// convenience of end user.
        /// 
        /// So when the device is HPWM6, it will enable the record function
        /// this will use to record the port number to one file in release
        /// the zigbee, and when launch the application, will read form the
        /// file for the port nubmer and set to the application.
        /// </summary>
        public static bool HPPortFileExist()
        {
            // CodeBase is used to find the assembly's folder, which is the folder the port file
            // lives in.
            string strAssemblyFullName = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            string strAssemblyPath = Path.GetDirectoryName(strAssemblyFullName);
            // This builds the same path as HPWM6PortFileFullName, so the two must be kept in sync.
            string strFullName = strAssemblyPath + "\\" + HPPortNumberFileName;

            return File.Exists(strFullName);
        }

        /// <summary>
        /// Get the HPWM6 port file path
        /// </summary>
        public static string HPWM6PortFileFullName
        {
            get
            {
                string strAssemblyFullName = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                string strAssemblyPath = Path.GetDirectoryName(strAssemblyFullName);
                string strFullName = strAssemblyPath + "\\" + HPPortNumberFileName;

                return strFullName;
            }
        }
        
        /// <summary>
        /// Filter the number form the input string
        /// </summary>
        /// <param name="inputString">string that will contain number</param>
        public static int ParseDigital(string inputString)
        {
            // The pattern splits on runs of non-digits, so the first digit group wins. For
            // example, "COM12 port 3" gives 12. A string with no digits returns -1, and a group
            // too large for int throws from int.Parse.
            Regex digitRegex = new Regex("[^0-9]+");
            string[] resultWords = digitRegex.Split(inputString);

            for (int i = 0; i < resultWords.Length; i++)
            {
                if (resultWords[i].Length > 0)
                {
                    return int.Parse(resultWords[i]);
                }
            }

            return -1;
        }

        /// <summary>
        /// Get the current Running Path
        /// </summary>
        public static string GetAppPath()
        {
            string path = Path.GetDirectoryName(
                            new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            return path;
        }

        /// <summary>
        /// Gets a unique ID for the device.
        /// </summary>	
        /// <returns>Returns an ID for the device.</returns>
        public static string GetDeviceID()
        {
            OperatingSystem os = Environment.OSVersion;
            SYSTEM_INFO sysInfo = new SYSTEM_INFO();
            GetSystemInfo(ref sysInfo);
            Rectangle resolution = Screen.PrimaryScreen.Bounds;
            // Create application data.
            string appData = os.Platform.ToString() + os.Version.ToString() +
                sysInfo.dwProcessorType.ToString() + sysInfo.dwOemId.ToString() +
                resolution.Width.ToString() + resolution.Height.ToString();
            // The appData string is padded to at least 8 characters before it is passed as
            // application data to GetDeviceUniqueID.
            if (appData.Length < 8)
            {
                appData += "APPDATA_SALT";
            }
            Byte[] appDataBytes = new Byte[appData.Length];
            for (int i = 0; i < appData.Length; i++)
            {
                // Each char is cast to a byte, which keeps only its low byte. The string here is
                // built from numbers and enum names.
                appDataBytes[i] = (Byte)appData[i];
            }
            int cbApplicationData = appDataBytes.Length;
            Byte[] deviceIDOutput = new Byte[20];
            UInt32 cbDeviceIDOutput = 20;
            // Version 1 is requested with a 20-byte output buffer. The returned length is not
            // checked, so all 20 bytes are formatted.
            GetDeviceUniqueID(appDataBytes, cbApplicationData, 1, deviceIDOutput, out cbDeviceIDOutput);
            // Convert Device ID to string
            StringBuilder sbId = new StringBuilder();
            // Each byte becomes two lowercase hex digits, so the ID is always 40 characters long.
            for (int i = 0; i < deviceIDOutput.Length; i++)
            {
                sbId.Append(String.Format("{0:x2}", deviceIDOutput[i]));
            }
            return (sbId.ToString());
        }
    }
}
