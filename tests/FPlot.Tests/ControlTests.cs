/*
 * Tests FPlotControl with xUnit: single, multi and mixed channel layouts, automatic y scaling,
 * plot styles, labels, selection, hit testing, layout and argument checks. Each test builds its
 * own control through TestData, adds plots, and checks either the control's counts and axis values
 * or the pixels of a rendered bitmap. Pixel checks count one colour inside a diagram's rectangle,
 * so they depend on layout as well as on drawing. Mode switches are made on controls that already
 * hold plots, to check that no plot is lost when diagrams are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.FPlot;
using Xunit;

namespace FPlot.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// The mode is set before the plots are added. Each plot is a line from (0, 0) to (10, 10)
        /// in its colour, and the scaler fixes x to 0..10.
        /// </summary>
        static FPlotControl WithPlots(int iHeight, bool bMulti, params Color[] cols)
        {
            FPlotControl c = TestData.NewControl(400, iHeight);
            c.MultiChannel = bMulti;
            c.ChangeScaler(new YAutoScaler(new Interval(0, 10)));
            foreach (Color col in cols)
            {
                c.AddPlot(TestData.YAxis(), TestData.Line(col, 0, 0, 10, 10), new PlotDiagramConfig());
            }
            return c;
        }

        /// <summary>
        /// Each diagram must hold exactly one plot and have a positive height, and no two diagram
        /// rectangles may overlap. Each pair is checked once, with j below i.
        /// </summary>
        static void AssertStackedApart(FPlotControl c)
        {
            for (int i = 0; i != c.NumDiagrams; ++i)
            {
                Assert.Single(c.GetDiagram(i).Plots);
                Assert.True(c.GetDiagram(i).Size.y > 0);
                for (int j = 0; j != i; ++j)
                {
                    Assert.False(TestData.Rect(c.GetDiagram(i)).IntersectsWith(TestData.Rect(c.GetDiagram(j))));
                }
            }
        }

        [Fact]
        public void SingleChannelDrawsEachPlotInsideTheCommonDiagram()
        {
            FPlotControl c = TestData.NewControl(400, 300);
            c.ChangeScaler(new YAutoScaler(new Interval(0, 10)));
            c.AddPlot(TestData.YAxis(), TestData.Line(Color.Red, 0, 0, 10, 10), new PlotDiagramConfig());
            c.AddPlot(TestData.YAxis(), TestData.Line(Color.Blue, 0, 10, 10, 0), new PlotDiagramConfig());

            Bitmap bm = TestData.Draw(c);

            // Both plots share one diagram, and the shared y axis serves every plot index.
            Assert.Equal(1, c.NumDiagrams);
            Rectangle r = TestData.Rect(c.GetDiagram(0));
            Assert.True(TestData.CountColour(bm, r, Color.Red) > 100);
            Assert.True(TestData.CountColour(bm, r, Color.Blue) > 100);
            // YAutoScaler: the data's y range with a margin of 5 % on each side
            Assert.Equal(-0.5, c.YAxisCommon.MinVal, 9);
            // With data from 0 to 10, the margin is 0.5 on each side; the third argument compares
            // to nine decimal places.
            Assert.Equal(10.5, c.YAxisCommon.MaxVal, 9);
            Assert.Same(c.YAxisCommon, c.GetYAxis(1));
        }

        [Fact]
        public void MultiChannelStacksOneDiagramPerPlotAndSingleChannelJoinsThemAgain()
        {
            FPlotControl c = WithPlots(400, false, Color.Red, Color.Blue, Color.Green);

            // Switching to MultiChannel after the plots were added must split them into one
            // diagram per plot.
            c.MultiChannel = true;
            Assert.Equal(3, c.NumDiagrams);
            AssertStackedApart(c);
            Bitmap bm = TestData.Draw(c);
            Assert.True(TestData.CountColour(bm, TestData.Rect(c.GetDiagram(1)), Color.Blue) > 50);
            // Diagram 1 holds only the blue plot, so no red may appear inside it.
            Assert.Equal(0, TestData.CountColour(bm, TestData.Rect(c.GetDiagram(1)), Color.Red));

            // Switching back joins all three plots into one diagram again, keeping the plot count.
            c.MultiChannel = false;
            Assert.Equal(1, c.NumDiagrams);
            Assert.Equal(3, c.GetDiagram(0).Plots.Count());
            Assert.Equal(3, c.NumPlots);
        }

        // Mixed channel: two diagrams, the first with two plots, the second with one
        static FPlotControl Mixed()
        {
            FPlotControl c = TestData.NewControl(400, 400);
            c.MixedChannel = true;
            // In mixed channel, diagrams are created explicitly, and plots are added by diagram
            // index.
            c.AddDiagram(TestData.YAxis(), new PlotDiagramConfig());
            c.AddDiagram(TestData.YAxis(), new PlotDiagramConfig());
            c.AddPlot(TestData.Line(Color.Red, 0, 0, 1, 1), 0);
            c.AddPlot(TestData.Line(Color.Blue, 0, 0, 1, 1), 1);
            // The green line spans y 100 to 200, so its diagram's scaling differs clearly from the
            // others.
            c.AddPlot(TestData.Line(Color.Green, 0, 100, 1, 200), 0);
            return c;
        }

        [Fact]
        public void MixedChannelPutsPlotsIntoTheGivenDiagrams()
        {
            FPlotControl c = Mixed();

            Assert.Equal(2, c.NumDiagrams);
            Assert.Equal(3, c.NumPlots);
            Assert.Equal(2, c.GetDiagram(0).Plots.Count());
            // plots count in diagram order: the second one is the green plot of diagram 0
            Assert.Same(c.GetDiagram(0).AxisY, c.GetYAxis(1));
            Assert.False(TestData.Rect(c.GetDiagram(0)).IntersectsWith(TestData.Rect(c.GetDiagram(1))));
        }

        [Fact]
        public void LeavingMixedChannelGivesEachPlotItsOwnDiagramAndKeepsEveryPlot()
        {
            // Runs twice: once straight from mixed to multi channel, and once through single
            // channel first.
            foreach (bool bThroughSingle in new[] { false, true })
            {
                FPlotControl c = Mixed();
                // An extra empty diagram is added, but multi channel still ends with three
                // diagrams, one per plot.
                c.AddDiagram(TestData.YAxis(), new PlotDiagramConfig());

                if (bThroughSingle)
                {
                    c.MixedChannel = false;
                    Assert.Equal(1, c.NumDiagrams);
                    Assert.Equal(3, c.GetDiagram(0).Plots.Count());
                }
                c.MultiChannel = true;

                Assert.Equal(3, c.NumDiagrams);
                AssertStackedApart(c);
                // each diagram has its own y axis, scaled to its own plot
                Assert.Equal(95, c.GetYAxis(1).MinVal, 9);
            }
        }

        [Fact]
        public void SwitchingFromSingleToMixedKeepsEveryPlotInADiagramOfItsOwn()
        {
            FPlotControl c = WithPlots(400, false, Color.Red, Color.Blue);

            // After the switch, each of the two plots sits in its own diagram, and diagram 1 then
            // receives the green plot.
            c.MixedChannel = true;
            c.AddPlot(TestData.Line(Color.Green, 0, 0, 1, 1), 1);

            Assert.Equal(2, c.NumDiagrams);
            Assert.Equal(3, c.NumPlots);
            Assert.Single(c.GetDiagram(0).Plots);
            Assert.Equal(2, c.GetDiagram(1).Plots.Count());
        }

        [Fact]
        public void RemoveAllPlotsAndBatchUpdates()
        {
            FPlotControl c = TestData.NewControl(400, 300);
            c.ChangeScaler(new YAutoScaler(new Interval(0, 10)));

            c.BeginUpdate();
            c.AddPlot(TestData.YAxis(), TestData.Line(Color.Red, 0, 0, 10, 10), new PlotDiagramConfig());
            // Inside the batch, the new plot has not been scaled yet, so the axis still has a
            // range of 2.
            Assert.Equal(2, c.YAxisCommon.Range);
            c.EndUpdate();
            // After EndUpdate the range is 11, from -0.5 to 10.5.
            Assert.Equal(11, c.YAxisCommon.Range, 9);

            c.RemoveAllPlots();
            // Scaling is called explicitly here, since RemoveAllPlots is checked on its own; one
            // empty diagram remains.
            c.ScaleAxes();
            Assert.Equal(0, c.NumPlots);
            Assert.Equal(1, c.NumDiagrams);
            Assert.Empty(c.GetDiagram(0).Plots);
            // YAutoScaler without data
            Assert.Equal(-1, c.YAxisCommon.MinVal);
            Assert.Equal(1, c.YAxisCommon.MaxVal);
        }

        [Fact]
        public void AxisAndDiagramConfigsShowTicksGridLabelsAndBackground()
        {
            List<double> lLabels = new List<double>();
            PlotAxisConfig ac = new PlotAxisConfig(PlotAxisConfig.EType.Horz);
            ac.sclMajor = new AxisScaleConfig();
            ac.sclMajor.pen = new PenConfig(Color.Black, EDashing.Solid);
            ac.sclMajor.dTickMarkLength = 5;
            ac.sclMajor.bGrid = true;
            ac.sclMajor.penGrid = new PenConfig(Color.Magenta, EDashing.Solid);
            ac.bLabelMajorTickMarks = true;
            // The label callback records every value it is asked to format, which reveals where
            // the major ticks fall.
            ac.tValueToStr = (dT, dTickDist) => { lLabels.Add(dT); return dT.ToString(); };
            ac.fntLabel = new FontConfig("Arial", 8f, FontStyleFlags.Regular);

            FPlotControl c = WithPlots(300, false, Color.Red);
            c.SetCommonXAxisConfig(ac);
            c.SetCommonDiagramConfig(new PlotDiagramConfig(Color.Yellow, Color.Cyan));
            Bitmap bm = TestData.Draw(c);

            // For an x range of 0..10, labelled major ticks fall at 0, 5 and 10.
            Assert.Equal(new double[] { 0, 5, 10 }, lLabels);
            Rectangle r = TestData.Rect(c.GetDiagram(0));
            // The vertical major grid lines must cover more than half of the diagram's height in
            // magenta.
            Assert.True(TestData.CountColour(bm, r, Color.Magenta) > r.Height / 2);
            // the only diagram is selected, so it shows the selected background
            Assert.True(TestData.CountColour(bm, r, Color.Cyan) > r.Width * r.Height / 2);
        }

        [Fact]
        public void ChangeScalerSetsTheXRange()
        {
            FPlotControl c = WithPlots(300, false, Color.Red);

            c.ChangeScaler(new YAutoScaler(new Interval(5, 10)));

            Assert.Equal(5, c.XAxis.MinVal);
            Assert.Equal(10, c.XAxis.MaxVal);
            // The start of the range, 5, maps to the axis position.
            Assert.Equal(c.XAxis.Pos.x, c.XAxis.AxisToGlobal(5).x);
        }

        [Theory]
        [InlineData(PlotConfig.ELineType.None, PlotConfig.EPointType.None, false)]
        [InlineData(PlotConfig.ELineType.None, PlotConfig.EPointType.Dot, true)]
        [InlineData(PlotConfig.ELineType.None, PlotConfig.EPointType.Cross, true)]
        [InlineData(PlotConfig.ELineType.Line, PlotConfig.EPointType.None, true)]
        [InlineData(PlotConfig.ELineType.Step, PlotConfig.EPointType.None, true)]
        public void EachPlotStyleDrawsInThePenColour(PlotConfig.ELineType lt, PlotConfig.EPointType pt, bool bDrawn)
        {
            FPlotControl c = TestData.NewControl(400, 300);
            c.ChangeScaler(new YAutoScaler(new Interval(0, 10)));
            // With no lines and no points nothing is drawn; any other line or point style leaves
            // red pixels.
            c.AddPlot(TestData.YAxis(), TestData.Plot(Color.Red, EDashing.Solid, lt, pt, TestData.Off, 1, 1, 5, 9, 9, 1),
                new PlotDiagramConfig());

            Bitmap bm = TestData.Draw(c);

            Assert.Equal(bDrawn, TestData.CountColour(bm, TestData.Rect(c.GetDiagram(0)), Color.Red) > 0);
        }

        [Fact]
        public void ADashedPenLeavesGapsInTheLine()
        {
            int[] aiCount = new int[2];
            foreach (EDashing dashing in new[] { EDashing.Solid, EDashing.Dash })
            {
                FPlotControl c = TestData.NewControl(400, 300);
                c.ChangeScaler(new YAutoScaler(new Interval(0, 10)));
                c.AddPlot(TestData.YAxis(), TestData.Plot(Color.Red, dashing, PlotConfig.ELineType.Step,
                    PlotConfig.EPointType.None, TestData.Off, 0, 0, 10, 10), new PlotDiagramConfig());
                // The counts array is indexed by the enum's integer value, so Solid and Dash must
                // map to 0 and 1.
                aiCount[(int)dashing] = TestData.CountColour(TestData.Draw(c), TestData.Rect(c.GetDiagram(0)), Color.Red);
            }

            // A dashed step line must keep at least half, but at most nine tenths, of the solid
            // line's pixels.
            Assert.InRange(aiCount[1], aiCount[0] / 2, aiCount[0] * 9 / 10);
        }

        [Fact]
        public void ADataErrorIsWrittenInTheMiddleOfItsDiagram()
        {
            PlotAxisConfig ac = new PlotAxisConfig(PlotAxisConfig.EType.Horz);
            ac.fntLabel = new FontConfig("Arial", 10f, FontStyleFlags.Regular);
            FPlotControl c = TestData.NewControl(400, 300);
            c.SetCommonXAxisConfig(ac);
            PlotConfig pc = TestData.Line(Color.Red);
            ((ArrayPlotData)pc.pd).stError = "No data";
            c.AddPlot(TestData.YAxis(), pc, new PlotDiagramConfig());

            Bitmap bm = TestData.Draw(c);

            PlotDiagram d = c.GetDiagram(0);
            // The text is searched in a 60 by 20 box that starts at the diagram's centre; more
            // than 10 black pixels count as written text.
            Rectangle rMid = new Rectangle((int)(d.MinCorner.x + d.Size.x / 2), (int)(d.MinCorner.y + d.Size.y / 2), 60, 20);
            Assert.True(TestData.CountColour(bm, rMid, Color.Black) > 10);
        }

        [Fact]
        public void SelectionAndHitTestFindDiagramsAndPlots()
        {
            FPlotControl c = WithPlots(400, true, Color.Red, Color.Blue, Color.Green);
            c.SetCommonDiagramConfig(new PlotDiagramConfig());
            Rectangle r1 = TestData.Rect(c.GetDiagram(1));

            // Without any selection, diagram 0 is the selected one.
            Assert.Equal(0, c.GetSelectedDiagram());
            // Selecting plot 1 also selects its diagram, since there is one plot per diagram.
            c.SelectPlot(1);

            Assert.Equal(1, c.GetSelectedDiagram());
            Assert.Equal(1, c.GetSelectedPlot());
            Assert.Equal(1, c.GetDiagramAt(r1.X + 10, r1.Y + 10));
            Assert.Equal(1, c.GetPlotAt(r1.X + 10, r1.Y + 10));
            // A point at (5, 5) lies outside every plot, so the hit test returns -1.
            Assert.Equal(-1, c.GetPlotAt(5, 5));
            Bitmap bm = TestData.Draw(c);
            Color colSel = new PlotDiagramConfig().colBgSel;
            Assert.True(TestData.CountColour(bm, r1, colSel) > r1.Width * r1.Height / 2);
            // Only the selected diagram gets the selected background colour.
            Assert.Equal(0, TestData.CountColour(bm, TestData.Rect(c.GetDiagram(0)), colSel));

            c.SelectDiagram(2);
            // Selecting a diagram also selects its only plot.
            Assert.Equal(2, c.GetSelectedPlot());
        }

        [Fact]
        public void LayoutFollowsTheLeftBorderAndTheHeight()
        {
            FPlotControl c = TestData.NewControl(400, 200);
            c.SetLeftBorder(100);
            c.MultiChannel = true;
            for (int i = 0; i != 3; ++i)
            {
                c.AddPlot(TestData.YAxis(), TestData.Line(Color.Red, 0, 0, 1, 1), new PlotDiagramConfig());
            }

            // The left border sets where the x axis and each y axis start.
            Assert.Equal(100, c.XAxis.Pos.x);
            Assert.Equal(100, c.GetYAxis(0).Pos.x);
            // That is 290 pixels, more than the height of 200 given to the control.
            Assert.Equal(3 * 80 + 2 * 10 + 30, c.MinimumHeight);
            // too low for three diagrams: the last one is not laid out
            Assert.True(c.GetYAxis(1).Length > 0);
            Assert.Equal(0, c.GetYAxis(2).Length);

            // Growing the form to the minimum height must give the third diagram a length as well.
            c.FindForm().ClientSize = new Size(400, c.MinimumHeight);
            Assert.True(c.GetYAxis(2).Length > 0);
        }

        [Fact]
        public void DrawVLineDrawsAtTheXValueFromTheTopToTheAxis()
        {
            FPlotControl c = WithPlots(300, false, Color.Red);
            Bitmap bm = new Bitmap(c.Width, c.Height);
            // iX is the pixel column of x value 5, and iAxisY is the x axis height.
            int iX = (int)Math.Round(c.XAxis.AxisToGlobal(5).x);
            int iAxisY = (int)c.XAxis.Pos.y;

            using (Graphics g = Graphics.FromImage(bm))
            {
                c.DrawVLine(g, Pens.Blue, 5);
                FPlotControl.DrawVLine(g, 50, c.XAxis, Pens.Green, 2);
                // The value 11 lies outside the x range 0..10, and the check that all blue pixels
                // lie in the strip at iX shows that it draws nothing.
                c.DrawVLine(g, Pens.Blue, 11);
            }

            // About one blue pixel per row from the top down to the axis, within 2 pixels either
            // way.
            Assert.InRange(TestData.CountColour(bm, new Rectangle(iX - 1, 0, 3, c.Height), Color.Blue), iAxisY - 2, iAxisY + 2);
            Assert.Equal(TestData.CountColour(bm, new Rectangle(0, 0, c.Width, c.Height), Color.Blue),
                TestData.CountColour(bm, new Rectangle(iX - 1, 0, 3, c.Height), Color.Blue));
            Assert.Equal(0, TestData.CountColour(bm, new Rectangle(0, 0, c.Width, 50), Color.Green));
            // The static overload's green line starts at y 50 and ends at the axis, within 2
            // pixels.
            Assert.InRange(TestData.CountColour(bm, new Rectangle(0, 50, c.Width, c.Height), Color.Green), iAxisY - 52, iAxisY - 48);
        }

        [Fact]
        public void AddPlotAndAddDiagramRejectWrongArgumentsAndModes()
        {
            FPlotControl c = TestData.NewControl(400, 300);
            PlotConfig pc = TestData.Line(Color.Red, 0, 0);

            // A null config, null data or a null pen are all rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => c.AddPlot(TestData.YAxis(), null, new PlotDiagramConfig()));
            Assert.Throws<ArgumentNullException>(() => c.AddPlot(TestData.YAxis(),
                new PlotConfig(null, pc.pen, pc.lineType, pc.pointType, pc.wlUpper, pc.wlLower, null), new PlotDiagramConfig()));
            Assert.Throws<ArgumentNullException>(() => c.AddPlot(TestData.YAxis(),
                new PlotConfig(pc.pd, null, pc.lineType, pc.pointType, pc.wlUpper, pc.wlLower, null), new PlotDiagramConfig()));
            // A horizontal axis config is refused as a y axis.
            Assert.Throws<ArgumentException>(() => c.AddPlot(new PlotAxisConfig(PlotAxisConfig.EType.Horz), pc, new PlotDiagramConfig()));
            // AddDiagram and adding a plot by diagram index are valid only in mixed channel.
            Assert.Throws<InvalidOperationException>(() => c.AddDiagram(TestData.YAxis(), new PlotDiagramConfig()));
            Assert.Throws<InvalidOperationException>(() => c.AddPlot(pc, 0));
            Assert.Throws<ArgumentException>(() => c.SetLeftBorder(-1));

            c.MixedChannel = true;
            // In mixed channel, the call that creates its own diagram is refused, and index 1 is
            // out of range while only one diagram exists.
            Assert.Throws<InvalidOperationException>(() => c.AddPlot(TestData.YAxis(), pc, new PlotDiagramConfig()));
            c.AddDiagram(TestData.YAxis(), new PlotDiagramConfig());
            Assert.Throws<ArgumentOutOfRangeException>(() => c.AddPlot(pc, 1));
            // None of the refused calls may have added a plot.
            Assert.Equal(0, c.NumPlots);
        }
    }
}
