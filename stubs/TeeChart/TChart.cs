// Stand-in for the TeeChart Pocket chart control (Steema.TeeChart.Pocket.TChart) that frmPlot and
// frmCalibration place on their panels. A Windows Forms control that draws, with GDI+ in OnPaint,
// the header, the legend on top, the left, right and bottom axes with their labels and titles, and
// every series on its axes; 3D adds a back wall and depth to lines and bars. A tap on a legend
// check box shows or hides that series.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart.Pocket
{
	public class TChart : Control
	{
		private const int Depth3D = 8;
		private const int CheckBoxSize = 9;
		private const int SymbolWidth = 14;

		private readonly Aspect aspect;
		private readonly Header header;
		private readonly Legend legend;
		private readonly Axes axes;
		private readonly Zoom zoom;
		private readonly SeriesCollection series;
		private readonly Font labelFont = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);

		// Check box of each legend entry as last drawn, for the taps.
		private readonly List<KeyValuePair<Rectangle, Series>> legendBoxes = new List<KeyValuePair<Rectangle, Series>>();

		public event PaintChartEventHandler AfterDraw;

		public TChart()
		{
			aspect = new Aspect(this);
			header = new Header(this);
			legend = new Legend(this);
			axes = new Axes(this);
			zoom = new Zoom(this);
			series = new SeriesCollection(this);
			BackColor = Color.White;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public Aspect Aspect
		{
			get { return aspect; }
		}

		public Header Header
		{
			get { return header; }
		}

		public Legend Legend
		{
			get { return legend; }
		}

		public Axes Axes
		{
			get { return axes; }
		}

		public Zoom Zoom
		{
			get { return zoom; }
		}

		public SeriesCollection Series
		{
			get { return series; }
		}

		/// <summary>
		/// The vertical axis a series is drawn against.
		/// </summary>
		private Axis VertAxisOf(Series s)
		{
			return s.VertAxis == VerticalAxis.Right ? axes.Right : axes.Left;
		}

		/// <summary>
		/// The smallest and largest value of the shown series on an axis; false when none has
		/// points.
		/// </summary>
		internal bool DataRange(Axis axis, out double min, out double max)
		{
			bool found = false;
			min = 0;
			max = 0;
			foreach (Series s in series)
			{
				if (!s.Active || s.Count == 0 || (axis != axes.Bottom && VertAxisOf(s) != axis))
				{
					continue;
				}
				double sMin = axis == axes.Bottom ? s.MinXValue() : s.MinYValue();
				double sMax = axis == axes.Bottom ? s.MaxXValue() : s.MaxYValue();
				if (!found || sMin < min) min = sMin;
				if (!found || sMax > max) max = sMax;
				found = true;
			}
			return found;
		}

		/// <summary>
		/// Gives the automatic axes the range of their series; equal limits are widened by one.
		/// </summary>
		internal void AdjustAxes()
		{
			foreach (Axis axis in new Axis[] { axes.Left, axes.Right, axes.Bottom })
			{
				double min, max;
				if (axis.Automatic && DataRange(axis, out min, out max))
				{
					if (min == max)
					{
						min -= 1;
						max += 1;
					}
					axis.SetAutomaticMinMax(min, max);
				}
			}
		}

		private bool IsUsed(VerticalAxis vertical)
		{
			foreach (Series s in series)
			{
				if (s.Active && s.VertAxis == vertical)
				{
					return true;
				}
			}
			return false;
		}

		private bool BottomIsDateTime()
		{
			foreach (Series s in series)
			{
				if (s.XValues.DateTime)
				{
					return true;
				}
			}
			return false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			int top = 2;

			if (header.Visible && header.Text != "")
			{
				SizeF size = g.MeasureString(header.Text, Font);
				g.DrawString(header.Text, Font, Brushes.Black, (Width - size.Width) / 2, top);
				top += (int)size.Height + 2;
			}

			legendBoxes.Clear();
			if (legend.Visible && series.Count > 0)
			{
				top = DrawLegend(g, top) + 2;
			}

			AdjustAxes();
			bool leftUsed = IsUsed(VerticalAxis.Left);
			bool rightUsed = IsUsed(VerticalAxis.Right);
			if (!leftUsed && !rightUsed)
			{
				leftUsed = true;
			}

			int depth = aspect.View3D ? Depth3D : 0;
			int labelHeight = (int)g.MeasureString("0", labelFont).Height;
			int leftMargin = leftUsed ? VerticalAxisWidth(g, axes.Left) : 4;
			int rightMargin = rightUsed ? VerticalAxisWidth(g, axes.Right) : 4;
			Rectangle plot = new Rectangle(leftMargin, top + depth + labelHeight / 2,
				Width - leftMargin - rightMargin - depth, Height - top - depth - labelHeight / 2 - 2 * labelHeight - 4);
			if (plot.Width < 10 || plot.Height < 10)
			{
				RaiseAfterDraw(g, depth);
				return;
			}

			axes.Bottom.SetPixels(plot.Left + axes.Bottom.MinimumOffset, plot.Right - axes.Bottom.MaximumOffset);
			axes.Left.SetPixels(plot.Bottom - axes.Left.MinimumOffset, plot.Top + axes.Left.MaximumOffset);
			axes.Right.SetPixels(plot.Bottom - axes.Right.MinimumOffset, plot.Top + axes.Right.MaximumOffset);

			// The back wall sits depth pixels behind the front frame.
			Rectangle wall = new Rectangle(plot.Left + depth, plot.Top - depth, plot.Width, plot.Height);
			g.FillRectangle(Brushes.WhiteSmoke, wall);
			g.DrawRectangle(Pens.Gray, wall);
			if (depth > 0)
			{
				g.DrawLine(Pens.Gray, plot.Left, plot.Bottom, wall.Left, wall.Bottom);
				g.DrawLine(Pens.Gray, plot.Left, plot.Top, wall.Left, wall.Top);
				g.DrawLine(Pens.Gray, plot.Right, plot.Bottom, wall.Right, wall.Bottom);
			}

			if (leftUsed)
			{
				DrawVerticalAxis(g, axes.Left, plot, depth, true);
			}
			if (rightUsed)
			{
				DrawVerticalAxis(g, axes.Right, plot, depth, false);
			}
			DrawBottomAxis(g, plot, depth);

			Region oldClip = g.Clip;
			g.SetClip(new Rectangle(plot.Left, plot.Top - depth, plot.Width + depth + 1, plot.Height + depth + 1));
			Graphics3D g3D = new Graphics3D(g, depth, labelFont);
			foreach (Series s in series)
			{
				if (s.Active)
				{
					s.Draw(g3D, plot, axes.Bottom, VertAxisOf(s));
				}
			}
			g.Clip = oldClip;

			g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
			g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
			if (rightUsed)
			{
				g.DrawLine(Pens.Black, plot.Right, plot.Top, plot.Right, plot.Bottom);
			}

			RaiseAfterDraw(g, depth);
		}

		private void RaiseAfterDraw(Graphics g, int depth)
		{
			if (AfterDraw != null)
			{
				AfterDraw(this, new Graphics3D(g, depth, labelFont));
			}
		}

		/// <summary>
		/// Draws the legend entries in rows from the top; returns the y below the last row.
		/// </summary>
		private int DrawLegend(Graphics g, int top)
		{
			Font font = legend.Font.DrawingFont;
			int rowHeight = (int)g.MeasureString("0", font).Height;
			int x = 4;
			int y = top;
			Graphics3D flat = new Graphics3D(g, 0, labelFont);
			foreach (Series s in series)
			{
				int boxWidth = legend.CheckBoxes ? CheckBoxSize + 3 : 0;
				int width = boxWidth + SymbolWidth + 3 + (int)g.MeasureString(s.Title, font).Width + 6;
				if (x > 4 && x + width > Width)
				{
					x = 4;
					y += rowHeight;
				}
				int middle = y + rowHeight / 2;
				if (legend.CheckBoxes)
				{
					Rectangle box = new Rectangle(x, middle - CheckBoxSize / 2, CheckBoxSize, CheckBoxSize);
					g.FillRectangle(Brushes.White, box);
					g.DrawRectangle(Pens.Black, box);
					if (s.Active)
					{
						g.DrawLine(Pens.Black, box.Left + 2, middle, box.Left + 4, box.Bottom - 2);
						g.DrawLine(Pens.Black, box.Left + 4, box.Bottom - 2, box.Right - 2, box.Top + 2);
					}
					legendBoxes.Add(new KeyValuePair<Rectangle, Series>(new Rectangle(x, y, width, rowHeight), s));
				}
				s.DrawLegendSymbol(flat, new Rectangle(x + boxWidth, middle - 3, SymbolWidth, 6));
				using (Brush brush = new SolidBrush(legend.FontSeriesColor ? s.Color : ForeColor))
				{
					g.DrawString(s.Title, font, brush, x + boxWidth + SymbolWidth + 3, y);
				}
				x += width;
			}
			return y + rowHeight;
		}

		/// <summary>
		/// Room taken by a vertical axis: its widest label and its title.
		/// </summary>
		private int VerticalAxisWidth(Graphics g, Axis axis)
		{
			double step = NiceStep((axis.Maximum - axis.Minimum) / 5);
			float widest = g.MeasureString(FormatValue(axis.Maximum, step), labelFont).Width;
			widest = Math.Max(widest, g.MeasureString(FormatValue(axis.Minimum, step), labelFont).Width);
			int titleWidth = axis.Title.Caption != "" ? (int)g.MeasureString("0", labelFont).Height : 0;
			return (int)widest + titleWidth + 6;
		}

		private void DrawVerticalAxis(Graphics g, Axis axis, Rectangle plot, int depth, bool left)
		{
			SizeF digit = g.MeasureString("0", labelFont);
			double step = NiceStep((axis.Maximum - axis.Minimum) / Math.Max(1, plot.Height / (digit.Height * 2.5)));
			if (step > 0)
			{
				for (double value = Math.Ceiling(axis.Minimum / step) * step; value <= axis.Maximum + step / 1000; value += step)
				{
					float y = axis.CalcPos(value);
					if (y < plot.Top || y > plot.Bottom)
					{
						continue;
					}
					g.DrawLine(Pens.LightGray, plot.Left + depth, y - depth, plot.Right + depth, y - depth);
					string text = FormatValue(value, step);
					SizeF size = g.MeasureString(text, labelFont);
					float x = left ? plot.Left - size.Width - 2 : plot.Right + depth + 2;
					g.DrawString(text, labelFont, Brushes.Black, x, y - size.Height / 2);
				}
			}
			string caption = axis.Title.Caption;
			if (caption != "")
			{
				// The title is written upwards along the outer edge.
				SizeF size = g.MeasureString(caption, labelFont);
				GraphicsState state = g.Save();
				g.TranslateTransform(left ? 0 : Width - size.Height, plot.Top + (plot.Height + size.Width) / 2);
				g.RotateTransform(-90);
				g.DrawString(caption, labelFont, Brushes.Black, 0, 0);
				g.Restore(state);
			}
		}

		private void DrawBottomAxis(Graphics g, Rectangle plot, int depth)
		{
			Axis axis = axes.Bottom;
			bool dateTime = BottomIsDateTime();
			float labelWidth = g.MeasureString(dateTime ? "00-00-00" : "0000.00", labelFont).Width + 6;
			double wanted = (axis.Maximum - axis.Minimum) / Math.Max(1, plot.Width / labelWidth);
			double step = dateTime ? DateStep(wanted) : NiceStep(wanted);
			if (step <= 0)
			{
				return;
			}
			for (double value = Math.Ceiling(axis.Minimum / step) * step; value <= axis.Maximum + step / 1000; value += step)
			{
				float x = axis.CalcPos(value);
				if (x < plot.Left || x > plot.Right)
				{
					continue;
				}
				g.DrawLine(Pens.LightGray, x + depth, plot.Top - depth, x + depth, plot.Bottom - depth);
				g.DrawLine(Pens.Black, x, plot.Bottom, x, plot.Bottom + 2);
				string text;
				if (dateTime)
				{
					DateTime time = DateTime.FromOADate(value);
					text = step < 1 ? time.ToString("dd-MM\nHH:mm", CultureInfo.InvariantCulture) : time.ToString("dd-MM\nyyyy", CultureInfo.InvariantCulture);
				}
				else
				{
					text = FormatValue(value, step);
				}
				SizeF size = g.MeasureString(text, labelFont);
				g.DrawString(text, labelFont, Brushes.Black, x - size.Width / 2, plot.Bottom + 3);
			}
		}

		/// <summary>
		/// Rounds a step up to 1, 2 or 5 times a power of ten.
		/// </summary>
		private static double NiceStep(double raw)
		{
			if (raw <= 0 || double.IsNaN(raw) || double.IsInfinity(raw))
			{
				return 0;
			}
			double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double fraction = raw / power;
			return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * power;
		}

		/// <summary>
		/// Rounds a step in days up to a whole number of minutes, hours, days, weeks or months.
		/// </summary>
		private static double DateStep(double raw)
		{
			double[] steps = { 1.0 / 1440, 5.0 / 1440, 15.0 / 1440, 30.0 / 1440, 1.0 / 24, 2.0 / 24, 3.0 / 24,
				6.0 / 24, 12.0 / 24, 1, 2, 7, 14, 30, 91, 182, 365 };
			foreach (double step in steps)
			{
				if (step >= raw)
				{
					return step;
				}
			}
			return NiceStep(raw / 365) * 365;
		}

		private static string FormatValue(double value, double step)
		{
			int decimals = step > 0 && step < 1 ? Math.Min(6, (int)Math.Ceiling(-Math.Log10(step))) : 0;
			return value.ToString("F" + decimals, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A tap on a legend entry shows or hides its series.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			foreach (KeyValuePair<Rectangle, Series> entry in legendBoxes)
			{
				if (entry.Key.Contains(e.X, e.Y))
				{
					entry.Value.Active = !entry.Value.Active;
					break;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				labelFont.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
