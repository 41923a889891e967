/*
 * Software back-end factory. It keeps one frame buffer across drawing passes and reallocates it
 * only when the requested size changes, then hands out a context that renders into that buffer and
 * copies it to g. Pens and brushes are plain colour holders, while fonts are GDI+ fonts because
 * text is drawn through Graphics.
 */
using System;

namespace PELTELOR.ElreVia.FPlot
{
    internal class DisplayDriverSimple : IDisplayDriver
    {
        private int m_iWidth;
        private int m_iHeight;
        FrameBuffer m_frameBuffer;

        public DisplayDriverSimple()
        {
            m_iWidth = 0;
            m_iHeight = 0;
            m_frameBuffer = null;
        }

        public void Dispose()
        {
            if (m_frameBuffer != null)
            {
                m_frameBuffer = null;
            }
        }

        public IDrawContext BeginDrawing(int iWidth, int iHeight, System.Drawing.Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            try
            {
                // A width or height of zero or less makes FrameBuffer throw ArgumentException,
                // which is not caught here.
                if (m_frameBuffer == null || iWidth != m_iWidth || iHeight != m_iHeight)
                {
                    m_frameBuffer = new FrameBuffer(iWidth, iHeight);
                    m_iWidth = iWidth;
                    m_iHeight = iHeight;
                }

                return new DrawContextSimple(m_frameBuffer, g);
            }
            catch (OutOfMemoryException)
            {
                // When the buffer cannot be allocated, a DrawContextDummy is returned instead of
                // throwing, and the fields keep the previous buffer and size.
                return new DrawContextDummy();
            }
        }



        public IPen CreatePen(PenConfig pc)
        {
            return new PenSimple(pc.Color, pc.Dashing);
        }

        public IBrush CreateSolidBrush(System.Drawing.Color col)
        {
            return new BrushSimple(col);
        }


        public IFont CreateFont(FontConfig fc)
        {
            return new FontWinForms(fc);
        }
    }
}
