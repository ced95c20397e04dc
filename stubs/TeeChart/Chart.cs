// Stand-in for the parts of the TeeChart Pocket chart control (namespace Steema.TeeChart) that
// frmPlot and frmCalibration set: 3D aspect, header, legend, axes with their limits, offsets,
// titles and scrolling, zoom, the series list and the AfterDraw event. Each part keeps its state
// and repaints the chart it belongs to.
using System;
using System.Collections;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Pocket;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart
{
	/// <summary>
	/// Handles the chart's AfterDraw event.
	/// </summary>
	public delegate void PaintChartEventHandler(object sender, Graphics3D g);

	/// <summary>
	/// Where the legend is drawn.
	/// </summary>
	public enum LegendAlignments
	{
		Top
	}

	/// <summary>
	/// The look of the chart: flat or 3D.
	/// </summary>
	public class Aspect
	{
		private readonly TChart chart;
		private bool view3D = true;

		internal Aspect(TChart chart)
		{
			this.chart = chart;
		}

		public bool View3D
		{
			get { return view3D; }
			set { view3D = value; chart.Invalidate(); }
		}
	}

	/// <summary>
	/// The title line above the chart; drawn when visible and not empty.
	/// </summary>
	public class Header
	{
		private readonly TChart chart;
		private bool visible = true;
		private string text = "";

		internal Header(TChart chart)
		{
			this.chart = chart;
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; chart.Invalidate(); }
		}

		public string Text
		{
			get { return text; }
			set { text = value; chart.Invalidate(); }
		}
	}

	/// <summary>
	/// The list of series titles. With CheckBoxes each entry has a box that shows or hides its
	/// series; with FontSeriesColor each title is written in its series' color.
	/// </summary>
	public class Legend
	{
		private readonly TChart chart;
		private readonly ChartFont font;
		private bool visible = true;
		private LegendAlignments alignment = LegendAlignments.Top;
		private bool checkBoxes;
		private bool fontSeriesColor;

		internal Legend(TChart chart)
		{
			this.chart = chart;
			this.font = new ChartFont(chart, 8);
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; chart.Invalidate(); }
		}

		public LegendAlignments Alignment
		{
			get { return alignment; }
			set { alignment = value; chart.Invalidate(); }
		}

		public ChartFont Font
		{
			get { return font; }
		}

		public bool CheckBoxes
		{
			get { return checkBoxes; }
			set { checkBoxes = value; chart.Invalidate(); }
		}

		public bool FontSeriesColor
		{
			get { return fontSeriesColor; }
			set { fontSeriesColor = value; chart.Invalidate(); }
		}
	}

	/// <summary>
	/// The caption written along an axis.
	/// </summary>
	public class AxisTitle
	{
		private readonly TChart chart;
		private string caption = "";

		internal AxisTitle(TChart chart)
		{
			this.chart = chart;
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; chart.Invalidate(); }
		}
	}

	/// <summary>
	/// One axis. Until Minimum or Maximum is set (or the axis is zoomed or scrolled) its limits
	/// follow the series drawn on it. The offsets are pixels kept free at either end.
	/// </summary>
	public class Axis
	{
		private readonly TChart chart;
		private readonly AxisTitle title;
		private double minimum;
		private double maximum;
		private bool automatic = true;
		private int minimumOffset;
		private int maximumOffset;
		private float startPos;
		private float endPos;

		internal Axis(TChart chart)
		{
			this.chart = chart;
			this.title = new AxisTitle(chart);
		}

		public double Minimum
		{
			get { return minimum; }
			set { minimum = value; automatic = false; chart.Invalidate(); }
		}

		public double Maximum
		{
			get { return maximum; }
			set { maximum = value; automatic = false; chart.Invalidate(); }
		}

		public int MinimumOffset
		{
			get { return minimumOffset; }
			set { minimumOffset = value; chart.Invalidate(); }
		}

		public int MaximumOffset
		{
			get { return maximumOffset; }
			set { maximumOffset = value; chart.Invalidate(); }
		}

		public AxisTitle Title
		{
			get { return title; }
		}

		/// <summary>
		/// Moves both limits by offset. With checkLimits the axis does not move past the values
		/// of its series.
		/// </summary>
		public void Scroll(double offset, bool checkLimits)
		{
			chart.AdjustAxes();
			if (checkLimits)
			{
				double dataMin, dataMax;
				if (chart.DataRange(this, out dataMin, out dataMax) &&
					(minimum + offset < dataMin || maximum + offset > dataMax))
				{
					return;
				}
			}
			SetMinMax(minimum + offset, maximum + offset);
		}

		internal bool Automatic
		{
			get { return automatic; }
		}

		/// <summary>
		/// Sets both limits and takes the axis out of automatic mode.
		/// </summary>
		internal void SetMinMax(double min, double max)
		{
			minimum = min;
			maximum = max;
			automatic = false;
			chart.Invalidate();
		}

		/// <summary>
		/// Sets the limits found from the series while the axis is automatic.
		/// </summary>
		internal void SetAutomaticMinMax(double min, double max)
		{
			minimum = min;
			maximum = max;
		}

		/// <summary>
		/// Places the axis on the screen: startPos is the pixel of Minimum, endPos that of Maximum,
		/// the offsets already taken off.
		/// </summary>
		internal void SetPixels(float start, float end)
		{
			startPos = start;
			endPos = end;
		}

		/// <summary>
		/// The pixel of a value; the middle of the axis when both limits are equal.
		/// </summary>
		internal float CalcPos(double value)
		{
			if (maximum == minimum)
			{
				return (startPos + endPos) / 2;
			}
			return (float)(startPos + (value - minimum) / (maximum - minimum) * (endPos - startPos));
		}
	}

	/// <summary>
	/// The chart's three axes.
	/// </summary>
	public class Axes
	{
		private readonly Axis left;
		private readonly Axis right;
		private readonly Axis bottom;

		internal Axes(TChart chart)
		{
			left = new Axis(chart);
			right = new Axis(chart);
			bottom = new Axis(chart);
		}

		public Axis Left
		{
			get { return left; }
		}

		public Axis Right
		{
			get { return right; }
		}

		public Axis Bottom
		{
			get { return bottom; }
		}
	}

	/// <summary>
	/// Zooms every axis about its middle.
	/// </summary>
	public class Zoom
	{
		private readonly TChart chart;

		internal Zoom(TChart chart)
		{
			this.chart = chart;
		}

		/// <summary>
		/// Above 100 zooms in, below 100 zooms out: at 200 each axis shows half its span.
		/// </summary>
		public void ZoomPercent(double percentZoom)
		{
			chart.AdjustAxes();
			foreach (Axis axis in new Axis[] { chart.Axes.Left, chart.Axes.Right, chart.Axes.Bottom })
			{
				double middle = (axis.Minimum + axis.Maximum) / 2;
				double half = (axis.Maximum - axis.Minimum) / 2 * 100 / percentZoom;
				axis.SetMinMax(middle - half, middle + half);
			}
		}
	}

	/// <summary>
	/// The series shown by a chart, drawn in the order they were added.
	/// </summary>
	public class SeriesCollection : IEnumerable
	{
		private readonly TChart chart;
		private readonly ArrayList list = new ArrayList();

		internal SeriesCollection(TChart chart)
		{
			this.chart = chart;
		}

		public Series Add(Series series)
		{
			list.Add(series);
			series.Chart = chart;
			chart.Invalidate();
			return series;
		}

		/// <summary>
		/// Removes every series from the chart; the series keep their points.
		/// </summary>
		public void Clear()
		{
			foreach (Series series in list)
			{
				series.Chart = null;
			}
			list.Clear();
			chart.Invalidate();
		}

		public int Count
		{
			get { return list.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
