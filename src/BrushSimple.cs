/*
 * A brush for the software back-end that holds only a colour, read by fills and text; Dispose has
 * nothing to free.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    internal class BrushSimple : IBrush
    {
        private Color m_col;

        public BrushSimple(Color col)
        {
            m_col = col;
        }

        public object Clone()
        {
            return new BrushSimple(m_col);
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
    }
}
