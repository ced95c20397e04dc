// Stand-in for the drawing types of the TeeChart Pocket chart control (Steema.TeeChart.Drawing):
// the canvas handed to AfterDraw handlers and the font of the legend. The canvas draws with GDI+;
// with a depth above zero (the chart's 3D view) lines get a shadow copy behind them and boxes get
// a top and a side face.
using System;
using System.Drawing;

namespace Steema.TeeChart.Drawing
{
	/// <summary>
	/// The canvas the chart draws on.
	/// </summary>
	public class Graphics3D
	{
		private readonly Graphics graphics;
		private readonly int depth;
		private readonly Font font;

		internal Graphics3D(Graphics graphics, int depth, Font font)
		{
			this.graphics = graphics;
			this.depth = depth;
			this.font = font;
		}

		internal void Polyline(PointF[] points, Color color)
		{
			if (depth > 0)
			{
				PointF[] back = new PointF[points.Length];
				for (int i = 0; i < points.Length; i++)
				{
					back[i] = new PointF(points[i].X + depth, points[i].Y - depth);
				}
				using (Pen pen = new Pen(Dark(color)))
				{
					graphics.DrawLines(pen, back);
				}
			}
			using (Pen pen = new Pen(color, depth > 0 ? 2 : 1))
			{
				graphics.DrawLines(pen, points);
			}
		}

		internal void Point(float x, float y, Color color)
		{
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillRectangle(brush, x - 2, y - 2, 4, 4);
			}
		}

		internal void Box(RectangleF rect, Color color)
		{
			if (depth > 0)
			{
				PointF[] top = new PointF[] {
					new PointF(rect.Left, rect.Top), new PointF(rect.Left + depth, rect.Top - depth),
					new PointF(rect.Right + depth, rect.Top - depth), new PointF(rect.Right, rect.Top) };
				PointF[] side = new PointF[] {
					new PointF(rect.Right, rect.Top), new PointF(rect.Right + depth, rect.Top - depth),
					new PointF(rect.Right + depth, rect.Bottom - depth), new PointF(rect.Right, rect.Bottom) };
				using (Brush brush = new SolidBrush(Dark(color)))
				{
					graphics.FillPolygon(brush, top);
					graphics.FillPolygon(brush, side);
				}
			}
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillRectangle(brush, rect.Left, rect.Top, Math.Max(1f, rect.Width), rect.Height);
			}
		}

		/// <summary>
		/// Writes text in a small framed box centred above (x, y).
		/// </summary>
		internal void TextBox(string text, float x, float y, Color color)
		{
			SizeF size = graphics.MeasureString(text, font);
			RectangleF rect = new RectangleF(x - size.Width / 2, y - size.Height, size.Width, size.Height);
			graphics.FillRectangle(Brushes.LightYellow, rect);
			graphics.DrawRectangle(Pens.Gray, rect.Left, rect.Top, rect.Width, rect.Height);
			using (Brush brush = new SolidBrush(color))
			{
				graphics.DrawString(text, font, brush, rect.Left, rect.Top);
			}
		}

		private static Color Dark(Color color)
		{
			return Color.FromArgb(color.R * 3 / 5, color.G * 3 / 5, color.B * 3 / 5);
		}
	}

	/// <summary>
	/// A font whose size can be set in points; the chart makes the GDI+ font from it.
	/// </summary>
	public class ChartFont
	{
		private readonly Pocket.TChart chart;
		private float size;
		private Font font;

		internal ChartFont(Pocket.TChart chart, float size)
		{
			this.chart = chart;
			this.size = size;
		}

		public float Size
		{
			get { return size; }
			set
			{
				size = value;
				if (font != null)
				{
					font.Dispose();
					font = null;
				}
				chart.Invalidate();
			}
		}

		internal Font DrawingFont
		{
			get
			{
				if (font == null)
				{
					font = new Font(FontFamily.GenericSansSerif, size, FontStyle.Regular);
				}
				return font;
			}
		}
	}
}
