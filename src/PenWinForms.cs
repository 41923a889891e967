/*
 * Wraps a GDI+ Pen and maps the chart's dashing styles to DashStyle and back. Color and Dashing
 * read and write the Pen directly, so the Pen is the only state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.FPlot
{
    internal class PenWinForms : IPen
    {
        Pen m_pen;
        public PenWinForms(PenConfig pc)
        {
            m_pen = new Pen(pc.Color);
            ApplyConfig(pc);
        }

        public object Clone()
        {
            // Clone carries only the colour and the dashing into a new Pen.
            return new PenWinForms(new PenConfig(Color, Dashing));
        }

        public void Dispose()
        {
            // After Dispose, m_pen is null and every other member throws NullReferenceException.
            if (m_pen != null)
            {
                m_pen.Dispose();
                m_pen = null;
            }
        }

        public Color Color
        {
            get
            {
                return m_pen.Color;
            }
            set
            {
                m_pen.Color = value;
            }
        }

        public EDashing Dashing
        {
            get
            {
                return DashStyleToDashing(m_pen.DashStyle);
            }
            set
            {
                m_pen.DashStyle = DashingToDashStyle(value);
            }
        }

        public IBrush GetBrush()
        {
            // The cast assumes that the pen's brush is a SolidBrush, as it is for a pen built from
            // a Color. The new BrushWinForms disposes that brush object in its own Dispose.
            return new BrushWinForms((SolidBrush)m_pen.Brush);
        }

        public void ApplyConfig(PenConfig pc)
        {
            Color = pc.Color;
            Dashing = pc.Dashing;
        }

        internal Pen GetPenInternal()
        {
            // Returns the Pen itself, which this object still owns and disposes.
            return m_pen;
        }

        private static DashStyle DashingToDashStyle(EDashing dashing)
        {
            switch (dashing)
            {
                case EDashing.Solid:
                    return DashStyle.Solid;
                case EDashing.Dash:
                    return DashStyle.Dash;
                case EDashing.Dot:
                    return DashStyle.Dot;
                default:
                    return DashStyle.Solid;
            }
        }

        /// <summary>
        /// DashStyles other than Solid, Dash and Dot read back as Solid.
        /// </summary>
        private static EDashing DashStyleToDashing(DashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case DashStyle.Solid:
                    return EDashing.Solid;
                case DashStyle.Dash:
                    return EDashing.Dash;
                case DashStyle.Dot:
                    return EDashing.Dot;
                default:
                    return EDashing.Solid;
            }
        }
    }
}
