using System;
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

        public string stError = "";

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

        public void SetXRange(Interval iXRange)
        {
        }

        public Interval ComputeMinMaxY()
        {
            Interval iv = Interval.Identity();
            foreach (Vector2 v in m_points)
            {
                iv = Interval.Union(iv, new Interval(v.y, v.y));
            }
            return iv;
        }

        public string GetErrorText()
        {
            return stError;
        }
    }

    static class TestData
    {
        public static readonly WarningLimit Off = new WarningLimit(false, 0, Color.Black);

        public static PlotConfig Line(Color col, params double[] xy)
        {
            return new PlotConfig(new ArrayPlotData(xy), new PenConfig(col, EDashing.Solid),
                PlotConfig.ELineType.Line, PlotConfig.EPointType.None, Off, Off, null);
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
            c.Dock = DockStyle.Fill;
            f.Controls.Add(c);
            f.Show();
            return c;
        }

        public static Bitmap Draw(Control c)
        {
            Bitmap bm = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bm, new Rectangle(0, 0, c.Width, c.Height));
            return bm;
        }

        public static int CountColour(Bitmap bm, Rectangle r, Color col)
        {
            int n = 0;
            for (int x = Math.Max(0, r.Left); x < Math.Min(bm.Width, r.Right); ++x)
            {
                for (int y = Math.Max(0, r.Top); y < Math.Min(bm.Height, r.Bottom); ++y)
                {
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
            return new Rectangle((int)d.MinCorner.x, (int)d.MinCorner.y, (int)d.Size.x, (int)d.Size.y);
        }
    }
}
