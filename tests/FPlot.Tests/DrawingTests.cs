/*
 * Checks drawing by sending it into a RecordingContext and comparing the recorded lines, fill
 * colours and texts, plus one drawing onto a real bitmap. Plot lines come from the sheet that
 * TestData.Sheet builds: its 100-pixel axes start at (50,150), so x 0..10 maps to pixels 50..150.
 * Tick tests draw a single axis after SetRange. The cursor test moves, drags and selects an
 * FCursor while counting its redraw callback.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.FPlot;
using Xunit;

namespace FPlot.Tests
{
    public class DrawingTests
    {
        // The plot's lines (the axes draw in black), as "colour x1,y1-x2,y2" in sheet pixels.
        static string[] PlotLines(params PlotConfig[] pcs)
        {
            RecordingContext rc = new RecordingContext();
            TestData.Sheet(new DisplayDriverWinForms(), pcs).Draw(rc);
            // Colours are compared with ToArgb because Color equality also compares names. The "0"
            // format rounds coordinates to whole pixels, so 145.45 prints as 145.
            return rc.lines.Where(t => t.Item1.ToArgb() != Color.Black.ToArgb())
                .Select(t => string.Format(CultureInfo.InvariantCulture, "{0} {1:0},{2:0}-{3:0},{4:0}",
                    t.Item1.ToArgb() == Color.Red.ToArgb() ? "red" : t.Item1.ToArgb() == Color.Green.ToArgb() ? "green" : "other",
                    t.Item2.x, t.Item2.y, t.Item3.x, t.Item3.y))
                .ToArray();
        }

        static PlotConfig Plot(PlotConfig.ELineType lt, bool bLimit)
        {
            // y range -0.5..10.5 maps y 5 to sheet pixel 100
            return TestData.Plot(Color.Green, EDashing.Solid, lt, PlotConfig.EPointType.None,
                new WarningLimit(bLimit, 5, Color.Red), 0, 0, 10, 10);
        }

        [Fact]
        public void WarningLimitsRecolourLinesAboveTheLimitAndCutThemThere()
        {
            // The line from (0,0) to (10,10) crosses the limit y 5 at x 5, pixel (100,100). The
            // part below stays green, and the part above turns red from that point on.
            Assert.Equal(new[] { "green 50,145-100,100", "red 100,100-150,55" },
                PlotLines(Plot(PlotConfig.ELineType.Line, true)));
            // A step goes across at the first y and then up at the last x, so only its vertical
            // part crosses the limit and is cut at pixel y 100.
            Assert.Equal(new[] { "green 50,145-150,145", "green 150,145-150,100", "red 150,100-150,55" },
                PlotLines(Plot(PlotConfig.ELineType.Step, true)));
            // With the limit off, each plot keeps its own colour and is not split.
            Assert.Equal(new[] { "green 50,145-150,55" },
                PlotLines(Plot(PlotConfig.ELineType.Line, false)));
            Assert.Equal(new[] { "green 50,145-150,145", "green 150,145-150,55" },
                PlotLines(Plot(PlotConfig.ELineType.Step, false)));
        }

        /// <summary>
        /// Major ticks use a black pen and minor ticks a blue one, so tests tell them apart by
        /// colour. Labels use the invariant culture, so 2.5 prints with a dot on any machine.
        /// </summary>
        static PlotAxisConfig TickConfig(PlotAxisConfig.EType type)
        {
            PlotAxisConfig ac = new PlotAxisConfig(type);
            ac.sclMajor = new AxisScaleConfig();
            ac.sclMajor.pen = new PenConfig(Color.Black, EDashing.Solid);
            ac.sclMajor.penGrid = ac.sclMajor.pen;
            ac.sclMinor = new AxisScaleConfig();
            ac.sclMinor.pen = new PenConfig(Color.Blue, EDashing.Solid);
            ac.sclMinor.penGrid = ac.sclMinor.pen;
            ac.bLabelMajorTickMarks = true;
            ac.tValueToStr = (dT, dTickDist) => dT.ToString(CultureInfo.InvariantCulture);
            return ac;
        }

        static RecordingContext DrawTicks(PlotAxis a, double dMax)
        {
            // Each call records one drawing of the axis over 0..dMax into a fresh context.
            a.SetRange(new Interval(0, dMax));
            RecordingContext rc = new RecordingContext();
            a.DrawTickMarksAndGrid(rc, new PlotDiagram[0]);
            return rc;
        }

        [Theory]
        [InlineData(PlotAxisConfig.EType.Horz, 1000.0, 300.0, "0 500 1000")]
        [InlineData(PlotAxisConfig.EType.Vert, 1.0, 100.0, "0 0.5 1")]
        public void TickMarkDistanceGrowsOrShrinksToTheRangeAndLength(PlotAxisConfig.EType type, double dMax, double dLength, string stLabels)
        {
            PlotAxis a = new PlotAxis(TickConfig(type), new Vector2(0, 0), dLength, new DisplayDriverWinForms());

            // The major distance comes out as 500 units on the 300-pixel axis (150 pixels apart)
            // and as 0.5 units on the 100-pixel axis (50 pixels apart).
            Assert.Equal(stLabels, string.Join(" ", DrawTicks(a, dMax).texts));
        }

        [Fact]
        public void AFixedTickMarkDistanceIsSubdividedByMinorTickMarks()
        {
            PlotAxisConfig ac = TickConfig(PlotAxisConfig.EType.Horz);
            ac.dTickMarkFixedDistance = 2.5;
            ac.iTickMarkFixedSubdivisions = 5;
            PlotAxis a = new PlotAxis(ac, new Vector2(0, 0), 500, new DisplayDriverWinForms());
            a.SetUseTickMarkFixedDistance(true);

            RecordingContext rc = DrawTicks(a, 10);

            Assert.Equal("0 2.5 5 7.5 10", string.Join(" ", rc.texts));
            // Five subdivisions leave four minor ticks inside each of the four 2.5-wide gaps, so
            // 16 blue lines.
            Assert.Equal(4 * 4, rc.lines.Count(t => t.Item1.ToArgb() == Color.Blue.ToArgb()));

            // a range between two major tick marks shows the minor tick marks inside it
            ac.dTickMarkFixedDistance = 10;
            a.SetConfig(ac);
            // With distance 10 and five subdivisions the minor step is 2, so 12, 14, 16 and 18
            // fall inside 11..19.
            a.SetRange(new Interval(11, 19));
            // A fresh context keeps the first drawing's lines out of the second count.
            rc = new RecordingContext();
            a.DrawTickMarksAndGrid(rc, new PlotDiagram[0]);

            // GlobalToAxis turns each blue line's start point back into an axis value, and
            // rounding to nine places absorbs floating-point error.
            Assert.Equal(new double[] { 12, 14, 16, 18 }, rc.lines.Where(t => t.Item1.ToArgb() == Color.Blue.ToArgb())
                .Select(t => Math.Round(a.GlobalToAxis(t.Item2), 9)));
        }

        [Fact]
        public void APlotSheetDrawsOntoABitmapThroughGdiPlus()
        {
            DisplayDriverWinForms driver = new DisplayDriverWinForms();
            PlotSheet ps = TestData.Sheet(driver, TestData.Line(Color.Red, 0, 0, 10, 10));
            Bitmap bm = new Bitmap(200, 200);

            // The usings nest, so the draw context is disposed before the Graphics it was made
            // from.
            using (Graphics g = Graphics.FromImage(bm))
            using (IDrawContext dc = driver.BeginDrawing(200, 200, g))
            {
                ps.Draw(dc);
            }

            // The rectangle covers pixels 50..150 in both directions, the area the axes span from
            // (50,150). Requiring the same count over the whole bitmap means no red pixel lands
            // outside it.
            int iRed = TestData.CountColour(bm, new Rectangle(50, 50, 101, 101), Color.Red);
            Assert.True(iRed > 80);
            Assert.Equal(iRed, TestData.CountColour(bm, new Rectangle(0, 0, 200, 200), Color.Red));
        }

        [Fact]
        public void ACursorIsClampedToItsAxisMovesHitsAndDraws()
        {
            DisplayDriverWinForms driver = new DisplayDriverWinForms();
            PlotAxis aX = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Horz), new Vector2(10, 100), 100, driver);
            aX.SetRange(new Interval(0, 50));
            int iRedraws = 0;

            // 500 lies past the axis range 0..50, so the cursor is clamped to 50, the axis end at
            // pixel 10 + 100 = 110.
            FCursor cur = new FCursor(500, aX, () => ++iRedraws);
            Assert.Equal(110, cur.GetXCoord());

            // Pixel 60 is 50 pixels along the 100-pixel axis, half its length, so the value is
            // half of 50, which is 25. The move runs the callback once.
            cur.MoveCursor(60);
            Assert.Equal(25, cur.GetXValue(), 9);
            Assert.Equal(1, iRedraws);
            Assert.True(cur.Contains(65, 4));
            Assert.False(cur.Contains(60, 20));

            IPen pen = driver.CreatePen(new PenConfig(Color.Red, EDashing.Solid));
            RecordingContext rc = new RecordingContext();
            cur.StartDrag();
            cur.Draw(rc, pen);
            // While dragging, the cursor sets the pen it is given to dashed. Once the drag stops
            // and the cursor is selected, it sets the pen back to solid.
            Assert.Equal(EDashing.Dash, pen.Dashing);
            cur.StopDrag();
            cur.SetSelected(true);
            cur.Draw(rc, pen);
            Assert.Equal(EDashing.Solid, pen.Dashing);
            // By now the callback has run three times in all, once from the move.
            Assert.Equal(3, iRedraws);

            // The first recorded line ends at the cursor's pixel x 60 on the axis line y 100.
            Assert.Equal(new Vector2(60, 100), rc.lines[0].Item3);
            Assert.Equal(Color.DarkGray.ToArgb(), rc.fills[0].ToArgb());
            Assert.Equal(Color.Black.ToArgb(), rc.fills[1].ToArgb());
            // Drawing changes only the pen's dashing and leaves its colour red.
            Assert.Equal(Color.Red.ToArgb(), pen.Color.ToArgb());
        }
    }
}
