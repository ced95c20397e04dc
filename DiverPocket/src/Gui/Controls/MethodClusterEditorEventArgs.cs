using System;

namespace DiverPocket.Gui.Controls
{
	/// <summary>
	/// Carries the values of one edited step (cluster): its 0-based index, its number of samples
	/// and its interval.
	/// </summary>
	public class MethodClusterEditorEventArgs : EventArgs
	{
		private int clusterIndex;
		private int numberOfSamples;
		private int numberOfIntervals;

		public MethodClusterEditorEventArgs(int clusterIndex, int numberOfSamples, int numberOfIntervals)
		{
			this.clusterIndex = clusterIndex;
			this.numberOfSamples = numberOfSamples;
			this.numberOfIntervals = numberOfIntervals;
		}

		public int ClusterIndex
		{
			get
			{
				return clusterIndex;
			}
		}

		public int NumberOfSamples
		{
			get
			{
				return numberOfSamples;
			}
		}

		public int NumberOfIntervals
		{
			get
			{
				return numberOfIntervals;
			}
		}
	}
}
