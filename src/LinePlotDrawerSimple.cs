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
    internal class LinePlotDrawerSimple : PlotDrawerBase, IPlotDrawer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="Exception">CreatePen.</exception>
        public LinePlotDrawerSimple(ISamplePointDrawer spd, IDisplayDriver driver)
            : base(spd, driver)
        {
        }
        
        #region IPlotDrawer Members

        /// <summary>
        /// Draw this plot.
        /// </summary>
        /// <exception cref="Exception">
        /// From CreatePen and methods on drawing objects.
        /// </exception>
        /// <remarks>
        /// <para>We do not draw lines that are too short.</para>
        /// <para>
        /// The lines can be thicker or thinner than intended, if the display resolution is
        /// different than 72 DPI.
        /// </para>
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
            Vector2 vLast = tAxes.ApplyToPoint(cfg.pd.Get(0));

            m_spd.DrawSamplePoint(ctx, vLast, cfg.pen.Color);

            IPlotData pd = cfg.pd;
            
            for (i = 1; i != iCount; ++i)
            {
                Vector2 vCur = pd.Get(i);
                Vector2 vCurSheet = tAxes.ApplyToPoint(vCur);

                if ((vCurSheet - vLast).Length() >= PLOT_CONST.MIN_DIST || i + 1 >= iCount)
                {
                    ctx.DrawLine(m_pen, vLast, vCurSheet);
                    m_spd.DrawSamplePoint(ctx, vCurSheet, colCur);
                    vLast = vCurSheet;
                }
            }
        }

        #endregion
    }
}
