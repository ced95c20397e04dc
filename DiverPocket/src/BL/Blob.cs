using System;

namespace DiverPocket.BL {
    /// <summary>
    /// <para>Used in 'Diver bulk transfer protocol version 1.1'</para>
    /// <para>Usually used for bigger set of data</para>
    /// </summary>
	public class Blob {		
		#region public static fields

		/// <summary>
		/// The record layout is a 4-byte parameter id, then an 8-byte double value, then an 8-byte
		/// tick count: 4 + 8 + 8 = 20.
		/// </summary>
		private const int numberOfBytesPerRecord = 20;

		public static int NumberOfBytesPerRecord {
			get { return numberOfBytesPerRecord; }
		}
		#endregion

		#region private fields

		private byte[] buffer;
		/// <summary>
		/// Both constructors call Reset, so the pointer starts at 0 in practice, not at this
		/// initial value of 1.
		/// </summary>
		private int pointer = 1;
		/// <summary>
		/// Growth happens in fixed steps. One step holds 100000 / 20 = 5000 more records.
		/// </summary>
		private const int stepOfIncreasing = 100000;

		#endregion

		#region properties
		public int CurrentPointer {
			// This is the byte offset of the next read or write, not a record index. After 3
			// records have been written it is 60.
			get { return pointer; }
		}

		/// <summary>
		/// Lenght of the buffer.
		/// </summary>
		public int Length {
			get { return buffer.Length; }
		}

		/// <summary>
		/// Number of buffer records
		/// Each record contains three parameters
		/// 1. Parameter id
		/// 2. Parameter value
		/// 3. Parameter time
		/// Lenghts of each record is 20 bytes
		/// </summary>
		public int Count {
			// This counts records by capacity, not records actually written. A fresh Blob(100000)
			// reports 5000. The value matches the number of written records only after ShrinkBlob.
			get { return buffer.Length/numberOfBytesPerRecord; }
		}

		/// <summary>
		/// Returns blob buffer.
		/// </summary>
		public byte[] BlobBuffer {
			get { return buffer; }
		}

		#endregion

		#region contructor

		/// <summary>
		/// Constructor of 'Blob' class.
		/// </summary>
		public Blob(int nSize) {
			buffer = new byte[nSize];
			// Writing and reading both start at offset 0.
			Reset();
		}

		/// <summary>
		/// Constructor of 'Blob' class.
		/// </summary>
		public Blob(byte[] bytesBuffer) {
			// Init buffer
			buffer = bytesBuffer;
			// The pointer is reset, so reading the supplied array starts from its first record.
			Reset();
		}

		#endregion
		
		#region methods

		/// <summary>
		/// Shrinks blob size to fit the exact size of the data
		/// </summary>
		public void ShrinkBlob() {
			// Trims the buffer to the bytes written so far. For example, with pointer 60 and
			// length 100000 the result is a 60-byte buffer. This does nothing when the buffer is
			// already exactly full.
			if(pointer < buffer.Length) {
				byte[] tmpbuffer = new byte[pointer+1-1];
				Array.Copy(buffer,0,tmpbuffer,0, (pointer+1-1));
				buffer = tmpbuffer;
			}
		}
		
		/// <summary>
		/// Unsafely reads record from blob by pointer
		/// </summary>
		private unsafe void UnsafeReadRecordFromBlob(out int nParameterID, out double nRecordValue, out long lRecordTime) {
			// Reads 20 bytes at the pointer and moves it forward by 20. No bounds check is done
			// here, so reading past the end throws IndexOutOfRangeException from the array access.
			byte* tmpbyte;
			int i;

			// Read row id
			tmpbyte = (byte*)(&i);
			// Bytes are copied in the machine's native byte order. Data written on a host with a
			// different byte order would decode to different values.
			for(int ii = 0; ii < 4; ii++) {
				*tmpbyte = buffer[pointer];
				pointer++;
				tmpbyte++;
			}

            // Read row value
            double x;
			tmpbyte = (byte*)(&x);
			for(int ii = 0; ii < 8; ii++) {
				*tmpbyte = buffer[pointer];
				pointer++;
				tmpbyte++;
			}

			// Read time
			long lTime;
			tmpbyte = (byte*)(&lTime);
			for (int ii=0; ii < 8; ii++) {
				*tmpbyte = buffer[pointer];
				pointer++;
				tmpbyte++;
			}
            
			// Return results back
			nParameterID  = i;
			nRecordValue = x;
			lRecordTime = lTime;
		}

		/// <summary>
		/// Unsafe put record into blob buffer!
		/// </summary>
		private unsafe void UnsafePutRecordIntoBlob(int nParameterID, double nRecordValue, DateTime dtRecordTime) {
            // Writes 20 bytes at the pointer and moves it forward by 20. The caller must make sure
            // that room exists. AddRecord does this.
            byte* tmpbyte;
			// Prepare cluster to place to Blob
			int i = nParameterID;
            double x = nRecordValue;
			// The time is stored as raw DateTime ticks. The Kind is not kept, so it reads back as
			// Unspecified.
			long lTime = dtRecordTime.Ticks;

			// Write row id
			tmpbyte = (byte*)(&i);
			for(int ii = 0; ii < 4; ii++) {
				buffer[pointer] = *tmpbyte;
				pointer++;
				tmpbyte++;
			}

            // Write row value
            tmpbyte = (byte*)(&x);
            for (int ii = 0; ii < 8; ii++)
            {
                buffer[pointer] = *tmpbyte;
                pointer++;
                tmpbyte++;
            }

			// Write time
			tmpbyte = (byte*)(&lTime);
			for (int ii=0; ii < 8; ii++) {
				buffer[pointer] = *tmpbyte;
				pointer++;
				tmpbyte++;
			}
		}

		/// <summary>
		/// Puts record into blob
		/// </summary>
		private void PutRecordIntoBlob(int nParameterID, double nRecordValue, DateTime dtRecordTime) {
			// This writes the same layout as UnsafePutRecordIntoBlob, but goes through
			// Buffer.BlockCopy.
			int nSize;

			// Put ParameterID
			int[] xtmpBufferParameterID = new int[1];
			nSize = 4;
			xtmpBufferParameterID[0]  = nParameterID;
			Buffer.BlockCopy(xtmpBufferParameterID,0,buffer,pointer, nSize);
			pointer = pointer + nSize;

            // Put record value
            double[] xtmpBufferTsValue = new double[1];
            nSize = 8;
            xtmpBufferTsValue[0] = nRecordValue;
            Buffer.BlockCopy(xtmpBufferTsValue, 0, buffer, pointer, nSize);
            pointer = pointer + nSize;

			// Put TimeStamp 64 bit long value
			long[] xtmpBufferTime = new long[1];
			nSize = 8;
			xtmpBufferTime[0]  = dtRecordTime.Ticks;
			Buffer.BlockCopy(xtmpBufferTime,0,buffer,pointer, nSize);
			pointer = pointer + nSize;
		}

		/// <summary>
		/// Enlarges the blob by 'stepOfIncreasing' bytes
		/// </summary>
		private void IncreaseBlobSize() {
			// Recreates bigger buffer
			byte[] xIncreasedBlob = new byte[buffer.Length + stepOfIncreasing];
			// Existing bytes keep their offsets, so the pointer stays valid after the buffer
			// grows.
			buffer.CopyTo(xIncreasedBlob,0);
			// Re-place buffer
			buffer = xIncreasedBlob;
		}

		/// <summary>
		/// Adds record to blob, increases buffer length if exceeded
		/// </summary>
		public void AddRecord(int nParameterID, double nRecordValue, DateTime dtRecordTime) {
			// if buffer too small
			if(pointer + numberOfBytesPerRecord > buffer.Length) {
				// A single step is enough, because one record (20 bytes) is far smaller than the
				// 100000-byte step.
				IncreaseBlobSize();
			}
			UnsafePutRecordIntoBlob(nParameterID, nRecordValue, dtRecordTime);
		}
        		
		/// <summary>
		/// Reads record from blob by pointer
		/// </summary>
		private void ReadRecordFromBlob(out int nParameterID, out double nRecordValue, out long lRecordTime) {
			// This reads the same layout as UnsafeReadRecordFromBlob. BlockCopy throws
			// ArgumentException if fewer than 20 bytes remain.
			int nSize;

			// Read row id
			nSize = 4;
			int[] xParameterID = new int[1];
			Buffer.BlockCopy(buffer,pointer,xParameterID,0,nSize);
			pointer += nSize;

            // Read row value
            nSize = 8;
            double[] RecordValue = new double[1];
            Buffer.BlockCopy(buffer, pointer, RecordValue, 0, nSize);
		    pointer += nSize;

			// Read time
			nSize = 8;
			long[] lTime = new long[1];
			Buffer.BlockCopy(buffer,pointer,lTime,0,nSize);
			pointer += nSize;

            nParameterID  = xParameterID[0];
            nRecordValue  = RecordValue[0];
			lRecordTime   = lTime[0];
		}

		/// <summary>
		/// Reads record from blob by pointer
		/// </summary>
		public void ReadRecord(out int nParameterID, out double nRecordValue, out DateTime dtRecordTime) {
			long lTime;
			UnsafeReadRecordFromBlob(out nParameterID, out nRecordValue, out lTime);
			// Throws ArgumentOutOfRangeException if the stored ticks are outside the DateTime
			// range, for example when reading uninitialized or garbage bytes.
			dtRecordTime = new DateTime(lTime);
		}

		/// <summary>
		/// Reads record from blob by pointer
		/// </summary>
		public void ReadRecord(out int nParameterID, out double nRecordValue, out long lRecordTime) {
			// Returns the raw ticks without building a DateTime, so out-of-range values do not
			// throw here.
			UnsafeReadRecordFromBlob(out nParameterID, out nRecordValue, out lRecordTime);
		}
		
		/// <summary>
		/// Reset pointer
		/// </summary>
		public void Reset() {
			pointer = 0;
		}

		#endregion
	}
}
