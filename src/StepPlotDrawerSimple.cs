using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A visitor interface on <see cref="PlotConfig.ELineType"/>.
    /// </summary>
    /// <remarks>
    /// Could be a member of class <see cref="Plot"/>, if Plot was a partial class.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class StepPlotDrawerSimple : PlotDrawerBase, IPlotDrawer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="Exception">CreatePen.</exception>
        public StepPlotDrawerSimple(ISamplePointDrawer spd, IDisplayDriver driver)
            : base(spd, driver)
        {
        }
        
        #region IPlotDrawer Unterklasse

        /// <summary>
        /// Draw this plot.
        /// </summary>
        /// <exception cref="Exception">
        /// From CreatePen and the methods on drawing objects.
        /// </exception>
        /// <remarks>
        /// <para>We do not draw vertical lines that are too short.</para>
        /// <para>The widths of horizontal lines can be too short.</para>
        /// </remarks>
        public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
        {
            int i, iCount = cfg.pd.Count;

            if (0 == iCount)
            {
                return;
            }

            m_pen.ApplyConfig(cfg.pen);

            Color colCur = cfg.pen.Color;
            IPlotData pd = cfg.pd;

            Vector2 vLast = tAxes.ApplyToPoint(pd.Get(0));

            m_spd.DrawSamplePoint(ctx, vLast, colCur);

            for (i = 1; i != iCount; ++i)
            {
                Vector2 vCurSheet = tAxes.ApplyToPoint(pd.Get(i));
                    
                if ((vCurSheet - vLast).Length() >= PLOT_CONST.MIN_DIST || i + 1 >= iCount)
                {
                    Vector2 v2 = new Vector2(vCurSheet.x, vLast.y);
                    ctx.DrawLine(m_pen, vLast, v2);
                    ctx.DrawLine(m_pen, v2, vCurSheet);
                    m_spd.DrawSamplePoint(ctx, vCurSheet, colCur);
                    vLast = vCurSheet;
                }
            }
        }
        #endregion
    }
}
