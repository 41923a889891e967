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
    internal class NoPlotDrawer : IPlotDrawer
    {
        #region IPlotDrawer Members

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Draw this plot.
        /// </summary>
        public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
        {
        }

        #endregion
    }

    /// <summary>
    /// A visitor interface on <see cref="PlotConfig.ELineType"/>.
    /// </summary>
    /// <remarks>
    /// Could be a member of class <see cref="Plot"/>, if Plot was a partial class.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class NoLinePlotDrawer : IPlotDrawer
    {
        /// <summary>
        /// The sample point drawer.
        /// </summary>
        ISamplePointDrawer m_spd;
        
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public NoLinePlotDrawer(ISamplePointDrawer spd)
        {
            m_spd = spd;
        }
        
        #region IPlotDrawer Members

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            if (null != m_spd)
            {
                m_spd.Dispose();
                m_spd = null;
            }
        }

        /// <summary>
        /// Draw this plot.
        /// </summary>
        /// <remarks>
        /// We do not draw points too close together to they overlap into a continuous
        /// line.
        /// </remarks>
        public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
        {
            int iCount = cfg.pd.Count;
            
            if (0 == iCount)
            {
                return;
            }

            IPlotData pd = cfg.pd;
            Vector2 vFirst = pd.Get(0);
            Vector2 vLast = tAxes.ApplyToPoint(vFirst), vCurSheet;
            Color colCur = Plot.GetCol(vFirst.y, cfg);

            m_spd.DrawSamplePoint(ctx, vLast, colCur);
                    
            for (int i = 1; i != iCount; ++i)
            {
                Vector2 vCur = pd.Get(i);
                vCurSheet = tAxes.ApplyToPoint(vCur);

                if ((vLast - vCurSheet).Length() >= PLOT_CONST.MIN_DIST || i + 1 >= iCount)
                {
                    colCur = Plot.GetCol(vCur.y, cfg);
                    m_spd.DrawSamplePoint(ctx, vCurSheet, colCur);
                    vLast = vCurSheet;
                }
            }
        }

        #endregion
    }
}
