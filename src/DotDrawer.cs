using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A visitor on type <see cref="PlotConfig.EPointType"/>.
    /// </summary>
    /// <remarks>
    /// Could be a member of class <see cref="Plot"/>, if Plot was a partial class.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class DotDrawer : ISamplePointDrawer
    {
        /// <summary>
        /// The brush which draws the dot.
        /// </summary>
        IBrush m_brush;

        /// <summary>
        /// Points of the polygon which draws the dot.
        /// </summary>
        Vector2 m_v1, m_v2, m_v3, m_v4;

        /// <summary>
        /// All points of the polygon.
        /// </summary>
        /// <remarks>
        /// <seealso cref="IDrawContext.FillPoly"/> will fail on a polygon of less than
        /// three vertices.
        /// </remarks>
        Vector2[] m_vs;

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <exception cref="Exception">CreateSolidBrush.</exception>
        public DotDrawer(PlotConfig cfg, IDisplayDriver driver)
        {
            m_v1 = V2(0.0, -3.0);
            m_v2 = V2(-3.0, 0.0);
            m_v3 = V2(0.0, 3.0);
            m_v4 = V2(3.0, 0.0);
            m_vs = new Vector2[4];
            m_brush = driver.CreateSolidBrush(cfg.pen.Color);
        }

        static Vector2 V2(double x, double y)
        {
            return new Vector2(x, y);
        }

        #region ISamplePointDrawer Members

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            if (null != m_brush)
            {
                m_brush.Dispose();
                m_brush = null;
            }
        }

        /// <summary>
        /// Draw a symbol at the given location.
        /// </summary>
        public void DrawSamplePoint(IDrawContext ctx, Vector2 vCurSheet, Color col)
        {
            m_vs[0] = m_v1 + vCurSheet;
            m_vs[1] = m_v2 + vCurSheet;
            m_vs[2] = m_v3 + vCurSheet;
            m_vs[3] = m_v4 + vCurSheet;
            m_brush.Color = col;
            ctx.FillPoly(m_brush, m_vs);
        }

        #endregion
    }
}
