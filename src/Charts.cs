using System;
using System.Drawing;

namespace CombiPorphyrin
{
    /// <summary>
    /// Draws a bar chart of xArr against yArr inside the plot area t1 (top left) to t2 (bottom
    /// right). xyMarkStyle puts the tick labels beside the plot area: x labels below it for 11 and
    /// 12, above it for 10 and 13; y labels right of it for 10 and 12, left of it for 11 and 13.
    /// </summary>
    public class Charts
    {
        public double xLowValue = 0, xHighValue = 1, yLowValue = 0, yHighValue = 1;
        public string xnumFormat = "{0:0}", ynumFormat = "{0:0.00}";
        public int xLargeTickNum = 10, yLargeTickNum = 10;
        public Font xyHeadersFont = new Font("Verdana", 10);
        public Font ticksFont = new Font("Verdana", 8);
        public int plotType, xAxisType = 1;
        public Color frmColor = Color.Black, xyAxisColor = Color.Black;
        public string xLabel = "", yLabel = "";
        public MyMatrix xArr, yArr;
        public int xyMarkStyle;
        public int largeTickSize = 5;
        public Point t1, t2;
        public Size frameSize;
        private double xScale, yScale;
        private int xTicks, yTicks;

        public Charts(int markStyle)
        {
            xyMarkStyle = markStyle;
        }

        private bool xMarksBelow
        {
            get { return xyMarkStyle == 11 || xyMarkStyle == 12; }
        }

        private bool yMarksRight
        {
            get { return xyMarkStyle == 10 || xyMarkStyle == 12; }
        }

        /// <summary>
        /// Pixels per data unit from the plot area and the ranges; at most tickLimit large ticks
        /// are marked on each axis, so the labels do not run into each other.
        /// </summary>
        public void ComputeChartBasics(int tickLimit, int xAxisType)
        {
            this.xAxisType = xAxisType;
            if (xHighValue <= xLowValue)
            {
                xLowValue -= 0.5;
                xHighValue = xLowValue + 1;
            }
            if (yHighValue <= yLowValue)
                yHighValue = yLowValue + 1;
            xScale = (t2.X - t1.X) / (xHighValue - xLowValue);
            yScale = (t2.Y - t1.Y) / (yHighValue - yLowValue);
            xTicks = Math.Max(1, Math.Min(xLargeTickNum, tickLimit));
            yTicks = Math.Max(1, Math.Min(yLargeTickNum, tickLimit));
        }

        private float XPixel(double x)
        {
            return (float)(t1.X + (x - xLowValue) * xScale);
        }

        private float YPixel(double y)
        {
            return (float)(t2.Y - (y - yLowValue) * yScale);
        }

        public void DrawFrame(Graphics g)
        {
            Pen pen = new Pen(frmColor);
            g.DrawRectangle(pen, t1.X, t1.Y, t2.X - t1.X, t2.Y - t1.Y);
            pen.Dispose();
        }

        /// <summary>
        /// The x axis runs along y = 0 when 0 is inside the y range, else along the edge of the
        /// plot area next to its labels; the y axis runs along the edge next to its labels.
        /// </summary>
        public void DrawXYaxis(Graphics g)
        {
            Pen pen = new Pen(xyAxisColor, 2);
            float y0 = (yLowValue < 0 && yHighValue > 0) ? YPixel(0) : (xMarksBelow ? t2.Y : t1.Y);
            g.DrawLine(pen, t1.X, y0, t2.X, y0);
            int x0 = yMarksRight ? t2.X : t1.X;
            g.DrawLine(pen, x0, t1.Y, x0, t2.Y);
            pen.Dispose();
        }

        /// <summary>
        /// One vertical bar per point from the baseline to its y, for points inside the ranges.
        /// </summary>
        public void plotHistogram(Graphics g)
        {
            if (xArr == null || yArr == null)
                return;
            Pen pen = new Pen(Color.Blue, 2);
            double baseY = Math.Max(yLowValue, Math.Min(0, yHighValue));
            for (int i = 0; i < xArr.n && i < yArr.n; i++)
            {
                double x = xArr[i, 0];
                double y = Math.Max(yLowValue, Math.Min(yArr[i, 0], yHighValue));
                if (x < xLowValue || x > xHighValue || y == baseY)
                    continue;
                float px = XPixel(x);
                g.DrawLine(pen, px, YPixel(baseY), px, YPixel(y));
            }
            pen.Dispose();
        }

        /// <summary>
        /// Large ticks with their values in xnumFormat and ynumFormat, then the axis labels: the x
        /// label beyond the x tick labels, the y label in the top corner of the plot area.
        /// </summary>
        public void MarkXYaxis(Graphics g)
        {
            Pen pen = new Pen(xyAxisColor);
            Brush brush = Brushes.Black;
            float fontH = ticksFont.GetHeight(g);
            for (int k = 0; k <= xTicks; k++)
            {
                double val = xLowValue + k * (xHighValue - xLowValue) / xTicks;
                float px = XPixel(val);
                string s = string.Format(xnumFormat, val);
                float w = g.MeasureString(s, ticksFont).Width;
                if (xMarksBelow)
                {
                    g.DrawLine(pen, px, t2.Y, px, t2.Y + largeTickSize);
                    g.DrawString(s, ticksFont, brush, px - w / 2, t2.Y + largeTickSize + 1);
                }
                else
                {
                    g.DrawLine(pen, px, t1.Y, px, t1.Y - largeTickSize);
                    g.DrawString(s, ticksFont, brush, px - w / 2, t1.Y - largeTickSize - fontH - 1);
                }
            }
            for (int k = 0; k <= yTicks; k++)
            {
                double val = yLowValue + k * (yHighValue - yLowValue) / yTicks;
                float py = YPixel(val);
                string s = string.Format(ynumFormat, val);
                float w = g.MeasureString(s, ticksFont).Width;
                if (yMarksRight)
                {
                    g.DrawLine(pen, t2.X, py, t2.X + largeTickSize, py);
                    g.DrawString(s, ticksFont, brush, t2.X + largeTickSize + 1, py - fontH / 2);
                }
                else
                {
                    g.DrawLine(pen, t1.X, py, t1.X - largeTickSize, py);
                    g.DrawString(s, ticksFont, brush, t1.X - largeTickSize - 1 - w, py - fontH / 2);
                }
            }
            SizeF xs = g.MeasureString(xLabel, xyHeadersFont);
            float ly = xMarksBelow ? t2.Y + largeTickSize + fontH + 1 : t1.Y - largeTickSize - fontH - 1 - xs.Height;
            g.DrawString(xLabel, xyHeadersFont, brush, t2.X - xs.Width, ly);
            g.DrawString(yLabel, xyHeadersFont, brush, t1.X + 4, t1.Y + 2);
            pen.Dispose();
        }

        /// <summary>
        /// Turns a rectangle dragged from p1 to p2 (client pixels) into data ranges. Returns 0 for
        /// a click (under 3 pixels each way), 1 for a box too thin or outside the plot area, where
        /// the ranges stay as they are, and 2 for a box to zoom into.
        /// </summary>
        public int GetRangeInfo(Point p1, Point p2, out double xlow, out double xhigh,
            out double ylow, out double yhigh)
        {
            xlow = xLowValue;
            xhigh = xHighValue;
            ylow = yLowValue;
            yhigh = yHighValue;
            int w = Math.Abs(p2.X - p1.X);
            int h = Math.Abs(p2.Y - p1.Y);
            if (w < 3 && h < 3)
                return 0;
            int left = Math.Max(Math.Min(p1.X, p2.X), t1.X);
            int right = Math.Min(Math.Max(p1.X, p2.X), t2.X);
            int top = Math.Max(Math.Min(p1.Y, p2.Y), t1.Y);
            int bottom = Math.Min(Math.Max(p1.Y, p2.Y), t2.Y);
            if (right - left < 3 || bottom - top < 3)
                return 1;
            xlow = xLowValue + (left - t1.X) / xScale;
            xhigh = xLowValue + (right - t1.X) / xScale;
            ylow = yLowValue + (t2.Y - bottom) / yScale;
            yhigh = yLowValue + (t2.Y - top) / yScale;
            return 2;
        }
    }
}
