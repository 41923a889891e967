using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A base class for <see cref="PlotConfig.ELineType"/> visitors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class PlotDrawerBase
    {
        /// <summary>
        /// Driver for sample points.
        /// </summary>
        protected ISamplePointDrawer m_spd;

        /// <summary>
        /// Pen for lines.
        /// </summary>
        protected IPen m_pen;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="Exception">CreatePen.</exception>
        public PlotDrawerBase(ISamplePointDrawer spd, IDisplayDriver driver)
        {
            m_spd = spd;
            m_pen = driver.CreatePen(new PenConfig());
        }
        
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

            if (null != m_pen)
            {
                m_pen.Dispose();
                m_pen = null;
            }
        }
    }
}
