/*
 * Static helpers convert between strings and byte arrays one character per byte, copy, compare and
 * search byte ranges, and compute 8-bit additive checksums. Null input mostly gives null, false, 0
 * or -1 rather than an exception, and the range helpers check that start plus length fits before
 * touching the arrays. StrCommand2ByteArray combines them: it narrows a command string to bytes
 * and overwrites the last byte with GetCheckSum over the bytes before it.
 */
using System;
using Telnetia.ZigBee;

namespace Telnetia.ZigBee
{
	internal class Util
	{
		public Util()
		{
		}

		/// <summary>
		/// Get the character with ASCII code number 
		/// </summary>
		public static string Chr(int asciiCode)
		{
			// Values 0 to 255 map to the char with that code, so 65 gives "A"; any other value
			// throws.
			if(asciiCode>=0 && asciiCode<=255)
			{
				return ((char)asciiCode).ToString();
			}
			else
			{
				throw new System.Exception("ASCII Code is not valid.");
			}
		}

		public static string ValueToStr(byte[] byteArray)
		{
			if(byteArray==null)
			{
				return null;
			}

			string strTemp = string.Empty ;
			for (int i=0;i< byteArray.Length;i++)
			{
				// Each byte is appended as its decimal text with no separator, so {1, 23} and {12,
				// 3} both give "123".
				strTemp += byteArray[i].ToString( );
			}

			return strTemp;
		}

		public static string ToStr( byte[] byteArray )
		{
			if(byteArray==null )
			{
				return null;
			}
			if( byteArray.Length == 0 )
			{
				return string.Empty;
			}

			String strTemp = string.Empty ;
			for( int i=0;i< byteArray.Length;i++ )
			{
				strTemp += (char)byteArray[i];
			}
			return strTemp;
		}

		public static string ToStr(byte[] byteArray, int startPos, int Len)
		{
			byte[] dataArray = new byte[Len];
			// When startPos plus Len runs past byteArray, ArrayCopy copies nothing, so the result
			// is Len '\0' characters.
			Util.ArrayCopy(byteArray, startPos, ref dataArray, 0, Len);
    
			return Util.ToStr(dataArray);
		}

		public static byte[] Asc(string str)
		{
			if(str==null)
			{
				return null;
			}
			int iLen=str.Length;
			byte[] byteArray = new byte[iLen];
			char[] charArray = str.ToCharArray();
			for (int i=0;i<iLen;i++)
			{
				// The cast keeps only the low 8 bits, so a char above 255 loses its high byte.
				byteArray[i] = (byte)charArray[i];
			}
			return byteArray;
		}

		public static byte Asc(char character)
		{
			// ASCIIEncoding turns any char outside 0 to 127 into '?' before the first byte is
			// taken.
			System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
			char[] ch = new char[]{character};
			byte byteChar = asciiEncoding.GetBytes(ch)[0] ;
			return byteChar;
		}

		public static void ArrayCopy(byte[] SourceArray, int srcstartPos, ref byte[] DestArray, int dststartPos, int Len)
		{
			try
			{
				int iSrcLen = SourceArray.Length;
				int iDestLen = DestArray.Length;
				// If the range does not fit either array, the method returns with DestArray
				// unchanged and raises no error.
				if (srcstartPos + Len <= iSrcLen && dststartPos + Len <= iDestLen)
				{
					Array.Copy(SourceArray, srcstartPos, DestArray, dststartPos, Len);
				}
			}
			catch(Exception ex)
			{
				throw new System.Exception("ArrayCopy function error" +"\n"+ ex.ToString());
			}
		}

		public static bool ArrayCompare(byte[] SourceArray, int srcstartPos, byte[] DestArray, int dststartPos, int Len)
		{
			try
			{
				if(SourceArray == null || DestArray ==null)
				{
					return false;
				}
				int iSrcLen = SourceArray.Length;
				int iDestLen = DestArray.Length;
				// A range that runs past either array counts as unequal, while a Len of 0 that
				// fits returns true.
				if(srcstartPos + Len <= iSrcLen && dststartPos + Len <= iDestLen)
				{
					for(int i=0; i<Len; i++)
					{
						if(DestArray[dststartPos+i] != SourceArray[srcstartPos+i] )
						{
							return false;
						}
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				throw new System.Exception("ArrayCompare function error" +"\n"+ ex.ToString());
			}
		}
		public static byte GetCheckSum(byte[] aData)
		{
			try
			{
				if(aData==null)
				{
					return (byte)0;
				}
				byte iRetSum = 0x0;
				for (int i=0; i<aData.Length; i++)
				{
					byte tmp = aData[i];
					// Byte addition wraps modulo 256, for example 0xF0 plus 0x20 gives 0x10.
					iRetSum += tmp;
				}
				return iRetSum;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		public static byte GetCheckSum(byte[] aData, int startPos, int Len)
		{
			try
			{
				if(aData==null)
				{
					return (byte)0x0;
				}
				// A range past the end yields 0 instead of an exception, which looks the same as a
				// real sum of 0.
				if((startPos+Len)>aData.Length)
				{
					return (byte)0x0;
				}
				byte iRetSum = 0x0;
				for (int i=startPos; i<startPos+Len; i++)
				{
					byte tmp = aData[i];
					iRetSum += tmp;
				}
				return iRetSum;
			}//try
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static int FindPosition(byte[] aData, byte nSignal)
		{
			if(aData==null)
			{
				return -1;
			}
			for (int i=0; i<aData.Length; i++)
			{
				if(aData[i] == nSignal)
				{
					return i;
				}
			}
			return -1;
		}

		public static int FindPositonVerse(byte[] aData, byte nSignal)
		{
			if(aData==null)
			{
				return -1;
			}
			for (int i=aData.Length-1; i>=0; i--)
			{
				if(aData[i] == nSignal)
				{
					return i;
				}
			}
			return -1;
		}

		public static void ClearByteArray(ref byte[] aData)
		{
			if(aData!=null) 
			{
				for(int i=0; i<aData.Length; i++)
				{
					aData[i] = (byte)0x0;
				}
			}
		}

		public static byte[] StrCommand2ByteArray(string strCmd)
		{
			if(strCmd==null)
			{
				return null;
			}
			int ilen = strCmd.Length;
			if(ilen==0)
			{
				return null;
			}
			byte[] byteArray = new byte[ilen];
			char[] charArray = strCmd.ToCharArray();
			int i =0;
			// Copies every character except the last, whose slot then receives the sum of the
			// bytes before it, so "AB?" becomes 0x41, 0x42, 0x83.
			for (;i<ilen-1;i++)
			{
				byteArray[i] = (byte)charArray[i];
			}
			byteArray[i] = GetCheckSum(byteArray, 0, i);
			return byteArray;
		}

		public static byte ConvertLimit(byte nLQI)
		{
			// Scales 0 to 255 onto 0 to 100 with integer division: 255 gives 100, and 128 gives
			// 12800 / 255 = 50.
			return (byte)(nLQI * 100 / 255);
		}

		public static byte[] ConvertStringKeyToByteArray(string Key)
		{
			byte[] byteArray = new byte[16];
			// Keys shorter than 16 are padded with spaces; for 16 or more characters the loop does
			// not run and only the first 16 are used.
			for (int i=16-Key.Length; i>0; i--)
			{
				Key += " ";
			}
			char[] charArray = Key.ToCharArray();
			for (int i=0; i<16; i++)
			{
				byteArray[i] = (byte)charArray[i];
			}
			return byteArray;
		}
	}
}
