/*
 * The library's example: a caller that shows two plots of its own data in an FPlotControl, with
 * axes, ticks, grid, labels, warning limits and a cursor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.FPlot;

namespace FPlotExample
{
    // The caller's plot data: points held in an array.
    class ArrayPlotData : IPlotData
    {
        /// <summary>
        /// Points are kept in generation order; Get reads them by index, so idx must lie in
        /// 0..Count-1.
        /// </summary>
        private Vector2[] m_points;

        /// <summary>
        /// Samples f at x = i * 0.25 for i = 0 .. iCount-1. With iCount 81 the points span x from 0
        /// to 20, and a count of zero gives empty data.
        /// </summary>
        public ArrayPlotData(Func<double, double> f, int iCount)
        {
            m_points = new Vector2[iCount];
            for (int i = 0; i != iCount; ++i)
            {
                m_points[i] = new Vector2(i * 0.25, f(i * 0.25));
            }
        }

        public int Count { get { return m_points.Length; } }

        public Vector2 Get(int idx)
        {
            return m_points[idx];
        }

        /// <summary>
        /// The points are all computed in the constructor, so nothing here depends on the x range.
        /// </summary>
        public void SetXRange(Interval iXRange)
        {
        }

        public Interval ComputeMinMaxY()
        {
            // Each y value is merged in as a one-point interval, so the result spans the lowest to
            // the highest y. With no points, the starting interval is returned unchanged.
            Interval iv = Interval.Identity();
            foreach (Vector2 v in m_points)
            {
                iv = Interval.Union(iv, new Interval(v.y, v.y));
            }
            return iv;
        }

        public string GetErrorText()
        {
            return "";
        }
    }

    static class Program
    {
        /// <summary>
        /// Builds the style shared by both axes: major ticks 6 long with a solid light-gray grid,
        /// minor ticks 3 long with a dotted grid pen, and labels on the major ticks.
        /// </summary>
        static PlotAxisConfig AxisConfig(PlotAxisConfig.EType type, string stDescription)
        {
            PlotAxisConfig ac = new PlotAxisConfig(type);
            ac.sclMajor = new AxisScaleConfig();
            ac.sclMajor.pen = new PenConfig(Color.Black, EDashing.Solid);
            ac.sclMajor.dTickMarkLength = 6;
            ac.sclMajor.bGrid = true;
            ac.sclMajor.penGrid = new PenConfig(Color.LightGray, EDashing.Solid);
            ac.sclMinor = new AxisScaleConfig();
            ac.sclMinor.pen = new PenConfig(Color.Black, EDashing.Solid);
            ac.sclMinor.dTickMarkLength = 3;
            ac.sclMinor.penGrid = new PenConfig(Color.LightGray, EDashing.Dot);
            ac.bLabelMajorTickMarks = true;
            // The "g4" format keeps at most four significant digits, so 0.123456 is shown as
            // 0.1235.
            ac.tValueToStr = (dT, dTickDist) => dT.ToString("g4");
            ac.fntLabel = new FontConfig("Arial", 8f, FontStyleFlags.Regular);
            ac.stDescription = stDescription;
            ac.bDrawDescription = true;
            return ac;
        }

        /// <summary>
        /// Windows Forms needs its UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form f = new Form();
            f.Text = "FPlot example";
            f.ClientSize = new Size(640, 400);
            FPlotControl c = new FPlotControl();
            c.Dock = DockStyle.Fill;
            f.Controls.Add(c);

            // Configs and plots are added between BeginUpdate and EndUpdate; the control's tests
            // show that the axes are rescaled only at EndUpdate.
            c.BeginUpdate();
            c.SetCommonXAxisConfig(AxisConfig(PlotAxisConfig.EType.Horz, "t [s]"));
            // The y config is kept in yac so that the common y axis and both plots share one
            // style.
            PlotAxisConfig yac = AxisConfig(PlotAxisConfig.EType.Vert, "U [V]");
            c.SetCommonYAxisConfig(yac);
            // The interval sets the x range to 0..20, which matches the 81 samples spaced 0.25
            // apart.
            c.ChangeScaler(new YAutoScaler(new Interval(0, 20)));

            // One disabled limit serves as both the upper and the lower limit of the second plot.
            WarningLimit wlOff = new WarningLimit(false, 0, Color.Black);
            // The limits at 0.7 and -0.7 lie inside the sine's range of -1..1, so the curve
            // crosses both.
            c.AddPlot(yac, new PlotConfig(new ArrayPlotData(Math.Sin, 81), new PenConfig(Color.Green, EDashing.Solid),
                PlotConfig.ELineType.Line, PlotConfig.EPointType.Dot,
                new WarningLimit(true, 0.7, Color.Red), new WarningLimit(true, -0.7, Color.Orange), null),
                new PlotDiagramConfig());
            c.AddPlot(yac, new PlotConfig(new ArrayPlotData(t => 0.5 * Math.Cos(t / 2), 81), new PenConfig(Color.Blue, EDashing.Dash),
                PlotConfig.ELineType.Step, PlotConfig.EPointType.Cross, wlOff, wlOff, null),
                new PlotDiagramConfig());
            c.EndUpdate();

            // The cursor is drawn by the caller, over the plots, from the control's Paint event.
            IPen penCursor = new DisplayDriverWinForms().CreatePen(new PenConfig(Color.Black, EDashing.Solid));
            FCursor cursor = new FCursor(300, c.XAxis, c.Invalidate);
            // The handler runs on every repaint. The cursor pen is created once outside the
            // handler and reused.
            c.Paint += (sender, e) =>
            {
                // A new draw context wraps each paint's Graphics and is disposed when the handler
                // ends.
                using (IDrawContext dc = new DrawContextWinForms(e.Graphics))
                {
                    cursor.Draw(dc, penCursor);
                }
            };

            // Shows the form and blocks until it is closed.
            Application.Run(f);
        }
    }
}
