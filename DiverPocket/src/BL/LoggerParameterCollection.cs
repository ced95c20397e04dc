/*
 * Holds a fixed-length array of LoggerParameter objects and enumerates the first Count entries.
 * The array is built either as empty slots of a given size or from the rows of a parameter table.
 * CopyValueFrom replaces the contents with fresh copies of each source element.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Windows.Forms;


namespace DiverPocket.BL
{
	public class LoggerParameterCollection : IEnumerable
	{
		public LoggerParameterCollection(int nSize)
		{
			if (nSize <= 0)
			{
				count = 0;
				return;
			}

            loggerParameters = new LoggerParameter[nSize];
   
            count = nSize;
		}

		/// <summary>
		/// A null table leaves count at its initial -1 with no array. Rows are read in parameter_id
		/// order by column index, and columns 0, 5 and 6 must hold Int32 values for the unboxing
		/// casts.
		/// </summary>
		public LoggerParameterCollection(DataTable dtLoggerParameters)
		{
			if (dtLoggerParameters != null)
			{
				if (dtLoggerParameters.Rows.Count <= 0)
				{
					count = 0;
					return;
				}

				loggerParameters = new LoggerParameter[dtLoggerParameters.Rows.Count];

				DataView dataView = new DataView(dtLoggerParameters);
				dataView.Sort = "parameter_id";

				for (int i = 0; i < dtLoggerParameters.Rows.Count; ++ i)
				{
					loggerParameters[i] = new LoggerParameter((int)dataView[i].Row[0],
															  dataView[i].Row[1].ToString(),
															  Convert.ToDouble(dataView[i].Row[3]),
															  Convert.ToDouble(dataView[i].Row[4]),
															  dataView[i].Row[2].ToString(),
															  Convert.ToDouble(dataView[i].Row[7]),
															  dataView[i].Row[8].ToString(),
															  Convert.ToInt32(dataView[i].Row[9]),
															  dataView[i].Row[10].ToString(),
															  (ChartAxis)(int)dataView[i].Row[5],
															  (ChartType)(int)dataView[i].Row[6]);
				}

				count = dtLoggerParameters.Rows.Count;
			}
		}

		public bool CopyValueFrom(LoggerParameterCollection loggerParameterCollection)
		{
			if (loggerParameterCollection == null)
			{
				return false;
			}

			this.count = loggerParameterCollection.count;
			if (this.count > 0)
			{
				// The source array length must equal its count, as both constructors ensure for
				// positive sizes, or the index runs past the end.
				this.loggerParameters = new LoggerParameter[this.count];

				int nIndex = 0;
				foreach (LoggerParameter loggerParameter in loggerParameterCollection.loggerParameters)
				{
					this.loggerParameters[nIndex] = new LoggerParameter(loggerParameter);
					++ nIndex;
				}
			}

			return true;
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public IEnumerator GetEnumerator() 
		{
			// A negative Count yields nothing, and slots left empty by the size constructor yield
			// null.
			for (int i = 0; i < Count; i++) 
				yield return loggerParameters[i];
		}

		private LoggerParameter[] loggerParameters;
		private int count = -1;
    }
}
