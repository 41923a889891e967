/*
 * A pen for the software back-end that is only a colour and a dashing style. It holds nothing
 * unmanaged, so Dispose does nothing and Clone is a plain copy.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    internal class PenSimple : IPen
    {
        private Color m_col;
        private EDashing m_dashing;
        public PenSimple(Color col, EDashing dashing)
        {
            m_col = col;
            m_dashing = dashing;
        }

        public object Clone()
        {
            return new PenSimple(Color, Dashing);
        }

        public void Dispose()
        {

        }

        public Color Color
        {
            get
            {
                return m_col;
            }
            set
            {
                m_col = value;
            }
        }

        public EDashing Dashing
        {
            get
            {
                return m_dashing;
            }
            set
            {
                m_dashing = value;
            }
        }

        /// <summary>
        /// Each call returns a new brush with the current colour; later changes to the pen's colour
        /// do not reach it.
        /// </summary>
        public IBrush GetBrush()
        {
            return new BrushSimple(m_col);
        }

        public void ApplyConfig(PenConfig pc)
        {
            Color = pc.Color;
            Dashing = pc.Dashing;
        }
    }
}
