/*
 * Holds a fixed number of clusters numbered from 1 and converts them to and from the packed byte
 * form stored with a sampling method. Three checks cover the rows: each row is either all zero or
 * fully filled, filled rows come before empty ones, and samples add up to exactly 48000.
 */
using System;

namespace DiverPocket.BL
{
	internal class SamplingMethodClusterCollection
	{
		public static readonly int MinimumNumberOfSamples = 0;
		public static readonly int MaximumNumberOfSamples = 48000;

		private SamplingMethodCluster[] clusters;

		public SamplingMethodClusterCollection(int nCount)
		{
			clusters = new SamplingMethodCluster[nCount];

			for (int i = 0; i < nCount; i++)
			{
				SamplingMethodCluster cluster = new SamplingMethodCluster();
				cluster.ID = i + 1;
				clusters[i] = cluster;
			}
		}

		public int Count
		{
			get
			{
				return clusters.GetLength(0);
			}
		}

		/// <summary>
		/// Each cluster takes three bytes: samples high byte, samples low byte, then intervals. The
		/// length is rounded up to a multiple of 16 with zero padding, so ten clusters take 30
		/// bytes padded to 32, and 4800 samples pack as 18 and 192.
		/// </summary>
		public byte[] Values
		{
			get
			{
				int nByteArrayLength = Count * 3;
				if (nByteArrayLength % 16 > 0)
				{
					nByteArrayLength = (nByteArrayLength / 16 + 1) * 16;
				}
				byte[] buffer = new byte[nByteArrayLength];

				for (int i = 0; i < Count; i++)
				{
					byte nByteMSB = (byte)(clusters[i].NumberOfSamples / 256);
					buffer[i * 3] = nByteMSB;

					byte nByteLSB = (byte)(clusters[i].NumberOfSamples % 256);
					buffer[i * 3 + 1] = nByteLSB;

					buffer[i * 3 + 2] = (byte)clusters[i].NumberOfIntervals;
				}

				return buffer;
			}
			// A null value is ignored. Otherwise the array must hold at least three bytes per
			// cluster, and any padding past that is not read.
			set
			{
				if (value == null)
				{
					return;
				}

				if (Count == 0)
				{
					return;
				}

				for (int i = 0; i < Count; i++)
				{
					clusters[i].NumberOfSamples = value[i * 3] * 256 + value[i * 3 + 1];
					clusters[i].NumberOfIntervals = value[i * 3 + 2];
				}
			}
		}

		public static bool IsValidNumberOfSamples(string strNumberOfSamples)
		{
			if (!Utility.IsInteger(strNumberOfSamples))
			{
				return false;
			}

			int nNumberOfSamples = Convert.ToInt32(strNumberOfSamples);
			if (!Utility.IsInRange(nNumberOfSamples, MinimumNumberOfSamples, MaximumNumberOfSamples))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A row with samples but no intervals, or intervals but no samples, fails; for example,
		/// 100 samples with 0 intervals.
		/// </summary>
		public bool IsValidClustersEveryRow()
		{
			for (int i = 0; i < Count; i++)
			{
				if (clusters[i].NumberOfSamples == 0 || clusters[i].NumberOfIntervals == 0)
				{
					if ((clusters[i].NumberOfIntervals + clusters[i].NumberOfSamples) != 0)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Once a row has zero samples, any later row with samples fails, as with sample counts
		/// 100, 0, 50.
		/// </summary>
		public bool IsValidClustersAllRows()
		{
			bool emptyClusterOccurred = false;

			for (int i = 0; i < Count; i++)
			{
				if (emptyClusterOccurred && clusters[i].NumberOfSamples != 0)
				{
					return false;
				}
				if (!emptyClusterOccurred && clusters[i].NumberOfSamples == 0)
				{
					emptyClusterOccurred = true;
				}
			}

			return true;
		}

		public bool IsValidClustersSummary()
		{
			int nTotalNumberOfSamples = 0;
			for (int i = 0; i < Count; i++)
			{
				nTotalNumberOfSamples += clusters[i].NumberOfSamples;
			}

			if (nTotalNumberOfSamples != MaximumNumberOfSamples)
			{
				return false;
			}

			return true;
		}

		public SamplingMethodCluster GetSamplingMethodCluster(int nIndex)
		{
			return clusters[nIndex];
		}
	}
}
