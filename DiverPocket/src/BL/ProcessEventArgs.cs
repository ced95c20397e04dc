/*
 * Event data carrying a progress percentage; setting Percent also calls PDA.KeepProgramAlive on
 * each update.
 */
using System;


namespace DiverPocket.BL {
	/// <summary>
	/// Summary description for ProcessEventArgs.
	/// </summary>
	public class ProcessEventArgs : EventArgs {
		private int percent;

		public ProcessEventArgs()
		{
			this.percent = 0;
		}

		public int Percent {
			get {
				return this.percent;	
			}
			set {
				this.percent = value;
				PDA.KeepProgramAlive();
			}
		}

	}
}
