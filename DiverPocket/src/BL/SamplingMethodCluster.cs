/*
 * Holds one cluster row of a sampling method: an ID that the collection numbers from 1, a sample
 * count and an interval count, all zero at creation.
 */
namespace DiverPocket.BL
{
	internal class SamplingMethodCluster
	{
		private int id;
		private int numberOfSamples;
		private int numberOfIntervals;

		public SamplingMethodCluster()
		{
			id = 0;
			numberOfSamples = 0;
			numberOfIntervals = 0;
		}

		public int NumberOfSamples
		{
			get
			{
				return numberOfSamples;
			}
			set
			{
				numberOfSamples = value;
			}
		}

		public int NumberOfIntervals
		{
			get
			{
				return numberOfIntervals;
			}
			set
			{
				numberOfIntervals = value;
			}
		}

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
	}
}
