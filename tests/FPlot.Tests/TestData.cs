/*
 * Provides test helpers: an IPlotData over a fixed point array, an IDrawContext that records calls
 * in lists, and builders for plot configs, a scaled one-diagram sheet and a shown WinForms
 * control. Drawing tests build plots with Plot or Line, pass them to Sheet, and draw the sheet
 * into a RecordingContext or onto a Graphics. CountColour and Rect then measure the resulting
 * bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.FPlot;

namespace FPlot.Tests
{
    /// <summary>
    /// The tests' own IPlotData: points held in an array, all of them shown.
    /// </summary>
    class ArrayPlotData : IPlotData
    {
        private Vector2[] m_points;

        /// <summary>
        /// GetErrorText returns this. It stays empty unless a test sets it.
        /// </summary>
        public string stError = "";

        /// <summary>
        /// Takes flat x,y pairs, so (0,0,10,10) gives the points (0,0) and (10,10). Integer
        /// division drops an odd last value.
        /// </summary>
        public ArrayPlotData(params double[] xy)
        {
            m_points = new Vector2[xy.Length / 2];
            for (int i = 0; i != m_points.Length; ++i)
            {
                m_points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
            }
        }

        public int Count { get { return m_points.Length; } }

        public Vector2 Get(int idx)
        {
            return m_points[idx];
        }

        /// <summary>
        /// The x range is ignored, so every point stays in the data.
        /// </summary>
        public void SetXRange(Interval iXRange)
        {
        }

        public Interval ComputeMinMaxY()
        {
            Interval iv = Interval.Identity();
            foreach (Vector2 v in m_points)
            {
                // Each point adds a zero-length interval at its own y to the union.
                iv = Interval.Union(iv, new Interval(v.y, v.y));
            }
            return iv;
        }

        public string GetErrorText()
        {
            return stError;
        }
    }

    /// <summary>
    /// A draw context of the tests that records lines, polygon fill colours and texts instead of drawing them.
    /// </summary>
    class RecordingContext : IDrawContext
    {
        /// <summary>
        /// Each drawn line as pen colour, start and end, in call order.
        /// </summary>
        public List<Tuple<Color, Vector2, Vector2>> lines = new List<Tuple<Color, Vector2, Vector2>>();
        public List<Color> fills = new List<Color>();
        public List<string> texts = new List<string>();
        /// <summary>
        /// Rect takes corner and size, so this spans -1e6..1e6 on both axes until SetClipRect
        /// replaces it.
        /// </summary>
        private Rect m_rClip = new Rect(new Vector2(-1e6, -1e6), new Vector2(2e6, 2e6));

        public void Clear(Color col) { }
        public void DrawLine(IPen pen, Vector2 src, Vector2 dst) { lines.Add(Tuple.Create(pen.Color, src, dst)); }
        /// <summary>
        /// Every text measures 10 by 10, so layout doesn't depend on installed fonts.
        /// </summary>
        public Vector2 GetTextSize(string stText, IFont font) { return new Vector2(10, 10); }
        public void DrawText(string stText, Vector2 p, IFont font, IBrush brush) { texts.Add(stText); }
        public void FillRect(IBrush brush, Rect r) { }
        /// <summary>
        /// Only the brush colour is kept, not the points.
        /// </summary>
        public void FillPoly(IBrush brush, IList<Vector2> points) { fills.Add(brush.Color); }
        public void DrawPoly(IPen pen, IList<Vector2> points) { }
        public void SetClipRect(Rect rClip) { m_rClip = rClip; }
        public Rect GetClipRect() { return m_rClip; }
        public void Dispose() { }
    }

    static class TestData
    {
        /// <summary>
        /// A disabled limit. Every plot built here uses it as the lower limit, and Line also uses
        /// it as the upper one.
        /// </summary>
        public static readonly WarningLimit Off = new WarningLimit(false, 0, Color.Black);

        public static PlotConfig Line(Color col, params double[] xy)
        {
            return Plot(col, EDashing.Solid, PlotConfig.ELineType.Line, PlotConfig.EPointType.None, Off, xy);
        }

        public static PlotConfig Plot(Color col, EDashing dashing, PlotConfig.ELineType lt, PlotConfig.EPointType pt,
            WarningLimit wlUpper, params double[] xy)
        {
            // The lower warning limit is always Off here.
            return new PlotConfig(new ArrayPlotData(xy), new PenConfig(col, dashing), lt, pt, wlUpper, Off, null);
        }

        // A sheet as a caller builds it: x and y axis from (50,150), 100 pixels long, x range 0..10,
        // one diagram with the given plots, axes scaled.
        public static PlotSheet Sheet(IDisplayDriver driver, params PlotConfig[] pcs)
        {
            PlotAxis aX = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Horz), new Vector2(50, 150), 100, driver);
            PlotAxis aY = new PlotAxis(YAxis(), new Vector2(50, 150), 100, driver);
            PlotDiagram d = new PlotDiagram(new PlotDiagramConfig(), aX, aY, driver, true);
            foreach (PlotConfig pc in pcs)
            {
                d.AddPlot(pc);
            }
            // The sheet is 200 by 200 pixels, which matches the bitmap size in the drawing tests.
            PlotSheet ps = new PlotSheet(new Vector2(200, 200), new YAutoScaler(new Interval(0, 10)), driver, true);
            ps.AddAxis(aX);
            ps.AddAxis(aY);
            ps.AddDiagram(d);
            // Scaling is the last step, once both axes and the diagram are in the sheet.
            ps.ScaleAxes();
            return ps;
        }

        public static PlotAxisConfig YAxis()
        {
            return new PlotAxisConfig(PlotAxisConfig.EType.Vert);
        }

        // An FPlotControl on a shown Form of the given client size.
        public static FPlotControl NewControl(int iWidth, int iHeight)
        {
            Form f = new Form();
            f.ClientSize = new Size(iWidth, iHeight);
            FPlotControl c = new FPlotControl();
            // Dock Fill sizes the control to the form's client area, iWidth by iHeight.
            c.Dock = DockStyle.Fill;
            f.Controls.Add(c);
            f.Show();
            return c;
        }

        public static Bitmap Draw(Control c)
        {
            Bitmap bm = new Bitmap(c.Width, c.Height);
            // Renders the whole control into a bitmap of its own size.
            c.DrawToBitmap(bm, new Rectangle(0, 0, c.Width, c.Height));
            return bm;
        }

        public static int CountColour(Bitmap bm, Rectangle r, Color col)
        {
            int n = 0;
            // The rectangle is clipped to the bitmap, and Right and Bottom are exclusive, so
            // Rectangle(50,50,101,101) covers pixels 50..150.
            for (int x = Math.Max(0, r.Left); x < Math.Min(bm.Width, r.Right); ++x)
            {
                for (int y = Math.Max(0, r.Top); y < Math.Min(bm.Height, r.Bottom); ++y)
                {
                    // ToArgb compares colour values only, whereas Color equality also compares
                    // names.
                    if (bm.GetPixel(x, y).ToArgb() == col.ToArgb())
                    {
                        ++n;
                    }
                }
            }
            return n;
        }

        public static Rectangle Rect(PlotDiagram d)
        {
            // The corner and size are truncated to whole pixels.
            return new Rectangle((int)d.MinCorner.x, (int)d.MinCorner.y, (int)d.Size.x, (int)d.Size.y);
        }
    }
}
