// Stand-in for the series styles of the TeeChart Pocket chart control (Steema.TeeChart.Styles):
// FastLine and Bar as frmPlot and frmCalibration use them. A series keeps the points it is given
// (x as OLE date, y as value) and draws itself on the axes of the chart it was added to.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Pocket;

namespace Steema.TeeChart.Styles
{
	/// <summary>
	/// The vertical axis a series is drawn against.
	/// </summary>
	public enum VerticalAxis
	{
		Left,
		Right
	}

	/// <summary>
	/// The x or y values of a series. DateTime tells that the values are dates, so the axis
	/// labels them as dates.
	/// </summary>
	public class ValueList
	{
		private readonly Series owner;
		private readonly List<double> values = new List<double>();
		private bool dateTime;

		internal ValueList(Series owner)
		{
			this.owner = owner;
		}

		public bool DateTime
		{
			get { return dateTime; }
			set { dateTime = value; owner.Repaint(); }
		}

		internal List<double> Values
		{
			get { return values; }
		}

		internal double Min
		{
			get
			{
				double min = 0;
				for (int i = 0; i < values.Count; i++)
				{
					if (i == 0 || values[i] < min) min = values[i];
				}
				return min;
			}
		}

		internal double Max
		{
			get
			{
				double max = 0;
				for (int i = 0; i < values.Count; i++)
				{
					if (i == 0 || values[i] > max) max = values[i];
				}
				return max;
			}
		}
	}

	/// <summary>
	/// The value labels drawn at each point of a series.
	/// </summary>
	public class SeriesMarks
	{
		private readonly Series owner;
		private bool visible;

		internal SeriesMarks(Series owner, bool visible)
		{
			this.owner = owner;
			this.visible = visible;
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; owner.Repaint(); }
		}
	}

	/// <summary>
	/// A chart series: a title for the legend, a color, the points and the vertical axis.
	/// </summary>
	public abstract class Series
	{
		private readonly ValueList xValues;
		private readonly ValueList yValues;
		private readonly SeriesMarks marks;
		private string title = "";
		private Color color = Color.Red;
		private VerticalAxis vertAxis = VerticalAxis.Left;
		private TChart chart;
		private bool active = true;

		protected Series(bool marksVisible)
		{
			xValues = new ValueList(this);
			yValues = new ValueList(this);
			marks = new SeriesMarks(this, marksVisible);
		}

		public ValueList XValues
		{
			get { return xValues; }
		}

		public SeriesMarks Marks
		{
			get { return marks; }
		}

		public string Title
		{
			get { return title; }
			set { title = value; Repaint(); }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; Repaint(); }
		}

		public VerticalAxis VertAxis
		{
			get { return vertAxis; }
			set { vertAxis = value; Repaint(); }
		}

		/// <summary>
		/// Adds a point at the given time; returns its index.
		/// </summary>
		public int Add(DateTime x, double y)
		{
			xValues.Values.Add(x.ToOADate());
			yValues.Values.Add(y);
			Repaint();
			return xValues.Values.Count - 1;
		}

		/// <summary>
		/// Removes all points.
		/// </summary>
		public void Clear()
		{
			xValues.Values.Clear();
			yValues.Values.Clear();
			Repaint();
		}

		public double MinXValue()
		{
			return xValues.Min;
		}

		public double MaxXValue()
		{
			return xValues.Max;
		}

		public double MinYValue()
		{
			return yValues.Min;
		}

		public double MaxYValue()
		{
			return yValues.Max;
		}

		/// <summary>
		/// The chart the series was added to, or null.
		/// </summary>
		internal TChart Chart
		{
			get { return chart; }
			set { chart = value; }
		}

		/// <summary>
		/// False while the series is switched off by its legend check box.
		/// </summary>
		internal bool Active
		{
			get { return active; }
			set { active = value; Repaint(); }
		}

		internal int Count
		{
			get { return xValues.Values.Count; }
		}

		internal double X(int index)
		{
			return xValues.Values[index];
		}

		internal double Y(int index)
		{
			return yValues.Values[index];
		}

		internal void Repaint()
		{
			if (chart != null)
			{
				chart.Invalidate();
			}
		}

		/// <summary>
		/// Draws the series inside plotRect against the given axes.
		/// </summary>
		internal abstract void Draw(Graphics3D g, Rectangle plotRect, Axis horizAxis, Axis vertAxis);

		/// <summary>
		/// Draws the sample shown before the title in the legend.
		/// </summary>
		internal abstract void DrawLegendSymbol(Graphics3D g, Rectangle rect);

		/// <summary>
		/// Writes each point's value above it when the marks are visible.
		/// </summary>
		protected void DrawMarks(Graphics3D g, Axis horizAxis, Axis vertAxis)
		{
			if (!marks.Visible)
			{
				return;
			}
			for (int i = 0; i < Count; i++)
			{
				string text = Y(i).ToString("0.###", CultureInfo.CurrentCulture);
				g.TextBox(text, horizAxis.CalcPos(X(i)), vertAxis.CalcPos(Y(i)) - 4, color);
			}
		}
	}

	/// <summary>
	/// A series drawn as a line through its points.
	/// </summary>
	public class FastLine : Series
	{
		public FastLine() : base(false)
		{
		}

		internal override void Draw(Graphics3D g, Rectangle plotRect, Axis horizAxis, Axis vertAxis)
		{
			if (Count > 1)
			{
				PointF[] points = new PointF[Count];
				for (int i = 0; i < Count; i++)
				{
					points[i] = new PointF(horizAxis.CalcPos(X(i)), vertAxis.CalcPos(Y(i)));
				}
				g.Polyline(points, Color);
			}
			else if (Count == 1)
			{
				g.Point(horizAxis.CalcPos(X(0)), vertAxis.CalcPos(Y(0)), Color);
			}
			DrawMarks(g, horizAxis, vertAxis);
		}

		internal override void DrawLegendSymbol(Graphics3D g, Rectangle rect)
		{
			int y = rect.Top + rect.Height / 2;
			g.Polyline(new PointF[] { new PointF(rect.Left, y), new PointF(rect.Right, y) }, Color);
		}
	}

	/// <summary>
	/// A series drawn as one bar per point, standing on the bottom of the plot area.
	/// </summary>
	public class Bar : Series
	{
		public Bar() : base(true)
		{
		}

		internal override void Draw(Graphics3D g, Rectangle plotRect, Axis horizAxis, Axis vertAxis)
		{
			if (Count == 0)
			{
				return;
			}
			// Bars share the width evenly, with a gap of 30% between neighbours.
			float width = Math.Max(1f, plotRect.Width * 0.7f / Count);
			for (int i = 0; i < Count; i++)
			{
				float x = horizAxis.CalcPos(X(i));
				float top = vertAxis.CalcPos(Y(i));
				float bottom = plotRect.Bottom;
				if (top > bottom)
				{
					top = bottom;
				}
				g.Box(new RectangleF(x - width / 2, top, width, bottom - top), Color);
			}
			DrawMarks(g, horizAxis, vertAxis);
		}

		internal override void DrawLegendSymbol(Graphics3D g, Rectangle rect)
		{
			g.Box(new RectangleF(rect.Left + 2, rect.Top, rect.Width - 4, rect.Height), Color);
		}
	}
}
