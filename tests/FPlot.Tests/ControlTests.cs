using System.Drawing;
using PELTELOR.ElreVia.FPlot;
using Xunit;

namespace FPlot.Tests
{
    public class ControlTests
    {
        [Fact]
        public void SingleChannelDrawsEachPlotInsideTheCommonDiagram()
        {
            FPlotControl c = TestData.NewControl(400, 300);
            c.ChangeScaler(new YAutoScaler(new Interval(0, 10)));
            c.AddPlot(TestData.YAxis(), TestData.Line(Color.Red, 0, 0, 10, 10), new PlotDiagramConfig());
            c.AddPlot(TestData.YAxis(), TestData.Line(Color.Blue, 0, 10, 10, 0), new PlotDiagramConfig());

            Bitmap bm = TestData.Draw(c);

            Assert.Equal(1, c.NumDiagrams);
            Rectangle r = TestData.Rect(c.GetDiagram(0));
            Assert.True(TestData.CountColour(bm, r, Color.Red) > 100);
            Assert.True(TestData.CountColour(bm, r, Color.Blue) > 100);
        }
    }
}
