/*
 * Wraps a GDI+ SolidBrush and owns it: Dispose frees it whichever constructor supplied it.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    internal class BrushWinForms : IBrush
    {
        SolidBrush m_brush;
        public BrushWinForms(Color col)
        {
            m_brush = new SolidBrush(col);
        }

        /// <summary>
        /// Takes the given brush without copying it and will dispose it, so the caller must not
        /// dispose it too.
        /// </summary>
        public BrushWinForms(SolidBrush brush)
        {
            m_brush = brush;
        }

        /// <summary>
        /// Clone builds a separate brush from the colour.
        /// </summary>
        public object Clone()
        {
            return new BrushWinForms(Color);
        }

        public void Dispose()
        {
            if (m_brush != null)
            {
                m_brush.Dispose();
                m_brush = null;
            }
        }

        public Color Color
        {
            get
            {
                return m_brush.Color;
            }
            set
            {
                m_brush.Color = value;
            }
        }

        internal Brush GetBrushInternal()
        {
            return m_brush;
        }
    }
}
