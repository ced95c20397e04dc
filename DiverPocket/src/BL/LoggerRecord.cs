/*
 * Holds logged samples in memory: each LoggerRecord pairs one timestamp with a fixed-size array of
 * doubles, one per parameter, and LoggerRecordCollection is a fixed-size array of records that
 * serves as its own enumerator. The collection has no indexer, so slots are filled by calling
 * Reset and MoveNext and assigning Current, and are read the same way or with foreach. Both types
 * copy deeply, so each record gets its own value array.
 */
using System;
using System.Collections;


namespace DiverPocket.BL
{
    /// <summary>
    /// Saved records from the logger's memory.  
    /// </summary>
    public class LoggerRecord
    {
        private DateTime recordTime;
        private double[] recordValues;
        private int numberOfParameters;

        /// <summary>
        /// The array size is fixed here, and SetValue and GetValue throw IndexOutOfRangeException
        /// outside 0 to nNumberOfParameters − 1.
        /// </summary>
        public LoggerRecord(int nNumberOfParameters)
        {
            this.recordValues = new double[nNumberOfParameters];
            this.numberOfParameters = nNumberOfParameters;
        }

        public LoggerRecord(LoggerRecord loggerRecord)
        {
            // A null source leaves the new record with no value array and zero parameters, so
            // GetValue on it throws.
            if (loggerRecord == null)
                return;

            this.recordTime = loggerRecord.recordTime;
            this.numberOfParameters = loggerRecord.numberOfParameters;
            this.recordValues = new double[numberOfParameters];
            for (int nIndex = 0; nIndex < this.numberOfParameters; nIndex++)
            {
                recordValues[nIndex] = loggerRecord.recordValues[nIndex];
            }
        }

        /// <summary>
        /// Replaces this record's array with a fresh copy sized to the source, so the parameter
        /// count can change. Returns false only for a null source.
        /// </summary>
        public bool CopyValueFrom(LoggerRecord loggerRecord)
        {
            if (loggerRecord == null)
                return false;

            this.recordTime = loggerRecord.recordTime;
            this.numberOfParameters = loggerRecord.numberOfParameters;
            this.recordValues = new double[numberOfParameters];
            for (int nIndex = 0; nIndex < this.numberOfParameters; nIndex++)
            {
                recordValues[nIndex] = loggerRecord.recordValues[nIndex];
            }

            return true;
        }

        public void SetValue(int nParameterIndex, double nRecordValue)
        {
            recordValues[nParameterIndex] = nRecordValue;
        }

        public double GetValue(int nParameterIndex)
        {
            return recordValues[nParameterIndex];
        }

        public DateTime RecordTime
        {
            get
            {
                return recordTime;
            }
            set
            {
                recordTime = value;
            }
        }

        public int NumberOfParameters
        {
            get
            {
                return this.numberOfParameters;
            }
        }
    }


    /// <summary>
    /// Add IEnumerator implementation so we can use foreach statement on LoggerRecordCollection
    /// This way, we will be silent about the IEnumerator implementation.
    /// </summary>
    public class LoggerRecordCollection : IEnumerable, IEnumerator
    {
        private LoggerRecord[] loggerRecords;
        private int index = -1;
        private int count = -1;

        /// <summary>
        /// A size of zero or less gives an empty collection with no array, and MoveNext then
        /// returns false at once.
        /// </summary>
        public LoggerRecordCollection(int nSize)
        {
            if (nSize <= 0)
            {
                this.count = 0;
                return;
            }

            this.loggerRecords = new LoggerRecord[nSize];
            this.count = nSize;
        }

        public bool CopyValueFrom(LoggerRecordCollection loggerRecordCollection)
        {
            if (loggerRecordCollection == null)
                return false;

            // The enumeration position is copied too. When the source count is zero, the existing
            // array is kept, though Count reports zero.
            this.index = loggerRecordCollection.index;
            this.count = loggerRecordCollection.count;
            if (count > 0)
            {
                this.loggerRecords = new LoggerRecord[count];
                for (int nIndex = 0; nIndex < this.count; nIndex++)
                {
                    // Source slots that were never set become records without values, because the
                    // copy constructor returns early on null.
                    loggerRecords[nIndex] = new LoggerRecord(loggerRecordCollection.loggerRecords[nIndex]);
                }
            }

            return true;
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }


        /// <summary>
        /// Returns the collection itself without resetting it, so the position is shared, and a
        /// second foreach yields nothing unless Reset is called first.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public void Reset()
        {
            index = -1;
        }

        public object Current
        {
            get
            {
                try
                {
                    // Before the first MoveNext the index is −1, which falls into the catch and
                    // comes out as InvalidOperationException.
                    return (LoggerRecord)loggerRecords[index];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
            set
            {
                try
                {
                    // This setter is the only way to put a record into a slot, at the current
                    // enumeration position.
                    loggerRecords[index] = (LoggerRecord)value;
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        public bool MoveNext()
        {
            // With count 3 the index moves to 0, 1 and 2 over three calls. The fourth call returns
            // false and leaves the index at 2.
            if (index < count - 1)
            {
                index++;
                return true;
            }
            return false;
        }
    }
}
