using System;
using System.Drawing;
using System.Windows.Forms;
using DiverPocket.BL;

namespace DiverPocket.Gui.Controls
{
	/// <summary>
	/// Edits the steps (clusters) of the SamplingMethodController's temp method: one row per step
	/// with its number of samples (0 to 48000) and its interval (0 to 255). Each change is written
	/// straight into the temp method's cluster, and the sum of the samples of all steps is then
	/// reported through SummaryOfSamplesChanged.
	/// </summary>
	public class MethodEditor : UserControl
	{
		#region Variables and Properties

		/// <summary>
		/// The interval is stored in one byte of the cluster values.
		/// </summary>
		private const int MAXIMUMNUMBEROFINTERVALS = 255;
		private const int ROWHEIGHT = 21;

		// Instance of the SamplingMethodController.
		private SamplingMethodController samplingMethodController;

		private Label[] lblSteps;
		private NumericTexBox[] ntbNumberOfSamples;
		private NumericTexBox[] ntbNumberOfIntervals;

		/// <summary>
		/// Raised after a step's number of samples or interval was changed.
		/// </summary>
		public event MethodEditorEventHandler SummaryOfSamplesChanged;

		#endregion

		#region Constructors

		public MethodEditor()
		{
			samplingMethodController = SamplingMethodController.GetInstance();

			InitializeComponent();

			// The boxes are filled before their change events are wired, so loading a step does
			// not write a half-loaded row back into the temp method.
			LoadClusters();
			for (int i = 0; i < ntbNumberOfSamples.Length; i++)
			{
				ntbNumberOfSamples[i].NumericValueChanged += new EventHandler(ntbNumber_NumericValueChanged);
				ntbNumberOfIntervals[i].NumericValueChanged += new EventHandler(ntbNumber_NumericValueChanged);
			}
		}

		#endregion

		#region Control Events

		/// <summary>
		/// Both boxes of a row carry the row's index in Tag. An empty box counts as 0.
		/// </summary>
		private void ntbNumber_NumericValueChanged(object sender, EventArgs e)
		{
			int nIndex = (int)((Control)sender).Tag;
			OnClusterChanged(new MethodClusterEditorEventArgs(nIndex,
				ToInt(ntbNumberOfSamples[nIndex].NumericValue),
				ToInt(ntbNumberOfIntervals[nIndex].NumericValue)));
		}

		#endregion

		#region General Methods

		/// <summary>
		/// Stores the step in the temp method's cluster and raises SummaryOfSamplesChanged with the
		/// sum of the samples of all steps.
		/// </summary>
		private void OnClusterChanged(MethodClusterEditorEventArgs e)
		{
			SamplingMethodClusterCollection clusters = samplingMethodController.TempMethod.MethodClusters;
			SamplingMethodCluster cluster = clusters.GetSamplingMethodCluster(e.ClusterIndex);
			cluster.NumberOfSamples = e.NumberOfSamples;
			cluster.NumberOfIntervals = e.NumberOfIntervals;

			int nSummaryOfSamples = 0;
			for (int i = 0; i < clusters.Count; i++)
			{
				nSummaryOfSamples += clusters.GetSamplingMethodCluster(i).NumberOfSamples;
			}

			if (SummaryOfSamplesChanged != null)
			{
				SummaryOfSamplesChanged(this, new MethodEditorEventArgs(nSummaryOfSamples));
			}
		}

		/// <summary>
		/// Shows the steps of the temp method.
		/// </summary>
		private void LoadClusters()
		{
			SamplingMethodClusterCollection clusters = samplingMethodController.TempMethod.MethodClusters;
			for (int i = 0; i < ntbNumberOfSamples.Length; i++)
			{
				SamplingMethodCluster cluster = clusters.GetSamplingMethodCluster(i);
				ntbNumberOfSamples[i].NumericValue = (decimal)cluster.NumberOfSamples;
				ntbNumberOfIntervals[i].NumericValue = (decimal)cluster.NumberOfIntervals;
			}
		}

		private static int ToInt(object numericValue)
		{
			if (numericValue == null)
			{
				return 0;
			}
			return Convert.ToInt32(numericValue);
		}

		#endregion

		#region Component designer generated code

		/// <summary>
		/// One row per cluster of the temp method: the step number, then the number of samples,
		/// then the interval.
		/// </summary>
		private void InitializeComponent()
		{
			int nSteps = samplingMethodController.TempMethod.MethodClusters.Count;
			this.lblSteps = new Label[nSteps];
			this.ntbNumberOfSamples = new NumericTexBox[nSteps];
			this.ntbNumberOfIntervals = new NumericTexBox[nSteps];
			this.SuspendLayout();

			for (int i = 0; i < nSteps; i++)
			{
				this.lblSteps[i] = new Label();
				this.lblSteps[i].Location = new Point(0, i * ROWHEIGHT + 2);
				this.lblSteps[i].Size = new Size(36, ROWHEIGHT - 4);
				this.lblSteps[i].Text = (i + 1).ToString();
				this.lblSteps[i].TextAlign = ContentAlignment.TopCenter;

				this.ntbNumberOfSamples[i] = new NumericTexBox();
				this.ntbNumberOfSamples[i].Location = new Point(40, i * ROWHEIGHT);
				this.ntbNumberOfSamples[i].Size = new Size(96, ROWHEIGHT - 1);
				this.ntbNumberOfSamples[i].AllowDecimal = false;
				this.ntbNumberOfSamples[i].AllowNegative = false;
				this.ntbNumberOfSamples[i].Minimum = SamplingMethodClusterCollection.MinimumNumberOfSamples;
				this.ntbNumberOfSamples[i].Maximum = SamplingMethodClusterCollection.MaximumNumberOfSamples;
				this.ntbNumberOfSamples[i].Tag = i;
				this.ntbNumberOfSamples[i].TabIndex = i * 2;

				this.ntbNumberOfIntervals[i] = new NumericTexBox();
				this.ntbNumberOfIntervals[i].Location = new Point(140, i * ROWHEIGHT);
				this.ntbNumberOfIntervals[i].Size = new Size(80, ROWHEIGHT - 1);
				this.ntbNumberOfIntervals[i].AllowDecimal = false;
				this.ntbNumberOfIntervals[i].AllowNegative = false;
				this.ntbNumberOfIntervals[i].Minimum = 0;
				this.ntbNumberOfIntervals[i].Maximum = MAXIMUMNUMBEROFINTERVALS;
				this.ntbNumberOfIntervals[i].Tag = i;
				this.ntbNumberOfIntervals[i].TabIndex = i * 2 + 1;

				this.Controls.Add(this.lblSteps[i]);
				this.Controls.Add(this.ntbNumberOfSamples[i]);
				this.Controls.Add(this.ntbNumberOfIntervals[i]);
			}
			// 
			// MethodEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "MethodEditor";
			this.Size = new Size(224, nSteps * ROWHEIGHT);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
