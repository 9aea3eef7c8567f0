/*
 * An MDI child window that plots oPorph.dataMat as a histogram through a Charts object and
 * supports rubber-band zooming. OnPaint draws only for iType 102 with plot type 12; the print
 * preview path checks only the plot type. Both merge points that fall on the same horizontal pixel
 * with GetNewResolutionMS, can rescale y, and pass the result to plotHistogram. plotHistogram sets
 * the chart's ranges and layout, then has Charts draw. Mouse down, move and up track a reversible
 * frame; on release, Charts.GetRangeInfo decides whether to zoom, and bChanged then stops repaints
 * from resetting the zoomed ranges. Closing is cancelled unless allowClose was set true or the
 * caption is "-1".
 */
namespace CombiPorphyrin {
    using System.Windows.Forms;
    using System.Drawing.Printing;
    using System.Drawing;
    using System;
    using System.Collections;
    using System.ComponentModel;

    public class MDIChildForm : System.Windows.Forms.Form {
        /// <summary>
        /// Keeps ranges, layout points and data arrays between paints; a zoom writes its bounds
        /// straight into this object.
        /// </summary>
        public Charts myChart;
        private CombiPorph oPorph;
        private string frmTitle;
        private string xLable;
        private string yLable;
        /// <summary>
        /// Set by mouse down and cleared by mouse up; mouse move draws the frame only while it is
        /// set.
        /// </summary>
        private bool bHaveMouse;
        /// <summary>
        /// While true, plotHistogram keeps the chart's current ranges and data arrays rather than
        /// rebuilding them from the matrix. New data therefore does not reach the chart until this
        /// is false again.
        /// </summary>
        public bool bChanged;
        private int iType_Plot;
        /// <summary>
        /// Only 102 produces a drawing in OnPaint; any other value just writes a console message.
        /// </summary>
        public int iType;
        private System.Windows.Forms.Label lblPopup;

        public string frmtile
            { 
            get { return frmTitle; }
            set { frmTitle = value; }
        }

        public string xlbl
            { 
            get { return xLable; }
            set { xLable = value; }
        }

        public string ylbl
            { 
            get { return yLable; }
            set { yLable = value; }
        }

        public int plotType {
            get { return iType_Plot; }
            set { iType_Plot = value; }
        }

        /// <summary>
        /// Write-only switch read by the Closing handler below.
        /// </summary>
        public bool allowClose {
            set { bClosing = value; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// When true, the merged y column's maximum and 100 are passed to MyMatrix.NormalizeColData
        /// before plotting.
        /// </summary>
        public bool bNormalizedY = false;

        //used for Paint
        Point ptOriginal = new Point(); //original point
        /// <summary>
        /// (-1, -1) marks that no drag frame is on screen to erase.
        /// </summary>
        Point ptLast = new Point(-1, -1); //last point
        /// <summary>
        /// Pixel gap between the client edge and the plot on sides that carry no tick labels.
        /// </summary>
        private int padmargin = 22;//left, top, right, bottom margin
        public int groupIdx = 0;
        /// <summary>
        /// frmTitle is assigned before InitializeComponent, because that method copies it into the
        /// window caption.
        /// </summary>
        public MDIChildForm(int type, string name, CombiPorph cmbPorph) {
            this.iType = type;
            this.frmTitle = name;
            myChart = new Charts(12);
            this.oPorph = cmbPorph;
            this.iType_Plot = 0;
            bHaveMouse = false;
            bChanged = false;

            this.BackColor = Color.White;
            this.MaximumSize = new Size(4000, 4000);
            InitializeComponent();
        }

        private void MDIChildFormMouse_Up(object sender, System.Windows.Forms.MouseEventArgs e) {
            double ylow, yhigh, xlow, xhigh;
            bHaveMouse = false;
            bool bNeedRedraw = false;
            // ptLast is still -1 after a click with no movement, so a plain click neither zooms
            // nor resets.
            if (ptLast.X != -1) {
                // Drawing the same reversible frame again erases it; this must happen before the
                // points are reset below.
                MyDrawReversibleRectangle(ptOriginal, ptLast); //delete last box
                int zoomStatus = myChart.GetRangeInfo(ptOriginal, ptLast, out xlow, out xhigh, out ylow, out yhigh);//pop out zoomin if zoom in is required
                // A status of 2 or more applies the selected ranges and keeps them across
                // repaints. A status of 0 clears bChanged, so the next paint rebuilds the full
                // range. Any other status changes nothing.
                if (zoomStatus >= 2) {
                    myChart.xLowValue = xlow;
                    myChart.xHighValue = xhigh;
                    myChart.yLowValue = ylow;
                    myChart.yHighValue = yhigh;
                    bChanged = true;
                    bNeedRedraw = true;
                } else if (zoomStatus == 0) {
                    bChanged = false;
                    bNeedRedraw = true;
                }
            }
            // Reset to the sentinel so the next drag starts with no frame to erase.
            ptLast.X = -1;
            ptLast.Y = -1;
            ptOriginal.X = -1;
            ptOriginal.Y = -1;

            // If lblPopup is showing, the release only hides it. Any new zoom ranges are then
            // stored without a repaint being requested.
            if (!lblPopup.Visible && bNeedRedraw) {
                this.Invalidate();
            } else if (lblPopup.Visible)
                lblPopup.Visible = false;
        }

        /// <summary>
        /// For itype 102 and plot type 11 or 12, it returns a line break followed by xval in
        /// parentheses with two decimals, "\n(10.00)". Other plot types under 102 give "", and any
        /// other itype logs to the console and gives "".
        /// </summary>
        public string GetDataPointInfo(int xIdx, int yIdx, int itype, int iplottype, int xpc, int ypc) {
            double xval;
            string lbl = "", xstr, info = "";
            switch (itype) {
                case 102:
                    switch (iplottype) {
                        case 11:
                        case 12:
                            xval = 10;
                            xstr = string.Format("{0:0.00}", xval);
                            lbl = info + "\n(" + xstr + ")";
                            break;
                    }
                    break;
                default:
                    Console.WriteLine("A wrong display type");
                    break;
            }
            return lbl;
        }

        // Draws a rectangle on the screen that can be erased by redrawing itself
        // at the same location where it was last drawn.  Position your drawing calls within the Paint event
        // handler because drawing with this method is not persistent, meaning that the drawn rectangle is not redrawn
        //automatically by Windows if the form is exposed, re-sized, maximized, minimized, etc.
        private void MyDrawReversibleRectangle(Point p1, Point p2) {
            Rectangle rc = new Rectangle();
            // DrawReversibleFrame works in screen coordinates, so both client points are converted
            // first.
            p1 = this.PointToScreen(p1);
            p2 = this.PointToScreen(p2);
            // The corner order is normalized so width and height are never negative whichever way
            // the user drags. A drag from (100,50) to (40,80) gives X 40, width 60, Y 50, height
            // 30, before the screen offset.
            if (p1.X < p2.X) {
                rc.X = p1.X;
                rc.Width = p2.X - p1.X;
            } else {
                rc.X = p2.X;
                rc.Width = p1.X - p2.X;
            }
            if (p1.Y < p2.Y) {
                rc.Y = p1.Y;
                rc.Height = p2.Y - p1.Y;
            } else {
                rc.Y = p2.Y;
                rc.Height = p1.Y - p2.Y;
            }
            ControlPaint.DrawReversibleFrame(rc, Color.Red, FrameStyle.Dashed);
        }

        private void MDIChildFormMouse_Move(object sender, System.Windows.Forms.MouseEventArgs e) {

            Point myPt = new Point(e.X, e.Y);
            if (bHaveMouse) {
                if (ptLast.X != -1) {
                    // The old frame is erased by redrawing it before ptLast moves on. Updating
                    // ptLast first would leave the old frame on screen.
                    MyDrawReversibleRectangle(ptOriginal, ptLast);
                }
                ptLast = myPt;
                MyDrawReversibleRectangle(ptOriginal, myPt);
            }
        }

        private void MDIChildFormMouse_Down(object sender, System.Windows.Forms.MouseEventArgs e) {

            // Only the anchor is set here; ptLast stays at -1 until the first move.
            bHaveMouse = true;
            ptOriginal.X = e.X;
            ptOriginal.Y = e.Y;
        }

        private void MDIChildForm_Resize(object sender, System.EventArgs e) {
            // The plot layout is derived from ClientSize, so every resize triggers a full repaint.
            this.Invalidate();
        }

        private void DrawText(Graphics g, string str) {
            // A new Verdana font is created on each call.
            g.DrawString(str, new Font("Verdana", 10, FontStyle.Regular), System.Drawing.Brushes.Black, 0, 10);
        }

        // Print the active plot using the GDI+ PrintPageEventHandler event handler.
        public void PrintPlot() {
            // Create the event handler that calls the event raised by the PrintPageEventHandler. 
            // You must create this event handler before calling the PrintPage.
            PrintDocument doc = new PrintDocument();

            // Doc_PrintPage sizes the plot from the window's ClientSize, so the printed page gets
            // the on-screen dimensions.
            doc.PrintPage += new PrintPageEventHandler(Doc_PrintPage);

            PrintPreviewDialog ppDlg = new PrintPreviewDialog();
            ppDlg.Document = doc;
            ppDlg.ShowDialog();
            // The preview is modal, so the dialog and document are disposed only after the user
            // closes it.
            ppDlg.Dispose();
            doc.Dispose();
        }

        /// <summary>
        /// Mirrors the OnPaint drawing path, but selects only on iType_Plot and draws onto the
        /// print page's Graphics.
        /// </summary>
        private void Doc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e) {
            // Specify the drawing of the printed string using a Draw method. 

            switch (iType_Plot) {
                case 12:
                    // Value 1 makes plotHistogram take x from column 0 and y from column 1.
                    iXaxisType = 1;
                    // The 12 passed here selects the margin layout GetNewResolutionMS uses to work
                    // out the pixel width for merging.
                    MyMatrix mat = GetNewResolutionMS(oPorph.dataMat, 12);
                    if (bNormalizedY) {
                        double temp = MyMatrix.GetColMax(mat, 1);
                        MyMatrix.NormalizeColData(ref mat, 1, temp, 100);
                    }
                    // The x axis is padded by a quarter of the data span on each side. Data from
                    // 100 to 200 becomes an axis from 75 to 225.
                    double cosmeticFactor = 4.0;
                    plotHistogram(e.Graphics, mat, xLable, yLable, true, false, cosmeticFactor);
                    break;
            }
        }

        /// <summary>
        /// Repeats plotHistogram's final drawing calls without setting ranges or layout, so it
        /// draws whatever the chart already holds.
        /// </summary>
        private void PrintBarPlot(Graphics g) {
            myChart.ComputeChartBasics(10, iXaxisType);
            myChart.DrawFrame(g);
            myChart.DrawXYaxis(g);
            myChart.plotHistogram(g);
            myChart.MarkXYaxis(g);
        }

        /// <summary>
        /// Builds the chart settings from mat unless a zoom is active, lays out the plot area from
        /// ClientSize and the tick label size, then asks Charts to draw. A null matrix draws
        /// nothing.
        /// </summary>
        private void plotHistogram(Graphics g, MyMatrix mat, string xHeader, string yHeader, bool positiveYonly, bool xBrowsing, double cosmeticFactor) {
            if (mat == null) return;
            int datanum = mat.n;
            double xmax, xmin, ymax, ymin, ytemp, xdelta;
            int ytempi;

            if (iXaxisType == 1) {
                xmax = MyMatrix.GetColMax(mat, 0);
                xmin = MyMatrix.GetColMin(mat, 0);
                xdelta = xmax - xmin;
                xmax += xdelta / cosmeticFactor;
                xmin -= xdelta / cosmeticFactor;
            } else {
                // For any other axis type, x is the 1-based row index, padded to 0..n+1.
                xmax = datanum + 1;
                xmin = 0;
            }
            if (iXaxisType == 1) {
                ymax = MyMatrix.GetColMax(mat, 1);
                ymin = MyMatrix.GetColMin(mat, 1);
            } else {
                ymax = MyMatrix.GetColMax(mat, 0);
                ymin = MyMatrix.GetColMin(mat, 0);
            }
            // ytemp becomes the largest absolute y value, so one bound covers both signs.
            if (Math.Abs(ymin) > Math.Abs(ymax))
                ytemp = Math.Abs(ymin);
            else
                ytemp = Math.Abs(ymax);

            // The bound is rounded up to a half or whole step. 3.2 rounds to 3, which is below
            // 3.2, so it becomes 3.5; 3.7 gives 4; 3.0 stays 3.
            ytempi = (int) (ytemp + 0.5);
            if (ytempi < ytemp) ytemp = ytempi + 0.5; else ytemp = ytempi;
            MyMatrix xMat, yMat;
            int i;
            // Skipped while zoomed, so the zoom bounds from mouse up survive the repaint.
            if (!bChanged) {
                if (positiveYonly) {
                    myChart.yLowValue =0;
                } else {
                    myChart.yLowValue = -ytemp;
                }
                myChart.yHighValue = ytemp;
                myChart.xLowValue = xmin;
                myChart.xHighValue = xmax;
                myChart.xnumFormat = "{0:0}";
                myChart.ynumFormat = "{0:0.00}";
                myChart.xLargeTickNum = datanum + 1; //make x axis width a multiple of precMaxMass
                myChart.yLargeTickNum = 10;
                // The old header font is disposed before it is replaced, so repeated paints do not
                // pile up font handles.
                myChart.xyHeadersFont.Dispose();
                myChart.xyHeadersFont = new Font("Verdana", 10);
                myChart.ticksFont = this.Font;
                myChart.plotType = iType_Plot;
                myChart.xAxisType = iXaxisType;
                myChart.frmColor = System.Drawing.Color.Black;
                myChart.xyAxisColor = System.Drawing.Color.Black;
                myChart.yLabel = yHeader;
                myChart.xLabel = xHeader;
                if (iXaxisType == 1) {
                    xMat = MyMatrix.GetColData(mat, 0);
                    yMat = MyMatrix.GetColData(mat, 1);
                } else {
                    yMat = mat;
                    // Builds the index x column 1..n to pair with the single-column y data.
                    xMat = new MyMatrix(datanum, 1);
                    for (i = 0; i < datanum; i++) xMat[i, 0] = i+1;
                }
                myChart.xArr = xMat;
                myChart.yArr = yMat;
            }
            Size s = ClientSize;
            int W = s.Width;
            int H = s.Height;
            // The longer of the low and high y labels sets how much room the tick labels get.
            string strN = string.Format(myChart.ynumFormat, myChart.yLowValue);
            string strP = string.Format(myChart.ynumFormat, myChart.yHighValue);
            if (strN.Length < strP.Length) strN = strP;
            Size sTemp = TextRenderer.MeasureText(strN, myChart.ticksFont);
            int fontWidth_temp = sTemp.Width;
            int fontHeight_temp = sTemp.Height;
            Point t1 = new Point();
            Point t2 = new Point();
            // xyMarkStyle picks which sides carry tick labels. Those sides reserve the tick size,
            // label size and 1 pixel; the others use padmargin. Any value other than 10 to 13
            // leaves both corners at (0,0).
            if (myChart.xyMarkStyle == 10) {//bottom left
                t1 = new Point(padmargin, myChart.largeTickSize + fontHeight_temp + 1);
                t2 = new Point(W - (myChart.largeTickSize + 1 + fontWidth_temp), H - padmargin);
            } else if (myChart.xyMarkStyle == 11) {//top right
                t1 = new Point(padmargin + (myChart.largeTickSize + 1 + fontWidth_temp), padmargin);
                t2 = new Point(W - padmargin, H - padmargin - (myChart.largeTickSize + fontHeight_temp + 1));
            } else if (myChart.xyMarkStyle == 13) {//bottom right
                t1 = new Point(padmargin + (myChart.largeTickSize + 1 + fontWidth_temp), (myChart.largeTickSize + fontHeight_temp + 1));
                t2 = new Point(W - padmargin, H - padmargin);
            } else if (myChart.xyMarkStyle == 12) {//top left
                t1 = new Point(padmargin, padmargin);
                t2 = new Point(W - (myChart.largeTickSize + 1 + fontWidth_temp), H - padmargin - (myChart.largeTickSize + fontHeight_temp + 1));
            }
            myChart.t1 = t1;
            myChart.t2 = t2;
            myChart.frameSize = s;

            myChart.ComputeChartBasics(10, iXaxisType);
            myChart.DrawFrame(g);
            myChart.DrawXYaxis(g);
            myChart.plotHistogram(g);
            myChart.MarkXYaxis(g);
        }

        /// <summary>
        /// Merges points that would fall on the same horizontal pixel. Each x is scaled to pixels
        /// and truncated; the y values of a repeated pixel are summed, and the first x for that
        /// pixel is kept. Rows come out in order of first appearance, and only columns 0 and 1 are
        /// written.
        /// </summary>
        public MyMatrix GetNewResolutionMS(MyMatrix mat, int iXaxisType) {
            double xmax = MyMatrix.GetColMax(mat, 0);
            double xmin = MyMatrix.GetColMin(mat, 0);
            double ytemp;
            double ymax = MyMatrix.GetColMax(mat, 1);
            double ymin = MyMatrix.GetColMin(mat, 1);
            if (Math.Abs(ymin) > Math.Abs(ymax))
                ytemp = Math.Abs(ymin);
            else
                ytemp = Math.Abs(ymax);

            Size s =ClientSize;
            int W = s.Width;
            int H = s.Height;
            // The label width here comes from ytemp and the form font, not from the chart's tick
            // format, so this plot width can differ a little from plotHistogram's.
            string strN = string.Format("{0:0.00}", ytemp);
            Size sTemp = TextRenderer.MeasureText(strN, this.Font);
            int fontWidth_temp = sTemp.Width;
            int fontHeight_temp = sTemp.Height;
            Point t1 = new Point();
            Point t2 = new Point();
            // The parameter hides the field of the same name, so the caller's value picks the
            // margin layout here, not the axis mode.
            if (iXaxisType == 10) {//bottom left
                t1 = new Point(padmargin, myChart.largeTickSize + fontHeight_temp + 1);
                t2 = new Point(W - (myChart.largeTickSize + 1 + fontWidth_temp), H - padmargin);
            } else if (iXaxisType == 11) {//top right
                t1 = new Point(padmargin + (myChart.largeTickSize + 1 + fontWidth_temp), padmargin);
                t2 = new Point(W - padmargin, H - padmargin - (myChart.largeTickSize + fontHeight_temp + 1));
            } else if (iXaxisType == 13) {//bottom right
                t1 = new Point(padmargin + (myChart.largeTickSize + 1 + fontWidth_temp), (myChart.largeTickSize + fontHeight_temp + 1));
                t2 = new Point(W - padmargin, H - padmargin);
            } else if (iXaxisType == 12) {//top left
                t1 = new Point(padmargin, padmargin);
                t2 = new Point(W - (myChart.largeTickSize + 1 + fontWidth_temp), H - padmargin - (myChart.largeTickSize + fontHeight_temp + 1));
            }
            // The plot width is in pixels and the x span is unpadded. With 200 px over a span of
            // 100, the ratio is 2, so x 50.1 and 50.4 both map to pixel 100 and merge, while 50.6
            // maps to 101.
            double ratio = (t2.X - t1.X) / (xmax - xmin);

            ArrayList xpxarr = new ArrayList();
            ArrayList xarr = new ArrayList();
            ArrayList yarr = new ArrayList();
            int m = mat.m;
            int n = mat.n;
            for (int i = 0; i < n; i++) {
                double xval = mat[i, 0];
                double yval = mat[i, 1];
                int xpx = (int)(ratio * xval);
                // ArrayList.IndexOf compares the boxed ints by value; this is a linear search over
                // every pixel seen so far.
                int idx = xpxarr.IndexOf(xpx);
                if (idx >= 0) {
                    double ot = double.Parse(yarr[idx].ToString());
                    yval += ot;
                    // The sum replaces the entry at the same index, keeping yarr aligned with
                    // xpxarr and xarr.
                    yarr.RemoveAt(idx);
                    yarr.Insert(idx, yval);
                } else {
                    xpxarr.Add(xpx);
                    xarr.Add(xval);
                    yarr.Add(yval);
                }
            }
            int lst = xarr.Count;
            MyMatrix nw = new MyMatrix(lst, m);
            for (int i = 0; i < lst; i++) {
                double xt = double.Parse(xarr[i].ToString());
                double yt = double.Parse(yarr[i].ToString());
                nw[i, 0] = xt;
                nw[i, 1] = yt;
            }
            xpxarr.Clear();
            xarr.Clear();
            yarr.Clear();
            return nw;
        }

        /// <summary>
        /// Refreshes the caption from frmtile on every paint, then draws only for iType 102 with
        /// plot type 12.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            #region modify frame size

            System.Drawing.Graphics g = e.Graphics;
            this.Text = this.frmtile;

            #endregion
            switch (iType) {
                case 102:
                    switch (iType_Plot) {
                        case 12:
                            // Set before each draw because plotHistogram branches on this field.
                            iXaxisType = 1;
                            MyMatrix mat = GetNewResolutionMS(oPorph.dataMat, 12);
                            if (bNormalizedY) {
                                double temp = MyMatrix.GetColMax(mat, 1);
                                MyMatrix.NormalizeColData(ref mat, 1, temp, 100);
                            }
                            double cosmeticFactor = 4.0;
                            plotHistogram(g, mat, this.xLable, this.yLable, true, false, cosmeticFactor);
                            break;
                    }
                    break;
                default:
                    Console.WriteLine("A wrong display type");
                    break;
            }
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lblPopup = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblPopup
            // 
            this.lblPopup.Location = new System.Drawing.Point(1, 1);
            this.lblPopup.Size = new System.Drawing.Size(20, 20);
            this.lblPopup.Visible = false;
            this.lblPopup.Name = "lblPopup";
            this.lblPopup.TabIndex = 0;
            this.lblPopup.Text = "";
            // 
            // MDIChildForm
            // 
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "MDIChildForm";
            this.Text = frmTitle;
            this.Closing += new CancelEventHandler(this.MDIChildForm_Closing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MDIChildFormMouse_Down);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MDIChildFormMouse_Move);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MDIChildFormMouse_Up);
            this.Resize += new System.EventHandler(this.MDIChildForm_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Every close, including one started by the user, is cancelled unless allowClose set
        /// bClosing or the caption is "-1". OnPaint copies the caption from frmtile.
        /// </summary>
        private void MDIChildForm_Closing(object sender, CancelEventArgs e) {
            // since the user may choose not to save and it doesn't have an associated modal dialog, just bail out
            if (this.Text == "-1" || bClosing) e.Cancel = false; else e.Cancel = true;
        }

        /// <summary>
        /// Starts false, so the window cannot be closed until allowClose(true) is called.
        /// </summary>
        bool bClosing = false;
        /// <summary>
        /// 1 means x is read from column 0 of the matrix; both drawing paths set it before
        /// plotting.
        /// </summary>
        int iXaxisType = 1;
        private System.ComponentModel.Container components = null;
    }

}
