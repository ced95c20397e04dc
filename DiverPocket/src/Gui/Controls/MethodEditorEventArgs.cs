using System;

namespace DiverPocket.Gui.Controls
{
	/// <summary>
	/// Carries the sum of the samples of all steps of the method being edited.
	/// </summary>
	public class MethodEditorEventArgs : EventArgs
	{
		private int summaryOfSamples;

		public MethodEditorEventArgs(int summaryOfSamples)
		{
			this.summaryOfSamples = summaryOfSamples;
		}

		public int SummaryOfSamples
		{
			get
			{
				return summaryOfSamples;
			}
		}
	}
}
