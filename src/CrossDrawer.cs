using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A visitor on type <see cref="PlotConfig.EPointType"/>.
    /// </summary>
    /// <remarks>
    /// Could be a member of class <see cref="Plot"/>, if Plot was a partial class.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class CrossDrawer : ISamplePointDrawer
    {
        /// <summary>
        /// Vector defining the first bar of the cross.
        /// </summary>
        Vector2 m_vDelta1;

        /// <summary>
        /// Vector defining the second bar of the cross.
        /// </summary>
        Vector2 m_vDelta2;
        
        /// <summary>
        /// The pen which draws the symbol.
        /// </summary>
        IPen m_pen;

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public CrossDrawer(PlotConfig cfg, IDisplayDriver driver)
        {
            m_vDelta1 = new Vector2(2.0, 2.0);
            m_vDelta2 = new Vector2(2.0, -2.0);
            m_pen = driver.CreatePen(cfg.pen);
        }

        #region ISamplePointDrawer Members

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            if (null != m_pen)
            {
                m_pen.Dispose();
                m_pen = null;
            }
        }

        /// <summary>
        /// Draw a symbol at the given location.
        /// </summary>
        public void DrawSamplePoint(IDrawContext ctx, Vector2 vCurSheet, Color col)
        {
            m_pen.Color = col;
            ctx.DrawLine(m_pen, vCurSheet - m_vDelta1, vCurSheet + m_vDelta1);
            ctx.DrawLine(m_pen, vCurSheet - m_vDelta2, vCurSheet + m_vDelta2);
        }

        #endregion
    }
}
